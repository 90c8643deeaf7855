using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Net;

namespace Scan
{
    /// <summary>
    /// Interaction logic for ScannerPage.xaml
    /// </summary>
    public partial class ScannerPage : UserControl
    {
      /// <summary>
      /// Held in fields so the delegates passed to InitiateScanLib stay referenced for as long as
      /// this page exists, not just during the call.
      /// </summary>
      public Operation.FoundScanner OnFoundScannerA; /* Callback for when a scanner is found */
      public Operation.ErrorCallback ErrorReturnA; /** Delegate for error callback */
      public Operation.ScannerStatusCallback OnScannerStatusA; /** Delegate for Scanner status callback */

        public static int lastError;

        /// <summary>
        /// Written by FoundScanner on the caller's thread and read by OnScannerAdded on the UI
        /// thread. UpdateScannerList declares a local of the same name that hides this field.
        /// </summary>
        public static int numScanners;

        MainPage main;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        public ScannerPage()
        {
          // Must run before the named controls below are touched.
          InitializeComponent();

          // Create the main page UI
          main = new MainPage();

          // Create the callbacks for this class
          OnFoundScannerA = new Operation.FoundScanner(FoundScanner);
          ErrorReturnA = new Operation.ErrorCallback(ErrorDelegate);
          // main must already exist here, since status callbacks go to this MainPage instance, the
          // same one SelectButton_Click later shows.
          OnScannerStatusA = new Operation.ScannerStatusCallback(main.OnScannerStatus);

          // Setup the ScanDLL2
          if (Operation.InitiateScanLib(ErrorReturnA, OnFoundScannerA, OnScannerStatusA) != 0)
          {
            // Construction carries on after a failure; only the attach listener in the else branch
            // is skipped.
            System.Windows.Forms.MessageBox.Show("ScanDLL2 InitiateScanLib() FAILED");
          }
          else
          {
            // Object to listen for attached/deattached scanners
            Operation.AttachedToScanner();
          }

          // Get the IP address of the host computer
          foreach (var ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
          {
            // Only IPv4 addresses are shown. With several, each overwrites the label, so the last
            // one in AddressList wins; with none, the label keeps its XAML content.
            if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            {
              PC_IPtext.Content = Resource.IPText + " (" + ip.ToString() + ")";
            }
          }

          // Set the number of scanners to zero
          NumScannersLabel.Content = Resource.NoScannersFoundText;
             
          // Set the Select button to not enabled
          SelectButton.IsEnabled = false;

          // Look for the ini.txt file in the local application data folder
          if (Operation.CheckForFile(System.IO.Path.Combine(Operation.GetLocalAppDataPath(), "ini.txt")) == true)
          {
            // If you find it then you are upgrading
            // so write the Registry values from previous versions
            Operation.WriteRegistryFromPreviousVersionSettings();
            // Don't load the registry yet, as the callback to attachtoscanner does this
          }
          else
          { // Not upgrading from previous version, so read in the Registry
            Operation.ReadRegistryKey();
          }

          // Show the software version number
          VersionNumberLabel.Content = "v" + Operation.GetSoftwareVersion();
        }

        /// <summary>
        /// Flips the stored black-and-white flag and returns its new value, so true means it is now
        /// on.
        /// </summary>
        public static bool MonoChange()
        {
            // If the black and white setting is set, change it for next time the app loads
            if (Operation.getBlackAndWhite() == true)
            {
                Operation.setBlackAndWhite(false);
                return false;
            }
            else
            {
                Operation.setBlackAndWhite(true);
                return true;
            }
        }

        /// <summary>
        /// Returns the chosen folder ending in a backslash, an empty string when the dialog is
        /// cancelled, or null after recording an error when the dialog cannot be shown.
        /// </summary>
        public static string FileNameChange()
        {
            string strPath = System.String.Empty;
            try
            {
                using (var fbd = new System.Windows.Forms.FolderBrowserDialog())
                {
                    fbd.RootFolder = Environment.SpecialFolder.Desktop;
                    fbd.ShowNewFolderButton = false;

                    System.Windows.Forms.DialogResult result = fbd.ShowDialog();

                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        strPath = fbd.SelectedPath;
                        // Lets callers append a file name directly. A drive root such as C:\
                        // already ends in a backslash and is left as it is.
                        if (strPath.EndsWith(@"\") == false)
                        {
                            strPath = strPath + @"\";
                        }

                        Operation.SetScanDirect(strPath);
                    }
                }

                return strPath;
            }
            catch (System.InvalidOperationException)
            {
                Operation.SetError(12, 5, 5);
                return null;
            }
        }

        /// <summary>
        /// Rebuilds the list box and Operation.scannersInfo from scratch on each call.
        /// </summary>
        private void UpdateScannerList()
        {
            // Clear all the elements from the listbox
            Scanners_ListBox.Items.Clear();
            // Find out the number of attached scanners
            int numScanners = Operation.GetNumberOfScannerAttached();

            //  Create a new scannerInfo list
            Operation.scannersInfo = new List<Operation.ScannerInfo>();

            // The placeholder text becomes a selectable item, which SelectButton_Click ignores as
            // scannersInfo is now empty.
            if (numScanners == 0)
            {
                Scanners_ListBox.Items.Add(Resource.NoScannersFoundText);
                return;
            }

            for (int scanIndex = 0; scanIndex < numScanners; scanIndex++)
            {
                // SelectButton_Click uses the list box position as the index into scannersInfo.
                Operation.ScannerInfo info = new Operation.ScannerInfo();

                // Get info returned from dll test it worked
                if (Operation.GetAttachedScannerInfo(scanIndex, ref info))
                {
                    // Get the string model name
                    string modeladdressString = MakeModelString(info);
                    // Get the string net address
                    modeladdressString = modeladdressString + MakeAddressString(info);
                    // Put it on the list box
                    Scanners_ListBox.Items.Add(modeladdressString);
                    // Put it in the scannerList, so its position matches the list box row
                    Operation.scannersInfo.Add(info);
                }
            }
        }

        //Make the model string Scan! or TEST APP
        public string MakeModelString(Operation.ScannerInfo info)
        {
            // 'L' gives "Scan! ", 'T' gives "TEST APP ", anything else an empty string so only the
            // address shows. The trailing space separates the name from the address.
            string newString = "";
            if (info.ModelName1 == 'L')
            {
                newString = newString + "Scan! ";
            }
            else
            {
                if (info.ModelName1 == 'T')
                {
                    newString = newString + "TEST APP ";
                }
            }

            return newString;
        }
        //Make the net address string (255.255.255.255)
        public string MakeAddressString(Operation.ScannerInfo info)
        {
            string newString = "(";
            newString = newString + info.ScannerIpAddr1 + ".";
            newString = newString + info.ScannerIpAddr2 + ".";
            newString = newString + info.ScannerIpAddr3 + ".";
            newString = newString + info.ScannerIpAddr4 + ")";
            return newString;
        }

        /// <summary>
        /// Any selection change enables the button, including the one raised when the list is
        /// cleared, so the click handler has to cope with no selection.
        /// </summary>
        void Scanners_ListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Set the enabled state of the Select button
            SelectButton.IsEnabled = true;
        }

        /// <summary>
        /// Double-clicking empty space in the list also lands here; SelectButton_Click returns
        /// early when nothing is selected.
        /// </summary>
        private void Scanners_ListBox_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // If scanner listbox item is double clicked then
            SelectButton_Click(sender, new RoutedEventArgs()); // Fire off the button press
        }

        /** <summary>
         * Called when user clicks the select button or double clicks on the listbox 
         * Main Thread.
         * </summary> */
        private void SelectButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Locals
            byte macAddress1;
            byte macAddress2;
            byte macAddress3;
            byte macAddress4;
            byte macAddress5;
            byte macAddress6;

            // Set the locals
            int scannerIndex = Scanners_ListBox.SelectedIndex;
            // SelectedIndex is -1 with no selection, and scannersInfo is null until the first
            // update of the list.
            if (Operation.scannersInfo == null || scannerIndex < 0 || scannerIndex >= Operation.scannersInfo.Count)
            {
                return;
            }
            macAddress1 = Operation.scannersInfo[scannerIndex].ScannerEthAddr1;
            macAddress2 = Operation.scannersInfo[scannerIndex].ScannerEthAddr2;
            macAddress3 = Operation.scannersInfo[scannerIndex].ScannerEthAddr3;
            macAddress4 = Operation.scannersInfo[scannerIndex].ScannerEthAddr4;
            macAddress5 = Operation.scannersInfo[scannerIndex].ScannerEthAddr5;
            macAddress6 = Operation.scannersInfo[scannerIndex].ScannerEthAddr6;
            //Set the mac address for this scanner to in operation
            Operation.setMacAddress(macAddress1, macAddress2, macAddress3, macAddress4, macAddress5, macAddress6);
            //Clear the listbox
            Scanners_ListBox.Items.Clear();

            // Hidden keeps the button's layout space, unlike Collapsed.
            SelectButton.Visibility = System.Windows.Visibility.Hidden;

            // scannerIndex was read before the list box was cleared, and clearing it leaves
            // scannersInfo untouched, so the same entry is still at this index.
            string modeladdressString = MakeModelString(Operation.scannersInfo[scannerIndex]);
            modeladdressString = modeladdressString + MakeAddressString(Operation.scannersInfo[scannerIndex]);
            // The main page gets the same model and address text the list showed, before it is
            // switched to.
            main.SetUpMainPage(modeladdressString);
            //go to the main page
            Switcher.Switch(main);
        }

        /**<summary>
         * Meant to be called from another thread. Pumps the message back to the main thread 
         * Input 
         * @Param int value - the value that the delegate wants 
         * @Returns none 
         */
        private void FoundScanner(int value)
        {
            // Stored before the Invoke so OnScannerAdded reads the count just reported.
            numScanners = value;
            // Invoke blocks this callback thread until the UI thread has updated the label and the
            // list.
            this.Dispatcher.Invoke(new ScannerAddedDelegate(OnScannerAdded));
        }

        /** <summary> Callback when the scanner was added </summary> */
        public delegate void ScannerAddedDelegate();

        public delegate void ScannerStatusDelegate(int val, string str);

        /**<summary>
         * Called by the OnFoundScanner when a scanner is found.  Should signal the main thread that the 
         * main thread that a scanner is found, and handle that processing.

         *
         * It is this function that is called by the main thread. Called from the Dispatch :: Invoke.
         * Input 
         * @Param void 
         * @Returns none 
         */
        private void OnScannerAdded()
        {
            // With 3 reported this reads AvailableScannersText followed by " (3)".
            NumScannersLabel.Content = Resource.AvailableScannersText + " (" + numScanners + ")";

            // Updates the listbox when the next scanner is connected
            UpdateScannerList();
        }

        /**<summary>
         * Meant to be called from another thread.
         * Pumps the error back to the main thread for processing.
         * Input 
         * @Param int value -  the value that the delegate wants
         * @Returns none
         */
        /** Called from the thread that detects scanner error. */
        private void ErrorDelegate(int value)
        {
            // Stored before the Invoke so Operation.SetError reports the error just passed.
            lastError = value;
            // Blocks the detecting thread until Operation.SetError has run on the UI thread.
            this.Dispatcher.Invoke(new Operation.ErrorReturnDelegate(Operation.SetError));
        }

        public void Navigate(UserControl nextPage)
        {
            this.Content = nextPage; // This is for a user control
        }

        /// <summary>
        /// Content is replaced before the ISwitchable check, so a page that is not ISwitchable is
        /// still shown when the exception is thrown.
        /// </summary>
        public void Navigate(UserControl nextPage, object state)
        {
            Content = nextPage;
            ISwitchable s = nextPage as ISwitchable;
          
            if (s != null)
                s.UtilizeState(state);
            else
                throw new ArgumentException("NextPage is not ISwitchable! " + nextPage.Name);
        }
    }
}
