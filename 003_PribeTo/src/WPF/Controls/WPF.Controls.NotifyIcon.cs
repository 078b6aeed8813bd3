using System;

using System.Windows;
using System.Windows.Controls;

using System.Windows.Forms;

using System.Drawing;

namespace PribeTo.WPF.Controls
{
    public class NotifyIcon
    {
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
                baseni.Icon = new System.Drawing.Icon(System.Windows.Application.GetResourceStream(value).Stream);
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
        }

        private void Baseni_MouseMove(object sender, MouseEventArgs e)
        {
            if (ToolTip != null)
                ToolTip.IsOpen = true;
        }
    }
}
