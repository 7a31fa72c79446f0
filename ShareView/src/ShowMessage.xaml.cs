/*
 * A message dialog: the caller sets the text through ShowMessageString, and clicking the OK button
 * closes the window.
 */
using System.Windows;
using System.Windows.Controls;

namespace ShareView
{
    /// <summary>
    /// ShowMessage.xaml 的互動邏輯
    /// </summary>
    public partial class ShowMessage : Window
    {
        public ShowMessage()
        {
            InitializeComponent();
            btApply.Click += new RoutedEventHandler(btApply_Click);
            LoadImage();
        }

        void LoadImage()
        {
           
        }
        void btApply_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The button caption is localized here, on each call, rather than in the constructor.
        /// </summary>
        public void ShowMessageString(string msg)
        {
            lbMessage.Content = msg;
            btApply.Content = TalviVelUtility.Utility.GetLanguageString("OK", "OK"); 
        }
    }
}
