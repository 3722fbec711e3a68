/*
 * Answers the confirmation box through Device.Click and checks what is left on disk, in the
 * registry and in filecopy.f2c; one test calls RemoveF2CSyncCommand directly.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace SocketBTInstaller.Tests
{
    public class UninstallTests
    {
        /// <summary>
        /// Both keys get install values before uninstall; afterwards only "Version" must remain in
        /// each.
        /// </summary>
        static readonly string[] Keys = { "SOFTWARE\\Apps\\Socket Bluetooth OBEX Software", "SOFTWARE\\Apps\\Socket Bluetooth Software" };
        const string Other = "COPY \"\\SystemCF\\other.dll\" \"\\Windows\\other.dll\"";

        [Fact]
        public void UninstallOnYesRemovesWhatTheInstallLeft()
        {
            Device.Lay("2", Other);
            using (Form1 form = Device.Show())
            {
                Device.Click(form, "btnInstall");
                // Desktop shortcuts copied from the backup, so uninstall has them to remove.
                foreach (string s in new[] { "Bluetooth File Browser.lnk", "Bluetooth Devices.lnk" })
                    File.Copy(Device.Backup + "/" + s, "/Windows/Desktop/" + s);
                foreach (string key in Keys)
                {
                    // The false argument means no throw when the key is absent; this clears values
                    // left by an earlier run.
                    Registry.LocalMachine.DeleteSubKeyTree(key, false);
                    using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(key))
                    {
                        rk.SetValue("Instl", 1);
                        rk.SetValue("InstlDirCnt", 1);
                        rk.SetValue("InstlDir", "\\Windows");
                        rk.SetValue("Version", "7.0.27.5");
                    }
                }

                Device.Click(form, "btnUninstall", DialogResult.Yes);

                Assert.Equal("Uninstallation Successful!", Device.Get<Label>(form, "lblStatus").Text);
            }
            Assert.Empty(Directory.GetFiles("/Windows/Desktop"));
            Assert.False(Directory.Exists(Device.Backup));
            Assert.Empty(Directory.GetFiles("/Windows"));
            foreach (string key in Keys)
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(key))
                    Assert.Equal(new[] { "Version" }, rk.GetValueNames());
            // The restore commands are taken out, but the two-space line that install appended
            // stays.
            Assert.Equal(new[] { Other, "  " }, File.ReadAllLines(Device.F2C));
        }

        [Fact]
        public void UninstallOnNoChangesNothing()
        {
            string[] f2c = new[] { Other }.Concat(Device.RestoreCommands()).ToArray();
            Device.Lay("2", f2c);
            File.WriteAllText(Device.Backup + "/BTFileBrowser.exe", "backup");
            File.WriteAllText("/Windows/BTFileBrowser.exe", "installed");

            using (Form1 form = Device.Show())
            {
                // Answering No must leave the status empty and every file and line as laid.
                Device.Click(form, "btnUninstall", DialogResult.No);

                Assert.Equal("", Device.Get<Label>(form, "lblStatus").Text);
            }
            Assert.True(File.Exists(Device.Backup + "/BTFileBrowser.exe"));
            Assert.True(File.Exists("/Windows/BTFileBrowser.exe"));
            Assert.Equal(f2c, File.ReadAllLines(Device.F2C));
        }

        [Fact]
        public void TakingOutTheRestoreCommandsKeepsTheFileAsItWasBefore()
        {
            string[] f2c = new[] { Other }.Concat(Device.RestoreCommands()).Concat(new[] { "COPY \"\\SystemCF\\last.dll\" \"\\Windows\\last.dll\"" }).ToArray();
            Device.Lay("2", f2c);
            // An existing file that is expected to be replaced by a copy of filecopy.f2c as it was
            // before removal.
            File.WriteAllText("/SystemCF/filecopy_SocketBT.f2c", "an earlier copy");

            using (Form1 form = new Form1())
                Device.Call(form, "RemoveF2CSyncCommand");

            Assert.Equal(f2c, File.ReadAllLines("/SystemCF/filecopy_SocketBT.f2c"));
            // Only the 29 restore lines are removed; the lines before and after them keep their
            // order.
            Assert.Equal(new[] { Other, "COPY \"\\SystemCF\\last.dll\" \"\\Windows\\last.dll\"" }, File.ReadAllLines(Device.F2C));
        }
    }
}
