/*
 * Installs and removes a set of Bluetooth programs and libraries on a Windows CE device from a
 * single form. Install first extracts the embedded cab and text files, plus JETTDLLEX.dll, to the
 * root folder. It then asks the native IsJETTCE whether the device qualifies. If it does, install
 * ends two running programs, empties the backup folder \SystemCF\SocketBTInstaller, runs the m_sF3
 * entries through wceload, copies the resulting files into that folder, and appends COPY lines for
 * them to \SystemCF\filecopy.f2c. Uninstall ends the same programs and deletes the desktop
 * shortcuts, backup files, \Windows copies, registry values and f2c lines, driven by the same
 * three name arrays.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using Microsoft.Win32;
using System.Threading;


namespace SocketBTInstaller
{
    /// <summary>
    /// The form is the whole installer. Both button handlers run every step synchronously on the UI
    /// thread, so the window only responds during the Application.DoEvents calls placed between
    /// steps.
    /// </summary>
    public class Form1 : System.Windows.Forms.Form
    {
		#region Native
		/// <summary>
		/// Exported by JETTDLLEX.dll. btnInstall_Click accepts only a return value of 2, and
		/// GenerateAll writes this DLL into the root folder before the first call.
		/// </summary>
		[DllImport("JETTDLLEX.dll")]
		private static extern int IsJETTCE();
		#endregion
        //List of files need to be replaced by installation
        string[] m_sF={"BTFileBrowser.exe","obex_socket_bt.dll","QBeam_socket_bt.exe",
                          "ReceiveViaBluetooth.exe","ReceiveViaBluetoothDll.dll","SendViaBluetooth.dll"
                   };
        /// <summary>
        /// This is a second list of \Windows file names, handled like m_sF. InstallAll backs them
        /// up, CleanupWindowFiles and CleanupFiles delete them, and ModifyF2CFile writes a COPY
        /// line for each.
        /// </summary>
        string[] m_sF2={"BCSPStack.dll","BlueSocket.dll","BtDevMan.exe","BTDevManRes.dll",
                           "BtDevWin.exe","BTDevWinRes.dll","BTExchange.dll","Btvcomm.dll",
                           "ConnectWiz2.exe","DkUiUtils.dll","Drakar.dll","DrakarRes.dll",
                           "DriverMan_BT.dll","GCP.txt","ScktBtDr.dll","ScktIrda.cpl",
                           "SDBTASckt.dll","Setup.dll","SIO_BT.DLL","ToothSocket.dll", 
                           "WendyStack.dll"
                   };
        /// <summary>
        /// These are root-folder items rather than \Windows ones. GenerateAll extracts each from
        /// the embedded resources, RunBatchFile passes each to wceload, InstallAll copies each into
        /// the backup folder, and CleanupFiles deletes each from the root. The two .txt entries
        /// become the .lnk shortcuts in the backup folder.
        /// </summary>
        string[] m_sF3={"BTObex.CE500.ARMV4I.7.0.27.5.CAB","BTStack.CE500.ARMV4I.7.0.27.5.CAB"
                         ,"BTFileBrowser.txt","BtDevWin.txt"
                  };          
          
        public Form1()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button btnInstall;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnUninstall;
        /// <summary>
        /// progressBar1's Maximum of 10, with the default Minimum of 0, is the range UpdateProgBar
        /// wraps around in and Warmboot counts down through.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.btnInstall = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnUninstall = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(16, 154);
            this.progressBar1.Maximum = 10;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(276, 24);
            // 
            // btnInstall
            // 
            this.btnInstall.Location = new System.Drawing.Point(24, 44);
            this.btnInstall.Name = "btnInstall";
            this.btnInstall.Size = new System.Drawing.Size(86, 40);
            this.btnInstall.TabIndex = 4;
            this.btnInstall.Text = "Install";
            this.btnInstall.Click += new System.EventHandler(this.btnInstall_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(11, 94);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(282, 52);
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(2, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(314, 24);
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnUninstall
            // 
            this.btnUninstall.Location = new System.Drawing.Point(200, 46);
            this.btnUninstall.Name = "btnUninstall";
            this.btnUninstall.Size = new System.Drawing.Size(86, 40);
            this.btnUninstall.TabIndex = 0;
            this.btnUninstall.Text = "Uninstall";
            this.btnUninstall.Click += new System.EventHandler(this.btnUninstall_Click);
            // 
            // Form1
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(322, 214);
            this.Controls.Add(this.btnUninstall);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnInstall);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "SocketBTInstaller";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main()
        {
            Application.Run(new Form1());
        }

        private void Form1_Load(object sender, System.EventArgs e)
        {
            this.Text = "SocketBTInstallerXL   93127(" + Assembly.GetExecutingAssembly().GetName().Version + ")";
        }

        //Remove evething from a previous install, don't need to check
        //whether the SocketBTInstaller is there in the first place.
        private void btnUninstall_Click(object sender, System.EventArgs e)
        {
            DialogResult dr;
            dr = MessageBox.Show("Do you want to remove SocketBTInstaller?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (dr == DialogResult.No)
                return;
            // Both buttons stay disabled while UninstallALL runs, because its DoEvents calls would
            // otherwise let a second click start a nested run.
            btnInstall.Enabled = false;
            btnUninstall.Enabled = false;
            lblStatus.Text = "";
            progressBar1.Value = progressBar1.Minimum;

            UninstallALL();

            // No result from UninstallALL is checked before this text is set.
            lblStatus.Text = "Uninstallation Successful!";
            progressBar1.Value = progressBar1.Maximum;
            btnInstall.Enabled = true;
            btnUninstall.Enabled = true;
        }



        //Runs cab files regardless whether they are already there.
        private void btnInstall_Click(object sender, System.EventArgs e)
        {
            btnInstall.Enabled = false;
            btnUninstall.Enabled = false;

            // Writes the cab and text files and JETTDLLEX.dll to the root. This must come before
            // the device check because IsJETTCE lives in that DLL.
            GenerateAll();		//	New	Install Routine
			
			
			
			#region Device check
			// Any value other than 2 stops the install. The files just extracted to the root,
			// JETTDLLEX.dll included, are removed before returning. Nothing under \Windows or
			// \SystemCF has been changed at this point.
			if (IsJETTCE() != 2)
			{
				CleanupFiles("\\");

				lblStatus.ForeColor = Color.Red;
				lblStatus.Text = "SocketBTInstallerXL can not be allowed to install on a NON-JETT.XL/eye device!";

				progressBar1.Value = progressBar1.Maximum;
				btnInstall.Enabled = true;
				btnUninstall.Enabled = true;
				return;				
			}
			#endregion					

            // PreCleanup empties the backup folder before the cabs run, so InstallAll's backup
            // holds only files copied in this run.
            PreCleanup();

            RunBatchFile();

            InstallAll();

            // The root copies are removed only now, because InstallAll reads the m_sF3 items from
            // the root when backing them up.
            CleanupFiles("\\");

            lblStatus.Text = "Installation Successful!";
            progressBar1.Value = progressBar1.Maximum;
            btnInstall.Enabled = true;
            btnUninstall.Enabled = true;
        }

        private void InstallAll()
        {

            lblStatus.Text = "Start Installation...";
            Application.DoEvents();


            // The folder is created only when absent. On install, PreCleanup has already emptied
            // it of files.
            if (!Directory.Exists("\\SystemCF\\SocketBTInstaller")) Directory.CreateDirectory("\\SystemCF\\SocketBTInstaller");


            //Backup programs that will be modified by installation
            foreach (string s in m_sF)
            {
                // Names missing from \Windows are skipped silently. Present ones overwrite any
                // earlier backup because the overwrite flag is true.
                if (File.Exists("\\Windows\\" + s))
                {
                    lblStatus.Text = "Backup \\SystemCF\\SocketBTInstaller\\" + s;
                    UpdateProgBar();
                    Application.DoEvents();
                    File.Copy("\\Windows\\" + s, "\\SystemCF\\SocketBTInstaller\\" + s, true);
                }
            }

            foreach (string s in m_sF2)
            {
                if (File.Exists("\\Windows\\" + s))
                {
                    lblStatus.Text = "Backup \\SystemCF\\SocketBTInstaller\\" + s;
                    UpdateProgBar();
                    Application.DoEvents();
                    File.Copy("\\Windows\\" + s, "\\SystemCF\\SocketBTInstaller\\" + s, true);
                }
            }

            foreach (string s in m_sF3)
            {
                // m_sF3 items are read from the root, where GenerateAll put them, not from
                // \Windows.
                if (File.Exists("\\" + s))
                {
                    lblStatus.Text = "Backup \\SystemCF\\SocketBTInstaller\\" + s;
                    UpdateProgBar();
                    Application.DoEvents();
                    File.Copy("\\" + s, "\\SystemCF\\SocketBTInstaller\\" + s, true);
                }

            }

            // The rename runs only when the .lnk does not exist yet; otherwise the .txt stays
            // under its old name. After PreCleanup has emptied the folder, the .lnk is absent, so
            // the rename happens.
            if (File.Exists("\\SystemCF\\SocketBTInstaller\\BTFileBrowser.txt"))
            {
                if (!File.Exists("\\SystemCF\\SocketBTInstaller\\Bluetooth File Browser.lnk"))
                    File.Move("\\SystemCF\\SocketBTInstaller\\BTFileBrowser.txt", "\\SystemCF\\SocketBTInstaller\\Bluetooth File Browser.lnk");
            }

            if (File.Exists("\\SystemCF\\SocketBTInstaller\\BtDevWin.txt"))
            {
                if (!File.Exists("\\SystemCF\\SocketBTInstaller\\Bluetooth Devices.lnk"))
                    File.Move("\\SystemCF\\SocketBTInstaller\\BtDevWin.txt", "\\SystemCF\\SocketBTInstaller\\Bluetooth Devices.lnk");
            }

            //Backup SocketBTInstaller, if this install is NOT running from this directory
            if (Assembly.GetExecutingAssembly().Location.Replace('/', '\\').ToLower() != ("\\SystemCF\\SocketBTInstaller\\" + Assembly.GetExecutingAssembly().GetName().Name + ".exe").ToLower())
            {
                lblStatus.Text = "Backup SocketBTInstaller file...";
                UpdateProgBar();
                Application.DoEvents();
                // The old copy is deleted first, with its attributes cleared, because File.Copy
                // with overwrite throws on a read-only target.
                DeleteFile("\\SystemCF\\SocketBTInstaller\\" + Assembly.GetExecutingAssembly().GetName().Name + ".exe");
                // Location is normalised to backslashes so it matches the form of the folder paths
                // built here.
                File.Copy(Assembly.GetExecutingAssembly().Location.Replace('/', '\\'), "\\SystemCF\\SocketBTInstaller\\" + Assembly.GetExecutingAssembly().GetName().Name + ".exe", true);
            }

            lblStatus.Text = "Modifying F2C file...";
            UpdateProgBar();
            Application.DoEvents();

            //Windows file sync config
            ModifyF2CFile();
        }

        private void PreCleanup()
        {
            lblStatus.Text = "Shutdown pre-existing process...";
            UpdateProgBar();
            Application.DoEvents();
            // KillProcess is given bare executable names. These are the two programs whose
            // executables appear in m_sF and m_sF2, so they are not running while those files are
            // replaced.
            MyProcess mp = new MyProcess();
            mp.KillProcess("BTFileBrowser.exe");
            mp.KillProcess("BtDevWin.exe");

            // Waits one second after the kill requests before files are touched. Nothing checks
            // that the processes actually exited.
            Thread.Sleep(1000);


            lblStatus.Text = "Cleaning pre-existing SystemCF files...";
            UpdateProgBar();
            Application.DoEvents();

            // Deletes only the files directly in the backup folder; subfolders stay. If the
            // installer itself runs from there, its .exe is kept.
            CleanupAllFile("\\SystemCF\\SocketBTInstaller");
        }

        private void RunBatchFile()
        {

            lblStatus.Text = "Running cab files...";
            UpdateProgBar();
            Application.DoEvents();

            Thread.Sleep(1000);

            foreach (string sFile in m_sF3)
            {
                lblStatus.Text = "Running cab files:" + sFile;
                // UpdateProgBar is called twice per entry, so four entries move the bar eight
                // steps with wrapping. Starting at 3, the bar ends the entries at 5, 7, 9, and
                // then 10 followed by 1.
                UpdateProgBar();
                UpdateProgBar();
                Application.DoEvents();

                // Every m_sF3 entry, including the two .txt files, is handed to wceload with
                // /noui. Each run is waited for, so entries are processed one after another in
                // array order.
                System.Diagnostics.Process p = System.Diagnostics.Process.Start("wceload", "/noui " + sFile);
                p.WaitForExit();
            }

        }

        private void UninstallALL()
        {
            lblStatus.Text = "Uninstalling...";
            UpdateProgBar();
            Application.DoEvents();

            // These Sleep calls only pace the status messages. The DoEvents before each one lets
            // the new label text paint first.
            Thread.Sleep(500);
            lblStatus.Text = "Shutdown pre-existing process...";
            UpdateProgBar();
            Application.DoEvents();


            Thread.Sleep(500);

            // Ends the same two programs as PreCleanup, so their files in \Windows and the backup
            // folder can be deleted below.
            MyProcess mp = new MyProcess();
            mp.KillProcess("BTFileBrowser.exe");
            mp.KillProcess("BtDevWin.exe");

            Thread.Sleep(1000);

            lblStatus.Text = "Removing shortcuts...";
            UpdateProgBar();
            Application.DoEvents();


            Thread.Sleep(500);

            // These desktop paths are the targets of the two .lnk COPY lines that ModifyF2CFile
            // writes.
            if (File.Exists("\\Windows\\Desktop\\Bluetooth File Browser.lnk"))
            {
                DeleteFile("\\Windows\\Desktop\\Bluetooth File Browser.lnk");
            }

            if (File.Exists("\\Windows\\Desktop\\Bluetooth Devices.lnk"))
            {
                DeleteFile("\\Windows\\Desktop\\Bluetooth Devices.lnk");
            }


            lblStatus.Text = "Removing program files...";
            UpdateProgBar();
            Application.DoEvents();

            Thread.Sleep(500);

            //uninstall files except files in \\SystemCF\\SocketBTInstaller if SocketBTInstaller is
            //not running in this directory

            CleanupAllFile("\\SystemCF\\SocketBTInstaller");

            // When the installer runs from the backup folder, its own .exe is still there after
            // CleanupAllFile and is in use, so the folder is kept. Otherwise it is deleted
            // recursively, only when it has no subdirectories.
            if (Assembly.GetExecutingAssembly().Location.Replace('/', '\\').ToLower() != ("\\SystemCF\\SocketBTInstaller\\" + Assembly.GetExecutingAssembly().GetName().Name + ".exe").ToLower())
            {

                if (Directory.Exists("\\SystemCF\\SocketBTInstaller"))
                {
                    DirectoryInfo di = new DirectoryInfo("\\SystemCF\\SocketBTInstaller");
                    if (di.GetDirectories().Length == 0)
                    {
                        di.Attributes = FileAttributes.Normal;
                        di.Delete(true);
                    }
                }
            }

            //Cleanup dumb leave overs
            CleanupWindowFiles();

            lblStatus.Text = "Remove registry values...";
            Thread.Sleep(500);
            UpdateProgBar();
            Application.DoEvents();

            //Remove install reg values
            RemoveSocketBTInstallReg();

            lblStatus.Text = "Editing filecopy file...";
            UpdateProgBar();
            Application.DoEvents();

            Thread.Sleep(500);

            // Runs last. The first line it removes also triggers a backup of the original f2c
            // file.
            RemoveF2CSyncCommand();
        }

        /// <summary>
        /// Each key is opened writable. DeleteValue with false ignores a missing value, so repeated
        /// uninstalls do not throw here. Any other error ends the method silently, skipping
        /// whatever values remain.
        /// </summary>
        private void RemoveSocketBTInstallReg()
        {
            try
            {
                RegistryKey RK;
                RK = Registry.LocalMachine;
                // A key that is absent is skipped, so the other key's values are still removed.
                RK = RK.OpenSubKey("SOFTWARE\\Apps\\Socket Bluetooth OBEX Software", true);
                if (RK != null)
                {
                    RK.DeleteValue("Instl", false);
                    RK.DeleteValue("InstlDirCnt", false);
                    RK.DeleteValue("InstlDir", false);
                    RK.Close();
                }

                RK = Registry.LocalMachine;
                RK = RK.OpenSubKey("SOFTWARE\\Apps\\Socket Bluetooth Software", true);
                if (RK != null)
                {
                    RK.DeleteValue("Instl", false);
                    RK.DeleteValue("InstlDirCnt", false);
                    RK.DeleteValue("InstlDir", false);
                    RK.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deletes the m_sF and m_sF2 names from \Windows but not the m_sF3 items, which only ever
        /// live in the root and backup folder. DeleteFile swallows its own errors, so a locked file
        /// is skipped and the loops carry on.
        /// </summary>
        private void CleanupWindowFiles()
        {
            try
            {
                foreach (string s in m_sF)
                {
                    if (File.Exists("\\Windows\\" + s))
                    {
                        lblStatus.Text = "Cleaning \\Windows\\" + s;
                        UpdateProgBar();
                        Application.DoEvents();
                        DeleteFile("\\Windows\\" + s);
                    }
                }

                foreach (string s in m_sF2)
                {
                    if (File.Exists("\\Windows\\" + s))
                    {
                        lblStatus.Text = "Cleaning \\Windows\\" + s;
                        UpdateProgBar();
                        Application.DoEvents();
                        DeleteFile("\\Windows\\" + s);
                    }
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Counts the bar down from 10 to 0, one step per half second. That is 11 steps, about 5.5
        /// seconds, before Functions.OpenExternalProgram is called with WarmBoot.exe and the
        /// argument YES.
        /// </summary>
        private void Warmboot()
        {
            Functions myFunction = new Functions();


            lblStatus.Text = "Warm boot...";
            for (int i = 10; i >= 0; i--)
            {
                progressBar1.Value = i;
                Application.DoEvents();
                Thread.Sleep(500);
            }
            myFunction.OpenExternalProgram("WarmBoot.exe", "YES");
        }



        /// <summary>
        /// The CleanupFiles call below deletes leftovers in the root, clearing their attributes,
        /// because File.Create in RegenerateUpdateFiles throws on a read-only file.
        /// </summary>
        private void GenerateAll()
		{
            lblStatus.Text = "Cleaning pre-existing files...";
            UpdateProgBar();
            Application.DoEvents();

            //Cleanup first
            CleanupFiles("\\");

            lblStatus.Text = "Regenerating files...";
            Application.DoEvents();
            foreach (string sFile in m_sF3)
            {
                lblStatus.Text = "Regenerating files:" + sFile;
                UpdateProgBar();
                Application.DoEvents();
                // Type 3 selects the resource name without the BTObex or BTStack part, so each
                // file is expected directly under SocketBTInstaller.Resources.
                RegenerateUpdateFiles(sFile, 3);
            }

			
			// The native DLL is extracted to the root as well, so it exists before
			// btnInstall_Click calls IsJETTCE.
			RegenerateUpdateFiles("JETTDLLEX.dll", 3);
		}




        /// <summary>
        /// Copies one embedded resource to the root under the same name. iType picks the prefix: 1
        /// gives SocketBTInstaller.Resources.BTObex., 2 gives SocketBTInstaller.Resources.BTStack.,
        /// and any other value gives SocketBTInstaller.Resources. For example, "Setup.dll" with 2
        /// reads SocketBTInstaller.Resources.BTStack.Setup.dll and writes \Setup.dll. A resource
        /// that is not found fails before File.Create, leaving no file; every failure is swallowed,
        /// so callers get no signal.
        /// </summary>
        private void RegenerateUpdateFiles(string sFile, int iType)
        {
            try
            {
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                Stream myStream;
                if (iType == 1)
                    myStream = myAssembly.GetManifestResourceStream("SocketBTInstaller.Resources.BTObex." + sFile);
                else if (iType == 2)
                    myStream = myAssembly.GetManifestResourceStream("SocketBTInstaller.Resources.BTStack." + sFile);
                else
                    myStream = myAssembly.GetManifestResourceStream("SocketBTInstaller.Resources." + sFile);

                byte[] arrData = new byte[myStream.Length];
                // The whole resource is read with a single Read call into a buffer sized from the
                // stream length.
                myStream.Read(arrData, 0, arrData.Length);
                myStream.Close();
                Stream outPut = File.Create("\\" + sFile);
                outPut.Write(arrData, 0, arrData.Length);
                outPut.Close();
            }
            catch
            {
            }
        }



        //remove every file form sDir
        private void CleanupAllFile(string sDir)
        {
            // Only files directly in sDir are deleted, each after clearing its attributes.
            // Subfolders and a missing sDir are left alone. There is no catch here, so a failed
            // delete throws to the caller.
            bool bExcludeSelf = false;

            if (Directory.Exists(sDir))
            {
                DirectoryInfo di = new DirectoryInfo(sDir);
                // The running exe's path, in the device's form, is compared with sDir plus "\" plus
                // the assembly name and ".exe", ignoring case. With sDir "\SystemCF\SocketBTInstaller",
                // this matches only when the installer was started from that folder.
                if (Assembly.GetExecutingAssembly().Location.Replace('/', '\\').ToLower() == (sDir + "\\" + Assembly.GetExecutingAssembly().GetName().Name + ".exe").ToLower())
                    bExcludeSelf = true;
                foreach (FileInfo fi in di.GetFiles())
                {
                    if (bExcludeSelf == false)
                    {
                        fi.Attributes = FileAttributes.Normal;
                        fi.Delete();
                    }
                    else
                    {
                        // The name check ignores case. If the assembly is named Setup, both
                        // Setup.exe and setup.EXE are kept.
                        if (fi.Name.ToLower() != (Assembly.GetExecutingAssembly().GetName().Name + ".exe").ToLower())
                        {
                            fi.Attributes = FileAttributes.Normal;
                            fi.Delete();
                        }
                    }
                }

            }
        }

        //Cleanup files listed in m_sF, m_sF2 and m_sF3
        private void CleanupFiles(string sPath)
        {
            // One try covers all four passes, so the first exception silently stops every deletion
            // after it. sPath is joined to each name directly and must end in a backslash; callers
            // pass "\".
            try
            {
                FileInfo fi = null;
                foreach (string s in m_sF)
                {
                    if (File.Exists(sPath + s))
                    {
                        fi = new FileInfo(sPath + s);
                        fi.Attributes = FileAttributes.Normal;
                        File.Delete(sPath + s);
                    }

                }
                foreach (string s in m_sF2)
                {
                    if (File.Exists(sPath + s))
                    {
                        fi = new FileInfo(sPath + s);
                        fi.Attributes = FileAttributes.Normal;
                        File.Delete(sPath + s);
                    }

                }
                foreach (string s in m_sF3)
                {
                    if (File.Exists(sPath + s))
                    {
                        fi = new FileInfo(sPath + s);
                        fi.Attributes = FileAttributes.Normal;
                        File.Delete(sPath + s);
                    }
                }
				
                // JETTDLLEX.dll is removed too, since GenerateAll extracts it next to the m_sF3
                // files.
                if (File.Exists(sPath + "JETTDLLEX.dll"))
                {
                    fi = new FileInfo(sPath + "JETTDLLEX.dll");
                    fi.Attributes = FileAttributes.Normal;
                    File.Delete(sPath + "JETTDLLEX.dll");
                }								
								
								
            }
            catch
            {
            }
        }

        /// <summary>
        /// Attributes are cleared first because deleting a read-only file throws. A missing path is
        /// skipped and any other error is swallowed, so callers cannot tell whether the file is
        /// gone.
        /// </summary>
        private void DeleteFile(string sf)
        {
            try
            {
                FileInfo fi = null;
                if (File.Exists(sf))
                {
                    fi = new FileInfo(sf);
                    fi.Attributes = FileAttributes.Normal;
                    File.Delete(sf);
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Steps the bar by one and wraps instead of exceeding Maximum. With Maximum 10 and Minimum
        /// 0, a value of 9 becomes 10 and a value of 10 becomes 1, so the bar shows activity rather
        /// than overall progress.
        /// </summary>
        private void UpdateProgBar()
        {
            if (progressBar1.Value == progressBar1.Maximum) progressBar1.Value = progressBar1.Minimum;
            progressBar1.Value = progressBar1.Value + 1;
        }

        /// <summary>
        /// Writes a one-line text shortcut of the form count#command. Destination "\Program
        /// Files\a.exe" (20 characters) with parameters "-x" gives 20 + 2 + 1 = 23, and the file
        /// holds 23#"\Program Files\a.exe" -x. Any exception shows a message box and returns false.
        /// </summary>
        private bool CreateLink(string destination, string shortCut, string parameters)
        {
            try
            {
                bool bQuotedFilePath = false;

                //remove trailing and heading white spaces
                destination = destination.Trim();

                //if the destination path has any white spaces
                //we need to quote it
                if (destination.IndexOfAny(" ".ToCharArray(), 0) > -1)
                    bQuotedFilePath = true;

                //concatenate destination file path and params
                string command = destination;
                int iLength = destination.Length + parameters.Length + 1;

                //if quoted, quote it again after field length has been computed
                if (bQuotedFilePath)
                    command = "\"" + command + "\"";

                //concat params
                if (parameters != null && parameters.Length > 0)
                    command = command + " " + parameters;

                //write it in the ASCII format
                FileStream fs = new FileStream(shortCut, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(iLength.ToString() + "#" + command);
                sw.Close();
                fs.Close();
            }
            catch
            {
                MessageBox.Show("Failed to create shortcut!");
                return false;
            }

            return true;
        }

        private void ModifyF2CFile()
        {
            // Adds a whitespace-only line. AppendF2C compares trimmed text, so this line is
            // skipped whenever the file already has any blank line.
            AppendF2C("  ");

            // No m_sF entry equals BTFileBrowser.txt and no m_sF2 entry equals BtDevWin.txt, so
            // every name in both lists gets a line. For example, Setup.dll gives COPY
            // "\SystemCF\SocketBTInstaller\Setup.dll" "\Windows\Setup.dll".
            foreach (string sFileName in m_sF)
            {
                if (sFileName != "BTFileBrowser.txt")
                {
                    AppendF2C("COPY \"\\SystemCF\\SocketBTInstaller\\" + sFileName + "\" \"\\Windows\\" + sFileName + "\"");
                }
            }
            foreach (string sFileName in m_sF2)
            {
                if (sFileName != "BtDevWin.txt")
                {
                    AppendF2C("COPY \"\\SystemCF\\SocketBTInstaller\\" + sFileName + "\" \"\\Windows\\" + sFileName + "\"");
                }
            }
            // These two lines name the shortcuts InstallAll renamed in the backup folder as
            // sources, and the desktop paths UninstallALL deletes as targets.
            AppendF2C("COPY \"\\SystemCF\\SocketBTInstaller\\Bluetooth File Browser.lnk\" \"\\Windows\\Desktop\\Bluetooth File Browser.lnk\"");
            AppendF2C("COPY \"\\SystemCF\\SocketBTInstaller\\Bluetooth Devices.lnk\" \"\\Windows\\Desktop\\Bluetooth Devices.lnk\"");
        }

        /// <summary>
        /// Appends one line to \SystemCF\filecopy.f2c unless an equal line is already there,
        /// comparing trimmed, lower-cased text. Repeating a command, even with different case or
        /// spacing, adds it only once. A missing file is created empty, and attributes are reset so
        /// a read-only file can be appended to. I/O errors are not caught here.
        /// </summary>
        private static void AppendF2C(string NewCmd)
        {
            string sFilename = "\\SystemCF\\filecopy.f2c";

            if (!File.Exists(sFilename))
            {
                FileStream fs = File.Create(sFilename);
                fs.Close();
            }
            else
            {
                FileInfo fi = new FileInfo(sFilename);
                fi.Attributes = FileAttributes.Normal;
            }

            //Check whether NewCmd is already there:
            bool bCmdExists = false;

            using (StreamReader inStream = new StreamReader(File.OpenRead(sFilename)))
            {
                String line;
                while (inStream.Peek() >= 0)
                {
                    line = inStream.ReadLine();
                    if (line.Trim().ToLower() == NewCmd.Trim().ToLower())
                    {
                        bCmdExists = true;
                        break;
                    }
                }
            }

            if (!bCmdExists)
            {
                using (StreamWriter newStream = new StreamWriter(File.Open(sFilename, FileMode.Append)))
                {
                    newStream.WriteLine(NewCmd);
                }
            }

        }

        /// <summary>
        /// Removes the same lines ModifyF2CFile adds, except the blank one. Only the first call
        /// passes true. The f2c file as it stood before any removal is moved to
        /// filecopy_SocketBT.f2c only if that first line, for BTFileBrowser.exe, was present; later
        /// calls just rewrite the file.
        /// </summary>
        private void RemoveF2CSyncCommand()
        {
            bool bBackup = false;

            foreach (string sFileName in m_sF)
            {
                if (sFileName != "BTFileBrowser.txt")
                {
                    if (!bBackup)
                    {
                        RemoveF2Command("COPY \"\\SystemCF\\SocketBTInstaller\\" + sFileName + "\" \"\\Windows\\" + sFileName + "\"", true);
                        bBackup = true;
                    }
                    else
                    {
                        RemoveF2Command("COPY \"\\SystemCF\\SocketBTInstaller\\" + sFileName + "\" \"\\Windows\\" + sFileName + "\"", false);
                    }
                }
            }
            foreach (string sFileName in m_sF2)
            {
                if (sFileName != "BtDevWin.txt")
                {
                    RemoveF2Command("COPY \"\\SystemCF\\SocketBTInstaller\\" + sFileName + "\" \"\\Windows\\" + sFileName + "\"", false);
                }
            }
            RemoveF2Command("COPY \"\\SystemCF\\SocketBTInstaller\\Bluetooth File Browser.lnk\" \"\\Windows\\Desktop\\Bluetooth File Browser.lnk\"", false);
            RemoveF2Command("COPY \"\\SystemCF\\SocketBTInstaller\\Bluetooth Devices.lnk\" \"\\Windows\\Desktop\\Bluetooth Devices.lnk\"", false);
        }

        /// <summary>
        /// Rewrites filecopy.f2c without every line that matches NewCmd after trimming and ignoring
        /// case, so duplicates go too. The kept lines stream into filecopy_new.f2c. If nothing
        /// matched, that file is discarded and the original stays. Otherwise the original is moved
        /// to the backup name when bBackup is true, or deleted, and the new file takes its name. A
        /// missing filecopy.f2c makes the call do nothing.
        /// </summary>
        private void RemoveF2Command(string NewCmd, bool bBackup)
        {
            string sFilename = "\\SystemCF\\filecopy.f2c";

            if (!File.Exists(sFilename))
            {
            }
            else
            {
                FileInfo fi = new FileInfo(sFilename);
                fi.Attributes = FileAttributes.Normal;

                bool bCmdExists = false;

                StreamWriter outStream = new StreamWriter("\\SystemCF\\filecopy_new.f2c");

                using (StreamReader inStream = new StreamReader(File.OpenRead(sFilename)))
                {
                    String line;
                    while (inStream.Peek() >= 0)
                    {
                        line = inStream.ReadLine();
                        if (line.Trim().ToLower() == NewCmd.Trim().ToLower())
                        {
                            bCmdExists = true;
                            continue;
                        }
                        else
                            outStream.WriteLine(line);
                    }
                }

                outStream.Close();

                if (!bCmdExists)
                {
                    DeleteFile("\\SystemCF\\filecopy_new.f2c");
                }
                else
                {
                    if (bBackup)
                    {
                        DeleteFile("\\SystemCF\\filecopy_SocketBT.f2c");
                        // The previous backup is deleted first because File.Move fails when the
                        // target exists.
                        File.Move("\\SystemCF\\filecopy.f2c", "\\SystemCF\\filecopy_SocketBT.f2c");
                    }

                    // After a backup move the original path is already gone, so this delete only
                    // matters when bBackup is false.
                    DeleteFile("\\SystemCF\\filecopy.f2c");
                    File.Move("\\SystemCF\\filecopy_new.f2c", "\\SystemCF\\filecopy.f2c");
                }
            }
        }



        private void SetActiveConfigReg()
        {
        }
    }
}
