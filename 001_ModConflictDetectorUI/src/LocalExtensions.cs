/*
 * Helpers that find the Window hosting an element, by walking up the visual tree or through a
 * template's templated parent, and run a callback on it, plus a getter for a window's native
 * handle.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace ModConflictDetector.UI
{
    static class LocalExtensions
    {
        /// <summary>
        /// Чтобы вызывать событие по конкретному окну
        /// </summary>
        public static void ForWindowFromChild(this object childDependencyObject, Action<Window> action)
        {
            // A start that is not a DependencyObject gives null and no callback; only its
            // ancestors are tested, not the start itself.
            DependencyObject parent = childDependencyObject as DependencyObject;
            while (parent != null)
            {
                parent = VisualTreeHelper.GetParent(parent);
                if (parent is Window)
                {
                    action(parent as Window);
                    break;
                }
            }
        }

        public static void ForWindowFromTemplate(this object templateFrameworkElement, Action<Window> action)
        {
            // This throws if the sender is not a FrameworkElement, and a templated parent that is
            // not a Window skips the callback.
            FrameworkElement fe = (FrameworkElement)templateFrameworkElement;
            Window win = fe.TemplatedParent as Window;
            if (win != null)
            {
                action(win);
            }
        }

        public static IntPtr GetWindowHandle(this Window window)
        {
            return new WindowInteropHelper(window).Handle;
        }
    }
}
