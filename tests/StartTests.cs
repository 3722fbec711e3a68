/*
 * Runs the application's private static Main, which blocks in its message loop; a timer firing
 * after 500 ms reads the first open form's title and closes it, letting Main return.
 */
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SocketBTInstaller.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainShowsTheFormWithTheProductAndVersionInItsTitle()
        {
            string title = null;
            Timer timer = new Timer { Interval = 500 };
            timer.Tick += delegate
            {
                timer.Stop();
                title = Application.OpenForms[0].Text;
                Application.OpenForms[0].Close();
            };
            timer.Start();
            typeof(Form1).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);

            Assert.Equal("SocketBTInstallerXL   93127(1.0.0.0)", title);
        }
    }
}
