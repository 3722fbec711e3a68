using System;
using System.Diagnostics;

namespace SocketBTInstaller
{
    public class Functions
    {
        /// <summary>
        /// Starts the program with the given arguments and does not wait for it.
        /// </summary>
        public void OpenExternalProgram(string sProgram, string sArguments)
        {
            Process.Start(sProgram, sArguments);
        }
    }
}
