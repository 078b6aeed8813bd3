/*
 * Inserts a text item into a WPF window's system menu through the Win32 menu functions.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace PribeTo.API.NativeMethods
{
    public static class SystemMenu
    {
        const int MF_BYPOSITION = 0x400;
        const int MF_STRING = 0x0;

        [DllImport("user32.dll")]
        static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern bool InsertMenu(IntPtr hMenu, int uPosition, int uFlags, int uIDNewItem, string lpNewItem);

        /// <summary>
        /// Добавляет пункт в системное меню окна; его выбор приходит как WM_SYSCOMMAND с wParam = id
        /// </summary>
        public static void Add(Window window, int position, string text, int id)
        {
            // The window must already have a native handle, for example after SourceInitialized,
            // because WindowInteropHelper.Handle is zero before that. Passing false returns the
            // menu copy that can be changed instead of resetting it.
            var hMenu = GetSystemMenu(new WindowInteropHelper(window).Handle, false);
            InsertMenu(hMenu, position, MF_BYPOSITION | MF_STRING, id, text);
        }
    }
}
