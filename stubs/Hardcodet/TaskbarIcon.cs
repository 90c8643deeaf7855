// Stand-in for Hardcodet's WPF NotifyIcon, which no registry serves here: only what MainWindow
// uses, handed on to a Windows Forms NotifyIcon. RoutedEventHelper in src/ is its own piece.
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace Hardcodet.Wpf.TaskbarNotification
{
    /// <summary>
    /// The icon of a balloon tip, in the order of Windows Forms' ToolTipIcon.
    /// </summary>
    public enum BalloonIcon
    {
        None,
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// A tray icon whose Visibility shows or hides it, with the element's ContextMenu on a right
    /// click, TrayMouseDoubleClick on a double click and TrayBalloonTipClosed when a balloon goes.
    /// </summary>
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        public static readonly RoutedEvent TrayMouseDoubleClickEvent = EventManager.RegisterRoutedEvent(
            "TrayMouseDoubleClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TaskbarIcon));

        public static readonly RoutedEvent TrayBalloonTipClosedEvent = EventManager.RegisterRoutedEvent(
            "TrayBalloonTipClosed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TaskbarIcon));

        private readonly NotifyIcon notifyIcon = new NotifyIcon { Icon = SystemIcons.Application, Visible = true };

        public TaskbarIcon()
        {
            notifyIcon.MouseClick += OnMouseClick;
            notifyIcon.MouseDoubleClick += OnMouseDoubleClick;
            notifyIcon.BalloonTipClosed += OnBalloonTipClosed;
        }

        public event RoutedEventHandler TrayMouseDoubleClick
        {
            add { RoutedEventHelper.AddHandler(this, TrayMouseDoubleClickEvent, value); }
            remove { RoutedEventHelper.RemoveHandler(this, TrayMouseDoubleClickEvent, value); }
        }

        public event RoutedEventHandler TrayBalloonTipClosed
        {
            add { RoutedEventHelper.AddHandler(this, TrayBalloonTipClosedEvent, value); }
            remove { RoutedEventHelper.RemoveHandler(this, TrayBalloonTipClosedEvent, value); }
        }

        public void ShowBalloonTip(string title, string message, BalloonIcon icon)
        {
            notifyIcon.ShowBalloonTip(5000, title, message, (ToolTipIcon)icon);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == VisibilityProperty)
            {
                notifyIcon.Visible = Visibility == Visibility.Visible;
            }
        }

        private void OnMouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && ContextMenu != null)
            {
                ContextMenu.IsOpen = true;
            }
        }

        private void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            RoutedEventHelper.RaiseEvent(this, new RoutedEventArgs(TrayMouseDoubleClickEvent));
        }

        private void OnBalloonTipClosed(object sender, EventArgs e)
        {
            RoutedEventHelper.RaiseEvent(this, new RoutedEventArgs(TrayBalloonTipClosedEvent));
        }

        public void Dispose()
        {
            notifyIcon.Dispose();
        }
    }
}
