/*
 * Puts a WinForms tray icon behind a WPF-facing class. The constructor creates the icon and makes
 * it visible at once, the Icon setter loads a WPF resource URI into it, and moving the mouse over
 * it opens the attached WPF ToolTip. The underlying icon is disposed when the application exits.
 */
using System;

using System.Windows;
using System.Windows.Controls;

using System.Windows.Forms;

using System.Drawing;

namespace PribeTo.WPF.Controls
{
    public class NotifyIcon
    {
        /// <summary>
        /// Opened on mouse movement over the tray icon; it is not closed anywhere in this class.
        /// </summary>
        public System.Windows.Controls.ToolTip ToolTip { get; set; }

        private System.Windows.Forms.NotifyIcon baseni;
        private Uri _Icon;

        /// <summary>
        /// Значок приложения
        /// </summary>
        public Uri Icon
        {
            get
            {
                return _Icon;
            }
            set
            {
                // value must name a WPF resource that GetResourceStream can find; the stream is
                // disposed once the icon is built.
                using (var stream = System.Windows.Application.GetResourceStream(value).Stream)
                    baseni.Icon = new System.Drawing.Icon(stream);
                // The Uri is stored only after the icon loads, so a failed load keeps the previous
                // value.
                _Icon = value;
            }
        }

        /// <summary>
        /// Иконка в трее и всё что с ней связано
        /// </summary>
        public NotifyIcon()
        {
            baseni = new System.Windows.Forms.NotifyIcon();
            baseni.MouseMove += Baseni_MouseMove;
            baseni.Visible = true;
            // the tray icon goes with the application
            if (System.Windows.Application.Current != null)
                System.Windows.Application.Current.Exit += (s, e) => baseni.Dispose();
        }

        private void Baseni_MouseMove(object sender, MouseEventArgs e)
        {
            if (ToolTip != null)
                ToolTip.IsOpen = true;
        }
    }
}
