/*
 * Prepares the device's directories, files and device kind under this machine's root, then drives
 * Form1 from the tests through reflection. Lay resets /SystemCF and /Windows and must run before a
 * form is shown. Show, Get, Call and Click then work on that form. RestoreCommands builds the
 * lines an install is expected to append to filecopy.f2c.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SocketBTInstaller;
using Xunit;

// Every test works on the one device root, this machine's root, so none run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SocketBTInstaller.Tests
{
    /// <summary>Lays the stand-in device's state and drives the installer's form as a user would.</summary>
    static class Device
    {
        /// <summary>
        /// Obex and Stack together list the files expected both in /Windows and in the backup
        /// folder after an install, and RestoreCommands emits one line per entry in this order.
        /// </summary>
        public static readonly string[] Obex = { "BTFileBrowser.exe", "obex_socket_bt.dll", "QBeam_socket_bt.exe",
            "ReceiveViaBluetooth.exe", "ReceiveViaBluetoothDll.dll", "SendViaBluetooth.dll" };
        public static readonly string[] Stack = { "BCSPStack.dll", "BlueSocket.dll", "BtDevMan.exe", "BTDevManRes.dll",
            "BtDevWin.exe", "BTDevWinRes.dll", "BTExchange.dll", "Btvcomm.dll", "ConnectWiz2.exe", "DkUiUtils.dll",
            "Drakar.dll", "DrakarRes.dll", "DriverMan_BT.dll", "GCP.txt", "ScktBtDr.dll", "ScktIrda.cpl",
            "SDBTASckt.dll", "Setup.dll", "SIO_BT.DLL", "ToothSocket.dll", "WendyStack.dll" };
        /// <summary>
        /// Names that must be gone from the root after any install attempt, whether it succeeds or
        /// is refused.
        /// </summary>
        public static readonly string[] Extracted = { "BTObex.CE500.ARMV4I.7.0.27.5.CAB", "BTStack.CE500.ARMV4I.7.0.27.5.CAB",
            "BTFileBrowser.txt", "BtDevWin.txt", "JETTDLLEX.dll" };
        public const string Backup = "/SystemCF/SocketBTInstaller";
        public const string F2C = "/SystemCF/filecopy.f2c";

        /// <summary>An empty device of the given kind (2 is a JETT.XL/eye) whose filecopy.f2c holds the given lines.</summary>
        public static void Lay(string kind, params string[] f2c)
        {
            // The device kind reaches the installer through this variable, so it must be set
            // before the form is created.
            Environment.SetEnvironmentVariable("JETT_DEVICE", kind);
            // Deleting both trees with their contents gives every test an empty start; the Exists
            // check avoids a throw on the first run.
            foreach (string dir in new[] { "/SystemCF", "/Windows" })
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(Backup);
            Directory.CreateDirectory("/Windows/Desktop");
            File.WriteAllLines(F2C, f2c);
        }

        public static string[] RestoreCommands()
        {
            // Each entry becomes a quoted COPY from the backup folder into \Windows, for example
            // COPY "\SystemCF\SocketBTInstaller\GCP.txt" "\Windows\GCP.txt"; the two shortcuts
            // follow with \Windows\Desktop as target, giving 6 + 21 + 2 = 29 lines.
            return Obex.Concat(Stack).Select(s => "COPY \"\\SystemCF\\SocketBTInstaller\\" + s + "\" \"\\Windows\\" + s + "\"")
                .Concat(new[] { "Bluetooth File Browser.lnk", "Bluetooth Devices.lnk" }.Select(s =>
                    "COPY \"\\SystemCF\\SocketBTInstaller\\" + s + "\" \"\\Windows\\Desktop\\" + s + "\""))
                .ToArray();
        }

        public static Form1 Show()
        {
            Form1 form = new Form1();
            form.Show();
            return form;
        }

        public static T Get<T>(Form1 form, string name)
        {
            // Reads a private instance field by name; a wrong name yields a null FieldInfo and so
            // a NullReferenceException.
            return (T)typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        public static object Call(Form1 form, string method)
        {
            // Invokes a private parameterless instance method and returns what it returns.
            return typeof(Form1).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
        }

        /// <summary>Clicks the button and gives the message box it opens the answer.</summary>
        public static void Click(Form1 form, string button, DialogResult answer = DialogResult.None)
        {
            // While the click is blocked inside a modal message box, that box's message loop still
            // runs the timer's ticks, so a tick can close every form other than the tested one
            // with the given answer; disposing afterwards stops further ticks.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                    if (open != form) open.DialogResult = answer;
            };
            timer.Start();
            Get<Button>(form, button).PerformClick();
            timer.Dispose();
        }
    }
}
