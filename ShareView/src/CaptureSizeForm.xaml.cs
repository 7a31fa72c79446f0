/*
 * A title-bar strip of two image buttons, maximize/restore and close, that act on
 * InitWindow.MainPanel.StreamTVWindow, a Windows Forms window, rather than on this WPF window.
 * Each mouse event swaps a button's image for a PNG under InitWindow.UIFolder\TVR: the suffix _O
 * is used on hover, _P while pressed, and no suffix at rest. The maximize handlers read
 * StreamTVWindow.WindowState at each event to pick the Max or Normal image set. The Loaded handler
 * calls LoadImage to set the first images, and tooltips come from GetLanguageString with English
 * fallbacks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ShareView
{
    /// <summary>
    /// CaptureSizeForm.xaml 的互動邏輯
    /// </summary>
    public partial class CaptureSizeForm : Window
    {
        public int DeviceID = -1;
        public int CaptureID = -1;

        /// <summary>
        /// The image handlers are attached in code here. The initial tooltips assume a
        /// non-maximized target, which matches the Max.png image that LoadImage sets.
        /// </summary>
        public CaptureSizeForm()
        {
            InitializeComponent();
            imClose.MouseEnter += new MouseEventHandler(imClose_MouseEnter);
            imClose.MouseLeave += new MouseEventHandler(imClose_MouseLeave);
            imClose.MouseLeftButtonDown += new MouseButtonEventHandler(imClose_MouseLeftButtonDown);
            imClose.MouseLeftButtonUp += new MouseButtonEventHandler(imClose_MouseLeftButtonUp);

            imMax.MouseEnter += new MouseEventHandler(imMax_MouseEnter);
            imMax.MouseLeave += new MouseEventHandler(imMax_MouseLeave);
            imMax.MouseLeftButtonDown += new MouseButtonEventHandler(imMax_MouseLeftButtonDown);
            imMax.MouseLeftButtonUp += new MouseButtonEventHandler(imMax_MouseLeftButtonUp);

            imMax.ToolTip = TalviVelUtility.Utility.GetLanguageString("Max", "Max"); 
            imClose.ToolTip = TalviVelUtility.Utility.GetLanguageString("Close", "Close");
        }

        /// <summary>
        /// The image is chosen from the state before the toggle. Maximizing therefore leaves
        /// Max.png showing until the next MouseEnter or MouseLeave reads the new state and switches
        /// to the Normal images.
        /// </summary>
        private void imMax_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (InitWindow.MainPanel.StreamTVWindow.WindowState != System.Windows.Forms.FormWindowState.Maximized)
            {
                Uri uri = new Uri(InitWindow.UIFolder + @"\TVR\Max.png", UriKind.Absolute);
                System.Windows.Media.ImageSource imgSource = new BitmapImage(uri);
                imMax.Source = imgSource;

                InitWindow.MainPanel.StreamTVWindow.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            }
            else
            {
                Uri uri = new Uri(InitWindow.UIFolder + @"\TVR\Normal.png", UriKind.Absolute);
                System.Windows.Media.ImageSource imgSource = new BitmapImage(uri);
                imMax.Source = imgSource;

                InitWindow.MainPanel.StreamTVWindow.WindowState = System.Windows.Forms.FormWindowState.Normal;
            } 
        }

        /// <summary>
        /// Shows the pressed (_P) variant for whichever action a release would perform. Maximized
        /// shows Normal_P, otherwise Max_P.
        /// </summary>
        private void imMax_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (InitWindow.MainPanel.StreamTVWindow.WindowState != System.Windows.Forms.FormWindowState.Maximized)
            {
                Uri uri = new Uri(InitWindow.UIFolder + @"\TVR\Max_P.png", UriKind.Absolute);
                System.Windows.Media.ImageSource imgSource = new BitmapImage(uri);
                imMax.Source = imgSource;
            }
            else
            {
                Uri uri = new Uri(InitWindow.UIFolder + @"\TVR\Normal_P.png", UriKind.Absolute);
                System.Windows.Media.ImageSource imgSource = new BitmapImage(uri);
                imMax.Source = imgSource;
            } 
        }

        /// <summary>
        /// Besides the constructor, this is the only place the maximize tooltip changes. When
        /// StreamTVWindow is maximized it reads Restore, otherwise Max.
        /// </summary>
        private void imMax_MouseLeave(object sender, MouseEventArgs e)
        {
            if (InitWindow.MainPanel.StreamTVWindow.WindowState != System.Windows.Forms.FormWindowState.Maximized)
            {
                Uri uri = new Uri(InitWindow.UIFolder + @"\TVR\Max.png", UriKind.Absolute);
                System.Windows.Media.ImageSource imgSource = new BitmapImage(uri);
                imMax.Source = imgSource;

                imMax.ToolTip = TalviVelUtility.Utility.GetLanguageString("Max", "Max");
            }
            else
            {
                Uri uri = new Uri(InitWindow.UIFolder + @"\TVR\Normal.png", UriKind.Absolute);
                System.Windows.Media.ImageSource imgSource = new BitmapImage(uri);
                imMax.Source = imgSource;

                imMax.ToolTip = TalviVelUtility.Utility.GetLanguageString("Restore", "Restore"); 
            } 
        }

        /// <summary>
        /// Shows the hover (_O) variant. Normal_O is used when the target is maximized, otherwise
        /// Max_O.
        /// </summary>
        private void imMax_MouseEnter(object sender, MouseEventArgs e)
        {
            if (InitWindow.MainPanel.StreamTVWindow.WindowState != System.Windows.Forms.FormWindowState.Maximized)
            {
                Uri uri = new Uri(InitWindow.UIFolder + @"\TVR\Max_O.png", UriKind.Absolute);
                System.Windows.Media.ImageSource imgSource = new BitmapImage(uri);
                imMax.Source = imgSource;
            }
            else
            {
                Uri uri = new Uri(InitWindow.UIFolder + @"\TVR\Normal_O.png", UriKind.Absolute);
                System.Windows.Media.ImageSource imgSource = new BitmapImage(uri);
                imMax.Source = imgSource;
            }
        }

        private void SizeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            LoadImage();
        }
        /// <summary>
        /// Any exception from building the URIs or bitmaps is caught and ignored, which leaves the
        /// buttons without images.
        /// </summary>
        public void LoadImage()
        {
            try
            {
                System.Uri imgUri;
                System.Windows.Media.ImageSource imgSource;
                // UriKind.Absolute requires UIFolder to be a rooted path. Otherwise the Uri
                // constructor throws, and here that exception is swallowed by the catch.
                imgUri = new Uri(InitWindow.UIFolder + @"\TVR\Exit.png", UriKind.Absolute);
                imgSource = new BitmapImage(imgUri);
                imClose.Source = imgSource;

                imgUri = new Uri(InitWindow.UIFolder + @"\TVR\Max.png", UriKind.Absolute);
                imgSource = new BitmapImage(imgUri);
                imMax.Source = imgSource;
            }
            catch (Exception)
            {

            }
        }
        private void imClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri uri = new Uri(InitWindow.UIFolder + @"\TVR\Exit_P.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imgSource = new BitmapImage(uri);
            imClose.Source = imgSource;
        }
        private void imClose_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(InitWindow.UIFolder + @"\TVR\Exit.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imgSource = new BitmapImage(uri);
            imClose.Source = imgSource;
        }
        private void imClose_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(InitWindow.UIFolder + @"\TVR\Exit_O.png", UriKind.Absolute);
            System.Windows.Media.ImageSource imgSource = new BitmapImage(uri);
            imClose.Source = imgSource;
        }
        /// <summary>
        /// The release closes StreamTVWindow, not this CaptureSizeForm.
        /// </summary>
        private void imClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            InitWindow.MainPanel.StreamTVWindow.Close();
        }
    }
}
