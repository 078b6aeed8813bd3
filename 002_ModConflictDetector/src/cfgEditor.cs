/*
 * Modal text editor for .cfg files. New and OpenFile pick a path with a file dialog, Open(string)
 * opens it with exclusive access, and the private Open loads the whole stream into MainTextBox and
 * blocks in ShowDialog. After the dialog returns, New and OpenFile look at MainStreamWriter, which
 * only Save_Click sets, to close the stream and, for a new file that was never saved, delete it.
 * Every text change pushes the previous text onto a stack that the AgoHL button pops as undo, and
 * closing the window only hides it.
 */
using PribeTo;
using PribeTo.Controls;
using PribeTo.SimsMods.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.IO;
using PribeTo.SimsMods;
using PribeTo.FileSystem;
using PribeTo.Enums;

namespace ModConflictDetector
{
    /// <summary>
    /// Interaction logic for cfgEditor.xaml
    /// </summary>
    public partial class cfgEditor : Window
    {
        /// <summary>
        /// Text of the box before the latest change; the next TextChanged pushes it onto
        /// AgoHistory.
        /// </summary>
        public string AgoString;
        public List<string> AgoHistory { get; set; } = new List<string>();
        /// <summary>
        /// False only while an undo is restoring text, so that the TextChanged caused by the
        /// restore adds no history entry; that event sets it back to true.
        /// </summary>
        private bool Ago = true;

        private FileStream MainFileStream;
        /// <summary>
        /// Stays null unless Save_Click ran, so a non-null writer tells New and OpenFile that the
        /// file was saved.
        /// </summary>
        private StreamWriter MainStreamWriter;

        public cfgEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Создание нового файла и его открытие для редактирования
        /// </summary>
        public void New()
        {
            string File = Files.SaveFile("(*.cfg) | *.cfg", "cfg", DialogFilesOptionsEnum.NoCheckPathExists);
            if (!string.IsNullOrWhiteSpace(File))
            {
                Open(File, true);
                // This runs only after ShowDialog in Open has returned.
                if (MainStreamWriter != null)
                {
                    MainStreamWriter.Close();
                    MainFileStream.Close();
                }
                else if (MainFileStream != null)
                {
                    MainFileStream.Close();
                    // A newly created file that was never saved is removed; if creating the
                    // FileStream failed, MainFileStream is null and nothing is deleted.
                    System.IO.File.Delete(File);
                }
            }
        }

        /// <summary>
        /// Открыть файл .cfg
        /// </summary>
        public void OpenFile()
        {
            string File = Files.SelectFile("(*.cfg) | *.cfg");
            if (!string.IsNullOrWhiteSpace(File))
            {
                Open(File);
                if (MainStreamWriter != null)
                {
                    MainStreamWriter.Close();
                    MainFileStream.Close();
                }
                else
                {
                    MainFileStream?.Close();
                }
            }
        }

        /// <summary>
        /// Открыть файл
        /// </summary>
        /// <param name="file">Путь файла</param>
        /// <param name="newF">TRUE - создать новый файл / FALSE - открыть существующий</param>
        public void Open(string file, bool newF = false)
        {
            // nothing from an earlier file: New and OpenFile close only what this call opened and saved
            MainFileStream = null;
            MainStreamWriter = null;
            try
            {
                // FileShare.None keeps any other opener off the file while it is edited; for a new
                // file, Create truncates any existing file at that path.
                MainFileStream = new FileStream(file, newF ? FileMode.Create : FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                Open();
            }
            catch (Exception ex)
            {
                ExtendedMessageBox.Show(ex.Message, T.String("s_mb_h5"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Открыть поток, связанный с файлом
        /// </summary>
        /// <param name="sm">Файл по ссылке должен быть с поддержкой реализации интерфейса ISimsMod</param>
        public void Open(ISimsMod sm)
        {
            MainFileStream = sm.StreamFile;
            Open();
        }

        /// <summary>
        /// Открыть поток
        /// </summary>
        /// <param name="fs">Поток типа FileStream</param>
        public void Open(FileStream fs)
        {
            MainFileStream = fs;
            Open();
        }

        /// <summary>
        /// Отображение файла в текст боксе
        /// </summary>
        private void Open()
        {
            // Rewinds so the whole file is read even if the stream was already read or written.
            this.MainFileStream.Position = 0;
            // The reader is not disposed, because disposing it would close MainFileStream, which
            // Save_Click still needs.
            StreamReader MainStreamReader = new StreamReader(MainFileStream);
            this.MainTextBox.Text = MainStreamReader.ReadToEnd();
            // Cleared after the Text assignment, whose TextChanged would otherwise push the
            // previous text as an undo step.
            AgoHistory.Clear();
            AgoHL.IsEnabled = false;
            this.ShowDialog();
        }

        private void thisHide_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }

        private void MainTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Ago == true)
            {
                // Example: the box holds "a" and the user types "b"; "a" is pushed and AgoString
                // becomes "ab".
                AgoHistory.Add(AgoString);
            }
            else
            {
                Ago = true;
            }
            AgoString = (sender as System.Windows.Controls.TextBox).Text;
            if (AgoHistory.Count > 0)
            {
                AgoHL.IsEnabled = true;
            }
            else
            {
                AgoHL.IsEnabled = false;
            }
        }

        private void MainTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            AgoString = (sender as System.Windows.Controls.TextBox).Text;
        }

        private void AgoHL_Click(object sender, RoutedEventArgs e)
        {
            // The restore below fires TextChanged, which sees Ago false and resets it instead of
            // pushing. Example: with history ["a"] and text "ab", this pops "a", the box shows
            // "a", and the empty history disables the button.
            Ago = false;
            string Ftb = AgoHistory[AgoHistory.Count - 1];
            AgoHistory.RemoveAt(AgoHistory.Count - 1);
            MainTextBox.Text = Ftb;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Truncating first keeps a shorter text from leaving bytes of the longer old content
            // behind.
            MainFileStream.SetLength(0);
            // Storing the writer marks the file as saved for New and OpenFile, which close it.
            MainStreamWriter = new StreamWriter(MainFileStream);
            MainStreamWriter.Write(MainTextBox.Text);
            MainStreamWriter.Flush();
        }

        private void cfgDefault_Click(object sender, RoutedEventArgs e)
        {
            // Replaces the editor text with the bundled default config without saving it; the
            // TextChanged this fires pushes the current text, so the swap can be undone.
            StreamReader sr = new StreamReader(System.Windows.Application.GetResourceStream(new Uri(@"Resources\data\Resource.cfg", UriKind.Relative)).Stream);
            MainTextBox.Text = sr.ReadToEnd();
            sr.Close();
        }
    }
}
