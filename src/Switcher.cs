/*
 * Sends page switches on to the MainWindow stored in pageSwitcher, which has to be assigned before
 * any Switch call.
 */
using System.Windows.Controls;

namespace Scan
{
    class Switcher
    {
        public static MainWindow pageSwitcher;

        public static void Switch(UserControl newPage)    
        {   
            pageSwitcher.Navigate(newPage);
        }
        public static void Switch(UserControl newPage, object state)
        {
            pageSwitcher.Navigate(newPage, state);
        }
    }
}
