using System.Windows;
using System.Windows.Controls;

namespace Scan
{
    /// <summary>
    /// Interaction logic for MainPage.xaml: the selected scanner, its status and the scan settings.
    /// </summary>
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the selected scanner with the settings in force.
        /// </summary>
        public void SetUpMainPage(string modelAndAddress)
        {
            ScannerLabel.Content = modelAndAddress;
            BlackAndWhiteCheckBox.IsChecked = Operation.getBlackAndWhite();
            ScanFolderLabel.Content = Operation.getScanDirect();
        }

        /**<summary>
         * Called by ScanDLL2 on its own thread. Pumps the status back to the main thread.
         * </summary> */
        public void OnScannerStatus(int val, string str)
        {
            this.Dispatcher.Invoke(new ScannerPage.ScannerStatusDelegate(OnStatusChanged), val, str);
        }

        private void OnStatusChanged(int val, string str)
        {
            StatusLabel.Content = str;
            Switcher.pageSwitcher.CreateTaskBarIcon(str);
        }

        private void BlackAndWhiteCheckBox_Click(object sender, RoutedEventArgs e)
        {
            BlackAndWhiteCheckBox.IsChecked = ScannerPage.MonoChange();
        }

        private void ScanFolderButton_Click(object sender, RoutedEventArgs e)
        {
            string path = ScannerPage.FileNameChange();
            if (!string.IsNullOrEmpty(path))
            {
                ScanFolderLabel.Content = path;
            }
        }
    }
}
