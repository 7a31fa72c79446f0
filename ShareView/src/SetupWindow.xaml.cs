/*
 * Runs the setup window for a capture and streaming device reached over the network. It lists the
 * devices a scan finds and connects to the chosen one. It edits the encoder input source, audio
 * rate, output size, bitrate and colour values, plus the photo and video folders, the language and
 * a hosted live-stream panel. The public t-prefixed fields are the working copy: GetStatus copies
 * them into the controls, and SetStatus copies the controls back, sends the input source to the
 * device and persists the fields through SaveAllSetting as one registry string that GetAllSetting
 * parses at startup. A two-second DispatcherTimer starts once a device is selected; it polls the
 * detected input resolution and, when that changes, limits which output sizes and bitrate lists
 * the combo boxes offer. Control edits enable the Save and Cancel buttons, and both buttons
 * disable them again after acting.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using TalviVel;
using TalviVelUtility;
using Microsoft.Win32;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace ShareView
{
    /// <summary>
    /// SetupWindow.xaml 的互動邏輯
    /// </summary>
    public partial class SetupWindow : System.Windows.Window
    {
        																				
         /// <summary>
         /// Codes returned by the device's resolution query. The members take implicit values 0, 1,
         /// 2 and so on in declaration order, and ResolutionTimer_Tick and
         /// cbInputSource_SelectionChanged compare raw ints against them, so inserting or
         /// reordering members changes which code matches which case; as declared, EUnknow is 22.
         /// </summary>
         public enum Resolution
        {
            /// <summary>
            /// ResolutionTimer_Tick labels members without an _HDMI or _DVI suffix as YPbPr
            /// sources, and the _HDMI and _DVI members as HDMI sources.
            /// </summary>
            E1080i_60Hz,      
            E720p_60Hz,       
            E480p_60Hz,       
            E480i_60Hz,       
            ECVBS_NTSC,       
            E1080i_50Hz,       
            E720p_50Hz,
            E576p_50Hz,
            E576i_50Hz,
            ECVBS_PAL,
            E1080i_60Hz_HDMI,
            E720p_60Hz_HDMI,
            E480p_60Hz_HDMI,
            E480i_60Hz_HDMI,
            E1080i_50Hz_HDMI,
            E720p_50Hz_HDMI,
            E576p_50Hz_HDMI,
            E576i_50Hz_HDMI,
            ESVIDEO_NTSC,
            ESVIDEO_PAL,
            E1080p_25Hz_HDMI,
            E1080p_30Hz_HDMI,
            /// <summary>
            /// Treated as no signal: the tick clears the status label, and a setInputSource reply
            /// equal to it leads to the check-input warning.
            /// </summary>
            EUnknow,
            E640x480p_60Hz_HDMI,
            E1080p_30Hz,
            E1080p_25Hz,
            E1080p_50Hz_HDMI,
            E1080p_60Hz_HDMI,
            E1080p_24Hz_HDMI,
            E1080p_60Hz,
            E1080p_50Hz,
            E1080p_24Hz,
            /// <summary>
            /// ResolutionTimer_Tick reports every _DVI code as an HDMI source at a rate of 60.
            /// </summary>
            E800_600_DVI,
            E1024_768_DVI,
            E1152_864_DVI,
            E1280_768_DVI,
            E1280_800_DVI,
            E1280_960_DVI,
            E1280_1024_DVI,
            E1360_768_DVI,
            E1440_900_DVI,
            E1600_900_DVI,
            E1680_1050_DVI
        }

        /// <summary>
        /// Input source codes passed to setInputSource and kept in tSourceInput. By declaration
        /// order SRC_YPbPr is 2 and SRC_HDMI is 3, and these two are the only ones the combo box
        /// code here maps to or from.
        /// </summary>
        public enum SRC
        {
            SRC_CVBS,
            SRC_SVideo,
            SRC_YPbPr,
            SRC_HDMI
        }

        /// <summary>
        /// Device count from the last AutoScan; it bounds the loops that read the server list and
        /// gates the refresh in SetupWindow_IsVisibleChanged.
        /// </summary>
        public int IPcount;
        /// <summary>
        /// Scratch value that GetServerList fills for one index at a time before it is copied into
        /// tIPaddress.
        /// </summary>
        public int IPaddress;
        /// <summary>
        /// Input-source changes from the combo box reach the device only while this is 1 or less.
        /// </summary>
        public int ClientNumber;
        public int TotalClientNumber;
        /// <summary>
        /// IPv4 addresses of scanned devices as ints, in the same order as the items of
        /// cbIPAddress, so a combo box index picks the address to connect to; it has 20 slots.
        /// </summary>
        public int[] tIPaddress = new int[20];

        public string FWVersion = "20141128";
        public int versionBase = 141128;
        public int versionYearBase = 14;
        public int versionMonthBase = 11;
        public int versionDayBase = 28;

        // Tx setting
        public int tSourceInput=-1;
        /// <summary>
        /// Encoder output size chosen by SetStatus; GetStatus looks only at tHeight to pick the
        /// output size entry, with anything below 720 meaning the first entry.
        /// </summary>
        public int tWidth;
        public int tHeight;
        /// <summary>
        /// SetStatus derives min and max from the average as 70% and 130%, in the same units as
        /// bitrate5MInteger and bitrate8MInteger.
        /// </summary>
        public int tMinBitrate;
        public int tMaxBitrate;
        public int tAvgBitrate;
        /// <summary>
        /// Audio code: SetStatus and GetStatus pair 3 with the first audio entry and 2 with the
        /// second.
        /// </summary>
        public int tAudio;
        /// <summary>
        /// Colour values read back from the slider labels as integers; the constructor and the
        /// default buttons use 128.
        /// </summary>
        public int tBrightness;
        public int tContrast;
        public int tHue;
        public int tSaturation;

        //Livestreaming
        public string tRTMPUsername = "01234567890123456789";
        /// <summary>
        /// Saved and loaded as parts 9, 10 and 12 to 14 of the registry string. The constructor
        /// clears username and password, while channel, URL and key keep their initial text until
        /// GetAllSetting replaces them.
        /// </summary>
        public string tRTMPPassword = "01234567890123456789";
        public string tRTMPChannel = "01234567890123456789";
        public string tRTMPUrl = "abcdefghijklmnopqrstuvwxyz";
        public string tRTMPKey = "01234567890123456789";
        /// <summary>
        /// Integer saved as part 8 of the setting string.
        /// </summary>
        public int tRTMPWebsite;
        /// <summary>
        /// SetStatus computes this from inputSourceHZ and the bitrate index; it is saved as part
        /// 15, which GetAllSetting treats as optional.
        /// </summary>
        public int tFPS=24;
        /// <summary>
        /// Hosted live-stream panel; its grBase grid is moved into svLiveStream when the third tab
        /// is chosen.
        /// </summary>
        public LiveStreaming LiveSetup = new LiveStreaming();

        // StandAlone Setting
        private int tSTDWidth;
        /// <summary>
        /// Standalone values mirror what the getSTD calls return and what SetStandaloneStatus sends
        /// back; a size of 0 by 0 stands for the first standalone output size entry.
        /// </summary>
        private int tSTDHeight;
        private int tSTDMinBitrate;
        private int tSTDMaxBitrate;
        private int tSTDAvgBitrate;
        private int tSTDAudio;
        private int tSTDBrightness;
        private int tSTDContrast;
        private int tSTDHue;
        private int tSTDSaturation;

        /// <summary>
        /// Average bitrates aligned by index with the bitrate5M labels shown for the smaller output
        /// size, e.g. index 0 holds 500 and shows "0.5M"; SetStatus indexes this with the cbBitrate
        /// selection.
        /// </summary>
        public int[] bitrate5MInteger = {500,1000 , 2000 , 3000 , 5000  };
        /// <summary>
        /// Counterpart for the 1280x720 output size, aligned with bitrate8M; index 4 is 8000, shown
        /// as "8M".
        /// </summary>
        public int[] bitrate8MInteger = { 1000, 2000, 3000, 5000, 8000 };
        /// <summary>
        /// Frame rate per bitrate index for a 60 Hz source: the two lowest bitrates get 15 and 24,
        /// and the top three get 30. HZ30 holds the same values.
        /// </summary>
        public int[] HZ60 = { 15, 24, 30, 30, 30 };
        public int[] HZ30 = { 15, 24, 30, 30, 30 };
        /// <summary>
        /// For 50 and 25 Hz sources the rates are 12 and 20, then 25 for the top three indexes;
        /// HZ24 follows the same shape ending at 24.
        /// </summary>
        public int[] HZ50 = { 12, 20, 25, 25, 25 };
        public int[] HZ25 = { 12, 20, 25, 25, 25 };
        public int[] HZ24 = { 12, 19, 24, 24, 24 };
        
        /// <summary>
        /// Labels shown in cbBitrate while the first output size is selected; ControlBitrateShow
        /// swaps between this list and bitrate8M.
        /// </summary>
        public string[] bitrate5M = {"0.5M" ,"1M" , "2M" , "3M" , "5M"  };

        public string[] bitrate8M = {"1M" , "2M" , "3M" , "5M" , "8M" };

        /// <summary>
        /// Polls the detected input resolution every two seconds. cbIPAddress_SelectionChanged
        /// starts it, and each tick stops it and starts it again on every exit path.
        /// </summary>
        protected DispatcherTimer ResolutionTimer;

        /// <summary>
        /// 999 means no resolution has been seen yet, so the first successful tick always calls
        /// ResetAllResolution.
        /// </summary>
        public int preResType = 999;
        /// <summary>
        /// Set while initialLanguage fills cbMultiLanguage, so the selection handler neither writes
        /// the registry nor reloads text during that fill.
        /// </summary>
        private bool nochange = false;
        /// <summary>
        /// Becomes true after the first visit to the live-stream tab, so getRTMPSetting runs there
        /// only on that first visit.
        /// </summary>
        private bool isLoadRTMPSetup;

        /// <summary>
        /// Input width, height and rate from the last successful resolution tick; they are 0 until
        /// a tick succeeds, and ResetAllResolution and SetStatus depend on them.
        /// </summary>
        public int inputSourceWidth;
        public int inputSourceHeight;
        public int inputSourceHZ;
       
        /// <summary>
        /// Last setInputSource reply for each source, kept so the check-input warning is not
        /// repeated while the same source stays unknown.
        /// </summary>
        private int HDMIRes;
        private int YPbPrRes;

       

        /// <summary>
        /// Wires every handler before any control is touched, so the initial selections below
        /// already run through them. The resolution timer is created here but not started.
        /// </summary>
        public SetupWindow()
        {
            InitializeComponent();

            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(SetupWindow_IsVisibleChanged);
            this.cbIPAddress.SelectionChanged += new SelectionChangedEventHandler(cbIPAddress_SelectionChanged);
            this.brBase.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(brBase_MouseLeftButtonDown);

            this.slBrightness.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(slBrightness_ValueChanged);
            this.slContrast.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(slContrast_ValueChanged);
            this.slHue.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(slHue_ValueChanged);
            this.slSaturation.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(slSaturation_ValueChanged);

            this.slSBitrate.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(slSBitrate_ValueChanged);
            this.slSBrightness.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(slSBrightness_ValueChanged);
            this.slSContrast.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(slSContrast_ValueChanged);
            this.slSHue.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(slSHue_ValueChanged);
            this.slSSaturation.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(slSSaturation_ValueChanged);

            this.cbInputSource.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cbInputSource_SelectionChanged);
            this.cbInputAudio.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cbInputAudio_SelectionChanged);
            this.cbOutputSize.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cbOutputSize_SelectionChanged);
            this.cbBitrate.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cbBitrate_SelectionChanged);

            this.btCancel.Click += new RoutedEventHandler(btCancel_Click);
            this.btApply.Click += new RoutedEventHandler(btApply_Click);

            this.imReScan.MouseLeave+= new System.Windows.Input.MouseEventHandler(imReScan_MouseLeave);
            this.imReScan.MouseEnter +=new System.Windows.Input.MouseEventHandler(imReScan_MouseEnter);
            this.imReScan.MouseLeftButtonDown+=new System.Windows.Input.MouseButtonEventHandler(imReScan_MouseLeftButtonDown);

            this.btVideoPath.Click += new RoutedEventHandler(btVideoPath_Click);
            this.btPhotoPath.Click += new RoutedEventHandler(btPhotoPath_Click);

            LoadImage();

            txVideoPath.Text = InitWindow.VideoFolder;
            txPhotoPath.Text = InitWindow.PhotoFolder;

            tcSetup.SelectionChanged +=new SelectionChangedEventHandler(tcSetup_SelectionChanged);
            imClose.MouseLeftButtonDown +=new System.Windows.Input.MouseButtonEventHandler(imClose_MouseLeftButtonDown);

            cbMultiLanguage.SelectionChanged +=new SelectionChangedEventHandler(cbMultiLanguage_SelectionChanged);

            // Polling begins only when cbIPAddress_SelectionChanged starts this timer after a
            // device is chosen.
            ResolutionTimer = new DispatcherTimer();
            ResolutionTimer.Interval = new TimeSpan(0, 0, 2);
            ResolutionTimer.Tick += new EventHandler(ResolutionTimer_Tick);
                     
            // Defaults used when the registry holds no usable setting string: HDMI input (SRC
            // value 3), 640x480, colour 128, average bitrate 3000 and audio code 3. GetAllSetting
            // below overwrites them when it parses a stored string.
            tSourceInput = 3;
            tWidth = 640;
            tHeight = 480;
            tBrightness = 128;
            tContrast = 128;
            tHue = 128;
            tSaturation =128;
            tAvgBitrate = 3000;
            tRTMPWebsite = 0;
            tRTMPUsername = "";
            tRTMPPassword = "";
            tAudio = 3;

            // These assignments raise the selection handlers, which enable Save and Cancel; if
            // cbBitrate has no selection yet, ControlBitrateShow returns without rebuilding the
            // list.
            cbOutputSize.SelectedIndex = 0;
            cbBitrate.SelectedIndex = 0;
            GetAllSetting();
            
            // The 480/576 entry text depends on whether the executing assembly's full name
            // contains a given text; the 468 variant matches the 832x468 size that SetStatus uses
            // for sources of 720 lines or more.
            string name = System.Reflection.Assembly.GetExecutingAssembly().FullName;
            if (name.Contains("Syratix Gameshare"))
            {
                cb480_576.Content = "480/468";
            }
            else
            {
                cb480_576.Content = "480/576";
            }
        }

        /// <summary>
        /// Stores the chosen language name in the registry, then refreshes the text here and on the
        /// main panel. It does nothing while nochange is set, or when OpenSubKey returns null
        /// because the key is missing.
        /// </summary>
        void cbMultiLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (nochange == false)
            {
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);

                if (regKey != null)
                {
                    regKey.SetValue("Language", cbMultiLanguage.SelectedValue);
                    regKey.Close();
                    InitWindow.MainPanel.Language = Convert.ToString(cbMultiLanguage.SelectedValue);
                    InitWindow.MainPanel.ResetAllLanguage();
                    ResetAllLanguage();
                }
            }
        }

        /// <summary>
        /// Sets each caption through Utility.GetLanguageString, with the English text as both key
        /// and fallback, then refreshes the hosted live-stream panel and the main panel.
        /// </summary>
        public void ResetAllLanguage()
        {
            gbColor.Header = Utility.GetLanguageString("Color", "Color");
            btDefault.Content = Utility.GetLanguageString("Default", "Default");
            btCancel.Content = Utility.GetLanguageString("Cancel", "Cancel");
            btApply.Content = Utility.GetLanguageString("Save", "Save");
            lbBitrate.Content = Utility.GetLanguageString("Bitrate", "Bitrate");
            lbBrightness.Content = Utility.GetLanguageString("Brightness", "Brightness");
            lbContrast.Content = Utility.GetLanguageString("Contrast", "Contrast");
            lbHue.Content = Utility.GetLanguageString("Hue", "Hue");
            lbSaturation.Content = Utility.GetLanguageString("Saturation", "Saturation");
            lbInputSource.Content = Utility.GetLanguageString("Input Source", "Input Source");
            lbPhotoPath.Content = Utility.GetLanguageString("Photo Path", "Photo Path");
            lbVideoPath.Content = Utility.GetLanguageString("Video Path", "Video Path");
            lbOutputSize.Content = Utility.GetLanguageString("OutputSize", "OutputSize");
            btVideoPath.Content = Utility.GetLanguageString("Browse", "Browse");
            btPhotoPath.Content = Utility.GetLanguageString("Browse", "Browse");
            tbRxSetting.Header = Utility.GetLanguageString("RX Setting", "RX Setting");
            tbTxSetting.Header = Utility.GetLanguageString("TX Setting", "TX Setting");
            tbLiveStream.Header = Utility.GetLanguageString("Live Stream Setting", "Live Stream Setting");
            lbLanguage.Content = Utility.GetLanguageString("Language", "Language");

            LiveSetup.ResetAllLanguage();
            InitWindow.MainPanel.ResetAllLanguage();
        }

        /// <summary>
        /// Fills cbMultiLanguage from Language\Lang.ini under the program folder: List/Count gives
        /// the number of entries, and entries 1 to Count are read with "English" as fallback. The
        /// entry equal to the main panel's current language is selected, and any exception is
        /// swallowed; captions are refreshed either way.
        /// </summary>
        public void initialLanguage()
        {
            try
            {
                GetIniFile MyFile = new GetIniFile(System.Windows.Forms.Application.StartupPath + "\\Language\\Lang.ini");
                // A missing Count yields "1", so one entry is read; a non-numeric Count throws
                // here, is caught below, and no items are added.
                int ListCount = Convert.ToInt32(MyFile.GetStrValue("List", "Count", "1"));
                nochange = true;

                // Runs from 1 to Count inclusive because the ini entries are numbered from 1,
                // while combo indexes start at 0, hence i - 1.
                for (int i = 1; i < ListCount + 1; i++)
                {
                    string languageName = MyFile.GetStrValue("List", i.ToString(), "English");
                    if (languageName == InitWindow.MainPanel.Language)
                    {
                        cbMultiLanguage.SelectedIndex = (i - 1);
                    }
                    cbMultiLanguage.Items.Add(languageName);
                }  

                nochange = false;
                MyFile.Dispose();
                
            }
            catch (Exception) { }
            
            ResetAllLanguage();
        }

        /// <summary>
        /// Polls the device once. A return value above 0 counts as failure and only restarts the
        /// timer. Otherwise the code becomes a status label on the main panel plus the width,
        /// height and rate that the size limits depend on.
        /// </summary>
        void ResolutionTimer_Tick(object sender, EventArgs e)
        {
            
            ResolutionTimer.Stop();

            int resType=0;
            // getResolution writes the code into resType by ref; the return value is only a
            // status.
            int iResult= InitWindow.MainPanel.StreamTSSetup.getResolution(ref resType);
            if (iResult > 0)
            {
                //Timer Fail, Restart timer
                ResolutionTimer.Start();
                return;
            }
            
            // These stay 0 when the code matches no case below, and ResetAllResolution then treats
            // the input as under 720 lines.
            int curWidth=0,curHeight=0,curFPS=0;
            //Timer ok, show target
            switch (resType)
            {
                // Each case stores the number from the code's name as the rate, for interlaced
                // codes too; for example 1080i at 50 Hz gives 1920x1080 at 50.
                case (int)Resolution.E1024_768_DVI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - 1024x768";
                    curWidth = 1024; curHeight = 768; curFPS = 60;
                    break;
                
                case (int)Resolution.E1080i_50Hz:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (1080i) 1920x1080";
                    curWidth = 1920; curHeight = 1080; curFPS = 50;
                    break;

                case (int)Resolution.E1080i_60Hz:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (1080i) 1920x1080";
                    curWidth = 1920; curHeight = 1080; curFPS = 60;
                    break;

                case (int)Resolution.E1080i_50Hz_HDMI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - (1080i) 1920x1080";
                    curWidth = 1920; curHeight = 1080; curFPS = 50;
                    break;

                case (int)Resolution.E1080i_60Hz_HDMI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - (1080i) 1920x1080";
                    curWidth = 1920; curHeight = 1080; curFPS = 60;
                    break;

                case (int)Resolution.E1080p_24Hz:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (1080p) 1920x1080";
                    curWidth = 1920; curHeight = 1080; curFPS = 24;
                    break;

                case (int)Resolution.E1080p_25Hz:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (1080p) 1920x1080";
                    curWidth = 1920; curHeight = 1080; curFPS = 25;
                    break;

                case (int)Resolution.E1080p_30Hz:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (1080p) 1920x1080";
                    curWidth = 1920; curHeight = 1080; curFPS = 30;
                    break;

                case (int)Resolution.E1080p_50Hz:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (1080p) 1920x1080";
                    curWidth = 1920; curHeight = 1080; curFPS = 50;
                    break;

                case (int)Resolution.E1080p_60Hz:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (1080p) 1920x1080";
                    curWidth = 1920; curHeight = 1080; curFPS = 60;
                    break;

                case (int)Resolution.E1080p_24Hz_HDMI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - (1080p) 1920x1080";
                    curWidth = 1920; curHeight = 1080; curFPS = 24;
                    break;

                case (int)Resolution.E1080p_25Hz_HDMI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - (1080p) 1920x1080";
                    curWidth = 1920; curHeight = 1080; curFPS = 25;
                    break;

                case (int)Resolution.E1080p_30Hz_HDMI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - (1080p) 1920x1080";
                    curWidth = 1920; curHeight = 1080; curFPS = 30;
                    break;

                case (int)Resolution.E1080p_50Hz_HDMI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - (1080p) 1920x1080";
                    curWidth = 1920; curHeight = 1080; curFPS = 50;
                    break;

                case (int)Resolution.E1080p_60Hz_HDMI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - (1080p) 1920x1080";
                    curWidth = 1920; curHeight = 1080;curFPS=60;
                    break;

                case (int)Resolution.E1152_864_DVI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - 1152x864";
                    curWidth = 1152; curHeight = 864; curFPS=60;
                    break;

                case (int)Resolution.E1280_1024_DVI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - 1280x1024";
                    curWidth = 1280; curHeight = 1024; curFPS=60;
                    break;

                case (int)Resolution.E1280_768_DVI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - 1280x768";
                    curWidth = 1280; curHeight = 768; curFPS= 60;
                    break;

                case (int)Resolution.E1280_800_DVI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - 1280x800";
                    curWidth = 1280; curHeight = 800; curFPS= 60;
                    break;

                case (int)Resolution.E1280_960_DVI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - 1280x960";
                    curWidth = 1280; curHeight = 960; curFPS=60;
                    break;

                case (int)Resolution.E1360_768_DVI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - 1360x768";
                    curWidth = 1360; curHeight = 768; curFPS = 60;
                    break;

                case (int)Resolution.E1440_900_DVI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - 1440x900";
                    curWidth = 1440; curHeight = 900; curFPS = 60;
                    break;

                case (int)Resolution.E1600_900_DVI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - 1600x900";
                    curWidth = 1600; curHeight = 900; curFPS=60;
                    break;

                case (int)Resolution.E1680_1050_DVI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - 1680x1050";
                    curWidth = 1680; curHeight = 1050; curFPS=60;
                    break;

                case (int)Resolution.E480i_60Hz:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (480i) 720x480";
                    curWidth = 720; curHeight = 480; curFPS = 60;
                    break;

                case (int)Resolution.E480i_60Hz_HDMI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - (480i) 720x480";
                    curWidth = 720; curHeight = 480; curFPS = 60;
                    break;

                case (int)Resolution.E480p_60Hz:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (480p) 720x480";
                    curWidth = 720; curHeight = 480; curFPS = 60;
                    break;

                case (int)Resolution.E480p_60Hz_HDMI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - (480p) 720x480";
                    curWidth = 720; curHeight = 480; curFPS = 60;
                    break;

                case (int)Resolution.E576i_50Hz:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (576i) 720x576";
                    curWidth = 720; curHeight = 576; curFPS = 50;
                    break;

                case (int)Resolution.E576i_50Hz_HDMI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - (576i) 720x576";
                    curWidth = 720; curHeight = 576; curFPS = 50;
                    break;

                case (int)Resolution.E576p_50Hz:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (576p) 720x576";
                    curWidth = 720; curHeight = 576; curFPS = 50;
                    break;

                case (int)Resolution.E576p_50Hz_HDMI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - (576p) 720x576";
                    curWidth = 720; curHeight = 576; curFPS = 50;
                    break;

                case (int)Resolution.E640x480p_60Hz_HDMI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - (480p) 640x480";
                    curWidth = 640; curHeight = 480; curFPS = 60;
                    break;

                case (int)Resolution.E720p_50Hz:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (720p) 1280x720";
                    curWidth = 1280; curHeight = 720; curFPS = 50;
                    break;

                case (int)Resolution.E720p_60Hz:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (720p) 1280x720";
                    curWidth = 1280; curHeight = 720; curFPS = 60;
                    break;

                case (int)Resolution.E720p_50Hz_HDMI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - (720p) 1280x720";
                    curWidth = 1280; curHeight = 720; curFPS = 50;
                    break;

                case (int)Resolution.E720p_60Hz_HDMI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - (720p) 1280x720";
                    curWidth = 1280; curHeight = 720; curFPS=60;
                    break;

                case (int)Resolution.E800_600_DVI:
                    InitWindow.MainPanel.lbSourceStatus.Content = "HDMI - 800x600";
                    curWidth = 800; curHeight = 600; curFPS=60;
                    break;

                case (int)Resolution.ECVBS_NTSC:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (NTSC) 720x480";
                    curWidth = 720; curHeight = 480; curFPS = 60;
                    break;

                case (int)Resolution.ESVIDEO_NTSC:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (NTSC) 720x480";
                    curWidth = 720; curHeight = 480; curFPS = 60;
                    break;

                case (int)Resolution.ESVIDEO_PAL:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (PAL) 720x576";
                    curWidth = 720; curHeight = 576; curFPS = 50;
                    break;

                case (int)Resolution.ECVBS_PAL:
                    InitWindow.MainPanel.lbSourceStatus.Content = "YPbPr - (PAL) 720x576";
                    curWidth = 720; curHeight = 576; curFPS = 50;
                    break;

                // No detectable input: the label is cleared, the main panel's currentResolution
                // becomes -1, and 720x480 at 50 is used, so the size limits treat it as a
                // low-resolution source.
                case (int)Resolution.EUnknow:
                    InitWindow.MainPanel.lbSourceStatus.Content = "";
                    InitWindow.MainPanel.currentResolution = -1;
                    curWidth = 720; curHeight = 480; curFPS = 50;
                    break;
            }

            // Published so that ResetAllResolution, and SetStatus when it runs later, work from
            // the latest detected input.
            inputSourceWidth = curWidth;
            inputSourceHeight = curHeight;
            inputSourceHZ = curFPS;

            // The first success records the code and rebuilds the size options. Later ticks
            // rebuild only when the code differs from the previous one, so an unchanged input
            // leaves the user's selections alone.
            if (preResType == 999)
            {
                preResType = resType;
                ResetAllResolution();
            }
            else
            {
                if (preResType != resType)
                {
                    ResetAllResolution();
                    preResType = resType;
                }
            }

            // The main panel receives the raw code on every successful tick, whether or not it
            // changed.
            InitWindow.MainPanel.CurrentRes = resType;
            ResolutionTimer.Start();
        }

        /// <summary>
        /// Called by the control handlers to mark unsaved edits; btApply_Click and btCancel_Click
        /// disable both buttons again after acting.
        /// </summary>
        public void ApplyAndCancelEnable()
        {
            btCancel.IsEnabled = true;
            btApply.IsEnabled = true;
        }

        public void ApplyAndCancelDisable()
        {
            btCancel.IsEnabled = false;
            btApply.IsEnabled = false;
        }

        /// <summary>
        /// Rebuilds the bitrate list for the new size but keeps the same index, so the chosen
        /// bitrate can change; see ControlBitrateShow.
        /// </summary>
        void cbOutputSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ControlBitrateShow();
            //check size need to show 1M-5M or 1-8M
            ApplyAndCancelEnable();
        }

        /// <summary>
        /// Only marks an unsaved edit; SetStatus reads the selection when Save is pressed.
        /// </summary>
        void cbBitrate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ApplyAndCancelEnable();
        }

        void cbInputAudio_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ApplyAndCancelEnable();
        }

        /// <summary>
        /// Index 0 is component (YPbPr): the second audio entry is forced and audio is locked.
        /// Index 1 is HDMI: the first audio entry is set and audio is unlocked. The device is told,
        /// and its reply checked for EUnknow, only while ClientNumber is 1 or less.
        /// </summary>
        void cbInputSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //when changed ,do for initial hw.

            int status=0;

            switch (cbInputSource.SelectedIndex)
            {
                case 0:
                    //COMPONENT VIDEO
                    cbInputAudio.SelectedIndex = 1;
                    if (ClientNumber <= 1)
                    {
                        status = InitWindow.MainPanel.StreamTSSetup.setInputSource((int)SRC.SRC_YPbPr);
                    }
                    cbInputAudio.IsEnabled = false;
                    break;
                case 1:
                    cbInputAudio.SelectedIndex = 0;
                    if (ClientNumber <= 1)
                    {
                        status = InitWindow.MainPanel.StreamTSSetup.setInputSource((int)SRC.SRC_HDMI);
                    }
                    cbInputAudio.IsEnabled = true;
                    break;
            }

            // With more than one client the status bookkeeping is skipped, so HDMIRes and YPbPrRes
            // only record replies that were actually received.
            if (ClientNumber <= 1)
            {
                if (status == (int)Resolution.EUnknow)
                {
                    //show warning
                    if (cbInputSource.SelectedIndex == 0)
                    {
                        // The warning shows only when the last stored status for this source was
                        // not EUnknow, so re-selecting a source that is still unplugged does not
                        // warn again. The fields start at 0, so the first unknown result always
                        // warns.
                        if (YPbPrRes != (int)Resolution.EUnknow)
                        {
                            YPbPrRes = status;
                            string content = Utility.GetLanguageString("Please check the input of YPbPr.", "Please check the input of YPbPr.");
                            string title = Utility.GetLanguageString("Warning", "Warning");
                            MessageBox.Show(content, title);
                        }
                        YPbPrRes = status;
                    }
                    else
                    {
                        if (HDMIRes != (int)Resolution.EUnknow)
                        {
                            HDMIRes = status;
                            string content = Utility.GetLanguageString("Please check the input of HDMI.", "Please check the input of HDMI.");
                            string title = Utility.GetLanguageString("Warning", "Warning");
                            MessageBox.Show(content, title);                        
                        }
                        HDMIRes = status;
                    }                    
                }
                else
                {
                    // Storing a known result here means a later loss of signal on this source
                    // warns once more.
                    if (cbInputSource.SelectedIndex == 0)
                    {
                        YPbPrRes = status;
                    }
                    else
                    {
                        HDMIRes = status;
                    }
                }
            }
            ApplyAndCancelEnable();
        }

        /// <summary>
        /// Hover, leave and press swap the rescan button between ReScan.png, ReScan_O.png and
        /// ReScan_P.png from the UI folder.
        /// </summary>
        void imReScan_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri uriSource = new Uri(InitWindow.UIFolder + "\\Buttons\\ReScan.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uriSource);
            this.imReScan.Source = imageSource;
        }

        void imReScan_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Uri uriSource = new Uri(InitWindow.UIFolder + "\\Buttons\\ReScan_O.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uriSource);
            this.imReScan.Source = imageSource;
        }

        /// <summary>
        /// Disconnects, clears the list and scans again, listing each device under a localized
        /// label with its number from 1 and its IPv4 address. If any device is found, the first is
        /// selected, which raises cbIPAddress_SelectionChanged and connects to it, and the main
        /// panel is marked as connected to device 0.
        /// </summary>
        void imReScan_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Uri uriSource = new Uri(InitWindow.UIFolder + "\\Buttons\\ReScan_P.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uriSource);
            this.imReScan.Source = imageSource;
            InitWindow.MainPanel.StreamTSSetup.disconnectServer();
            // Clearing raises the selection handler with an empty list, which then only enables
            // Save and Cancel.
            cbIPAddress.Items.Clear();
            // AutoScan writes the device count into IPcount by ref; GetServerList then fills
            // IPaddress for each index in turn.
            InitWindow.MainPanel.StreamTSSetup.AutoScan(ref IPcount);

            for (int i = 0; i < IPcount; i++)
            {
                InitWindow.MainPanel.StreamTSSetup.GetServerList(ref IPaddress, i);
                tIPaddress[i] = IPaddress;
                // BitConverter.GetBytes gives the int's bytes in the machine's byte order, and
                // IPAddress reads them as octets in that order; on a little-endian machine
                // 0x0100A8C0 shows as 192.168.0.1.
                IPAddress x = new IPAddress(System.BitConverter.GetBytes(IPaddress));
                cbIPAddress.Items.Add(Utility.GetLanguageString("HS602", "HS602")+" #" + (i + 1).ToString() + " : " + x.ToString() );
            }

            if (IPcount > 0)
            {
                cbIPAddress.SelectedIndex = 0;
                IPAddress x = new IPAddress(System.BitConverter.GetBytes(tIPaddress[0]));
                InitWindow.MainPanel.lbConnectDevice.Content = Utility.GetLanguageString("HS602", "HS602") + " #1" + " : " + x.ToString();

                InitWindow.MainPanel.connectServerNumber = 0;
                InitWindow.MainPanel.isConnect = true;
                InitWindow.MainPanel.LoadConnectImage();
            }

        }

        /// <summary>
        /// Public form of the rescan sequence, doing the same disconnect, scan, list and select
        /// steps without changing the button image.
        /// </summary>
        public void RescanHS602()
        {
            InitWindow.MainPanel.StreamTSSetup.disconnectServer();
            cbIPAddress.Items.Clear();
            InitWindow.MainPanel.StreamTSSetup.AutoScan(ref IPcount);

            for (int i = 0; i < IPcount; i++)
            {
                InitWindow.MainPanel.StreamTSSetup.GetServerList(ref IPaddress, i);
                tIPaddress[i] = IPaddress;
                IPAddress x = new IPAddress(System.BitConverter.GetBytes(IPaddress));
                cbIPAddress.Items.Add(Utility.GetLanguageString("HS602", "HS602") + " #" + (i + 1).ToString() + " : " + x.ToString());
            }

            if (IPcount > 0)
            {
                cbIPAddress.SelectedIndex = 0;
                IPAddress x = new IPAddress(System.BitConverter.GetBytes(tIPaddress[0]));
                InitWindow.MainPanel.lbConnectDevice.Content = Utility.GetLanguageString("HS602", "HS602") + " #1" + " : " + x.ToString();

                InitWindow.MainPanel.connectServerNumber = 0;
                InitWindow.MainPanel.isConnect = true;
                InitWindow.MainPanel.LoadConnectImage();
            }
        }



        /// <summary>
        /// Turns the selected tab header white. On the live-stream tab it loads the settings on the
        /// first visit and then hosts LiveSetup's grid in svLiveStream. Exceptions from any of this
        /// are swallowed.
        /// </summary>
        void tcSetup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                switch (tcSetup.SelectedIndex)
                {
                    case 0:
                        tbTxSetting.Foreground = Brushes.White;
                        break;
                    case 1:
                        tbRxSetting.Foreground = Brushes.White;
                        break;
                    case 2:
                        // imClose_MouseLeftButtonDown calls getRTMPSetting again when the window
                        // is closed while this tab is showing.
                        if (isLoadRTMPSetup == false)
                        {
                            LiveSetup.getRTMPSetting();
                            isLoadRTMPSetup = true;
                        }
                        tbLiveStream.Foreground = Brushes.White;
                        // The grid must leave the LiveStreaming window before it can be shown here.
                        LiveSetup.Content = null;
                        svLiveStream.Content = LiveSetup.grBase;
                        break;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// On OK, the chosen folder goes to the text box, the shared InitWindow.PhotoFolder and the
        /// PhotoFolder registry value. Cancelling changes nothing, and a missing registry key
        /// leaves the change in memory only.
        /// </summary>
        void btPhotoPath_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();

            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txPhotoPath.Text = folderDialog.SelectedPath;
                InitWindow.PhotoFolder = txPhotoPath.Text;

                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);
                if (regKey != null)
                {
                    regKey.SetValue("PhotoFolder", txPhotoPath.Text);
                    regKey.Close();
                }
            }
        }

        /// <summary>
        /// Same flow as btPhotoPath_Click, using InitWindow.VideoFolder and the VideoFolder value.
        /// </summary>
        void btVideoPath_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();

            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txVideoPath.Text = folderDialog.SelectedPath;
                InitWindow.VideoFolder = txVideoPath.Text;

                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);
                if (regKey != null)
                {
                    regKey.SetValue("VideoFolder", txVideoPath.Text);
                    regKey.Close();
                }
            }
        }

        /// <summary>
        /// Hides instead of closing, so the same instance, with its scan list and fields, can be
        /// shown again; on the live-stream tab getRTMPSetting runs before hiding.
        /// </summary>
        void imClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (tcSetup.SelectedIndex == 2)
            {
                LiveSetup.getRTMPSetting();
            }
            this.Hide();
        }

        /// <summary>
        /// SetStatus copies the controls into the fields, sends the input source and writes the
        /// registry; then both buttons are disabled.
        /// </summary>
        void btApply_Click(object sender, RoutedEventArgs e)
        {
            SetStatus();
            ApplyAndCancelDisable();
        }

        /// <summary>
        /// GetStatus puts the stored field values back into the controls. The control changes it
        /// makes raise handlers that enable the buttons, so the disable has to come after it.
        /// </summary>
        void btCancel_Click(object sender, RoutedEventArgs e)
        {
            GetStatus();
            ApplyAndCancelDisable();
        }

        /// <summary>
        /// Each slider handler writes the rounded value into its label and enables Save and Cancel.
        /// Convert.ToInt32 rounds halves to even, so 127.5 shows as 128 and 126.5 as 126. SetStatus
        /// and SetStandaloneStatus read these labels, not the sliders.
        /// </summary>
        void slSSaturation_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.lbSSaturationValue.Content = Convert.ToInt32(slSSaturation.Value).ToString();
            ApplyAndCancelEnable();
        }

        void slSHue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.lbSHueValue.Content = Convert.ToInt32(slSHue.Value).ToString();
            ApplyAndCancelEnable();
        }

        void slSContrast_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.lbSContrastValue.Content = Convert.ToInt32(slSContrast.Value).ToString();
            ApplyAndCancelEnable();
        }

        void slSBrightness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.lbSBrightnessValue.Content = Convert.ToInt32(slSBrightness.Value).ToString();
            ApplyAndCancelEnable();
        }

        /// <summary>
        /// SetStandaloneStatus reads this label as the standalone average bitrate.
        /// </summary>
        void slSBitrate_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.lbSBitrateValue.Content = Convert.ToInt32(slSBitrate.Value).ToString();
            ApplyAndCancelEnable();
        }

        void slSaturation_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.lbSaturationValue.Content = Convert.ToInt32(slSaturation.Value).ToString();
            ApplyAndCancelEnable();
        }

        void slHue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.lbHueValue.Content = Convert.ToInt32(slHue.Value).ToString();
            ApplyAndCancelEnable();
        }

        void slContrast_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.lbContrastValue.Content = Convert.ToInt32(slContrast.Value).ToString();
            ApplyAndCancelEnable();
        }

        void slBrightness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.lbBrightnessValue.Content = Convert.ToInt32(slBrightness.Value).ToString();
            ApplyAndCancelEnable();
        }

        /// <summary>
        /// With an empty list it only enables the buttons. Otherwise, when the main panel is not
        /// connected and not playing, it disconnects, connects to the chosen device, reloads the
        /// controls and refreshes the connect image; while playing it only reloads the controls.
        /// When already connected it connects without disconnecting first. In every case the tabs
        /// are enabled, the main panel records the device index and label, and the resolution timer
        /// starts.
        /// </summary>
        void cbIPAddress_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbIPAddress.Items.Count > 0)
            {
                if (InitWindow.MainPanel.isConnect == false)
                {
                    if (InitWindow.MainPanel.isPlay == false)
                    {
                        InitWindow.MainPanel.StreamTSSetup.disconnectServer();
                        // cbIPAddress items and tIPaddress share the scan order, so SelectedIndex
                        // picks the address directly.
                        InitWindow.MainPanel.StreamTSSetup.connectServer(tIPaddress[cbIPAddress.SelectedIndex]);
                        GetStatus();
                        InitWindow.MainPanel.LoadConnectImage();
                    }
                    else
                    {
                        GetStatus();
                    }
                    tcSetup.IsEnabled = true;
                    InitWindow.MainPanel.isConnect = true;
                    InitWindow.MainPanel.lbConnectDevice.Content = cbIPAddress.Items[cbIPAddress.SelectedIndex].ToString();
                    InitWindow.MainPanel.connectServerNumber = cbIPAddress.SelectedIndex;
                }
                else
                {
                    InitWindow.MainPanel.StreamTSSetup.connectServer(tIPaddress[cbIPAddress.SelectedIndex]);
                    GetStatus();
                    tcSetup.IsEnabled = true;
                    InitWindow.MainPanel.isConnect = true;
                    InitWindow.MainPanel.lbConnectDevice.Content = cbIPAddress.Items[cbIPAddress.SelectedIndex].ToString();
                    InitWindow.MainPanel.connectServerNumber = cbIPAddress.SelectedIndex;
                    InitWindow.MainPanel.LoadConnectImage();
                }
                // Resolution polling begins only after a device has been chosen here.
                ResolutionTimer.Start();
            }
            ApplyAndCancelEnable();
        }

        /// <summary>
        /// Lets the window be dragged by its background; the exception DragMove throws when the
        /// left button is not down is ignored.
        /// </summary>
        void brBase_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each time the window is shown and devices are known, it reselects the main panel's
        /// current device and reloads the controls from the fields. Assigning the index already
        /// selected raises no SelectionChanged, so no reconnect happens then.
        /// </summary>
        void SetupWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible == true)
            {
                if (IPcount > 0)
                {
                    cbIPAddress.SelectedIndex = InitWindow.MainPanel.connectServerNumber;
                    GetStatus();
                }
            }
        }

        /// <summary>
        /// Copies the working fields into the controls. Source codes other than YPbPr and HDMI
        /// leave the source combo as it was. A source change raises cbInputSource_SelectionChanged,
        /// which sends setInputSource to the device when ClientNumber is 1 or less.
        /// </summary>
        private void GetStatus()
        {
            switch (tSourceInput)
            {
                case (int)SRC.SRC_YPbPr:
                    cbInputSource.SelectedIndex = 0;
                    break;
                case (int)SRC.SRC_HDMI:
                    cbInputSource.SelectedIndex = 1;
                    break;
            }
            // For YPbPr the source handler has already forced and locked the audio entry, so
            // tAudio is applied only for HDMI.
            if (cbInputSource.SelectedIndex == 1)
            {
                switch (tAudio)
                {
                    case 2:
                        cbInputAudio.SelectedIndex = 1;
                        break;
                    case 3:
                        cbInputAudio.SelectedIndex = 0;
                        break;
                }
            }
            // Under 720 lines gives the first entry, 720 or more the second. The size is set
            // before the bitrate because a size change rebuilds the bitrate list that the index
            // below refers to.
            if (tHeight < 720)
            {
                cbOutputSize.SelectedIndex = 0;
            }
            else
            {
                cbOutputSize.SelectedIndex = 1;
            }

            // Maps the average back to an index in whichever list is shown: for 3000 the
            // small-size list gives index 3 and the 1280x720 list index 2, both labelled "3M". 500
            // exists only in the small list and 8000 only in the large one; other values leave the
            // selection unchanged.
            switch (tAvgBitrate)
            {
                case 500:
                    cbBitrate.SelectedIndex = 0;
                    break;
                case 1000:
                    if (cbOutputSize.SelectedIndex == 0)
                    {
                        cbBitrate.SelectedIndex = 1;
                    }
                    else
                    {
                        cbBitrate.SelectedIndex = 0;
                    }
                    break;
                case 2000:
                    if (cbOutputSize.SelectedIndex == 0)
                    {
                        cbBitrate.SelectedIndex = 2;
                    }
                    else
                    {
                        cbBitrate.SelectedIndex = 1;
                    }
                    break;
                case 3000:
                    if (cbOutputSize.SelectedIndex == 0)
                    {
                        cbBitrate.SelectedIndex = 3;
                    }
                    else
                    {
                        cbBitrate.SelectedIndex = 2;
                    }
                    break;
                case 5000:
                    if (cbOutputSize.SelectedIndex == 0)
                    {
                        cbBitrate.SelectedIndex = 4;
                    }
                    else
                    {
                        cbBitrate.SelectedIndex = 3;
                    }
                    break;
                case 8000:
                    cbBitrate.SelectedIndex = 4;
                    break;
            }

            // Setting the sliders raises their handlers, which refresh the value labels that
            // SetStatus reads later.
            this.slBrightness.Value = tBrightness;
            this.slContrast.Value = tContrast;
            this.slHue.Value = tHue;
            this.slSaturation.Value = tSaturation;
        }

        /// <summary>
        /// Turns the controls into field values, tells the device the input source, saves the
        /// fields to the registry and replaces the main panel's ShowMessage instance with a new
        /// one.
        /// </summary>
        private void SetStatus()
        {
            // The first entry scales a source of 720 lines or more to 832x468 and keeps a smaller
            // source at its own size, e.g. 720x576. The second entry is fixed at 1280x720. Both
            // read the sizes from the last tick, which are 0 before any tick succeeds.
            switch (this.cbOutputSize.SelectedIndex)
            {
                case 0:
                    if (inputSourceHeight >= 720)
                    {
                        tWidth  = 832;//480p16:9 = 854*480  720p 16:9 = 1280x720
                        tHeight = 468;
                    }
                    else
                    {
                        tWidth = inputSourceWidth;
                        tHeight = inputSourceHeight;

                    }
                    break;
                case 1:
                    tWidth = 1280;//480p16:9 = 854*480  720p 16:9 = 1280x720
                    tHeight = 720;
                    break;
            }
            
            // Here the chosen source is stored and sent to the device without the ClientNumber
            // check that the combo handler applies.
            switch (cbInputSource.SelectedIndex)
            {
                case 0:
                    //COMPONENT VIDEO
                    tSourceInput = (int)SRC.SRC_YPbPr;
                    InitWindow.MainPanel.StreamTSSetup.setInputSource((int)SRC.SRC_YPbPr);
                    break;
                case 1:
                    tSourceInput = (int)SRC.SRC_HDMI;
                    InitWindow.MainPanel.StreamTSSetup.setInputSource((int)SRC.SRC_HDMI);
                    break;
            }
            // Code 3 is 48KHz and code 2 is 44.1KHz, as GetStatus reads them back.
            switch (cbInputAudio.SelectedIndex)
            {
                case 0:
                    tAudio = 3;
                    break;
                case 1:
                    tAudio = 2;
                    break;
            }

            // The two bitrate arrays share one index, matching the list ControlBitrateShow put on
            // screen: index 2 means 2000 for the small size and 3000 for 1280x720.
            if (cbOutputSize.SelectedIndex == 1)
            {
                //5M,8M
                tAvgBitrate = bitrate8MInteger[cbBitrate.SelectedIndex];
            }
            else
            {
                tAvgBitrate = bitrate5MInteger[cbBitrate.SelectedIndex];
            }

            // Rounded to the nearest integer: an average of 3000 gives 2100 and 3900, and 500
            // gives 350 and 650.
            tMinBitrate = Convert.ToInt32(tAvgBitrate * 0.7);
            tMaxBitrate = Convert.ToInt32(tAvgBitrate * 1.3);

            // 30 stays when the input rate is none of 24, 25, 30, 50 or 60, for example 0 before
            // any tick. Otherwise that rate's table is indexed by the bitrate choice, so a 50 Hz
            // input with index 1 gives HZ50[1] = 20.
            tFPS = 30;
            switch (inputSourceHZ)
            {
                case 24:
                    tFPS = HZ24[cbBitrate.SelectedIndex];
                    break;
                case 25:
                    tFPS = HZ25[cbBitrate.SelectedIndex];
                    break;
                case 30:
                    tFPS = HZ30[cbBitrate.SelectedIndex];
                    break;
                case 50:
                    tFPS = HZ50[cbBitrate.SelectedIndex];
                    break;
                case 60:
                    tFPS = HZ60[cbBitrate.SelectedIndex];
                    break;
            }
                       

            // The labels hold the rounded slider values as strings, which Convert.ToInt32 parses
            // back.
            tBrightness = Convert.ToInt32(this.lbBrightnessValue.Content);
            tContrast = Convert.ToInt32(this.lbContrastValue.Content);
            tHue = Convert.ToInt32(this.lbHueValue.Content);
            tSaturation = Convert.ToInt32(this.lbSaturationValue.Content);

            SaveAllSetting();
            
            // An existing ShowMessage is closed before the new one is created, so ShowMessageSF
            // keeps at most one instance.
            if (InitWindow.MainPanel.ShowMessageSF == null)
            {
                InitWindow.MainPanel.ShowMessageSF = new ShowMessage();
            }
            else
            {
                InitWindow.MainPanel.ShowMessageSF.Close();
                InitWindow.MainPanel.ShowMessageSF = new ShowMessage();
            }
        }

        /// <summary>
        /// Writes 16 values, each followed by three spaces, in the order GetAllSetting reads them:
        /// source, width, height, brightness, contrast, hue, saturation, average bitrate, website,
        /// username, password, audio, channel, URL, key and frame rate. The defaults begin "3   640
        /// 480   128". Min and max bitrate are not stored, since SetStatus derives them. It returns
        /// false only when the key cannot be opened.
        /// </summary>
        public bool SaveAllSetting()
        {
            string szSetting = tSourceInput + "   " + tWidth + "   " + tHeight + "   "
                    + tBrightness + "   " + tContrast + "   " + tHue + "   " + tSaturation + "   " + tAvgBitrate + "   "
                    + tRTMPWebsite + "   " + tRTMPUsername + "   " + tRTMPPassword + "   "
                    + tAudio + "   " + tRTMPChannel + "   " + tRTMPUrl + "   " + tRTMPKey + "   " + tFPS+"   ";

            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);

            if (regKey != null)
            {
                regKey.SetValue("Setting", szSetting);
                regKey.Close();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Parts 0 to 14 load in SaveAllSetting's order. A full saved string splits into 17 parts,
        /// the last one empty because of the trailing separator. It returns false and changes
        /// nothing when the key is missing, the value has 10 characters or fewer, or there are
        /// fewer than 15 parts. A non-numeric numeric part makes Convert.ToInt32 throw out of this
        /// method after the earlier fields have been assigned.
        /// </summary>
        public bool GetAllSetting()
        {
            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);

            string temp = "";
            if (regKey != null)
            {
                // A missing value comes back as the given default and then fails the length check
                // below.
                temp = regKey.GetValue("Setting", "").ToString();
                regKey.Close();
                if (temp.Length > 10)
                {
                    string[] array = temp.Split(new string[] { "   " }, System.StringSplitOptions.None);
                    // Fifteen fields are required. The frame rate in element 15 is optional, so a
                    // 15-field string, with or without the trailing separator, still loads and tFPS
                    // keeps its current value.
                    if (array.Length >= 15)
                    {
                        tSourceInput = Convert.ToInt32(array[0]);
                        tWidth = Convert.ToInt32(array[1]);
                        tHeight = Convert.ToInt32(array[2]);
                        tBrightness = Convert.ToInt32(array[3]);
                        tContrast = Convert.ToInt32(array[4]);
                        tHue = Convert.ToInt32(array[5]);
                        tSaturation = Convert.ToInt32(array[6]);
                        tAvgBitrate = Convert.ToInt32(array[7]);
                        tRTMPWebsite = Convert.ToInt32(array[8]);
                        tRTMPUsername = array[9];
                        tRTMPPassword = array[10];
                        tAudio = Convert.ToInt32(array[11]);
                        tRTMPChannel = array[12];
                        tRTMPUrl = array[13];
                        tRTMPKey = array[14];
                        if (array.Length > 15 && array[15] != "")
                            tFPS = Convert.ToInt32(array[15]);
                        return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Converts the standalone controls into values and sends each to the device through the
        /// setSTD calls. Output size entries map to fixed sizes, from 0x0 for entry 0 to 1920x1080
        /// for entry 17, and GetStandaloneStatus applies the same table in reverse.
        /// </summary>
        private void SetStandaloneStatus()
        {
            switch (cbSOutputSize.SelectedIndex)
            {
                case 0:
                    tSTDWidth = 0;
                    tSTDHeight = 0;
                    break;
                case 1:
                    tSTDWidth = 320;
                    tSTDHeight = 240;
                    break;
                case 2:
                    tSTDWidth = 640;
                    tSTDHeight = 480;
                    break;
                case 3:
                    tSTDWidth = 720;
                    tSTDHeight = 480;
                    break;
                case 4:
                    tSTDWidth = 720;
                    tSTDHeight = 576;
                    break;
                case 5:
                    tSTDWidth = 800;
                    tSTDHeight = 600;
                    break;
                case 6:
                    tSTDWidth = 1024;
                    tSTDHeight = 768;
                    break;
                case 7:
                    tSTDWidth = 1152;
                    tSTDHeight = 864;
                    break;
                case 8:
                    tSTDWidth = 1280;
                    tSTDHeight = 720;
                    break;
                case 9:
                    tSTDWidth = 1280;
                    tSTDHeight = 768;
                    break;
                case 10:
                    tSTDWidth = 1280;
                    tSTDHeight = 800;
                    break;
                case 11:
                    tSTDWidth = 1280;
                    tSTDHeight = 960;
                    break;
                case 12:
                    tSTDWidth = 1280;
                    tSTDHeight = 1024;
                    break;
                case 13:
                    tSTDWidth = 1360;
                    tSTDHeight = 768;
                    break;
                case 14:
                    tSTDWidth = 1440;
                    tSTDHeight = 900;
                    break;
                case 15:
                    tSTDWidth = 1600;
                    tSTDHeight = 900;
                    break;
                case 16:
                    tSTDWidth = 1680;
                    tSTDHeight = 1050;
                    break;
                case 17:
                    tSTDWidth = 1920;
                    tSTDHeight = 1080;
                    break;

            }
            switch (cbSInputAudio.SelectedIndex)
            {
                case 0:
                    tSTDAudio = 3;
                    break;
                case 1:
                    tSTDAudio = 2;
                    break;

            }

            // Here min and max are 70% and 120% of the label value: 4000 gives 2800 and 4800.
            tSTDAvgBitrate = Convert.ToInt32(lbSBitrateValue.Content);
            tSTDMinBitrate = Convert.ToInt32(Convert.ToInt32(lbSBitrateValue.Content) * 0.7);
            tSTDMaxBitrate = Convert.ToInt32(Convert.ToInt32(lbSBitrateValue.Content) * 1.2);


            tSTDBrightness = Convert.ToInt32(this.lbSBrightnessValue.Content);
            tSTDContrast = Convert.ToInt32(this.lbSContrastValue.Content);
            tSTDHue = Convert.ToInt32(this.lbSHueValue.Content);
            tSTDSaturation = Convert.ToInt32(this.lbSSaturationValue.Content);


            // Audio, bitrate and colour values go to the device before the output size, which is
            // sent last.
            InitWindow.MainPanel.StreamTSSetup.setSTDAudioSource(tSTDAudio);
            InitWindow.MainPanel.StreamTSSetup.setSTDBitrate(tSTDAvgBitrate, tSTDMinBitrate, tSTDMaxBitrate);
            InitWindow.MainPanel.StreamTSSetup.setSTDBrightness(tSTDBrightness);
            InitWindow.MainPanel.StreamTSSetup.setSTDContrast(tSTDContrast);
            InitWindow.MainPanel.StreamTSSetup.setSTDHue(tSTDHue);
            InitWindow.MainPanel.StreamTSSetup.setSTDSaturation(tSTDSaturation);
            InitWindow.MainPanel.StreamTSSetup.setSTDOutputSize(tSTDWidth, tSTDHeight);
        }

        /// <summary>
        /// Reads the standalone values from the device by ref into the fields, then shows them.
        /// Audio codes other than 2 and 3, and sizes outside the table, leave their combos
        /// unchanged. A bitrate of 0 or less leaves its slider where it was, while the colour
        /// sliders are always set.
        /// </summary>
        private void GetStandaloneStatus()
        {
            InitWindow.MainPanel.StreamTSSetup.getSTDAudioSource(ref tSTDAudio);
            InitWindow.MainPanel.StreamTSSetup.getSTDBitrate(ref tSTDAvgBitrate, ref tSTDMinBitrate, ref tSTDMaxBitrate);
            InitWindow.MainPanel.StreamTSSetup.getSTDBrightness(ref tSTDBrightness);
            InitWindow.MainPanel.StreamTSSetup.getSTDContrast(ref tSTDContrast);
            InitWindow.MainPanel.StreamTSSetup.getSTDHue(ref tSTDHue);
            InitWindow.MainPanel.StreamTSSetup.getSTDSaturation(ref tSTDSaturation);
            InitWindow.MainPanel.StreamTSSetup.getSTDOutputSize(ref tSTDWidth, ref tSTDHeight);

            switch (tSTDAudio)
            {
                case 2:
                    cbSInputAudio.SelectedIndex = 1;
                    break;
                case 3:
                    cbSInputAudio.SelectedIndex = 0;
                    break;
            }
            if (tSTDHeight == 0 && tSTDWidth == 0)
            {
                cbSOutputSize.SelectedIndex = 0;
            }
            else if (tSTDWidth == 320 && tSTDHeight == 240)
            {
                cbSOutputSize.SelectedIndex = 1;
            }
            else if (tSTDWidth == 640 && tSTDHeight == 480)
            {
                cbSOutputSize.SelectedIndex = 2;
            }
            else if (tSTDWidth == 720 && tSTDHeight == 480)
            {
                cbSOutputSize.SelectedIndex = 3;
            }
            else if (tSTDWidth == 720 && tSTDHeight == 576)
            {
                cbSOutputSize.SelectedIndex = 4;
            }
            else if (tSTDWidth == 800 && tSTDHeight == 600)
            {
                cbSOutputSize.SelectedIndex = 5;
            }
            else if (tSTDWidth == 1024 && tSTDHeight == 768)
            {
                cbSOutputSize.SelectedIndex = 6;
            }
            else if (tSTDWidth == 1152 && tSTDHeight == 864)
            {
                cbSOutputSize.SelectedIndex = 7;
            }
            else if (tSTDWidth == 1280 && tSTDHeight == 720)
            {
                cbSOutputSize.SelectedIndex = 8;
            }
            else if (tSTDWidth == 1280 && tSTDHeight == 768)
            {
                cbSOutputSize.SelectedIndex = 9;
            }
            else if (tSTDWidth == 1280 && tSTDHeight == 800)
            {
                cbSOutputSize.SelectedIndex = 10;
            }
            else if (tSTDWidth == 1280 && tSTDHeight == 960)
            {
                cbSOutputSize.SelectedIndex = 11;
            }
            else if (tSTDWidth == 1280 && tSTDHeight == 1024)
            {
                cbSOutputSize.SelectedIndex = 12;
            }
            else if (tSTDWidth == 1360 && tSTDHeight == 768)
            {
                cbSOutputSize.SelectedIndex = 13;
            }
            else if (tSTDWidth == 1440 && tSTDHeight == 900)
            {
                cbSOutputSize.SelectedIndex = 14;
            }
            else if (tSTDWidth == 1600 && tSTDHeight == 900)
            {
                cbSOutputSize.SelectedIndex = 15;
            }
            else if (tSTDWidth == 1680 && tSTDHeight == 1050)
            {
                cbSOutputSize.SelectedIndex = 16;
            }
            else if (tSTDWidth == 1920 && tSTDHeight == 1080)
            {
                cbSOutputSize.SelectedIndex = 17;
            }

            if (tSTDAvgBitrate > 0)
            {
                this.slSBitrate.Value = tSTDAvgBitrate;
            }
            this.slSBrightness.Value = tSTDBrightness;
            this.slSContrast.Value = tSTDContrast;
            this.slSHue.Value = tSTDHue;
            this.slSSaturation.Value = tSTDSaturation;

        }

        /// <summary>
        /// Sets the label font sizes, then loads the window images from InitWindow.UIFolder. All
        /// loads share one try block, so the first image that fails stops the rest, and the error
        /// is ignored.
        /// </summary>
        public void LoadImage()
        {
            lbBitrate.FontSize = 12;
            lbBrightness.FontSize = 12;
            lbContrast.FontSize = 12;
            lbHue.FontSize = 12;
            lbInputSource.FontSize = 12;
            lbInputAudio.FontSize = 12;
            lbOutputSize.FontSize = 12;
            lbSaturation.FontSize = 12;

            try
            {
                Uri uriSource = new Uri(InitWindow.UIFolder + "\\SetupBackground.png", UriKind.Absolute);
                ImageSource imageSource = new BitmapImage(uriSource);
                this.imBackground.Source = imageSource;

                uriSource = new Uri(InitWindow.UIFolder + "\\TVR\\Exit.png", UriKind.Absolute);
                imageSource = new BitmapImage(uriSource);
                this.imClose.Source = imageSource;

                uriSource = new Uri(InitWindow.UIFolder + "\\Setup.png", UriKind.Absolute);
                imageSource = new BitmapImage(uriSource);
                this.imSetupLogo.Source = imageSource;

                uriSource = new Uri(InitWindow.UIFolder + "\\SetupName.png", UriKind.Absolute);
                imageSource = new BitmapImage(uriSource);
                this.imSetupName.Source = imageSource;

                uriSource = new Uri(InitWindow.UIFolder + "\\Buttons\\ReScan.png", UriKind.Absolute);
                imageSource = new BitmapImage(uriSource);
                this.imReScan.Source = imageSource;
            }
            catch { }
        }

        /// <summary>
        /// Runs when the detected resolution changes. The 720 entry is offered only for inputs of
        /// 720 lines or more, the selection is pulled back into the offered range, and the bitrate
        /// list is rebuilt for the resulting size.
        /// </summary>
        private void ResetAllResolution()
        {
            cb480_576.Visibility = Visibility.Visible;
            if (inputSourceHeight >= 720)
            {
                cb720.Visibility = Visibility.Visible;
            }
            else
            {
                cb720.Visibility = Visibility.Collapsed;
            }
            ControlOutputSize();
            ControlBitrateShow();
        }

        /// <summary>
        /// Caps the output size index at 1 for inputs of 720 lines or more and at 0 below that. A
        /// 1080-line input keeps either entry, while a 576-line input drops from 1 to 0.
        /// </summary>
        private void ControlOutputSize()
        {
            if (inputSourceHeight >= 720)
            {
                if (this.cbOutputSize.SelectedIndex > 1)
                {
                    this.cbOutputSize.SelectedIndex = 1;
                }
            }
            else
            {
                if (this.cbOutputSize.SelectedIndex > 0)
                {
                    this.cbOutputSize.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Refills cbBitrate with the 8M labels for output index 1 or higher and the 5M labels
        /// otherwise, then restores the saved index. The index is kept, not the label, so index 3
        /// turns from "3M" into "5M" when the larger size is chosen. With no selection the list is
        /// left as it is.
        /// </summary>
        private void ControlBitrateShow()
        {
            int selectIndex = cbBitrate.SelectedIndex;
            if (selectIndex == -1)
            {
                return;
            }

            //host resolution need to show xxxx + 720p
            for (int i = cbBitrate.Items.Count - 1; i >= 0; i--)
            {
                // Emptying the list can clear the selection, which is why the index was saved
                // before this loop.
                cbBitrate.Items.RemoveAt(i);
            }

            if (cbOutputSize.SelectedIndex >= 1)
            {
                for (int i = 0; i < bitrate8M.Length; i++)
                {
                    cbBitrate.Items.Insert(i, bitrate8M[i]);
                }
            }
            else
            {
                for (int i = 0; i < bitrate5M.Length; i++)
                {
                    cbBitrate.Items.Insert(i, bitrate5M[i]);
                }
            }

            cbBitrate.SelectedIndex = selectIndex;
        }

        private void Resolution640_480()
        {
        }

        private void Resolution720_480()
        {
        }

        private void Resolution720_576()
        {
        }

        private void Resolution1280_720()
        {
        }

        private void Resolution1080()
        {
        }

        /// <summary>
        /// Sets the four colour sliders and their labels to 128; a slider already at 128 raises no
        /// ValueChanged, so on its own it does not enable Save and Cancel.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            int tempVal =128;
            slBrightness.Value = tempVal;
            slContrast.Value = tempVal;
            slHue.Value = tempVal;
            slSaturation.Value = tempVal;

            lbBrightnessValue.Content = "128";
            lbContrastValue.Content = "128";
            lbHueValue.Content = "128";
            lbSaturationValue.Content = "128";
        }

        /// <summary>
        /// The Default button performs the same reset as button1_Click.
        /// </summary>
        private void btDefault_Click(object sender, RoutedEventArgs e)
        {
            int tempVal = 128;
            slBrightness.Value = tempVal;
            slContrast.Value = tempVal;
            slHue.Value = tempVal;
            slSaturation.Value = tempVal;

            lbBrightnessValue.Content = "128";
            lbContrastValue.Content = "128";
            lbHueValue.Content = "128";
            lbSaturationValue.Content = "128";
        }
    }
}
