/*
 * Drives the main control panel for a networked capture box: it finds the box on the LAN, connects
 * to it, and turns clicks on image buttons into preview, snapshot, recording, live-stream and
 * setup calls on one shared TSStreaming object. Mode state lives in a few flags: isConnect gates
 * the transport buttons, isPlay gates volume, snapshot and recording, and isCaptureMode and
 * isCapture track recording. UpdateCaptureStatus is where those flags, the mode label and the
 * button images change together. Dispatcher timers do the background work: a clock refresh, a
 * per-second record counter, and a two-second poll that reads live-stream status and client count,
 * counts failed polls and rescans after a disconnect. Two zero-interval timers push a snapshot or
 * an error box to a later dispatcher turn, so the click handler returns before the work runs.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Globalization;
using System.Windows.Markup;
using System.Xml.XPath;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32;
using System.Resources;
using System.Threading;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using System.Net;
using System.Net.Sockets;

using TalviVelUtility;
using TalviVel;

using System.Windows.Interop;
using System.Drawing.Imaging;


namespace ShareView
{
    /// <summary>
    /// PanelForm.xaml 的互動邏輯
    /// </summary>
    public partial class PanelForm : Window
    {
        /// <summary>
        /// Mode passed to UpdateCaptureStatus. Nothing, Play and Capture describe local preview and
        /// recording. LiveIsRunning and NOLive come from the live-stream poll and mainly change the
        /// mode label.
        /// </summary>
        public enum eCaptureStatus
        {
            Nothing = 0,
            Play = 1,
            Capture = 2,
            Snapshot = 3,
            LiveIsRunning = 4,
            NOLive = 5
        };
        /// <summary>
        /// Win32 call that writes a string to an attached debugger. Here it only traces the
        /// firmware version read in ScanDevice.
        /// </summary>
        [DllImport("KERNEL32.DLL", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern void OutputDebugString(string Text);

        /// <summary>
        /// One setup window and one message window are created with the panel and reused. The setup
        /// window also holds the shared connection data: found addresses, client counts, firmware
        /// bases and the picture and stream settings.
        /// </summary>
        public SetupWindow SetupWindowSF = new SetupWindow();
        public ShowMessage ShowMessageSF = new ShowMessage();

        /// <summary>
        /// Preview window. It is created when preview starts and closed and set to null when
        /// preview stops, so a non-null value means a preview window is open.
        /// </summary>
        public TVForm StreamTVWindow;
        
        /// <summary>
        /// Last "hh:mm:ss" recording time written by CaptureTimer_Tick and reset by the Capture
        /// case of UpdateCaptureStatus.
        /// </summary>
        public string TimeMessage = string.Empty;
        public int tBitrate;
        /// <summary>
        /// Set to -1 when the connection is lost.
        /// </summary>
        public int currentResolution = -1;

        /// <summary>
        /// Index into the scanned address list of the box in use. Every connect path here sets it
        /// to 0.
        /// </summary>
        public int connectServerNumber = 0;
        public int CurrentRes = -1;

        /// <summary>
        /// True once connectServer has been called on a scanned address. RTMPTimer_Tick clears it
        /// after three failed polls in a row, and its next tick then rescans.
        /// </summary>
        public bool isConnect = false;
        /// <summary>
        /// Set true by UpdateCaptureStatus(Play). Volume, snapshot and record clicks do nothing
        /// while it is false.
        /// </summary>
        public bool isPlay = false;

        /// <summary>
        /// Ten-second timer that only refreshes the date and time label.
        /// </summary>
        protected DispatcherTimer Timer = null;
        /// <summary>
        /// One-second recording timer. The Capture case of UpdateCaptureStatus starts it and the
        /// Nothing and Play cases stop it.
        /// </summary>
        public DispatcherTimer CaptureTimer = null;

        /// <summary>
        /// Two-second live-stream and connection poll. It stops itself at the start of each tick
        /// and restarts at the end.
        /// </summary>
        protected DispatcherTimer RTMPTimer = null;
        /// <summary>
        /// Zero-interval one-shot timers. A click starts one, and its tick stops it before doing
        /// the work, so the work runs on a later dispatcher turn, after the click handler has
        /// returned.
        /// </summary>
        protected DispatcherTimer SnapShotTimer = null;
        protected DispatcherTimer HandleAllErrorTimer = null;

        /// <summary>
        /// Single handle to the box used for every device call. It is built at the end of the
        /// constructor, after the language is set.
        /// </summary>
        public TalviVel.GC.TSStreaming StreamTSSetup = null;
        /// <summary>
        /// Recording state that was asked for; isCaptureMode below is the state actually entered
        /// through UpdateCaptureStatus. Recording compares the two to decide whether to start or
        /// stop.
        /// </summary>
        public bool isCapture = false;
        private bool isCaptureMode = false;
        /// <summary>
        /// Seconds since recording started, counted by CaptureTimer_Tick and shown as hh:mm:ss.
        /// </summary>
        private int capturetime = 0;
        /// <summary>
        /// Tick count while live is running, used only to blink the live LED every other two-second
        /// tick.
        /// </summary>
        private int RTMPtime = 0;
        /// <summary>
        /// Filled by getRTMP. A value of 1 is treated as live streaming running, and anything else
        /// as not running.
        /// </summary>
        private int RTMPStatus = 0;
        /// <summary>
        /// Tracks whether the volume slider panel is open. imVolume clicks toggle it and
        /// LoadConnectImage clears it.
        /// </summary>
        private bool ischangeVolume = false;
        /// <summary>
        /// Mute state. setVolume also writes it: a volume of 0 sets it and any other value clears
        /// it.
        /// </summary>
        public bool isMute = false;
        /// <summary>
        /// Slider value saved when muting, so unmuting can restore it.
        /// </summary>
        public int currentVolume = 0;
        public bool isRTMPEnable = false;
        /// <summary>
        /// Set when this panel started live itself. The "Live is running" popup is shown only for
        /// live that this panel did not start.
        /// </summary>
        private bool imRTMPClickedFlag = false;
        /// <summary>
        /// Free-space floor for recording: 200 × 1024 × 1024 = 209,715,200 bytes. Below it a
        /// recording is refused or stopped.
        /// </summary>
        private ulong RecordNotEnoughSpace = 200L * 1024L * 1024L;
        /// <summary>
        /// Read from the registry only if a DeviceName value exists; otherwise it stays empty.
        /// </summary>
        public string DeviceName = "";

        /// <summary>
        /// Stays empty if the registry key is missing; otherwise it comes from the registry or from
        /// Lang.ini.
        /// </summary>
        public string Language = "";
        /// <summary>
        /// Text that HandleAllErrorTimer_Tick shows. It is set just before that timer is started.
        /// </summary>
        public string ErrorMessage = "";

        /// <summary>
        /// Keeps the "Live is running" popup to one showing per live session. It is cleared when
        /// the poll sees live stop.
        /// </summary>
        private Boolean isShowRemind = false;
        private Boolean isShowNetworkRemind = false;

        /// <summary>
        /// Consecutive failed getRTMP polls. A successful poll or a reconnect in RTMPTimer_Tick
        /// resets it to 0.
        /// </summary>
        private int RTMPErrorCounts = 0;

        /// <summary>
        /// Wires the hover, leave and click handlers for every image button, sets up the timers,
        /// picks the UI language and creates the device handle. Scanning and connecting happen
        /// later, in ScanDevice.
        /// </summary>
        public PanelForm()
        {
            InitializeComponent();
            imBackground.MouseLeftButtonDown += new MouseButtonEventHandler(imBackground_MouseLeftButtonDown);

            imClose.MouseEnter += new MouseEventHandler(imClose_MouseEnter);
            imClose.MouseLeave += new MouseEventHandler(imClose_MouseLeave);
            imClose.MouseLeftButtonDown += new MouseButtonEventHandler(imClose_MouseLeftButtonDown);

            imMin.MouseEnter += new MouseEventHandler(imMin_MouseEnter);
            imMin.MouseLeave += new MouseEventHandler(imMin_MouseLeave);
            imMin.MouseLeftButtonDown += new MouseButtonEventHandler(imMin_MouseLeftButtonDown);

            imInfo.MouseEnter += new MouseEventHandler(imInfo_MouseEnter);
            imInfo.MouseLeave += new MouseEventHandler(imInfo_MouseLeave);
            imInfo.MouseLeftButtonDown += new MouseButtonEventHandler(imInfo_MouseLeftButtonDown);

            imSetup.MouseEnter += new MouseEventHandler(imSetup_MouseEnter);
            imSetup.MouseLeave += new MouseEventHandler(imSetup_MouseLeave);
            imSetup.MouseLeftButtonDown += new MouseButtonEventHandler(imSetup_MouseLeftButtonDown);

            imPlay.MouseEnter += new MouseEventHandler(imPlay_MouseEnter);
            imPlay.MouseLeave += new MouseEventHandler(imPlay_MouseLeave);
            imPlay.MouseLeftButtonDown += new MouseButtonEventHandler(imPlay_MouseLeftButtonDown);

            imVolume.MouseEnter += new MouseEventHandler(imVolume_MouseEnter);
            imVolume.MouseLeave += new MouseEventHandler(imVolume_MouseLeave);
            imVolume.MouseLeftButtonDown += new MouseButtonEventHandler(imVolume_MouseLeftButtonDown);

            imSnapshot.MouseEnter += new MouseEventHandler(imSnapshot_MouseEnter);
            imSnapshot.MouseLeave += new MouseEventHandler(imSnapshot_MouseLeave);
            imSnapshot.MouseLeftButtonDown += new MouseButtonEventHandler(imSnapshot_MouseLeftButtonDown);

            imRecord.MouseEnter += new MouseEventHandler(imRecord_MouseEnter);
            imRecord.MouseLeave += new MouseEventHandler(imRecord_MouseLeave);
            imRecord.MouseLeftButtonDown += new MouseButtonEventHandler(imRecord_MouseLeftButtonDown);

            imRTMP.MouseEnter += new MouseEventHandler(imRTMP_MouseEnter);
            imRTMP.MouseLeave += new MouseEventHandler(imRTMP_MouseLeave);
            imRTMP.MouseLeftButtonDown += new MouseButtonEventHandler(imRTMP_MouseLeftButtonDown);

            imCompanyLogo.MouseLeftButtonDown += new MouseButtonEventHandler(imCompanyLogo_MouseLeftButtonDown);
            slVolume.ValueChanged += new RoutedPropertyChangedEventHandler<double>(slVolume_ValueChanged);
            imMute.MouseLeave += new MouseEventHandler(imMute_MouseLeave);
            imMute.MouseEnter += new MouseEventHandler(imMute_MouseEnter);
            imMute.MouseLeftButtonDown += new MouseButtonEventHandler(imMute_MouseLeftButtonDown);
            // Fills the clock label once now, because the ten-second timer first ticks only after
            // ten seconds.
            SetClock();
            Timer = new System.Windows.Threading.DispatcherTimer();
            Timer.Interval = new TimeSpan(0, 0, 10);
            Timer.Tick += new EventHandler(Timer_Tick);
            Timer.Start();

            // Created but not started here; only the Capture state starts it.
            CaptureTimer = new System.Windows.Threading.DispatcherTimer();
            CaptureTimer.Interval = new TimeSpan(0, 0, 1);
            CaptureTimer.Tick += new EventHandler(CaptureTimer_Tick);

            // Started at once, so polling begins before any connection. While isConnect is false,
            // each tick takes the rescan branch.
            RTMPTimer = new System.Windows.Threading.DispatcherTimer();
            RTMPTimer.Interval = new TimeSpan(0, 0, 2);
            RTMPTimer.Tick += new EventHandler(RTMPTimer_Tick);
            RTMPTimer.Start();
            
            // An interval of zero means the tick comes on the next dispatcher turn after Start.
            SnapShotTimer = new System.Windows.Threading.DispatcherTimer();
            SnapShotTimer.Interval = new TimeSpan(0, 0, 0);
            SnapShotTimer.Tick += new EventHandler(SnapShotTimer_Tick);

            HandleAllErrorTimer = new System.Windows.Threading.DispatcherTimer();
            HandleAllErrorTimer.Interval = new TimeSpan(0, 0, 0);
            HandleAllErrorTimer.Tick += new EventHandler(HandleAllErrorTimer_Tick);
           
            // Opened writable from HKEY_CURRENT_USER under the path held in InitWindow.RegKey. If
            // the key does not exist, Language and DeviceName keep their empty defaults.
            RegistryKey TargetRegKey = Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);
            if (TargetRegKey != null)
            {
                // With no saved language, the system default language code from HKLM is used as
                // the key into the Lang.ini "Language" section, and "English" is the fallback.
                if (TargetRegKey.GetValue("Language") == null)
                {
                    // Fallback code used if the HKLM key or its Default value cannot be read. Any
                    // exception there is swallowed, and this value is kept.
                    string LanguageName = "0409";
                    try
                    {
                        RegistryKey regLanguage = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Nls\\Language");
                        LanguageName = regLanguage.GetValue("Default").ToString();
                        regLanguage.Close();
                    }
                    catch (System.Exception ex)
                    {
                    }
                    GetIniFile LanguageIni;

                    // Lang.ini is read from the Language folder beside the executable.
                    LanguageIni = new GetIniFile(System.Windows.Forms.Application.StartupPath + "\\Language\\Lang.ini");
                    Language = LanguageIni.GetStrValue("Language", LanguageName, "English");
                    LanguageIni.Dispose();
                }
                else
                {
                    // A saved Language value is used as it stands, with "English" as the default
                    // argument.
                    Language = Convert.ToString(TargetRegKey.GetValue("Language", "English"));
                }
                
                
                if (TargetRegKey.GetValue("DeviceName") != null)
                {
                    DeviceName = Convert.ToString(TargetRegKey.GetValue("DeviceName", "English"));
                }
                TargetRegKey.Close();
            }
            // Constructed only after the language has been chosen. LoadImage then sets the button
            // images for the not-connected state.
            StreamTSSetup = new TalviVel.GC.TSStreaming("Stream");
            LoadImage();
        }

        /// <summary>
        /// Run before any device work. It ends the whole process if no device is present or no
        /// suitable network adapter is up. Otherwise it scans for boxes, connects to the first one
        /// found and checks its firmware version. On an old firmware it returns early, after
        /// connecting but before the client count is read.
        /// </summary>
        public void ScanDevice()
        {
            // Environment.Exit ends the process at once, so the return after it is never reached.
            if (InitWindow.isExistDevice == false)
            {
                string LanguageTemp = TalviVelUtility.Utility.GetLanguageString("No Device is plug in!", "No Device is plug in!");
                MessageBox.Show(LanguageTemp);
                Environment.Exit(0);
                return;
            }   

            // Does nothing if already connected, so calling it again does not rescan or reconnect.
            if (isConnect == false)
            {
                // Asks for an adapter of at least 1,048,576 bits per second (IsNetworkAvailable
                // compares this to NetworkInterface.Speed).
                if (!IsNetworkAvailable(1024 * 1024))//1024^2 = 1M
                {
                    string LanguageTemp = TalviVelUtility.Utility.GetLanguageString("The Status of Network is disconnect!!", "The Status of Network is disconnect!!");
                    MessageBox.Show(LanguageTemp);
                    Environment.Exit(0);
                    return;
                }

                // AutoScan writes the number of boxes found into IPcount; GetServerList then fills
                // IPaddress for each index. Each address is copied into tIPaddress, so the list
                // stays available after IPaddress is overwritten.
                SetupWindowSF.cbIPAddress.Items.Clear();
                StreamTSSetup.AutoScan(ref SetupWindowSF.IPcount);
                for (int Index = 0; Index < SetupWindowSF.IPcount; Index++)
                {
                    StreamTSSetup.GetServerList(ref SetupWindowSF.IPaddress,Index);
                    SetupWindowSF.tIPaddress[Index] = SetupWindowSF.IPaddress;
                    // The numeric address is turned into bytes in the machine's byte order, and
                    // IPAddress takes those bytes as octets in order. On a little-endian machine
                    // the lowest byte becomes the first octet.
                    IPAddress IpAddress = new IPAddress(BitConverter.GetBytes(SetupWindowSF.IPaddress));
                    SetupWindowSF.cbIPAddress.Items.Add(TalviVelUtility.Utility.GetLanguageString("HS602", "HS602") + " #"+ (Index+1).ToString() + " : "+ IpAddress.ToString());
                }
                // Always connects to the first scanned box (index 0). Choosing another box is left
                // to the setup window's address list.
                if (SetupWindowSF.IPcount > 0)
                {
                        IPAddress IpAddress1 = new IPAddress(BitConverter.GetBytes(SetupWindowSF.tIPaddress[0]));
                        StreamTSSetup.connectServer(SetupWindowSF.tIPaddress[0]);
                        lbConnectDevice.Content = TalviVelUtility.Utility.GetLanguageString("HS602", "HS602") + " #1 : " + IpAddress1.ToString();
                        connectServerNumber = 0;
                        isConnect = true;
                        LoadConnectImage();
                        string version = StreamTSSetup.getVersion();


                        //debug message
                        OutputDebugString(version);
                        // The first three characters of the version string are compared by their
                        // character codes, not by their digit values, against the base values held
                        // by the setup window.
                        char[] ch = version.ToCharArray();
                        int count = ch.Length;
                        // A version string shorter than three characters is handled like old
                        // firmware: the message is shown and the method returns.
                        if (count >= 3)
                        {
                            OutputDebugString(ch[0].ToString());
                            OutputDebugString(ch[1].ToString());
                            OutputDebugString(ch[2].ToString());
                            int versionYear = ch[0];
                            int versionMonth = ch[1];
                            int versionDay = ch[2];
                            // Lexicographic compare of (year, month, day). The flag ends up true
                            // only when the device triple is strictly lower than the base. For
                            // example, a device month below the base month with an equal year
                            // gives true. An equal triple or any higher one gives false, which
                            // counts as up to date.
                            bool CheckVersionFlag = true;
                            if (versionYear > SetupWindowSF.versionYearBase)
                            {
                                CheckVersionFlag = false;
                            }
                            else if (versionYear < SetupWindowSF.versionYearBase)
                            {
                                CheckVersionFlag = true;
                            }
                            else if (versionMonth > SetupWindowSF.versionMonthBase)
                            {
                                CheckVersionFlag = false;
                            }
                            else if (versionMonth < SetupWindowSF.versionMonthBase)
                            {
                                CheckVersionFlag = true;
                            }
                            else if (versionDay > SetupWindowSF.versionDayBase)
                            {
                                CheckVersionFlag = false;
                            }
                            else if (versionDay < SetupWindowSF.versionDayBase)
                            {
                                CheckVersionFlag = true;
                            }
                            else
                            {
                                CheckVersionFlag = false;
                            }



                            // Stores the three character codes as concatenated decimal numbers for
                            // the setup window to show.
                            SetupWindowSF.FWVersion = versionYear.ToString() + versionMonth.ToString() + versionDay.ToString();
                            if (CheckVersionFlag == true)
                            {
                                lbClientNumber.Content = TalviVelUtility.Utility.GetLanguageString("ShareView", "ShareView");

                                string LanguageTemp = TalviVelUtility.Utility.GetLanguageString("FW_NEED_UPDATE", "Please update to the latest firmware for better user experience");
                                MessageBox.Show(LanguageTemp);
                                // Leaves the client count unread and the title without the
                                // (n/total) suffix. The connection made above stays open.
                                return;

                            }
                            else
                            {
                                OutputDebugString("version is ok!!");
                            }

                            // The title shows "(n/total)". ClientNumber is read from the box, and
                            // elsewhere a value above 1 blocks setup and live control on this
                            // panel.
                            StreamTSSetup.getClientNumber(ref SetupWindowSF.ClientNumber, ref SetupWindowSF.TotalClientNumber);
                            lbClientNumber.Content = TalviVelUtility.Utility.GetLanguageString("ShareView", "ShareView") + "(" + SetupWindowSF.ClientNumber + "/" + SetupWindowSF.TotalClientNumber + ")";
                        }
                        else
                        {
                            lbClientNumber.Content = TalviVelUtility.Utility.GetLanguageString("ShareView", "ShareView");

                            string LanguageTemp = TalviVelUtility.Utility.GetLanguageString("FW_NEED_UPDATE", "Please update to the latest firmware for better user experience");
                            MessageBox.Show(LanguageTemp);
                            return;
                        }
                    
                }
                else
                {
                    // Reached when the scan found nothing. The client count is still asked for,
                    // but the title is shown without it.
                    StreamTSSetup.getClientNumber(ref SetupWindowSF.ClientNumber, ref SetupWindowSF.TotalClientNumber);
                    lbClientNumber.Content = TalviVelUtility.Utility.GetLanguageString("ShareView", "ShareView");
                }
            }
        }
        
        /// <summary>
        /// Reapplies localized text to the static labels and rebuilds the address list from the
        /// last scan count without scanning again. It then reconnects to the first box and
        /// refreshes the client count. Unlike ScanDevice, it does not check the firmware version.
        /// </summary>
        public void ResetAllLanguage()
        {
            lbLive.Content = TalviVelUtility.Utility.GetLanguageString("Live", "Live");
            string TempString = TalviVelUtility.Utility.GetLanguageString("Device", "Device");
            TempString += ":";
            lbDevice.Content = TempString;

            TempString = TalviVelUtility.Utility.GetLanguageString("SourceInput", "SourceInput");
            TempString += ":";
            lbSourceInput.Content = TempString;

            TempString = TalviVelUtility.Utility.GetLanguageString("Mode", "Mode");
            TempString += ":";
            lbMode.Content = TempString;

            // Uses the IPcount already stored from an earlier AutoScan; GetServerList is only
            // called again for each index.
            SetupWindowSF.cbIPAddress.Items.Clear();
            for (int Index = 0; Index < SetupWindowSF.IPcount; Index++)
            {
                StreamTSSetup.GetServerList(ref SetupWindowSF.IPaddress, Index);
                SetupWindowSF.tIPaddress[Index] = SetupWindowSF.IPaddress;
                IPAddress IpAddress = new IPAddress(BitConverter.GetBytes(SetupWindowSF.IPaddress));
                SetupWindowSF.cbIPAddress.Items.Add(TalviVelUtility.Utility.GetLanguageString("HS602", "HS602") + " #" + (Index + 1).ToString() + " : " + IpAddress.ToString());
            }
            SetupWindowSF.cbIPAddress.SelectedIndex = 0;

            // With no boxes known, the labels are updated but the connection state is left as it
            // was.
            if (SetupWindowSF.IPcount > 0)
            {
                IPAddress IpAddress1 = new IPAddress(BitConverter.GetBytes(SetupWindowSF.tIPaddress[0]));
                StreamTSSetup.connectServer(SetupWindowSF.tIPaddress[0]);
                lbConnectDevice.Content = TalviVelUtility.Utility.GetLanguageString("HS602", "HS602") + " #1 : " + IpAddress1.ToString();
                connectServerNumber = 0;
                isConnect = true;
                LoadConnectImage();
                StreamTSSetup.getClientNumber(ref SetupWindowSF.ClientNumber, ref SetupWindowSF.TotalClientNumber);
                lbClientNumber.Content = TalviVelUtility.Utility.GetLanguageString("ShareView", "ShareView") + "(" + SetupWindowSF.ClientNumber + "/" + SetupWindowSF.TotalClientNumber + ")";
            }
        }

        /// <summary>
        /// Returns true on the first adapter that passes every filter, so one suitable adapter is
        /// enough. It returns false at once if Windows reports no network at all.
        /// </summary>
        public static bool IsNetworkAvailable(long minimumSpeed)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
                return false;

            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                // discard because of standard reasons
                if ((ni.OperationalStatus != OperationalStatus.Up) ||
                    (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback) ||
                    (ni.NetworkInterfaceType == NetworkInterfaceType.Tunnel))
                    continue;

                // this allow to filter modems, serial, etc.
                if (ni.Speed < minimumSpeed)
                    continue;

                // discard virtual cards (virtual box, virtual pc, etc.)
                if ((ni.Description.IndexOf("virtual", StringComparison.OrdinalIgnoreCase) >= 0) ||
                    (ni.Name.IndexOf("virtual", StringComparison.OrdinalIgnoreCase) >= 0))
                    continue;

                // discard "Microsoft Loopback Adapter", it will not show as NetworkInterfaceType.Loopback but as Ethernet Card.
                if (ni.Description.Equals("Microsoft Loopback Adapter", StringComparison.OrdinalIgnoreCase))
                    continue;

                return true;
            }
            return false;
         }

        /// <summary>
        /// Hover-off restores the pressed-looking mute image while muted, or the plain image
        /// otherwise.
        /// </summary>
        private void imMute_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isMute)
            {
                Uri uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Mute_P.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imMute.Source = isTemp;
            }
            else
            {
                Uri uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Mute.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imMute.Source = isTemp;
            }
        }

        private void imMute_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Mute_O.png", UriKind.Absolute);
            ImageSource isTemp = new BitmapImage(uri);
            imMute.Source = isTemp;
        }

        /// <summary>
        /// Toggles mute without moving the slider, so slVolume_ValueChanged does not fire. Unmuting
        /// replays the saved slider value through setVolume; muting saves the current slider value
        /// first and then sends volume 0.
        /// </summary>
        private void imMute_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isMute)
            {
                Uri uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Mute.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imMute.Source = isTemp;
                setVolume(currentVolume);
                isMute = false;
            }
            else
            {
                Uri uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Mute_P.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imMute.Source = isTemp;
                // Convert.ToInt16 rounds the slider's double to the nearest integer, and ties go
                // to the even value.
                currentVolume = Convert.ToInt16(slVolume.Value);
                setVolume(0);
                isMute = true;
            }
        }
        /// <summary>
        /// DragMove throws if the left button is no longer down when it runs, so the exception is
        /// caught and ignored. The background image handler below does the same.
        /// </summary>
        private void imCompanyLogo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Every slider move is sent straight to setVolume, which also changes the mute flag.
        /// Moving the slider to 0 therefore counts as muting, and any other value as unmuting.
        /// </summary>
        private void slVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
             int vol = Convert.ToInt16(slVolume.Value);
              setVolume(vol);
        }

        /// <summary>
        /// Runs every two seconds on the UI thread. While connected, it refreshes the client count
        /// and reads live status. Otherwise it disconnects, rescans and reconnects to the first box
        /// found. The timer is stopped for the whole tick, so a tick that blocks in a message box
        /// or a scan cannot overlap the next one.
        /// </summary>
        private void RTMPTimer_Tick(object sender, EventArgs e)
        {
            RTMPTimer.Stop();
            if (isConnect == true)
            {
                StreamTSSetup.getClientNumber(ref SetupWindowSF.ClientNumber, ref SetupWindowSF.TotalClientNumber);
                lbClientNumber.Content = TalviVelUtility.Utility.GetLanguageString("ShareView", "ShareView") + "(" + SetupWindowSF.ClientNumber + "/" + SetupWindowSF.TotalClientNumber + ")";

                // A positive return counts as a failed poll. The third failure in a row (count
                // above 2) marks the box as disconnected, and the next tick then takes the rescan
                // branch below. A successful poll or a reconnect starts the count again.
                int ret = StreamTSSetup.getRTMP(ref RTMPStatus);
                // Counter trace: the first two failures only increment the counter and restart the
                // timer. On the third, the counter is 3, which is above 2, so the panel shows "No
                // Device", resets currentResolution and shows a warning.
                if (ret > 0)
                {
                    RTMPErrorCounts++;
                    if (RTMPErrorCounts > 2)
                    {
                        isConnect = false;

                        InitWindow.MainPanel.lbConnectDevice.Content = TalviVelUtility.Utility.GetLanguageString("No Device", "No Device");
                        InitWindow.MainPanel.lbSourceStatus.Content = TalviVelUtility.Utility.GetLanguageString("Can not connect.", "Can not connect.");
                        currentResolution = -1;

                        string temp = TalviVelUtility.Utility.GetLanguageString("Please check your network connection.", "Please check your network connection.");
                        string warning = TalviVelUtility.Utility.GetLanguageString("Warning", "Warning");
                        MessageBox.Show(temp, warning);
                    }
                    RTMPTimer.Start();
                    return;
                }
                // Reached only on a successful poll.
                RTMPErrorCounts = 0;
                // While live runs, the LED blinks: RTMPtime counts ticks, so the LED shows on even
                // counts and hides on odd ones, one change every two seconds. The bitrate list is
                // locked until live stops.
                if (RTMPStatus == 1)
                {
                    // The popup is shown once per live session, and only when this panel did not
                    // start the live stream itself.
                    if ((!isShowRemind) && (!imRTMPClickedFlag))
                    {
                        MessageString("*******Live is running!!*******", 300);
                        isShowRemind = true;
                    }
                    UpdateCaptureStatus(eCaptureStatus.LiveIsRunning);
                    RTMPtime++;
                    if ((RTMPtime % 2) == 0)
                        imRTMPLed.Visibility = Visibility.Visible;
                    else
                        imRTMPLed.Visibility = Visibility.Hidden;
                    SetupWindowSF.cbBitrate.IsEnabled = false;
                }
                else
                {
                    isShowRemind = false;

                    RTMPtime = 0;
                    // When live is not running, the title loses its "(n/total)" suffix even though
                    // the count was just read above.
                    lbClientNumber.Content = TalviVelUtility.Utility.GetLanguageString("ShareView", "ShareView");
                    imRTMPLed.Visibility = Visibility.Hidden;
                    SetupWindowSF.cbBitrate.IsEnabled = true;
                    UpdateCaptureStatus(eCaptureStatus.NOLive);
                }
            }
            else
            {
                // The old session is closed before scanning, so the reconnect below starts fresh.
                InitWindow.MainPanel.StreamTSSetup.disconnectServer();

                SetupWindowSF.cbIPAddress.Items.Clear();
                StreamTSSetup.AutoScan(ref SetupWindowSF.IPcount);
                for (int Index = 0; Index < SetupWindowSF.IPcount; Index++)
                {
                    StreamTSSetup.GetServerList(ref SetupWindowSF.IPaddress,Index);
                    SetupWindowSF.tIPaddress[Index] = SetupWindowSF.IPaddress;
                    IPAddress IpAddress = new IPAddress(BitConverter.GetBytes(SetupWindowSF.IPaddress));
                    SetupWindowSF.cbIPAddress.Items.Add(TalviVelUtility.Utility.GetLanguageString("HS602", "HS602") + " #" + (Index+1).ToString() + " : " + IpAddress.ToString());
                }

                // If no box is found, isConnect stays false and the next tick scans again, so the
                // panel keeps retrying every two seconds.
                if (SetupWindowSF.IPcount > 0)
                {
                    IPAddress IpAddress1 = new IPAddress(BitConverter.GetBytes(SetupWindowSF.tIPaddress[0]));
                    StreamTSSetup.connectServer(SetupWindowSF.tIPaddress[0]);
                    lbConnectDevice.Content = TalviVelUtility.Utility.GetLanguageString("HS602", "HS602") + " #1 : " + IpAddress1.ToString();
                    connectServerNumber =0;
                    isConnect = true;
                    RTMPErrorCounts = 0;
                    LoadConnectImage();
                    // Restores the source label from the saved input selection. A value with no
                    // matching case leaves the label unchanged.
                    switch(SetupWindowSF.tSourceInput)
                    {
                        case 0:
                            InitWindow.MainPanel.lbSourceStatus.Content = "VGA";
                            break;
                        case (int)SetupWindow.SRC.SRC_YPbPr:
                            InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr";
                            break;
                        case (int)SetupWindow.SRC.SRC_HDMI:
                            InitWindow.MainPanel.lbSourceStatus.Content = "HDMI";
                            break;
                   }
                }
            }
            // Restarted on every path, including the failure path, which restarts and returns
            // earlier.
            RTMPTimer.Start();
        }

        /// <summary>
        /// Converts a linear slider value to the level sent to the device. 0 becomes -10000 and
        /// sets isMute. Any other value v becomes log10(v)/2 × 4000 − 4000: v = 100 gives 0, v = 10
        /// gives −2000 and v = 1 gives −4000. The result is sent only while previewing, but the
        /// mute flag changes either way.
        /// </summary>
        private void setVolume(int pVolume)
        {
            if (pVolume == 0)
            {
               pVolume = -10000;
               isMute = true;
            }
            else
            {
               // The double is cast to long, which truncates toward zero, before Convert.ToInt32.
               // For example, v = 50 gives about −601.0 and ends up as −601.
               pVolume = Convert.ToInt32((long)(Math.Log10(pVolume) / 2 * 4000 - 4000));
               isMute = false;
            }
            if (isPlay == true)
                    StreamTSSetup.setVolume(pVolume);
        }
        /// <summary>
        /// Ticks once a second while recording. It updates the elapsed time, blinks the record LED
        /// and stops the recording if free space falls below the floor.
        /// </summary>
        private void CaptureTimer_Tick(object sender, EventArgs e)
        {
                capturetime++;
                int tSecond = 0; int  tMin = 0; int tHour = 0;
                // Trace for capturetime = 3725: seconds 3725 % 60 = 5, minutes (3720 / 60) % 60 =
                // 62 % 60 = 2, hours 3725 / 3600 = 1, giving "01:02:05".
                tSecond = capturetime % 60;
                tMin = (capturetime - tSecond) / 60 % 60;
                tHour = capturetime / 3600;
                TimeMessage = String.Format("{0:00}:{1:00}:{2:00}",tHour,tMin,tSecond);
                lbRecordTime.Content = TimeMessage;
                if ((capturetime % 2) == 0)
                    imRecordLed.Visibility = Visibility.Visible;
                else
                    imRecordLed.Visibility = Visibility.Hidden;


                // DriveFreeBytes returns 0 when the query fails, and 0 is below the floor, so a
                // failed query also stops the recording.
                if (DriveFreeBytes(InitWindow.VideoFolder) < RecordNotEnoughSpace)
                {
                    // Recording(0) toggles the state. Recording is on here, so the toggle stops it
                    // and switches back to Play.
                    Recording(0);
                    imRecordLed.Visibility = Visibility.Hidden;
                    //for bug id: 13: Light of recording was go out and StopRecord fail
                    string temp = TalviVelUtility.Utility.GetLanguageString("Device ran out of storage space. Stop recording.", "Device ran out of storage space. Stop recording.");
                    string warning = TalviVelUtility.Utility.GetLanguageString("Warning", "Warning");
                    MessageBox.Show(temp, warning);
                }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            SetClock();
        }

        public void SetClock()
        {
            lbTimeNow.Content = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
        }

        private void imBackground_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Toggles the slider panel only while previewing. The pressed image is set here, and the
        /// mouse-leave handler puts the normal image back.
        /// </summary>
        private void imVolume_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isPlay)
            {
                Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Volume_P.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imVolume.Source = isTemp;
                if (ischangeVolume)
                {
                    dpVolume.Visibility = System.Windows.Visibility.Hidden;
                    ischangeVolume = false;
                }
                else
                {
                    dpVolume.Visibility = System.Windows.Visibility.Visible;
                    ischangeVolume = true;
                }
            }
        }

        private void imVolume_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isPlay)
            {
                Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Volume.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imVolume.Source = isTemp;
            }
        }

        private void imVolume_MouseEnter(object sender, MouseEventArgs e)
        {
            if (isPlay)
            {
                Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Volume_O.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imVolume.Source = isTemp;
            }
        }

        /// <summary>
        /// Starts or toggles live streaming. Only the first-connected client (ClientNumber 0 or 1)
        /// may do this. Input selection has to succeed first. Live cannot start while preview is
        /// open or when the source is HDCP-encrypted, and it needs a URL or key that differs from
        /// the fixed default strings.
        /// </summary>
        private void imRTMP_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Errors go through HandleAllErrorTimer, so the message box opens after this click
            // handler returns.
            if (SetupWindowSF.ClientNumber > 1)
            {
                ErrorMessage = TalviVelUtility.Utility.GetLanguageString("Only the 1st-connected ShareView can operate this.", "Only the 1st-connected ShareView can operate this.");
                HandleAllErrorTimer.Start();
                
                return;
            }
            // Always true here, because the larger case has already returned above.
            if (SetupWindowSF.ClientNumber <= 1)
            {
                int tRet = StreamTSSetup.setInputSource(SetupWindowSF.tSourceInput);
                // A return of EUnknow is taken as a problem with the selected input. YPbPr gets
                // the YPbPr message; every other source value gets the HDMI one.
                if (tRet == (int)SetupWindow.Resolution.EUnknow)
                {
                    if (SetupWindowSF.tSourceInput == (int)SetupWindow.SRC.SRC_YPbPr)
                    {
                        string temp = TalviVelUtility.Utility.GetLanguageString("Please check the input of YPbPr.", "Please check the input of YPbPr.");
                        string warning = TalviVelUtility.Utility.GetLanguageString("Warning", "Warning");
                        MessageBox.Show(temp, warning);
                    }
                    else
                    {
                        string temp = TalviVelUtility.Utility.GetLanguageString("Please check the input of HDMI.", "Please check the input of HDMI.");
                        string warning = TalviVelUtility.Utility.GetLanguageString("Warning", "Warning");
                        MessageBox.Show(temp, warning);
                    }
                    return;
                }
            }
            // A local variable that hides the field of the same name. Only this click handler sees
            // this read.
            int RTMPStatus = 0;
            StreamTSSetup.getRTMP(ref RTMPStatus);
            // With live already running, setRTMP is called again without resending the URL or key.
            // The preview and HDCP checks below are skipped.
            if (RTMPStatus == 1) 
            {
                    //for bug id: 12:RTMP button no work
                    StreamTSSetup.setRTMP();
            }
            else if(isPlay)
             {
                ErrorMessage = TalviVelUtility.Utility.GetLanguageString("To turn on Live Stream, you have to close preview windows first.", "To turn on Live Stream, you have to close preview windows first.");
                HandleAllErrorTimer.Start();
                return;
            }
            else
            {
                int isEncrypt = 0;
                // getHDCP writes 1 for encrypted content, and live is refused in that case.
                StreamTSSetup.getHDCP(ref isEncrypt);
                if (isEncrypt == 1)
                {
                    ErrorMessage = TalviVelUtility.Utility.GetLanguageString("Cannot do Live Stream with HDCP content.", "Cannot do Live Stream with HDCP content.");
                    HandleAllErrorTimer.Start();
                    return;
                }
                // The stream starts if either the URL or the key differs from these fixed strings.
                // Only when both still match is the information error shown.
                if (SetupWindowSF.tRTMPUrl != "abcdefghijklmnopqrstuvwxyz" || SetupWindowSF.tRTMPKey != "01234567890123456789")
                {
                    // When not connected, nothing happens and no message is shown.
                    if (isConnect == true)
                    {
                        Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\RTMP_P.png", UriKind.Absolute);
                        ImageSource isTemp = new BitmapImage(uri);
                        imRTMP.Source = isTemp;
                        StreamTSSetup.setRTMPURL(SetupWindowSF.tRTMPUrl);
                        StreamTSSetup.setRTMPID(SetupWindowSF.tRTMPKey);
                        StreamTSSetup.setRTMP();
                        // Set after starting live, so the "Live is running" popup in the poll is
                        // skipped for this session.
                        imRTMPClickedFlag = true;
                    }
                }
                else
                {
                    ErrorMessage = TalviVelUtility.Utility.GetLanguageString("Cannot get RTMP information. Please check the UserName and Password.", "Cannot get RTMP information. Please check the UserName and Password.");
                    HandleAllErrorTimer.Start();
                }
            }
        }

        /// <summary>
        /// One-shot tick: stops itself, then shows the localized ErrorMessage in a warning box. A
        /// second Start before this tick runs still shows only the latest ErrorMessage once.
        /// </summary>
        private void HandleAllErrorTimer_Tick(object sender, EventArgs e)
        {
            HandleAllErrorTimer.Stop();
            string temp = TalviVelUtility.Utility.GetLanguageString(ErrorMessage, ErrorMessage);
            string warning = TalviVelUtility.Utility.GetLanguageString("Warning", "Warning");
            MessageBox.Show(temp, warning);
        }

        /// <summary>
        /// The live button's hover images change only while connected; otherwise the image set by
        /// LoadImage stays.
        /// </summary>
        private void imRTMP_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isConnect == true)
            {
                Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\RTMP.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imRTMP.Source = isTemp;
            }
        }

        private void imRTMP_MouseEnter(object sender, MouseEventArgs e)
        {
            if (isConnect == true)
            {
                Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\RTMP_O.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imRTMP.Source = isTemp;
            }
        }
        /// <summary>
        /// Needs an exact DriveInfo.Name match, such as "C:\\" with the trailing backslash. Drives
        /// that are not ready are skipped, and -1 is returned when nothing matches.
        /// </summary>
        private long GetTotalFreeSpace(string driveName)
        {
            foreach (System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives())
            {
                if (drive.IsReady && drive.Name == driveName)
                {
                    return drive.TotalFreeSpace;
                }
            }
            return -1;
        } 
        /// <summary>
        /// Returns the free bytes for the folder's volume through InitWindow.GetDiskFreeSpaceEx.
        /// Null or empty input throws ArgumentNullException. A failed call returns 0 instead of
        /// throwing.
        /// </summary>
        public static ulong DriveFreeBytes(string folderName)
        {
            if (string.IsNullOrEmpty(folderName))
            {
                throw new ArgumentNullException("folderName");
            }

            // A trailing backslash is added so the path is passed as a directory.
            if (!folderName.EndsWith("\\"))
            {
                folderName += '\\';
            }

            // Only the first out value is returned; the other two are ignored.
            ulong free = 0, dummy1 = 0, dummy2 = 0;

            if (InitWindow.GetDiskFreeSpaceEx(folderName, out free, out dummy1, out dummy2))
            {
                return free;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Record button: only while previewing. It refuses to start when free space is below the
        /// 200 MiB floor. Otherwise Recording(0) toggles, so the same click starts or stops
        /// recording.
        /// </summary>
        private void imRecord_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isPlay)
            {
                // This check also runs when the click would stop a recording, so with low space
                // the click does nothing except show the message.
                if(DriveFreeBytes(InitWindow.VideoFolder) < RecordNotEnoughSpace)
                {
                    //for bug id:13: Light of recording was go out and StopRecord fail
                    ErrorMessage = TalviVelUtility.Utility.GetLanguageString("Device ran out of storage space. Stop recording.", "Device ran out of storage space. Stop recording.");
                    HandleAllErrorTimer.Start();
                    return;
                }
                Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Record_P.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imRecord.Source = isTemp;
                Recording(0);
            }
        }

        private void imRecord_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isPlay)
            {
                Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Record.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imRecord.Source = isTemp;
            }
        }

        private void imRecord_MouseEnter(object sender, MouseEventArgs e)
        {
            if (isPlay)
            {
                    Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Record_O.png", UriKind.Absolute);
                    ImageSource isTemp = new BitmapImage(uri);
                    imRecord.Source = isTemp;
            }
        }

        /// <summary>
        /// The pressed image is set now and the snapshot runs on the next dispatcher turn. That
        /// lets the pressed image be drawn before the sound and the device call run.
        /// </summary>
        private void imSnapshot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isPlay)
            {
                    Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Snapshot_P.png", UriKind.Absolute);
                    ImageSource isTemp = new BitmapImage(uri);
                    imSnapshot.Source = isTemp;

                    SnapShotTimer.Start();
            }
        }

        /// <summary>
        /// One-shot tick: stops itself, takes the snapshot, then restores the normal image if still
        /// previewing.
        /// </summary>
        private void SnapShotTimer_Tick(object sender, EventArgs e)
        {
            SnapShotTimer.Stop();
            DoSnapshot();
            if (isPlay)
            {
                Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Snapshot.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imSnapshot.Source = isTemp;
            }
        }

        private void imSnapshot_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isPlay)
            {
                    Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Snapshot.png", UriKind.Absolute);
                    ImageSource isTemp = new BitmapImage(uri);
                    imSnapshot.Source = isTemp;
            }
            
        }

        private void imSnapshot_MouseEnter(object sender, MouseEventArgs e)
        {
            if (isPlay)
            {
                    Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Snapshot_O.png", UriKind.Absolute);
                    ImageSource isTemp = new BitmapImage(uri);
                    imSnapshot.Source = isTemp;
            }
        }

        /// <summary>
        /// Play button: while connected, it toggles preview. Stop closes the preview window. Start
        /// first configures the box, if this is the first client, or checks that the box sees an
        /// input. It then opens the preview window and switches to Play mode.
        /// </summary>
        private void imPlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (isConnect == true)
            {
                // isPlay is read here before anything changes it, so this branch stops an active
                // preview.
                if (isPlay)
                {
                    Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Stop_P.png", UriKind.Absolute);
                    ImageSource isTemp = new BitmapImage(uri);
                    imPlay.Source = isTemp;
                    
                    if (StreamTVWindow != null)
                    {
                        // The window is closed and the reference dropped, so the next Play creates
                        // a new one.
                        StreamTVWindow.Close();
                        StreamTVWindow = null;
                    }
                    
                    //for bug ID 25: Cannot turn off Setup button after clicking stop button when 2 OB connect to 1 device
                    SetupButton();
                }
                else
                {
                    
                    // Only the first-connected client pushes its input, size, picture, bitrate and
                    // frame-rate settings to the box. Later clients only check the box's
                    // resolution, where EUnknow means no input was detected, and then preview with
                    // whatever the box is set to.
                    if (SetupWindowSF.ClientNumber <= 1)
                    {
                        int ret = StreamTSSetup.setInputSource(SetupWindowSF.tSourceInput);
                        if (ret == (int)SetupWindow.Resolution.EUnknow)
                        {
                            if (SetupWindowSF.tSourceInput == (int)SetupWindow.SRC.SRC_YPbPr)
                            {
                                string temp = TalviVelUtility.Utility.GetLanguageString("Please check the input of YPbPr.", "Please check the input of YPbPr.");
                                string warning = TalviVelUtility.Utility.GetLanguageString("Warning", "Warning");
                                MessageBox.Show(temp, warning);
                            }
                            else
                            {
                                string temp = TalviVelUtility.Utility.GetLanguageString("Please check the input of HDMI.", "Please check the input of HDMI.");
                                string warning = TalviVelUtility.Utility.GetLanguageString("Warning", "Warning");
                                MessageBox.Show(temp, warning);
                            }
                            return;
                        }
                        // The order is input, output size, picture settings, bitrate, then frame
                        // rate. Each value comes from the setup window's saved settings.
                        StreamTSSetup.setOutputSize(SetupWindowSF.tWidth, SetupWindowSF.tHeight);
                        StreamTSSetup.setBrightness(SetupWindowSF.tBrightness);
                        StreamTSSetup.setContrast(SetupWindowSF.tContrast);
                        StreamTSSetup.setHue(SetupWindowSF.tHue);
                        StreamTSSetup.setSaturation(SetupWindowSF.tSaturation);

                        // The bitrate window is 70% to 130% of the average, using integer
                        // division. An average of 4000 gives min 2800 and max 5200, and an average
                        // of 1001 gives 7007 / 10 = 700 and 13013 / 10 = 1301.
                        int min = SetupWindowSF.tAvgBitrate * 7 / 10;
                        int max = SetupWindowSF.tAvgBitrate * 13 / 10;
                        StreamTSSetup.setBitrate(SetupWindowSF.tAvgBitrate, min, max);
                        StreamTSSetup.setFPS(SetupWindowSF.tFPS);
                    }
                    else 
                    {
                        int ret = 0;
                        // getResolution writes its result into ret. EUnknow is treated as no input
                        // detected, and no preview window opens.
                        StreamTSSetup.getResolution(ref ret);
                        if (ret == (int)SetupWindow.Resolution.EUnknow)
                        {
                            string temp = TalviVelUtility.Utility.GetLanguageString("Can not detect any input!! Please check the device!!", "Can not detect any input!! Please check the device!!");
                            string warning = TalviVelUtility.Utility.GetLanguageString("Warning", "Warning");
                            MessageBox.Show(temp, warning);
                            return;
                        }
                    }
                    // Blocks the UI thread for half a second after the device settings are sent
                    // and before the preview window opens.
                    System.Threading.Thread.Sleep(500);

                    Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Play_P.png", UriKind.Absolute);
                    ImageSource isTemp = new BitmapImage(uri);
                    imPlay.Source = isTemp;
                    StreamTVWindow = new TVForm();
                    StreamTVWindow.Show();

                    // Sets isPlay and loads the enabled button images. SetupButton then reads the
                    // new isPlay and disables the setup button.
                    UpdateCaptureStatus(eCaptureStatus.Play);
                    //for bug ID 25: Cannot turn off Setup button after clicking stop button when 2 OB connect to 1 device
                    SetupButton();
                }
            }
        }

        /// <summary>
        /// Hover images follow the preview state: Stop images while previewing, Play images
        /// otherwise. Nothing changes when not connected.
        /// </summary>
        private void imPlay_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isConnect == true)
            {
                if (isPlay)
                {
                    Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Stop.png", UriKind.Absolute);
                    ImageSource isTemp = new BitmapImage(uri);
                    imPlay.Source = isTemp;
                }
                else
                {
                    Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Play.png", UriKind.Absolute);
                    ImageSource isTemp = new BitmapImage(uri);
                    imPlay.Source = isTemp;
                }
            }
        }

        private void imPlay_MouseEnter(object sender, MouseEventArgs e)
        {
            if (isConnect == true)
            {
                if (isPlay)
                {
                    Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Stop_O.png", UriKind.Absolute);
                    ImageSource isTemp = new BitmapImage(uri);
                    imPlay.Source = isTemp;
                }
                else
                {
                    Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Play_O.png", UriKind.Absolute);
                    ImageSource isTemp = new BitmapImage(uri);
                    imPlay.Source = isTemp;
                }
            }
        }

        /// <summary>
        /// Opens the setup window, but only for the first-connected client. On opening it sends the
        /// input chosen in the setup window to the box at once. Address selection and rescan are
        /// locked while previewing.
        /// </summary>
        private void imSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (SetupWindowSF.ClientNumber > 1)
            {
                ErrorMessage = TalviVelUtility.Utility.GetLanguageString("Only the 1st-connected ShareView can access setting page.", "Only the 1st-connected ShareView can access setting page.");
                HandleAllErrorTimer.Start();
                return;
            }
            Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Setup_P.png", UriKind.Absolute);
            ImageSource isTemp = new BitmapImage(uri);
            imSetup.Source = isTemp;
                
            SetupWindowSF.Show();
            int ret = 0;
            // Combo index 1 selects HDMI and every other index selects YPbPr. A failed selection
            // only shows a warning; the setup window stays open.
            if (SetupWindowSF.cbInputSource.SelectedIndex == 1)
            {
                ret = StreamTSSetup.setInputSource((int)SetupWindow.SRC.SRC_HDMI);
                if (ret == (int)SetupWindow.Resolution.EUnknow)
                {
                    string temp = TalviVelUtility.Utility.GetLanguageString("Please check the input of HDMI.", "Please check the input of HDMI.");
                    string warning = TalviVelUtility.Utility.GetLanguageString("Warning", "Warning");
                    MessageBox.Show(temp, warning);
                }
            }
            else
            {
                ret = StreamTSSetup.setInputSource((int)SetupWindow.SRC.SRC_YPbPr);
                if (ret == (int)SetupWindow.Resolution.EUnknow)
                {
                    string temp = TalviVelUtility.Utility.GetLanguageString("Please check the input of YPbPr.", "Please check the input of YPbPr.");
                    string warning = TalviVelUtility.Utility.GetLanguageString("Warning", "Warning");
                    MessageBox.Show(temp, warning);
                }
            }
            if (isPlay == true)
            {
                SetupWindowSF.cbIPAddress.IsEnabled = false;
                SetupWindowSF.imReScan.IsEnabled = false;
            }
            else
            {
                SetupWindowSF.cbIPAddress.IsEnabled = true;
                SetupWindowSF.imReScan.IsEnabled = true;
            }
            SetupWindowSF.ApplyAndCancelDisable();
        }

        private void imSetup_MouseLeave(object sender, MouseEventArgs e)
        {
                Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Setup.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
            
                imSetup.Source = isTemp;
        }

        private void imSetup_MouseEnter(object sender, MouseEventArgs e)
        {
                Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Setup_O.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imSetup.Source = isTemp;
        }

        /// <summary>
        /// A closed WPF window cannot be shown again, so any earlier About window is closed and a
        /// new one is created on every click.
        /// </summary>
        private void imInfo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\About_P.png", UriKind.Absolute);
            ImageSource isTemp = new BitmapImage(uri);
            imInfo.Source = isTemp;
            if (af == null)
            {
                af = new AboutForm();
            }
            else
            {
                af.Close();
                af = new AboutForm();
            }
            af.Show();
        }

        /// <summary>
        /// Created together with the panel, so the first click takes the close-and-recreate path
        /// rather than the null path.
        /// </summary>
        private AboutForm af = new AboutForm();
        private void imInfo_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\About.png", UriKind.Absolute);
            ImageSource isTemp = new BitmapImage(uri);
            imInfo.Source = isTemp;
        }

        private void imInfo_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\About_O.png", UriKind.Absolute);
            ImageSource isTemp = new BitmapImage(uri);
            imInfo.Source = isTemp;
        }

        private void imMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Min_P.png", UriKind.Absolute);
            ImageSource isTemp = new BitmapImage(uri);
            imMin.Source = isTemp;
            this.WindowState = WindowState.Minimized;
        }

        private void imMin_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Min.png", UriKind.Absolute);
            ImageSource isTemp = new BitmapImage(uri);
            imMin.Source = isTemp;
        }

        private void imMin_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Min_O.png", UriKind.Absolute);
            ImageSource isTemp = new BitmapImage(uri);
            imMin.Source = isTemp;
        }

        /// <summary>
        /// The poll is stopped before disconnecting, so no further poll or rescan tick runs while
        /// the application shuts down.
        /// </summary>
        private void imClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
                Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Exit_P.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imClose.Source = isTemp;
                RTMPTimer.Stop();
                InitWindow.MainPanel.StreamTSSetup.disconnectServer();
                SetupWindowSF.cbIPAddress.Items.Clear();
                Application.Current.Shutdown();
        }

        private void imClose_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Exit.png", UriKind.Absolute);
            ImageSource isTemp = new BitmapImage(uri);
            imClose.Source = isTemp;
        }

        private void imClose_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Exit_O.png", UriKind.Absolute);
            ImageSource isTemp = new BitmapImage(uri);
            imClose.Source = isTemp;
        }

        /// <summary>
        /// Button images for a connection with no preview. Snapshot is always shown disabled.
        /// Record and volume are shown disabled, the volume panel is closed and Play is shown
        /// enabled only when not previewing. Address selection is unlocked. Any exception while
        /// loading images is swallowed, and the remaining images keep their previous look.
        /// </summary>
        public void LoadConnectImage()
        {
                try
                {
                    Uri uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Snapshot_D.png", UriKind.Absolute);
                    ImageSource isTemp = new BitmapImage(uri);
                    imSnapshot.Source = isTemp;
                    if (isPlay == false)
                    {
                        uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Record_D.png", UriKind.Absolute);
                        isTemp = new BitmapImage(uri);
                        imRecord.Source = isTemp;
                        uri = new Uri(InitWindow.UIFolder + "Buttons\\Volume_D.png", UriKind.Absolute);
                        isTemp = new BitmapImage(uri);
                        imVolume.Source = isTemp;
                        ischangeVolume = false;
                        dpVolume.Visibility = System.Windows.Visibility.Hidden;
                        uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Play.png", UriKind.Absolute);
                        isTemp = new BitmapImage(uri);
                        imPlay.Source = isTemp;
                    }
                    uri = new Uri(InitWindow.UIFolder + "\\Buttons\\RTMP.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imRTMP.Source = isTemp;

                    SetupWindowSF.cbIPAddress.IsEnabled = true;
                    SetupWindowSF.imReScan.IsEnabled = true;
                }
                catch
                {
                }
        }

        /// <summary>
        /// Button images for an active preview: volume, snapshot, record and live enabled, the play
        /// button shown as Stop, and address selection locked so the box cannot change mid-preview.
        /// </summary>
        public void LoadPlayImage()
        {
                try
                {
                    Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Volume.png", UriKind.Absolute);
                    ImageSource isTemp = new BitmapImage(uri);
                    imVolume.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Snapshot.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imSnapshot.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Record.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imRecord.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "\\Buttons\\RTMP.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imRTMP.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Stop.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imPlay.Source = isTemp;

                    SetupWindowSF.cbIPAddress.IsEnabled = false;
                    SetupWindowSF.imReScan.IsEnabled = false;
                }
                catch
                {
                }
        }

        /// <summary>
        /// Initial not-connected look set by the constructor: background, logo and window buttons
        /// loaded, and the transport, volume and live buttons shown with disabled images until
        /// LoadConnectImage runs.
        /// </summary>
        public void LoadImage()
        {
                try
                {
                    Uri uri = new Uri(InitWindow.UIFolder + "\\Background.png", UriKind.Absolute);
                    ImageSource isTemp = new BitmapImage(uri);
                    imBackground.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Snapshot_D.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imSnapshot.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Record_D.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imRecord.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Setup.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imSetup.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Play_D.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imPlay.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "\\Buttons\\RTMP_D.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imRTMP.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "Buttons\\Volume_D.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imVolume.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "\\Buttons\\About.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imInfo.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Min.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imMin.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Exit.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imClose.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "\\Company_logo.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imCompanyLogo.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "\\TVR\\upload_P.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imRTMPLed.Source = isTemp;
                    uri = new Uri(InitWindow.UIFolder + "\\Buttons\\Mute.png", UriKind.Absolute);
                    isTemp = new BitmapImage(uri);
                    imMute.Source = isTemp;
                }
                catch
                {
                }
        }

        /// <summary>
        /// Saves a bitmap snapshot named by the current time in the photo folder and plays
        /// snapshot.wav first if it exists. The sound plays asynchronously, and any sound error is
        /// ignored.
        /// </summary>
        public void DoSnapshot()
        {
             // The fixed en-US culture with an explicit pattern gives names like yyyyMMdd_HHmmss,
             // whatever the user's culture.
             String toutDate = DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.CreateSpecificCulture("en-US"));

            String fileName = InitWindow.PhotoFolder + "\\" + toutDate;
            // Name clashes within the same second add "_1" at most twice. A third snapshot in one
            // second gets the "_1_1" name again.
            if (File.Exists(fileName + ".bmp") == true)
            {
                fileName += "_1";
                if (File.Exists(fileName + ".bmp") == true)
                {
                    fileName += "_1";
                }
            }
            fileName += ".bmp";

            try
            {
                if (File.Exists(InitWindow.UIFolder + "\\snapshot.wav") == true)
                {
                    System.Media.SoundPlayer sndPlayer = new System.Media.SoundPlayer();
                    sndPlayer.SoundLocation = InitWindow.UIFolder + "\\snapshot.wav";
                    sndPlayer.Play();
                }
            }
            catch
            {
            }
            StreamTSSetup.snapshot(fileName);
        }
        
        /// <summary>
        /// Capture &gt; 0 asks for recording on, &lt; 0 asks for off, and 0 toggles against the
        /// current mode. An on or off request that matches the current mode returns without a
        /// device call. It always returns true.
        /// </summary>
        public bool Recording(int Capture)
        {
            if (Capture > 0)
            {
                isCapture = true;
                if (isCaptureMode)
                    return true;
            }
            else if(Capture < 0)
            {
                isCapture = false;
                if (!isCaptureMode)
                    return true;
            }
            else
            {
                // Toggle: the new request is the opposite of the mode actually entered, not of the
                // last request.
                isCapture = !isCaptureMode;
            }

                if (isCapture == false)
                {
                    // Stopping goes back to Play mode, which stops the second counter and reloads
                    // the preview images.
                    StreamTSSetup.stopCapture();
                    UpdateCaptureStatus(eCaptureStatus.Play);
                }
                else
                {
                    // Video files use the same time-based naming and the same up-to-two "_1"
                    // suffixes as snapshots, with the .m2ts extension, in the video folder.
                    String toutDate = DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.CreateSpecificCulture("en-US"));
                    String fileName = InitWindow.VideoFolder + "\\" + toutDate;
                    if (File.Exists(fileName + ".m2ts") == true)
                    {
                        fileName += "_1";
                        if (File.Exists(fileName + ".m2ts") == true)
                        {
                            fileName += "_1";
                        }
                    }
                    fileName += ".m2ts";
                   
                    StreamTSSetup.startCapture(fileName); 
                    UpdateCaptureStatus(eCaptureStatus.Capture);
                }
            return true;
        }
        /// <summary>
        /// Keeps the setup button in step with isPlay. While previewing it is disabled, shown with
        /// its disabled image, and the setup window is hidden if its IsEnabled is true. Otherwise
        /// it is enabled with its normal image.
        /// </summary>
        public void SetupButton()
        {
            if (isPlay)
            {
                imSetup.IsEnabled = false;
                if (SetupWindowSF.IsEnabled == true)
                    SetupWindowSF.Hide();
                Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Setup_D.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imSetup.Source = isTemp;
            }
            else
            {
                imSetup.IsEnabled = true; 
                Uri uri = new Uri(InitWindow.UIFolder + "Buttons\\Setup.png", UriKind.Absolute);
                ImageSource isTemp = new BitmapImage(uri);
                imSetup.Source = isTemp;
            }
        }
        /// <summary>
        /// Central mode switch. It sets the mode label, the recording timer and LED, and through
        /// LoadPlayImage the button images. Only Play sets isPlay, and no case here clears it. The
        /// live cases change only the label and, for LiveIsRunning, enable the setup button.
        /// </summary>
        public void UpdateCaptureStatus(eCaptureStatus StatusMode)
        {
  
                switch (StatusMode)
                {
                    case eCaptureStatus.Nothing:
                        {
                            // Same as Play except that the label is cleared and isPlay is left
                            // untouched.
                            isCaptureMode = false;
                            CaptureTimer.Stop();
                            lbRecordTime.Visibility = Visibility.Hidden;
                            lbCurrentMode.Content = "";
                            imRecordLed.Visibility = Visibility.Hidden;
                            LoadPlayImage();
                            break;
                        }
                    case eCaptureStatus.Play:
                        {
                            isCaptureMode = false;
                            CaptureTimer.Stop();
                            lbRecordTime.Visibility = Visibility.Hidden;
                            lbCurrentMode.Content = TalviVelUtility.Utility.GetLanguageString("Play", "Play");
                            imRecordLed.Visibility = Visibility.Hidden;
                            isPlay = true;
                            LoadPlayImage();
                            break;
                        }
                    case eCaptureStatus.Capture:
                        {
                            // Resets the counter to 0 and shows "00:00:00" at once, because the
                            // first timer tick comes only a second later.
                            isCaptureMode = true;
                            capturetime = 0;
                            CaptureTimer.Start();
                            TimeMessage = String.Format("{0:00}:{1:00}:{2:00}",0,0,0);
                            lbRecordTime.Content = TimeMessage;
                            lbRecordTime.Visibility = Visibility.Visible;
                            Uri uri = new Uri(InitWindow.UIFolder + "\\RecordLed.png", UriKind.Absolute);
                            ImageSource isTemp = new BitmapImage(uri);
                            imRecordLed.Source = isTemp;
                            imRecordLed.Visibility = Visibility.Visible;
                            lbCurrentMode.Content =  TalviVelUtility.Utility.GetLanguageString("Record", "Record");
                            break;
                        }
                    case eCaptureStatus.LiveIsRunning:
                        {
                            lbCurrentMode.Content =  TalviVelUtility.Utility.GetLanguageString("Live is running", "Live is running");
                            //for bug ID 25: Cannot turn off Setup button after clicking stop button when 2 OB connect to 1 device
                            imSetup.IsEnabled = true;
                            break;
                        }
                    case eCaptureStatus.NOLive:
                        {
                            // When live is not running, the label falls back by priority: Record,
                            // then Play, then empty.
                            if (isCapture == true)
                            {
                                lbCurrentMode.Content = TalviVelUtility.Utility.GetLanguageString("Record", "Record");
                            }
                            else if (isPlay)
                            {
                                lbCurrentMode.Content = TalviVelUtility.Utility.GetLanguageString("Play", "Play");
                            }
                            else
                            {
                                lbCurrentMode.Content = "";
                            }
                            break;
                        }
                }
        }
        /// <summary>
        /// Replaces any open message window with a new one, because a closed WPF window cannot be
        /// shown again. It then sets the width and shows the localized text. The field is never
        /// null after construction, so the close-and-recreate path is the one normally taken.
        /// </summary>
        private void MessageString(string msg,int messageWidth)
        {
            if (ShowMessageSF == null)
            {
                ShowMessageSF = new ShowMessage();
            }
            else
            {
                ShowMessageSF.Close();
                ShowMessageSF = new ShowMessage();
            }
            string tempString =TalviVelUtility.Utility.GetLanguageString(msg, msg);
            ShowMessageSF.Width = messageWidth;
            ShowMessageSF.ShowMessageString(tempString);
            ShowMessageSF.Show();
        }
    }//class
}//namespace
