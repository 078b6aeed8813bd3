/*
 * Builds a Windows Forms dialog in place of the standard message box so that its button captions
 * can be replaced. The WPF overload casts its enums to the Forms ones. The Forms overload turns
 * the button set into name and caption pairs. The last overload lays out the icon, the text and
 * the buttons. Captions is shared static state, so ExtendedMessageBoxTranslator must run before
 * any box that should show the new words.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PribeTo.Controls
{
    /// <summary>
    /// MessageBox с переводимыми надписями кнопок
    /// </summary>
    public static class ExtendedMessageBox
    {
        // Надписи по значению DialogResult: None, OK, Cancel, Abort, Retry, Ignore, Yes, No
        private static string[] Captions = { "", "OK", "Cancel", "Abort", "Retry", "Ignore", "Yes", "No" };
        // Кнопки по значению MessageBoxButtons (у WPF MessageBoxButton те же значения)
        private static readonly string[] Sets = { "OK", "OK Cancel", "Abort Retry Ignore", "Yes No Cancel", "Yes No", "Retry Cancel" };

        public static void ExtendedMessageBoxTranslator(string ok, string cancel, string yes, string no, string retry, string abort, string ignore)
        {
            // The parameter order differs from the array order. The array follows DialogResult
            // values, so abort goes to index 3, retry to 4 and ignore to 5.
            Captions = new[] { "", ok, cancel, abort, retry, ignore, yes, no };
        }

        // Значения WPF MessageBoxImage/MessageBoxResult совпадают с MessageBoxIcon/DialogResult
        public static System.Windows.MessageBoxResult Show(string text, string caption = "", System.Windows.MessageBoxButton button = System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage icon = System.Windows.MessageBoxImage.None)
        {
            return (System.Windows.MessageBoxResult)Show(text, caption, (MessageBoxButtons)button, (MessageBoxIcon)icon);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Each name in the set is kept as the button name and also parsed to a DialogResult to
            // pick its caption. For YesNo (value 4) the set is "Yes No", which gives Captions[6]
            // and Captions[7].
            return Show(text, caption, Sets[(int)buttons].Split(' ')
                .Select(n => new ExtendedMessageBoxButtons(n, Captions[(int)Enum.Parse(typeof(DialogResult), n)])).ToArray(), icon);
        }

        /// <summary>
        /// Каждая кнопка возвращает DialogResult с именем button.Name; закрытие окна - Cancel
        /// </summary>
        public static DialogResult Show(string text, string caption, ExtendedMessageBoxButtons[] buttons, MessageBoxIcon icon)
        {
            // Error, Stop, Warning and Information share values with Hand, Exclamation and
            // Asterisk, so they get icons too. None shows no picture.
            Icon img = icon == MessageBoxIcon.Hand ? SystemIcons.Hand : icon == MessageBoxIcon.Question ? SystemIcons.Question
                : icon == MessageBoxIcon.Exclamation ? SystemIcons.Exclamation : icon == MessageBoxIcon.Asterisk ? SystemIcons.Asterisk : null;
            using (Form form = new Form { Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, MaximizeBox = false, MinimizeBox = false,
                ShowInTaskbar = false, StartPosition = FormStartPosition.CenterScreen, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Padding = new Padding(10) })
            {
                FlowLayoutPanel body = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Parent = form };
                FlowLayoutPanel top = new FlowLayoutPanel { AutoSize = true, Parent = body };
                if (img != null)
                    new PictureBox { Image = img.ToBitmap(), Size = img.Size, Parent = top };
                new Label { Text = text, AutoSize = true, MaximumSize = new Size(450, 0), Margin = new Padding(10), Parent = top };
                FlowLayoutPanel bar = new FlowLayoutPanel { AutoSize = true, Anchor = AnchorStyles.Right, Parent = body };
                // A button with a DialogResult closes the modal form and makes ShowDialog return
                // that value. A Name that is not a DialogResult member makes Enum.Parse throw.
                foreach (ExtendedMessageBoxButtons b in buttons)
                    new Button { Text = b.Text, AutoSize = true, Parent = bar, DialogResult = (DialogResult)Enum.Parse(typeof(DialogResult), b.Name) };
                return form.ShowDialog();
            }
        }
    }
}
