/*
 * Makes sure only one copy of the app runs, applies the saved locale to the threads and to WPF's
 * Language before any element is built, and then shows the window with the scanner page as its
 * content. Pages replace the window's Content through Navigate, reached by way of Switcher.
 * Minimizing hides the window and shows a tray icon with a balloon, and clicking the tray icon or
 * its restore item brings the window back and hides the icon again. Closing shuts the application
 * down, and Main_Closed then disposes the icon, saves the settings to the registry and ends the
 * scanner connection.
 */
using System;
using WpfSingleInstanceByEventWaitHandle;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Threading;
using Hardcodet.Wpf.TaskbarNotification;

namespace Scan
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public static int lastError;
        public ScannerPage scanner;
        public Operation operateInstance;

        private const int WM_DEVICECHANGE = 537;
        private const int DBT_DEVICEARRIVAL = 32768;
        private const int DBT_DEVICEREMOVALCOMPLETE = 32772;
        private const int DBT_DEVTYPVOLUME = 2;
       
        /**<summary>   
         * MainWindow instance of the app
         * Input 
         * @Param None
         * @Returns none
         */
        public MainWindow()
        {
            
            // It runs first so that a second copy exits before it reads the locale or creates
            // ScannerPage, whose constructor starts the scan library.
            WpfSingleInstance.Make(); // This method will end the app if the app is already running
            Operation.ReadLocale();
            // Sets the default cultures for all threads
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = Operation.getCulture();
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = Operation.getCulture();
            // Sets this application's Thread's CurrentCulture
            System.Threading.Thread.CurrentThread.CurrentCulture = Operation.getCulture();
            // Sets this application's Thread's CurrentUICulture
            System.Threading.Thread.CurrentThread.CurrentUICulture = Operation.getCulture();
            // Sets the language used by the WPF elements
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(Operation.getCulture().IetfLanguageTag)));

            // This runs after the cultures and the Language metadata are set, so the elements and
            // resource strings it builds use the chosen culture.
            InitializeComponent();
            operateInstance = new Operation();
            // The ScannerPage constructor starts the scan library, registers the scanner callbacks
            // and loads the registry settings, so this is where scanner setup happens.
            scanner = new ScannerPage();
            //make it appear
            this.Show();
            // The icon stays hidden while the window is on screen; it appears when the window is
            // minimized or only for as long as a balloon shows.
            TaskBarIco.Visibility = Visibility.Hidden;
            this.Focus();
            this.UpdateLayout();

            //load the scanner page
            Switcher.pageSwitcher = this;
            // pageSwitcher has to be assigned before Switch is called, because Switch calls
            // Navigate on it.
            Switcher.Switch(scanner);
        }

        public void Navigate(UserControl nextPage)
        {
            this.Content = nextPage;
        }

        /// <summary>
        /// Content is replaced before the ISwitchable check, so a page without the interface is
        /// still shown when the ArgumentException is thrown.
        /// </summary>
        public void Navigate(UserControl nextPage, object state)
        {
            this.Content = nextPage;
            ISwitchable s = nextPage as ISwitchable;
            if (s != null)
                s.UtilizeState(state);
            else
                throw new ArgumentException("NextPage is not ISwitchable! " + nextPage.Name);
        }

        private void OnStateChanged(object sender, EventArgs args)
        {
            if (WindowState == WindowState.Minimized)
            {
                // Hiding the window takes it off the taskbar, and the tray icon becomes the way
                // back through TaskBarClick or RestoreItem_Click.
                Hide();

                if (TaskBarIco != null)
                {
                    TaskBarIco.Visibility = Visibility.Visible;

                    TaskBarIco.ShowBalloonTip("Lorbevik Scan! NetApp", "Lorbevik Scan! NetApp" + Resource.IsStillRunningText, BalloonIcon.Info);
                }
            }
            else
            {
                // Keeps the last state that is not minimized, so Normal or Maximized.
                m_storedWindowState = WindowState;
            }
        }

        void RestoreItem_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == WindowState.Minimized)
            {
                m_storedWindowState = WindowState.Minimized;
                Show();
                WindowState = WindowState.Normal;
                this.Focus();
                TaskBarIco.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// With the icon hidden, the balloon comes either from a temporary NotifyIcon, when the OS
        /// version string is one of the three values, or from TaskBarIco made visible for the
        /// balloon. With the icon already visible, the balloon is simply shown on it.
        /// </summary>
        public void CreateTaskBarIcon(string message)
        {
            if (TaskBarIco.Visibility == Visibility.Hidden)
            {
                if ((Environment.OSVersion.VersionString == "5.1") || (Environment.OSVersion.VersionString == "6.0") || (Environment.OSVersion.VersionString == "6.2"))
                {
                    System.Windows.Forms.NotifyIcon ni = new System.Windows.Forms.NotifyIcon();
                    ni.Visible = true;
                    ni.BalloonTipTitle = "Lorbevik Scan! NetApp";

                    ni.BalloonTipText = message;
                    // The timeout is given in milliseconds, so the balloon is asked to stay for
                    // five seconds.
                    ni.ShowBalloonTip(5000);
                }
                else
                {
                    // The icon is made visible only for the balloon, and TaskBarBalloonClosed hides
                    // it again, so the tray stays empty while the window is open.
                    TaskBarIco.Visibility = Visibility.Visible;

                    TaskBarIco.ShowBalloonTip("Lorbevik Scan! NetApp", message, BalloonIcon.Info);
                }
            }
            else if (TaskBarIco.Visibility == Visibility.Visible)
            {
                TaskBarIco.ShowBalloonTip("Lorbevik Scan! NetApp", message, BalloonIcon.Info);
            }
        }

        void TaskBarBalloonClosed(object sender, RoutedEventArgs e)
        {
            // Hiding the icon removes its balloon, so it waits until the balloon is gone
            if (IsVisible)
            {
                TaskBarIco.Visibility = Visibility.Hidden;
            }
        }

        void OnClose()
        {
            // Hide the task bar item; Main_Closed, which Shutdown raises, hides and disposes it
            TaskBarIco.Visibility = Visibility.Hidden;
            System.Windows.Application.Current.Shutdown();
        }

        void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            OnClose();
        }

        private void CheckTrayIcon()
        {
            ShowTrayIcon(!IsVisible);
        }

        private void ShowTrayIcon(bool show)
        {
            if (TaskBarIco != null)
            {
                TaskBarIco.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// This handler runs every time the window is shown or hidden.
        /// </summary>
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            CheckTrayIcon();
        }

        private System.Windows.WindowState m_storedWindowState = System.Windows.WindowState.Normal;
        /// <summary>
        /// This does the same as RestoreItem_Click, and it acts only when the window is minimized.
        /// </summary>
        public void TaskBarClick(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
            {
                m_storedWindowState = WindowState.Minimized;
                Show();
                WindowState = WindowState.Normal;
                this.Focus();
                TaskBarIco.Visibility = Visibility.Hidden;
            }

        }

        /**<summary>Shut down the application</summary>
         * Input 
         * @Param None
         * @Returns Nothing
         */
        private void Main_Closed(object sender, EventArgs e)
        {
            // The icon is hidden and disposed first, then the settings are written to the
            // registry, and then the scanner connection ends. Any exception is shown in a message
            // box, so it does not escape the close handler, and a failed registry write skips the
            // steps that follow it.
            try
            {
                TaskBarIco.Visibility = Visibility.Hidden;
                TaskBarIco.Dispose();
                Operation.WriteRegistryKey();

                Operation.TerminateScannerConnection();
            }

            // These two shouldn't have happened
            catch (System.DllNotFoundException t)
            {
                System.Windows.MessageBox.Show(t.ToString());
            }
            catch (SEHException t)
            {
                System.Windows.MessageBox.Show(t.ToString());
            }
            catch (Exception t)
            {
                System.Windows.MessageBox.Show(t.ToString());
            }
        }
    
    }

    public class TaskBar
    {

    }
    }
