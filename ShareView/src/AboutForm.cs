/*
 * Implements a borderless-style about window: the constructor wires every handler and fixes the
 * product label's font size, loading puts images from the UI folder in place, and each activation
 * re-reads the version text from Info.ini beside the executable. The window can be dragged by the
 * left button and hides itself when its close image is clicked or when it loses focus, so one
 * instance can be shown repeatedly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ShareView
{
    /// <summary>
    /// AboutForm.xaml 的互動邏輯
    /// </summary>
    public partial class AboutForm : Window
    {
        public AboutForm()
        {
            InitializeComponent();
            this.Activated += new EventHandler(AboutForm_Activated);
            this.Deactivated += new EventHandler(AboutForm_Deactivated);
            this.Loaded += new RoutedEventHandler(Source_Loaded);
            this.MouseDown += new System.Windows.Input.MouseButtonEventHandler(AboutForm_MouseDown);
            this.imClose.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imClose_MouseLeftButtonDown);
            this.ChangeFontSize();
        }

        private void ChangeFontSize()
        {
            this.lbProduct.FontSize = 20;
        }

        void imClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Hiding rather than closing keeps the instance reusable, since a closed WPF window
            // cannot be shown again.
            this.Hide();
        }

        void AboutForm_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove throws InvalidOperationException unless the left button is down, so other
            // buttons are ignored.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        void Source_Loaded(object sender, RoutedEventArgs e)
        {
            LoadImage();
            // The label is moved to (17, 120) only when Position.ini exists in the UI folder.
            if (System.IO.File.Exists(InitWindow.UIFolder + "\\Position.ini"))
            {
                TalviVel.GetIniFile ini = new TalviVel.GetIniFile(InitWindow.UIFolder + "\\Position.ini");
                try
                {
                    lbProduct.Margin = new Thickness(17, 120, 0, 0);
                }
                catch
                {

                }
                ini.Dispose();
            }
        }

        void AboutForm_Activated(object sender, EventArgs e)
        {
            // Runs on every activation, so edits to Info.ini show up the next time the window is
            // brought forward.
            if (System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + "\\Info.ini"))
            {
                TalviVel.GetIniFile ini = new TalviVel.GetIniFile(System.Windows.Forms.Application.StartupPath + "\\Info.ini");
                string allVersion  = ini.GetStrValue("Information", "Version", "");
                string[] split  = {"Version"};
                // Example: "ShareView Version 1.2" splits into "ShareView " and " 1.2", and the
                // label becomes the localized word plus " 1.2"; a missing key gives "" and an
                // empty label.
                string[] sArray = allVersion.Split(split, StringSplitOptions.None);
                if (sArray.Length > 1)
                {                    
                    sArray[0] = TalviVelUtility.Utility.GetLanguageString("Version", "Version");
                    lbProduct.Content = sArray[0] + sArray[1];
                }
                else
                {
                    // Without "Version" in the text, the whole string is shown unchanged.
                    lbProduct.Content = sArray[0];
                }                
                ini.Dispose();
            }
        }

        void AboutForm_Deactivated(object sender, EventArgs e)
        {
            this.Hide();
        }

        public void ResetLanguage()
        {
        }
        public void LoadImage()
        {
            try
            {
                // UIFolder already ends with a backslash, so this path holds a doubled one.
                Uri uriSource = new Uri(InitWindow.UIFolder + "\\about.png", UriKind.Absolute);
                ImageSource imgSource = new BitmapImage(uriSource);
                this.imBack.Source = imgSource;

                // If the background fails to load, the jump to the catch also leaves the close
                // image unset.
                uriSource = new Uri(InitWindow.UIFolder + "Buttons\\Exit.png", UriKind.Absolute);
                imgSource = new BitmapImage(uriSource);
                this.imClose.Source = imgSource;

            }
            catch (Exception)
            {
            }
        }
    }
}
