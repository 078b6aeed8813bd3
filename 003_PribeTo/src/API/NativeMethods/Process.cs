/*
 * Brings a window of this program to the front by restoring it from a minimized state and then
 * making it the foreground window.
 */
using System;
using System.Runtime.InteropServices;

namespace PribeTo.API.NativeMethods
{
    public static class Process
    {
        const int SW_RESTORE = 9;

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Выводит на передний план окно этой программы: уже запущенного экземпляра, если такой есть, иначе текущего
        /// </summary>
        public static void ActiveThisProcess()
        {
            var current = System.Diagnostics.Process.GetCurrentProcess();
            var handle = current.MainWindowHandle;
            // Any other process with the same name and a main window replaces the current window's
            // handle. With several such processes the last one enumerated wins; with none, the
            // current window is used.
            foreach (var p in System.Diagnostics.Process.GetProcessesByName(current.ProcessName))
                if (p.Id != current.Id && p.MainWindowHandle != IntPtr.Zero)
                    handle = p.MainWindowHandle;
            if (handle == IntPtr.Zero)
                return;
            ShowWindow(handle, SW_RESTORE);
            SetForegroundWindow(handle);
        }
    }
}
