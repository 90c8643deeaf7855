using System;
using System.Windows;


namespace Hardcodet.Wpf.TaskbarNotification
{
    /// <summary>
    /// A static helper class for instrincic WPF event handling.
    /// </summary>
    internal static class RoutedEventHelper
    {
        /// <summary>
        /// Raises a specific <see cref="RoutedEvent"/> on a target
        /// <see cref="DependencyObject"/>.
        /// </summary>
        internal static void RaiseEvent(DependencyObject target, RoutedEventArgs args)
        {
            // Only UIElement and ContentElement can raise routed events; any other
            // DependencyObject is ignored without error.
            if (target is UIElement)
                (target as UIElement).RaiseEvent(args);
            else if (target is ContentElement)
                (target as ContentElement).RaiseEvent(args);
        }



        /// <summary>
        /// Adds a handler for a given <see cref="RoutedEvent"/> on a <see cref="DependencyObject"/>.
        /// </summary>
        internal static void AddHandler(DependencyObject element, RoutedEvent routedEvent, Delegate handler)
        {
            UIElement uiElement = element as UIElement;
            // UIElement is checked first; a target that is neither type gets no handler and no
            // error.
            if (uiElement != null)
            {
                uiElement.AddHandler(routedEvent, handler);
                return;
            }

            ContentElement ce = element as ContentElement;
            if (ce != null)
            {
                ce.AddHandler(routedEvent, handler);
            }
        }



        /// <summary>
        /// Removes a handler for a given <see cref="RoutedEvent"/> on a <see cref="DependencyObject"/>.
        /// </summary>
        internal static void RemoveHandler(
            DependencyObject element, RoutedEvent routedEvent, Delegate handler)
        {
            // Mirrors AddHandler, so a handler added through this helper is removed through it
            // with the same type checks.
            UIElement uiElement = element as UIElement;
            if (uiElement != null)
            {
                uiElement.RemoveHandler(routedEvent, handler);
                return;
            }

            ContentElement ce = element as ContentElement;
            if (ce != null)
            {
                ce.RemoveHandler(routedEvent, handler);
            }
        }
    }
}
