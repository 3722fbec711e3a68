using System;
using System.Diagnostics;
using System.IO;

namespace SocketBTInstaller
{
    public class MyProcess
    {
        /// <summary>
        /// Ends every running process of the named program. The name is given with its ".exe",
        /// while the process list names programs without it.
        /// </summary>
        public void KillProcess(string sProgram)
        {
            foreach (Process p in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(sProgram)))
            {
                p.Kill();
                p.WaitForExit();
            }
        }
    }
}
