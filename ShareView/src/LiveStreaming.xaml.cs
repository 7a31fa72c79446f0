/*
 * Lets the user choose where to send a live RTMP stream: Twitch, Ustream, or a custom RTMP
 * address. It takes credentials, a server or channel, and the URL and stream key, saves them to
 * SetupWindowSF and passes them to StreamTSSetup. getRTMPSetting loads the saved values into the
 * controls, and WebsiteCombobox_SelectionChanged switches which controls are editable for each
 * site. Leaving the user-name box or pressing GetChannel fills the channel list. Save validates
 * the input and starts connectTimer, whose tick does the blocking web lookup and then persists the
 * result. getUstreamChannel must run before getUstreamStreamKey, because it fills ustreamChannel,
 * UstreamCookies and encode, which the key request reads.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using System.Threading;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Navigation;
using System.Xml;
using System.IO;
using System.Net;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Web;

namespace ShareView
{
    public partial class LiveStreaming : Window
    {
        /// <summary>
        /// Key and IV text for the DES helpers, which turn it into bytes with ASCII. DES takes
        /// exactly 8 bytes for each, so any key or IV passed to Encrypt or Decrypt must be 8 ASCII
        /// characters.
        /// </summary>
        public static string desKey = "YOUR_KEY";
        public static string desIV = "YOUR_IV_";

        public bool hu319Flag;
        public int MinBW = 10000;
        public int MaxBW = 30000;
        public int baseMulti = 1000;
        public int connectStatus;
        public int channelCounts;
        public string[] WebsiteString = new string[3];
        public struct channelInfo
        {
            public int Website;
            public string UserName;
            public string Password;
            public string ChannelName;
            public int ChannelNumber;
            public int BW;
            public string URL;
            public string StreamKey;
        }
        public channelInfo[] LiveChannelInfo = new channelInfo[1000];
        public XmlDocument XMLLiveChannelInfo;
        public XmlElement LiveStreamingXml;
        public string XMLLiveChannelInfoString = "";
        public XmlDocument XMLNICONICOInfo = new XmlDocument();
        //--- for ustream
        public struct Channel
        {
            /// <summary>
            /// number receives the text between &lt;id&gt; and &lt;/id&gt;. channelName receives
            /// the urlTitleName text, which is shown in ChannelCombobox and sent as channelUrl in
            /// the stream-key request.
            /// </summary>
            public string number;
            public string channelName;
        }
        /// <summary>
        /// Filled by getUstreamChannel, which doubles the array when it is full (50, 100, 200...).
        /// Slot k matches ChannelCombobox item k, so getUstreamStreamKey can use the combo's
        /// SelectedIndex to index it. Slots past the last count returned may still hold results
        /// from an earlier user.
        /// </summary>
        public Channel[] ustreamChannel = new Channel[50];
        public int iBW = 10000;
        /// <summary>
        /// Appended after functionName to build the channel-list query in getUstreamChannel.
        /// </summary>
        public string developerKey = "key=YOUR_USTREAM_DEVELOPER_KEY";
        public string functionName = "/listAllChannels?";
        public string apiUrl = "http://api.ustream.tv/html/user/";
        public int ustreamUrlLength = 49;
        /// <summary>
        /// The Ustream stream key is cut to this many leading characters of its JSON field.
        /// </summary>
        public int ustreamStreamKeyLength = 32;
        public string url;
        public string streamKey;
        /// <summary>
        /// Both are created in getUstreamChannel and reused by getUstreamStreamKey, so a channel
        /// list must have been fetched before a key is requested.
        /// </summary>
        public CookieContainer UstreamCookies;
        public Encoding encode;
        //--- for twitch server
        public string[] twitchServerRTMP = {
            "rtmp://live-ams.twitch.tv/app",
            "rtmp://live-dfw-backup.twitch.tv/app",
            "rtmp://live-dfw.twitch.tv/app",
            "rtmp://live-fra.twitch.tv/app",
            "rtmp://live-iad-backup.twitch.tv/app",
            "rtmp://live-iad.twitch.tv/app",
            "rtmp://live-jfk.twitch.tv/app",
            "rtmp://live-lax-backup.twitch.tv/app",
            "rtmp://live-lax.twitch.tv/app",
            "rtmp://live-lhr-backup.twitch.tv/app",
            "rtmp://live-lhr.twitch.tv/app",
            "rtmp://live-mia.twitch.tv/app",
            "rtmp://live-ord.twitch.tv/app",
            "rtmp://live-sin-backup.twitch.tv/app",
            "rtmp://live.twitch.tv/app"
        };
        /// <summary>
        /// Kept parallel to twitchServerRTMP: the label at index i names the server at the same
        /// index. ChannelCombobox lists these labels in this order, and its SelectedIndex picks the
        /// URL, so both arrays must keep the same length and order.
        /// </summary>
        public string[] twitchServerName = {
            "EU: Amsterdam, NL",
            "US Central: San Antonio, TX",
            "US Central: Dallas, TX",
            "EU: Frankfurt, Germany",
            "US East: Ashburn, VA (Secondary)",
            "US East: Ashburn, VA",
            "US East: New York, NY",
            "US West: Los Angeles, CA (Secondary)",
            "US West: Los Angeles, CA",
            "EU: London, UK (Secondary)",
            "EU: London, UK",
            "US East: Miami, FL",
            "US Midwest: Chicago, IL",
            "Asia: Singapore",
            "US West: San Francisco, CA"
        };

        /// <summary>
        /// Entries 0 and 1 of WebsiteString are fixed here. Entry 2 is localized later in
        /// ResetAllLanguage, which also fills WebsiteCombobox from this array.
        /// </summary>
        public LiveStreaming()
        {
            InitializeComponent();
            WebsiteString[0] = "Twitch";
            WebsiteString[1] = "Ustream";

            connectTimer.Tick += new EventHandler(connectTimerEventProcessor);
            cbEnableRTMP.Checked += new RoutedEventHandler(cbEnableRTMP_Checked);
            cbEnableRTMP.Unchecked += new RoutedEventHandler(cbEnableRTMP_Unchecked);
        }

        /// <summary>
        /// Copies the saved RTMP settings from SetupWindowSF into the controls. It then rebuilds
        /// the channel list for Twitch or Ustream and reselects the saved channel by its text.
        /// Values equal to the marker strings that cbEnableRTMP_Unchecked sends are shown as empty
        /// boxes. A website index outside 0 to 2 leaves the combo selection unchanged.
        /// </summary>
        public void getRTMPSetting()
        {
            switch (InitWindow.MainPanel.SetupWindowSF.tRTMPWebsite)
            {
                case 0:
                    WebsiteCombobox.SelectedIndex = 0; // twitch
                    UstreamGetChannel.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    WebsiteCombobox.SelectedIndex = 1; // ustream
                    UstreamGetChannel.Visibility = Visibility.Visible;
                    break;
                case 2:
                    WebsiteCombobox.SelectedIndex = 2; // custom
                    UstreamGetChannel.Visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }

            // This letter string is the same value cbEnableRTMP_Unchecked passes to setRTMPURL, so
            // a stored URL equal to it is treated as no URL.
            string strDef = "abcdefghijklmnopqrstuvwxyz";
            string tUrl = InitWindow.MainPanel.SetupWindowSF.tRTMPUrl;
            if (tUrl == strDef)
            {
                RtmpUrlText.Text = "";
            }
            else
            {
                RtmpUrlText.Text = tUrl;
            }

            // The digit string matches what cbEnableRTMP_Unchecked passes to setRTMPID. It is
            // reused as the no-value marker for the key, the user name and the password.
            strDef = "01234567890123456789";
            string tKey = InitWindow.MainPanel.SetupWindowSF.tRTMPKey;
            if (tKey == strDef)
            {
                StreamKeyText.Text = "";
            }
            else
            {
                StreamKeyText.Text = tKey;
            }

            string tUsername = InitWindow.MainPanel.SetupWindowSF.tRTMPUsername;
            if (tUsername == strDef)
            {
                UserNameText.Text = "";
            }
            else
            {
                UserNameText.Text = tUsername;
            }

            String tPassword = InitWindow.MainPanel.SetupWindowSF.tRTMPPassword;
            if (tPassword == strDef)
            {
                PasswordText.Password = "";
            }
            else
            {
                PasswordText.Password = tPassword;
            }

            String tUrlName = InitWindow.MainPanel.SetupWindowSF.tRTMPChannel;
            // The channel list is only rebuilt when a user name was saved. For Ustream this makes
            // a blocking web request to list the user's channels. For Twitch the fixed server list
            // is loaded with the first server selected.
            if (UserNameText.Text.Length > 0)
            {
                if (WebsiteCombobox.SelectedIndex == 1)
                {
                    UserNameText.IsReadOnly = true;
                    int num = getUstreamChannel();
                    if (num == 0)
                    {
                        clearChannelItem();
                        MessageString("can not find this user or you don't have any channel.", 500);
                    }
                    else
                    {
                        clearChannelItem();
                        for (int k = 0; k < num; k++)
                        {
                            ChannelCombobox.Items.Insert(k, ustreamChannel[k].channelName);
                        }
                        ChannelCombobox.SelectedIndex = 0;
                    }
                    UserNameText.IsReadOnly = false;
                }
                else if (WebsiteCombobox.SelectedIndex == 0)
                {
                    clearChannelItem();
                    for (int i = 0; i < twitchServerName.Length; i++)
                    {
                        ChannelCombobox.Items.Insert(i, twitchServerName[i]);
                    }
                    ChannelCombobox.SelectedIndex = 0;

                }
            }

            // Finds the saved channel text among the list items and selects it, returning at the
            // first match. If nothing matches, the selection set above stays. For the custom site
            // the saved channel is the RTMP URL, so a match is unlikely.
            if (tUrlName != "01234567890123456789")
            {
                for (int i = 0; i < ChannelCombobox.Items.Count; i++)
                {
                    if (ChannelCombobox.Items[i].ToString() == tUrlName)
                    {
                        ChannelCombobox.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Reapplies localized text to every label and link, then rebuilds WebsiteCombobox so its
        /// entries use the current language. The selected site is read before the rebuild, because
        /// removing the items clears the selection.
        /// </summary>
        public void ResetAllLanguage()
        {
            lbWebSite.Content = TalviVelUtility.Utility.GetLanguageString("Website", "Website");
            lbURL.Content = TalviVelUtility.Utility.GetLanguageString("URL", "URL");
            lbStreamKey.Content = TalviVelUtility.Utility.GetLanguageString("StreamKey", "StreamKey");
            lbBitrate.Content = TalviVelUtility.Utility.GetLanguageString("Bitrate", "Bitrate");
            lbChannel.Content = TalviVelUtility.Utility.GetLanguageString("Channel", "Channel");
            lbSaveButton.Content = TalviVelUtility.Utility.GetLanguageString("Save", "Save");

            // For the custom site (index 2) the two credential labels are renamed to StreamURL and
            // StreamKey.
            if (WebsiteCombobox.SelectedIndex != 2)
            {
                lbUserName.Content = TalviVelUtility.Utility.GetLanguageString("UserName", "UserName");
                lbPassword.Content = TalviVelUtility.Utility.GetLanguageString("Password", "Password");
            }
            else
            {
                lbUserName.Content = TalviVelUtility.Utility.GetLanguageString("StreamURL", "StreamURL");
                lbPassword.Content = TalviVelUtility.Utility.GetLanguageString("StreamKey", "StreamKey");
            }

            UstreamHyperlink.Inlines.Clear();
            UstreamHyperlink.Inlines.Add(TalviVelUtility.Utility.GetLanguageString("Registry Account", "Registry Account"));
            TwitchHyperlink.Inlines.Clear();
            TwitchHyperlink.Inlines.Add(TalviVelUtility.Utility.GetLanguageString("Registry Account", "Registry Account"));
            NicoHyperlink.Inlines.Clear();
            NicoHyperlink.Inlines.Add(TalviVelUtility.Utility.GetLanguageString("Registry Account", "Registry Account"));
            UstreamGetChannel.Content = TalviVelUtility.Utility.GetLanguageString("GetChannel", "GetChannel");

            WebsiteString[2] = TalviVelUtility.Utility.GetLanguageString("Custom RTMP", "Custom RTMP");
            // Items are removed from last to first so that each RemoveAt index stays valid.
            // Exactly three site names are then inserted from WebsiteString.
            for (int k = WebsiteCombobox.Items.Count - 1; k >= 0; k--)
            {
                WebsiteCombobox.Items.RemoveAt(k);
            }
            for (int i = 0; i < 3; i++)
            {
                WebsiteCombobox.Items.Insert(i, WebsiteString[i]);
            }

            // Restores the saved site, because rebuilding the items left the combo with no
            // selection.
            WebsiteCombobox.SelectedIndex = InitWindow.MainPanel.SetupWindowSF.tRTMPWebsite;
        }

        /// <summary>
        /// Sends the no-URL and no-key marker strings to the stream setup and re-enables the output
        /// size and bitrate choices that cbEnableRTMP_Checked locked.
        /// </summary>
        private void cbEnableRTMP_Unchecked(object sender, RoutedEventArgs e)
        {
            InitWindow.MainPanel.StreamTSSetup.setRTMPURL("abcdefghijklmnopqrstuvwxyz");
            InitWindow.MainPanel.StreamTSSetup.setRTMPID("01234567890123456789");

            InitWindow.MainPanel.SetupWindowSF.cbOutputSize.IsEnabled = true;
            InitWindow.MainPanel.SetupWindowSF.cbBitrate.IsEnabled = true;
        }

        /// <summary>
        /// Sends whatever URL and key are in the boxes right now, then warns the user and locks
        /// output size and bitrate, since RTMP output forces 720p at 3 Mbps.
        /// </summary>
        private void cbEnableRTMP_Checked(object sender, RoutedEventArgs e)
        {
            InitWindow.MainPanel.StreamTSSetup.setRTMPURL(RtmpUrlText.Text);
            InitWindow.MainPanel.StreamTSSetup.setRTMPID(StreamKeyText.Text);
            MessageString(TalviVelUtility.Utility.GetLanguageString("*******Resolution will be downscaled to 720p, bitrate will be set to 3Mbps *******", "*******Resolution will be downscaled to 720p, bitrate will be set to 3Mbps *******"), 650);
            InitWindow.MainPanel.SetupWindowSF.cbOutputSize.IsEnabled = false;
            InitWindow.MainPanel.SetupWindowSF.cbBitrate.IsEnabled = false;
        }

        /// <summary>
        /// Removes items from the end backwards, which empties the list without shifting the
        /// remaining indexes. Removing the selected item drives SelectedIndex to -1.
        /// </summary>
        private void clearChannelItem()
        {
            for (int k = ChannelCombobox.Items.Count - 1; k >= 0; k--)
            {
                ChannelCombobox.Items.RemoveAt(k);
            }
        }

        /// <summary>
        /// Ustream needs a user name of at least 4 characters and a password of at least 5. For
        /// example, "abc" fails at once without any request.
        /// </summary>
        private bool ustreamCheckUserNameAndPassword()
        {
            if (UserNameText.Text.Length < 4)
            {
                return false;
            }
            if (PasswordText.Password.Length < 5)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Twitch only needs both fields to be non-empty.
        /// </summary>
        private bool twitchCheckUserNameAndPassword()
        {
            if (UserNameText.Text.Length < 1)
            {
                return false;
            }
            if (PasswordText.Password.Length < 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// When the user name loses focus, refreshes the channel list for the selected site.
        /// Ustream makes a blocking request, while Twitch rebuilds the fixed server list and keeps
        /// the current server.
        /// </summary>
        private void UserNameText_LostFocus(object sender, RoutedEventArgs e)
        {
            if (UserNameText.Text.Length > 0)
            {
                if (WebsiteCombobox.SelectedIndex == 1) 
                {
                    // The box is read-only for the length of the synchronous request, and
                    // getUstreamChannel reads its text to build the query.
                    UserNameText.IsReadOnly = true;
                    int num = getUstreamChannel();
                    if (num == 0)
                    {
                        clearChannelItem();
                        MessageString("can not find this user or you don't have any channel.", 500);
                    }
                    else
                    {
                        clearChannelItem();
                        for (int k = 0; k < num; k++)
                        {
                            ChannelCombobox.Items.Insert(k, ustreamChannel[k].channelName);
                        }
                        ChannelCombobox.SelectedIndex = 0;
                    }
                    UserNameText.IsReadOnly = false;
                }
                else if (WebsiteCombobox.SelectedIndex == 0)
                {
                    // The server the user picked stays selected, so its URL is kept.
                    int selectedServer = ChannelCombobox.SelectedIndex;
                    clearChannelItem();
                    for (int i = 0; i < twitchServerName.Length; i++)
                    {
                        ChannelCombobox.Items.Insert(i, twitchServerName[i]);
                    }
                    // The Math.Max call turns -1 (nothing selected) into 0, so the first server is
                    // chosen. An earlier choice such as 3 stays at 3 because the list is rebuilt
                    // in the same order.
                    ChannelCombobox.SelectedIndex = Math.Max(selectedServer, 0);

                }
            }

            return;
        }

        /// <summary>
        /// Checks the input for the chosen site, trims the text boxes and starts the connect step.
        /// Twitch and Ustream need a selected channel. The custom site needs a URL and key of at
        /// least 2 characters each. With no site chosen it shows a message and stops.
        /// </summary>
        private void lbSaveButton_Click(object sender, RoutedEventArgs e)
        {
            if (WebsiteCombobox.SelectedIndex == 0)
            { 
                if (ChannelCombobox.SelectedIndex < 0)
                {
                    MessageString("Please Select a Channel.", 300);
                    return;
                }
            }
            else if (WebsiteCombobox.SelectedIndex == 1)
            {
                if (ChannelCombobox.SelectedIndex < 0)
                {
                    MessageString("Please Select a Channel.", 300);
                    return;
                }
            }
            else if (WebsiteCombobox.SelectedIndex == 3)
            {
                if (RtmpUrlText.Text.Length < 2 || StreamKeyText.Text.Length < 2)
                {
                    MessageString("Please Check the Url and StreamKey.", 400);
                    return;
                }
            }
            else if (WebsiteCombobox.SelectedIndex == 2)
            {
                if (RtmpUrlText.Text.Length < 2 || StreamKeyText.Text.Length < 2)
                {
                    MessageString("Please Check the Url and StreamKey.", 400);
                    return;
                }
            }
            else
            {
                MessageString("Please Choose a websit!!", 400);
                return;
            }

            //// remove invaild string

            UserNameText.Text = UserNameText.Text.Trim();
            RtmpUrlText.Text = RtmpUrlText.Text.Trim();
            StreamKeyText.Text = StreamKeyText.Text.Trim();

            // The lookup runs on the timer tick 500 ms later, so the Connecting label and the
            // disabled button are shown before connectTimerEventProcessor starts its blocking
            // network calls.
            lbSaveButton.Content = TalviVelUtility.Utility.GetLanguageString("Connecting", "Connecting");
            lbSaveButton.IsEnabled = false;
            connectTimer.Interval = 500;
            connectTimer.Start();

        }

        /// <summary>
        /// The timer is static, so it is shared by every LiveStreaming instance, and each
        /// constructor adds its own Tick handler to it. As a Windows Forms timer, it raises Tick on
        /// the UI thread, so the handler may touch controls directly.
        /// </summary>
        private static System.Windows.Forms.Timer connectTimer = new System.Windows.Forms.Timer();
        private void connectTimerEventProcessor(Object myObject, EventArgs myEventArgs)
        {
            // Stopping first makes each Save produce a single tick.
            connectTimer.Stop();
            if (WebsiteCombobox.SelectedIndex == 1) // ustream
            {
                if (!ustreamCheckUserNameAndPassword())
                {
                    lbSaveButton.IsEnabled = true;
                    lbSaveButton.Content = TalviVelUtility.Utility.GetLanguageString("Save Fail", "Save Fail");
                    return;
                }

                // Both boxes are cleared so that, if the lookup fails, no earlier URL or key stays
                // in them. getUstreamStreamKey fills both on success.
                StreamKeyText.Text = "";
                RtmpUrlText.Text = "";
                if (getUstreamStreamKey() == 0)
                {
                    lbSaveButton.IsEnabled = true;
                    lbSaveButton.Content = TalviVelUtility.Utility.GetLanguageString("Save Fail", "Save Fail");
                    MessageString("Your name and password can not login.", 400);
                    return;
                }
                // Everything from the first "offair" onward is dropped from the returned key. For
                // example, "ABCofflair" has no match and is kept as it is, while "ABCoffairXYZ"
                // becomes "ABC". Split always returns at least one element, so index 0 exists.
                if (StreamKeyText.Text.Contains("offair"))
                {
                    String[] splitByOffair;
                    String[] splitStr = {"offair"};
                    splitByOffair = StreamKeyText.Text.Split(splitStr, StringSplitOptions.None);
                    if (splitByOffair.Length > 0)
                    {
                        StreamKeyText.Text = splitByOffair[0];
                    }
                }
                
            }
            else if (WebsiteCombobox.SelectedIndex == 0) // twitch
            {
                if (!twitchCheckUserNameAndPassword())
                {
                    lbSaveButton.IsEnabled = true;
                    lbSaveButton.Content = TalviVelUtility.Utility.GetLanguageString("Save Fail", "Save Fail");
                    return;
                }

                StreamKeyText.Text = "";
                if (getTwitchStreamKey() == 0)
                {
                    lbSaveButton.IsEnabled = true;
                    lbSaveButton.Content = TalviVelUtility.Utility.GetLanguageString("Save Fail", "Save Fail");
                    MessageString("Your name and password can not login.", 400);
                    return;
                }
            }

            // An empty URL or key ends the attempt without saving. The button keeps its disabled
            // Connecting state until one of the GotFocus handlers resets it. For Twitch the URL
            // comes from the server chosen in ChannelCombobox.
            if (RtmpUrlText.Text == "")
            {
                return;
            }

            if (StreamKeyText.Text == "")
            {
                return;
            }

            url = RtmpUrlText.Text;
            streamKey = StreamKeyText.Text;

            lbSaveButton.Content = TalviVelUtility.Utility.GetLanguageString("SaveFinish", "SaveFinish");

            // Persists the site, credentials, channel, URL and key in SetupWindowSF.
            // getRTMPSetting later reads the same fields back.
            InitWindow.MainPanel.SetupWindowSF.tRTMPWebsite = WebsiteCombobox.SelectedIndex;
            InitWindow.MainPanel.SetupWindowSF.tRTMPUsername = UserNameText.Text;
            InitWindow.MainPanel.SetupWindowSF.tRTMPPassword = PasswordText.Password;
            if (WebsiteCombobox.SelectedIndex != 2)
            {
                // For Twitch and Ustream the channel is saved as the visible item text, which
                // getRTMPSetting matches against the list. The custom site saves the URL instead.
                InitWindow.MainPanel.SetupWindowSF.tRTMPChannel = ChannelCombobox.Items[ChannelCombobox.SelectedIndex].ToString();
            }
            else
            {
                InitWindow.MainPanel.SetupWindowSF.tRTMPChannel = RtmpUrlText.Text;
            }
            InitWindow.MainPanel.SetupWindowSF.tRTMPUrl = RtmpUrlText.Text;
            InitWindow.MainPanel.SetupWindowSF.tRTMPKey = StreamKeyText.Text;

            InitWindow.MainPanel.SetupWindowSF.SaveAllSetting();

            // Applies the new target to the stream setup right after saving, whatever the state of
            // cbEnableRTMP.
            InitWindow.MainPanel.StreamTSSetup.setRTMPURL(url);
            InitWindow.MainPanel.StreamTSSetup.setRTMPID(streamKey);
        }

        /// <summary>
        /// Switches the form between the three modes. Twitch and Ustream take credentials and fill
        /// the URL and key themselves. The custom site takes the URL and key typed directly. Any
        /// other index, such as -1 while ResetAllLanguage rebuilds the list, changes nothing.
        /// </summary>
        private void WebsiteCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WebsiteCombobox.SelectedIndex == 1)
            {
                clearChannelItem();

                UserNameText.IsEnabled = true;
                PasswordText.IsEnabled = true;
                ChannelCombobox.IsEnabled = true;
                RtmpUrlText.IsEnabled = false;
                StreamKeyText.IsEnabled = false;

                lbChannel.Content = TalviVelUtility.Utility.GetLanguageString("Channel", "Channel");

                ChannelCombobox.Visibility = Visibility.Visible;
                lbChannel.Visibility = Visibility.Visible;
                txUstreamLink.Visibility = Visibility.Visible;
                txTwitchLink.Visibility = Visibility.Collapsed;
                txNiconicoLink.Visibility = Visibility.Collapsed;

                UstreamGetChannel.Visibility = Visibility.Visible;
            }
            else if (WebsiteCombobox.SelectedIndex == 0)
            {
                UserNameText.IsEnabled = true;
                PasswordText.IsEnabled = true;
                ChannelCombobox.IsEnabled = true;
                RtmpUrlText.IsEnabled = false;
                StreamKeyText.IsEnabled = false;

                clearChannelItem();
                // Fills the fixed Twitch servers and selects the first.
                // ChannelCombobox_SelectionChanged maps that index to its RTMP URL.
                for (int i = 0; i < twitchServerName.Length; i++)
                {
                    ChannelCombobox.Items.Insert(i, twitchServerName[i]);
                }
                ChannelCombobox.SelectedIndex = 0;

                lbChannel.Content = TalviVelUtility.Utility.GetLanguageString("Channel", "Channel");
                ChannelCombobox.Visibility = Visibility.Visible;
                lbChannel.Visibility = Visibility.Visible;
                txUstreamLink.Visibility = Visibility.Collapsed;
                txTwitchLink.Visibility = Visibility.Visible;
                txNiconicoLink.Visibility = Visibility.Collapsed;
                UstreamGetChannel.Visibility = Visibility.Collapsed;
            }
            else if (WebsiteCombobox.SelectedIndex == 2)
            {
                clearChannelItem();

                // In custom mode the channel controls are emptied and disabled, and only the URL
                // and key boxes are editable.
                UserNameText.IsEnabled = false;
                PasswordText.IsEnabled = false;
                ChannelCombobox.IsEnabled = false;
                RtmpUrlText.IsEnabled = true;
                StreamKeyText.IsEnabled = true;
                // Hidden, unlike Collapsed, keeps the channel row's space in the layout so the
                // other controls do not move.
                ChannelCombobox.Visibility = Visibility.Hidden;
                lbChannel.Visibility = Visibility.Hidden;

                txUstreamLink.Visibility = Visibility.Collapsed;
                txTwitchLink.Visibility = Visibility.Collapsed;
                txNiconicoLink.Visibility = Visibility.Collapsed;
                UstreamGetChannel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Encrypts the text with DES and returns it as uppercase hexadecimal, two characters per
        /// byte. The provider's default CBC mode and PKCS7 padding round the output up to whole
        /// 8-byte blocks. For example, 5 input bytes become 8 ciphertext bytes, which is 16 hex
        /// characters.
        /// </summary>
        private string Encrypt(string pToEncrypt, string sKey, string sIV)
        {
            StringBuilder returnData = new StringBuilder();

            using (DESCryptoServiceProvider desCrypto = new DESCryptoServiceProvider())
            {
                // The plaintext is encoded with Encoding.Default, the system's ANSI code page on
                // .NET Framework, and Decrypt decodes with the same encoding.
                byte[] inputBytes = System.Text.Encoding.Default.GetBytes(pToEncrypt);

                desCrypto.Key = System.Text.Encoding.ASCII.GetBytes(sKey);
                desCrypto.IV = System.Text.Encoding.ASCII.GetBytes(sIV);

                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, desCrypto.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(inputBytes, 0, inputBytes.Length);
                        cs.FlushFinalBlock();
                    }

                    // This loop reads the stream only after the CryptoStream has been disposed,
                    // because FlushFinalBlock has to write the padded last block first.
                    foreach (byte b in ms.ToArray())
                    {
                        returnData.AppendFormat("{0:X2}", b);
                    }
                }
            }

            return returnData.ToString();
        }

        /// <summary>
        /// Reverses Encrypt by turning hex pairs into bytes and decrypting them with DES under the
        /// same key and IV. A CryptographicException, such as from the wrong key or broken padding,
        /// gives the string "N/A" instead of an exception.
        /// </summary>
        private string Decrypt(string pToDecrypt, string sKey, string sIV)
        {
            using (DESCryptoServiceProvider desCrypto = new DESCryptoServiceProvider())
            {
                //Put the input string into the byte array 
                byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
                // Each two characters become one byte, so "0A1F" gives {0x0A, 0x1F}. With an odd
                // length the last character is ignored, and a non-hex pair makes Convert.ToInt32
                // throw a FormatException that is not caught here.
                for (int x = 0; x < pToDecrypt.Length / 2; x++)
                {
                    int i = (Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16));
                    inputByteArray[x] = (byte)i;
                }

                //Set the secret key for the DES algorithm 
                desCrypto.Key = new System.Text.ASCIIEncoding().GetBytes(sKey);

                //Set the initialization vector for the DES algorithm 
                desCrypto.IV = new System.Text.ASCIIEncoding().GetBytes(sIV);

                //Create the stream that will hold the output
                using (MemoryStream ms = new MemoryStream())
                {
                    //Create the decrypt object
                    using (CryptoStream cs = new CryptoStream(ms, desCrypto.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        try
                        {
                            //Write the byte array into the crypto stream (It will end up in the memory stream) 
                            cs.Write(inputByteArray, 0, inputByteArray.Length);
                            cs.FlushFinalBlock();

                            //Get the decrypted data back from the memory stream
                            return System.Text.Encoding.Default.GetString(ms.ToArray());
                        }
                        catch (CryptographicException)
                        {
                            // Callers receive "N/A" both for a failed decryption and for text that
                            // really decrypts to "N/A".
                            return "N/A";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Focusing any input control resets the Save button to its enabled Save state. This is how
        /// the button is re-armed after a finished or failed attempt, since
        /// connectTimerEventProcessor leaves it disabled on success and on the empty-field return.
        /// The handlers below do the same for the other controls.
        /// </summary>
        private void WebsiteCombobox_GotFocus(object sender, RoutedEventArgs e)
        {
            lbSaveButton.Content = TalviVelUtility.Utility.GetLanguageString("Save", "Save");
            lbSaveButton.IsEnabled = true;
        }

        private void UserNameText_GotFocus(object sender, RoutedEventArgs e)
        {
            lbSaveButton.Content = TalviVelUtility.Utility.GetLanguageString("Save", "Save");
            lbSaveButton.IsEnabled = true;
        }

        private void PasswordText_GotFocus(object sender, RoutedEventArgs e)
        {
            lbSaveButton.Content = TalviVelUtility.Utility.GetLanguageString("Save", "Save");
            lbSaveButton.IsEnabled = true;
        }

        private void ChannelCombobox_GotFocus(object sender, RoutedEventArgs e)
        {
            lbSaveButton.Content = TalviVelUtility.Utility.GetLanguageString("Save", "Save");
            lbSaveButton.IsEnabled = true;
        }

        private void RtmpUrlText_GotFocus(object sender, RoutedEventArgs e)
        {
            lbSaveButton.Content = TalviVelUtility.Utility.GetLanguageString("Save", "Save");
            lbSaveButton.IsEnabled = true;
        }

        private void StreamKeyText_GotFocus(object sender, RoutedEventArgs e)
        {
            lbSaveButton.Content = TalviVelUtility.Utility.GetLanguageString("Save", "Save");
            lbSaveButton.IsEnabled = true;
        }

        /// <summary>
        /// Only in Twitch mode, the selected server index is looked up in twitchServerRTMP. For
        /// example, index 2 puts the third URL in the URL box. -1 appears while the list is
        /// cleared, and it is skipped so the array is not indexed with it.
        /// </summary>
        private void ChannelCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WebsiteCombobox.SelectedIndex == 0 && ChannelCombobox.SelectedIndex != -1)
            {
                RtmpUrlText.Text = twitchServerRTMP[ChannelCombobox.SelectedIndex];
            }
        }

        /// <summary>
        /// Lists the Ustream channels of the user typed in the box and returns how many it found.
        /// It makes a blocking GET request, then scans the response text by string search rather
        /// than an XML parser. It also creates the cookie container and UTF-8 encoding that
        /// getUstreamStreamKey uses later.
        /// </summary>
        private int getUstreamChannel()
        {
            UstreamCookies = new CookieContainer();
            encode = Encoding.GetEncoding("utf-8");

            string channelListUrl = "http://api.ustream.tv/xml/user/" + UserNameText.Text + functionName + developerKey;
            HttpWebRequest httpWReq = (HttpWebRequest)WebRequest.Create(channelListUrl);
            httpWReq.Method = "GET";
            httpWReq.KeepAlive = true;
            httpWReq.CookieContainer = UstreamCookies;
            HttpWebResponse httpWResp = null;
            try
            {
                httpWResp = (HttpWebResponse)httpWReq.GetResponse();
            }
            catch (Exception)
            {
                // Any failure of the request, such as a network error or an HTTP error status,
                // returns 0. Callers treat that the same as a user with no channels.
                return 0;
            }

            Stream stream = httpWResp.GetResponseStream();
            StreamReader reader = new StreamReader(stream, encode);
            String text = reader.ReadToEnd();
            httpWResp.Close();

            int channelIndex = 0;
            string channelIDBegin = "<id>";
            string channelIDEnd = "</id>";
            int channelIDAddr = 0;
            string channelNameBegin = "<urlTitleName><![CDATA[";
            string channelNameEnd = "]]></urlTitleName>";

            int channelNameAddr = 0;

            int indexStart = 0;
            int indexEnd = 0;
            int loopIndex = 0;

            // Each pass finds the next <id> and its closing tag, then the next CDATA urlTitleName
            // after it. loopIndex moves to the end of each match so the search never goes back.
            // The loop ends when no further <id> exists.
            while (true)
            {
                channelIDAddr = text.IndexOf(channelIDBegin, loopIndex);
                if (channelIDAddr == -1)
                {
                    break;
                }
                // The array doubles when full, so a user with 51 channels grows it from 50 to 100
                // slots before the 51st is written.
                if (channelIndex == ustreamChannel.Length)
                    Array.Resize(ref ustreamChannel, channelIndex * 2);
                indexStart = channelIDAddr + channelIDBegin.Length;
                indexEnd = text.IndexOf(channelIDEnd, indexStart);
                ustreamChannel[channelIndex].number = text.Substring(indexStart, indexEnd - indexStart);

                loopIndex = indexEnd;

                channelNameAddr = text.IndexOf(channelNameBegin, loopIndex);
                indexStart = channelNameAddr + channelNameBegin.Length;
                indexEnd = text.IndexOf(channelNameEnd, indexStart);

                ustreamChannel[channelIndex].channelName = text.Substring(indexStart, indexEnd - indexStart);

                loopIndex = indexEnd;
                channelIndex++;
            }

            // Only the first channelIndex slots are from this response. The callers insert exactly
            // that many names into ChannelCombobox.
            return channelIndex;
        }

        /// <summary>
        /// Logs in to Ustream for the selected channel and, on success, fills StreamKeyText and
        /// RtmpUrlText, returning 1. Any other outcome returns 0. The password is sent as an
        /// uppercase hex SHA-1 digest of its Encoding.Default bytes, which is always 40 characters.
        /// </summary>
        private int getUstreamStreamKey()
        {
            byte[] tdata = System.Text.Encoding.Default.GetBytes(PasswordText.Password);
            byte[] encdata;
            SHA1 sha = new SHA1CryptoServiceProvider();
            encdata = sha.ComputeHash(tdata);

            string spwd = "";
            for (int i = 0; i < encdata.Count(); i++)
            {
                spwd += encdata[i].ToString("X2");
            }


            String queryStream = "";

            // With no channel selected there is nothing to request, so it returns 0 before any
            // network call.
            if (ChannelCombobox.SelectedIndex == -1)
            {
                return 0;
            }

            // The channel URL comes from ustreamChannel at the combo's selected index, which
            // relies on the list having been filled from that array in the same order.
            queryStream = "https://rgw.ustream.tv/json.php/Ustream.getStreamingServerByLogin/{\"channelUrl\":\"" + ustreamChannel[ChannelCombobox.SelectedIndex].channelName + "\",\"userName\":\"" + UserNameText.Text + "\",\"sha1Password\":\"" + spwd + "\"}";
            HttpWebRequest httpWReq = (HttpWebRequest)WebRequest.Create(queryStream); 
            httpWReq.Method = "GET";
            httpWReq.KeepAlive = true;
            httpWReq.CookieContainer = UstreamCookies;
            httpWReq.Timeout = 5000;
            HttpWebResponse httpWResp = null;
            try
            {
                httpWResp = (HttpWebResponse)httpWReq.GetResponse();
            }
            catch (Exception)
            {
                MessageString("can not access www.ustream.tv", 350);
                return 0;
            }

            Stream stream = httpWResp.GetResponseStream();
            StreamReader reader = new StreamReader(stream, encode);
            String text = reader.ReadToEnd();
            httpWResp.Close();

            String[] splitByQuote;
            String[] quoteSeparator = { "\"" };
            // Splitting on double quotes puts the contents of each quoted JSON string at an odd
            // index. Index 3 is the second quoted string and index 7 is the fourth.
            splitByQuote = text.Split(quoteSeparator, StringSplitOptions.None);

            string strFindStr = "true";

            // Success is judged by "true" appearing anywhere in the text after position 0. A
            // response that starts with "true" counts as failure.
            int compareReturn = text.IndexOf(strFindStr);
            if (compareReturn > 0)
            {
                // The key is the first ustreamStreamKeyLength (32) characters of the fourth quoted
                // string.
                StreamKeyText.Text = splitByQuote[7].Substring(0, ustreamStreamKeyLength);

                String[] splitByBackSlash;
                String[] backSlashSeparator = { "\\" };
                // The second quoted string is the server URL with JSON-escaped slashes. Splitting
                // on backslashes and joining the parts removes every backslash, so "a\/b" becomes
                // "a/b".
                splitByBackSlash = splitByQuote[3].Split(backSlashSeparator, StringSplitOptions.None);

                String url1Temp = "";

                for (int i = 0; i < splitByBackSlash.Count(); ++i)
                {
                    url1Temp += splitByBackSlash[i];
                }

                RtmpUrlText.Text = url1Temp;
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Requests the user's Twitch stream key with the name and URL-encoded password and puts it
        /// in StreamKeyText, returning 1 on success. The RTMP URL is not touched here, because it
        /// comes from the server chosen in ChannelCombobox. The cookie container and encoding here
        /// are local and do not affect the Ustream fields.
        /// </summary>
        private int getTwitchStreamKey()
        {
            CookieContainer TwitchCookies = new CookieContainer();
            Encoding encode = Encoding.GetEncoding("utf-8");

            String queryStream = "http://www.twitch.tv/live/stream_key?login=" + UserNameText.Text + "&password=" + HttpUtility.UrlEncode(PasswordText.Password);
            HttpWebRequest httpWReq = (HttpWebRequest)WebRequest.Create(queryStream);
            httpWReq.Method = "GET";
            httpWReq.KeepAlive = true;
            httpWReq.CookieContainer = TwitchCookies;
            httpWReq.Timeout = 5000;
            HttpWebResponse httpWResp = null;
            try
            {
                httpWResp = (HttpWebResponse)httpWReq.GetResponse();
            }
            catch (Exception)
            {
                MessageString("can not access www.twitch.tv", 350);
                return 0;
            }

            Stream stream = httpWResp.GetResponseStream();
            StreamReader reader = new StreamReader(stream, encode);
            String text = reader.ReadToEnd();
            httpWResp.Close();

            String tword = "live_";

            int compareReturn = text.IndexOf(tword);
            if (compareReturn < 0)
            {
                return 0;
            }

            // The key is read as 44 characters starting at the first "live_", so the prefix is
            // part of the key. If fewer than 44 characters follow that point, Substring throws
            // ArgumentOutOfRangeException.
            StreamKeyText.Text = text.Substring(compareReturn, 44);

            return 1;
        }

        /// <summary>
        /// Logs in to Niconico Live with the given email and password, gets a login ticket, then
        /// asks for the publish status and fills the RTMP URL and stream key from it. It returns 1
        /// only when url, stream and ticket elements were all found, and 0 on any request failure
        /// or missing ticket.
        /// </summary>
        private int getNICONICOStreamKey(string email, string password)
        {
            XmlDocument xdoc = new XmlDocument();
            // With a null resolver, LoadXml does not fetch any external DTD or entity the response
            // might reference.
            xdoc.XmlResolver = null;
            CookieContainer HttpCookies = new CookieContainer();
            Encoding encode = Encoding.GetEncoding("utf-8");

            string postData = "mail=" + HttpUtility.UrlEncode(email) + "&" + "password=" + HttpUtility.UrlEncode(password);
            byte[] data = encode.GetBytes(postData);

            HttpWebRequest httpWReq = (HttpWebRequest)WebRequest.Create("https://secure.nicovideo.jp/secure/login?site=nicolive_antenna");
            httpWReq.Method = "POST";
            httpWReq.KeepAlive = true;
            httpWReq.CookieContainer = HttpCookies;
            httpWReq.ContentType = "application/x-www-form-urlencoded";
            httpWReq.ContentLength = data.Length;
            Stream outStream = httpWReq.GetRequestStream();
            outStream.Write(data, 0, data.Length);
            outStream.Close();

            HttpWebResponse httpWResp = null;

            try
            {
                httpWResp = (HttpWebResponse)httpWReq.GetResponse();
            }
            catch (Exception)
            {
                return 0;
            }

            Stream stream = httpWResp.GetResponseStream();
            StreamReader reader = new StreamReader(stream, encode);
            String text = reader.ReadToEnd();
            httpWResp.Close();

            // The response must be well-formed XML. Otherwise LoadXml throws an XmlException,
            // which is not caught here.
            xdoc.LoadXml(text);

            String ticket = "";

            // Only the children of top-level nodes are searched. The break leaves only the inner
            // loop, so a ticket under a later top-level node would replace an earlier one.
            foreach (XmlNode node in xdoc.ChildNodes)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Name == "ticket")
                    {
                        ticket = childNode.InnerText;
                        break;
                    }
                }
            }

            // With no ticket the login is treated as failed, before the second request is made.
            if (ticket == "") return 0;
            String cookieUri = "http://live.nicovideo.jp/api/getpublishstatus?ticket=" + ticket;
            httpWReq = (HttpWebRequest)WebRequest.Create(cookieUri);
            httpWReq.Method = "GET";
            httpWReq.KeepAlive = true;
            httpWReq.CookieContainer = HttpCookies;
            httpWReq.ContentType = "application/x-www-form-urlencoded";
            httpWReq.Timeout = 5000;

            HttpWebResponse httpWRespr = null;
            try
            {
                httpWRespr = (HttpWebResponse)httpWReq.GetResponse();
            }
            catch (Exception)
            {
                return 0;
            }
            stream = httpWRespr.GetResponseStream();
            reader = new StreamReader(stream, encode);
            text = reader.ReadToEnd();
            httpWRespr.Close();

            xdoc.LoadXml(text);

            int allReady = 0;

            // Reads the url, stream and ticket children of the rtmp element. The final URL is
            // built as url + "?" + ticket, which works only if url comes before ticket in the
            // response, because the url branch replaces the whole text.
            foreach (XmlNode node in xdoc.ChildNodes)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Name == "rtmp")
                    {
                        foreach (XmlNode rtmpNode in childNode.ChildNodes)
                        {
                            if (rtmpNode.Name == "url")
                            {
                                RtmpUrlText.Text = rtmpNode.InnerText + "?";
                                ++allReady;
                            }
                            else if (rtmpNode.Name == "stream")
                            {
                                StreamKeyText.Text = rtmpNode.InnerText;
                                ++allReady;
                            }
                            else if (rtmpNode.Name == "ticket")
                            {
                                RtmpUrlText.Text += rtmpNode.InnerText;
                                ++allReady;
                            }
                        }
                    }
                }
            }
            
            // The counter reaches 3 when the three expected elements were each matched once. Fewer
            // matches leave the boxes partly filled and return 0.
            if (allReady == 3)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Shows a localized message in a ShowMessage window of the given width, using msg as both
        /// the lookup key and the fallback text. An open message window is closed first, so this
        /// method keeps only one of them at a time.
        /// </summary>
        private void MessageString(String msg,int messageWidth)
        {
            if (InitWindow.MainPanel.ShowMessageSF == null)
            {
                InitWindow.MainPanel.ShowMessageSF = new ShowMessage();
            }
            else
            {
                InitWindow.MainPanel.ShowMessageSF.Close();
                InitWindow.MainPanel.ShowMessageSF = new ShowMessage();
            }
            String message = TalviVelUtility.Utility.GetLanguageString(msg, msg);
            InitWindow.MainPanel.ShowMessageSF.Width = messageWidth;
            InitWindow.MainPanel.ShowMessageSF.ShowMessageString(message);
            InitWindow.MainPanel.ShowMessageSF.Show();
        }

        /// <summary>
        /// Opens the link's absolute URI with the shell's default handler. Setting Handled stops
        /// WPF from also trying to navigate the window to it.
        /// </summary>
        void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// Does the same Ustream channel-list refresh as UserNameText_LostFocus. It acts only when
        /// a user name is entered and Ustream is the selected site, and otherwise does nothing.
        /// </summary>
        private void UstreamGetChannel_Click(object sender, RoutedEventArgs e)
        {
            if (UserNameText.Text.Length > 0)
            {
                if (WebsiteCombobox.SelectedIndex == 1)
                {
                    UserNameText.IsReadOnly = true;
                    int num = getUstreamChannel();
                    if (num == 0)
                    {
                        clearChannelItem();
                        MessageString("can not find this user or you don't have any channel.", 500);
                    }
                    else
                    {
                        clearChannelItem();
                        for (int k = 0; k < num; k++)
                        {
                            ChannelCombobox.Items.Insert(k, ustreamChannel[k].channelName);
                        }
                        ChannelCombobox.SelectedIndex = 0;
                    }
                    UserNameText.IsReadOnly = false;
                }
                return;
            }
        }
    }
}
