/*
 * Lays a device, clicks install and checks the form, the backup folder, /Windows and filecopy.f2c,
 * mostly after the form is disposed. Other cases cover a refused device kind, a repeated install
 * and KillProcess. Sleeper starts real processes under a chosen name, so a test can check whether
 * they are ended.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SocketBTInstaller.Tests
{
    public class InstallTests
    {
        [Fact]
        public void InstallOnAJettXLRunsThePackagesBacksUpAndWritesRestoreCommands()
        {
            Device.Lay("2", "COPY \"\\SystemCF\\other.dll\" \"\\Windows\\other.dll\"");
            // A file already in the backup folder, which a successful install is expected to
            // clear.
            File.WriteAllText(Device.Backup + "/stale.dll", "left by an earlier install");

            using (Form1 form = Device.Show())
            {
                Device.Click(form, "btnInstall");

                Assert.Equal("Installation Successful!", Device.Get<Label>(form, "lblStatus").Text);
                ProgressBar bar = Device.Get<ProgressBar>(form, "progressBar1");
                // A full bar shows the install ran every step.
                Assert.Equal(bar.Maximum, bar.Value);
            }
            Assert.False(File.Exists(Device.Backup + "/stale.dll"));
            foreach (string s in Device.Obex.Concat(Device.Stack))
            {
                Assert.True(File.Exists("/Windows/" + s), s);
                Assert.True(File.Exists(Device.Backup + "/" + s), s);
            }
            foreach (string s in new[] { "BTObex.CE500.ARMV4I.7.0.27.5.CAB", "BTStack.CE500.ARMV4I.7.0.27.5.CAB",
                "Bluetooth File Browser.lnk", "Bluetooth Devices.lnk", "SocketBTInstaller.exe" })
                Assert.True(File.Exists(Device.Backup + "/" + s), s);
            // The shortcut's text is compared after trimming surrounding whitespace.
            Assert.Equal("26#\\Windows\\BTFileBrowser.exe", File.ReadAllText(Device.Backup + "/Bluetooth File Browser.lnk").Trim());
            // Expected file: the original line, then a line of two spaces, then the 29 restore
            // commands, so install appends after a separator line.
            Assert.Equal(new[] { "COPY \"\\SystemCF\\other.dll\" \"\\Windows\\other.dll\"", "  " }.Concat(Device.RestoreCommands()),
                File.ReadAllLines(Device.F2C));
            foreach (string s in Device.Extracted)
                Assert.False(File.Exists("/" + s), s);
        }

        [Fact]
        public void InstallRefusesADeviceOfAnotherKindAndTouchesNothing()
        {
            Device.Lay("0", "COPY \"\\SystemCF\\other.dll\" \"\\Windows\\other.dll\"");
            File.WriteAllText(Device.Backup + "/kept.dll", "an earlier backup");
            // A running copy that a refused install must leave alone.
            Process running = Sleeper("BTFileBrowser.exe");

            using (Form1 form = Device.Show())
            {
                Device.Click(form, "btnInstall");

                Label status = Device.Get<Label>(form, "lblStatus");
                Assert.Equal("SocketBTInstallerXL can not be allowed to install on a NON-JETT.XL/eye device!", status.Text);
                Assert.Equal(Color.Red, status.ForeColor);
            }
            // The process must still be alive; it is then killed so it does not outlive the test.
            Assert.False(running.HasExited);
            running.Kill();
            Assert.Equal(new[] { Device.Backup + "/kept.dll" }, Directory.GetFiles(Device.Backup));
            Assert.Equal(new[] { "COPY \"\\SystemCF\\other.dll\" \"\\Windows\\other.dll\"" }, File.ReadAllLines(Device.F2C));
            // GetFiles does not count the Desktop subdirectory, so this checks only that nothing
            // was copied into /Windows itself.
            Assert.Empty(Directory.GetFiles("/Windows"));
            foreach (string s in Device.Extracted)
                Assert.False(File.Exists("/" + s), s);
        }

        [Fact]
        public void ASecondInstallKeepsOneCopyOfEachRestoreCommandAndTheLinesTheFileHad()
        {
            // The expected result keeps these three lines unchanged and adds one set of restore
            // commands with no two-space line, even after two installs.
            Device.Lay("2", "COPY \"\\SystemCF\\other.dll\" \"\\Windows\\other.dll\"", "", "COPY \"\\SystemCF\\last.dll\" \"\\Windows\\last.dll\"");

            using (Form1 form = Device.Show())
            {
                Device.Click(form, "btnInstall");
                Device.Click(form, "btnInstall");
            }
            Assert.Equal(new[] { "COPY \"\\SystemCF\\other.dll\" \"\\Windows\\other.dll\"", "", "COPY \"\\SystemCF\\last.dll\" \"\\Windows\\last.dll\"" }
                .Concat(Device.RestoreCommands()), File.ReadAllLines(Device.F2C));
        }

        [Fact]
        public void KillProcessEndsEveryRunningCopyOfTheProgram()
        {
            // Two processes under one name, so a single KillProcess call must end both.
            Process first = Sleeper("BTFileBrowser.exe"), second = Sleeper("BTFileBrowser.exe");

            new MyProcess().KillProcess("BTFileBrowser.exe");

            // Each gets up to 5000 ms; WaitForExit returns false if the process is still running.
            Assert.True(first.WaitForExit(5000));
            Assert.True(second.WaitForExit(5000));
        }

        /// <summary>A running program of that name: a copy of sleep.</summary>
        static Process Sleeper(string name)
        {
            // A fresh random directory lets several copies exist under the same file name.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // Copying /bin/sleep under the given name makes the process list show that name, and
            // the argument 300 keeps it running for 300 seconds.
            File.Copy("/bin/sleep", Path.Combine(dir, name));
            return Process.Start(new ProcessStartInfo(Path.Combine(dir, name), "300") { UseShellExecute = false });
        }
    }
}
