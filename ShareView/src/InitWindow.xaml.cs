/*
 * Startup window that settles the video and photo folders, lets only one process run through a
 * named mutex, and then builds and shows the main panel. Its static fields are shared with other
 * windows, which read UIFolder for their images. The constructor's order matters: folders and the
 * mutex check come first, then the device SDK is initialised with this hidden window's handle, and
 * only after isExistDevice is set does the panel scan for devices.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Threading;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.IO;
using System.Windows.Interop;

namespace ShareView
{
    /// <summary>
    /// InitWindow.xaml 的互動邏輯
    /// </summary>
    public partial class InitWindow : Window
    {
        /// <summary>
        /// Captured when the type is initialised, so it is the working directory then, which may
        /// differ from the executable's folder.
        /// </summary>
        public static string StartFolder = Directory.GetCurrentDirectory() ;
        public static string VideoFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\";
        public static string PhotoFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + "\\";
        public static string RegKey = "Software\\Renmelio\\ShareView";
        /// <summary>
        /// Ends with a backslash, so callers append file names directly.
        /// </summary>
        public static string UIFolder = System.Windows.Forms.Application.StartupPath + "\\UI\\Default\\";
        [DllImport("kernel32")]
        public static extern void OutputDebugString(string lpszOutputString);
        private Mutex m;

        [DllImport("kernel32", PreserveSig = true)]
        public static extern bool GetDiskFreeSpaceEx(string lpDirectoryName,
                                            out ulong lpFreeBytesAvailable,
                                            out ulong lpTotalNumberOfBytes,
                                            out ulong lpTotalNumberOfFreeBytes);
        public static PanelForm MainPanel;
        /// <summary>
        /// False when the box SDK's init finds no device; PanelForm.ScanDevice then exits.
        /// </summary>
        public static bool isExistDevice;
        
        public InitWindow()
        {
            bool createdNew = false;
            string[] split = { "Documents" };
            string[] sArray = VideoFolder.Split(split, StringSplitOptions.None);
            if (sArray.Length > 0)
            {
                VideoFolder = sArray[0] + "Videos\\";
            }
            if (!Directory.Exists(VideoFolder))
            {
                Directory.CreateDirectory(VideoFolder);
            }

            string videofolder="";
            string photofolder="";
            RegistryKey regKey;
            // Created when missing, so the settings written under it later can be saved.
            regKey = Registry.CurrentUser.CreateSubKey(RegKey);
            if ( regKey != null) {
                // The "" default means a missing value reads as empty and leaves the built-in
                // folders in place.
                if (regKey.GetValue("VideoFolder", "") != null)
                {
                    videofolder = regKey.GetValue("VideoFolder", "").ToString();
                }
                if (regKey.GetValue("PhotoFolder", "") != null)
                {
                    photofolder = regKey.GetValue("PhotoFolder", "").ToString();
                }
                regKey.Close();
            }
            // A registry folder replaces the default after the directory creation above, so it is
            // not created here.
            if (videofolder != "")
            {
                VideoFolder = videofolder;
            }
            if (photofolder != "")
            {
                PhotoFolder = photofolder;
            }
            
            try
            {
                // Opening succeeds only when another instance already holds the name, which leads
                // to the exit below.
                m = System.Threading.Mutex.OpenExisting("ShareView_MUX");
            }
            catch (System.Threading.WaitHandleCannotBeOpenedException)
            {
                createdNew = true;
            }
            catch
            {
                // Any failure other than "not found", such as denied access to the name, ends the
                // process too.
                System.Environment.Exit(0);
            }
            if (createdNew)
            {
                // The mutex is held in a field for the process lifetime so the name stays taken
                // while this instance runs. If another instance created it in the meantime, this
                // one exits.
                m = new Mutex(true, "ShareView_MUX", out createdNew);
                if (!createdNew)
                    System.Environment.Exit(0);
            }
            else
            {
                System.Environment.Exit(0);
            }
            InitializeComponent();
            // The window stays hidden; EnsureHandle below still creates its native handle for the
            // SDK without showing it.
            this.Hide();
            InitWindow.MainPanel = new PanelForm();
            // init answers -2 when it can not find any devices.
            isExistDevice = InitWindow.MainPanel.StreamTSSetup.init(new WindowInteropHelper(this).EnsureHandle()) != -2;
            // Must follow the init call, because it reads isExistDevice set on the line above.
            InitWindow.MainPanel.ScanDevice();
            InitWindow.MainPanel.Show();
            InitWindow.MainPanel.SetupWindowSF.initialLanguage();

        }
    }
}
