using PribeTo.Enums;
using System.IO;
using System.Windows.Forms;

namespace PribeTo.FileSystem
{
    public static class Files
    {
        /// <summary>
        /// Проверяет, являются ли два файла идентичными
        /// </summary>
        /// <param name="fs1">Поток, обрабатывающий первый файл</param>
        /// <param name="fs2">Поток, обрабатывающий второй файл</param>
        /// <returns></returns>
        public static bool IsIdentical(FileStream fs1, FileStream fs2)
        {
            // если это один и тот же файл, то файлы идентичны, а иначе переходим к проверке дальше
            if (Path.GetFullPath(fs1.Name) == Path.GetFullPath(fs2.Name))
            {
                return true;
            }
            // если длины файлов не равны, то файлы не идентичны
            if (fs1.Length != fs2.Length)
            {
                return false;
            }
            // побайтово сравниваем файлы, и если обнаружены различия, то сразу прерываем сравнение,
            // так как файлы не идентичны
            int b1; //байт первого файла
            int b2; //байт второго файла
            fs1.Position = 0;
            fs2.Position = 0;
            do
            {
                b1 = fs1.ReadByte();
                b2 = fs2.ReadByte();
            } while (b1 == b2 && b1 != -1);
            return (b1 - b2) == 0;
        }

        /// <summary>
        /// Диалоговое окно, предназначенное для выбора файла
        /// </summary>
        /// <param name="InitialDirectory">Начальная директория</param>
        /// <param name="Filter">Фильтр диалогового окна</param>
        /// <param name="Title">Заголовок диалогового окна</param>
        /// <param name="DefaultExt">Расширение файла по умолчанию</param>
        /// <param name="CustomPlaces">Пользовательские папки для быстрого доступа</param>
        /// <param name="options">Опции диалогового окна</param>
        /// <returns></returns>
        public static string SelectFile(string InitialDirectory, string Filter, string Title = "", string DefaultExt = "", string[] CustomPlaces = null, DialogFilesOptionsEnum options = DialogFilesOptionsEnum.None)
        {
            string[] a = SelectFiles(InitialDirectory, Filter, Title, DefaultExt, CustomPlaces, options);
            if (a != null && a.Length > 0)
            {
                return a[0];
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Диалоговое окно, предназначенное для выбора файла
        /// </summary>
        /// <param name="Filter">Фильтр диалогового окна</param>
        /// <param name="options">Опции диалогового окна</param>
        /// <returns></returns>
        public static string SelectFile(string Filter, DialogFilesOptionsEnum options = DialogFilesOptionsEnum.None)
        {
            string[] a = SelectFiles(SystemNames.Documents, Filter, string.Empty, string.Empty, null, options);
            if (a.Length > 0)
            {
                return a[0];
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Диалоговое окно, предназначенное для выбора файлов
        /// </summary>
        /// <param name="InitialDirectory">Начальная директория</param>
        /// <param name="Filter">Фильтр диалогового окна</param>
        /// <param name="Title">Заголовок диалогового окна</param>
        /// <param name="DefaultExt">Расширение файла по умолчанию</param>
        /// <param name="CustomPlaces">Пользовательские папки для быстрого доступа</param>
        /// <param name="options">Опции диалогового окна</param>
        /// <returns></returns>
        public static string[] SelectFiles(string InitialDirectory, string Filter, string Title = "", string DefaultExt = "", string[] CustomPlaces = null, DialogFilesOptionsEnum options = DialogFilesOptionsEnum.None)
        {
            using (OpenFileDialog ob = new OpenFileDialog())
            {
                #region Options
                ob.AddExtension = options.HasFlag(DialogFilesOptionsEnum.AddExtension);
                ob.AutoUpgradeEnabled = options.HasFlag(DialogFilesOptionsEnum.AutoUpgradeEnabled);
                ob.CheckFileExists = options.HasFlag(DialogFilesOptionsEnum.CheckFileExists);
                ob.CheckPathExists = options.HasFlag(DialogFilesOptionsEnum.CheckPathExists);
                #endregion

                if (CustomPlaces != null)
                {
                    for (int i = 0; i < CustomPlaces.Length; i++)
                    {
                        ob.CustomPlaces.Add(CustomPlaces[i]);
                    }
                }
                ob.DefaultExt = DefaultExt;
                ob.DereferenceLinks = options.HasFlag(DialogFilesOptionsEnum.DereferenceLinks);
                ob.Filter = Filter;
                ob.FilterIndex = 1;
                ob.InitialDirectory = InitialDirectory;
                ob.Multiselect = options.HasFlag(DialogFilesOptionsEnum.Multiselect);
                ob.ReadOnlyChecked = options.HasFlag(DialogFilesOptionsEnum.ReadOnlyChecked);
                ob.RestoreDirectory = options.HasFlag(DialogFilesOptionsEnum.RestoreDirectory);
                ob.ShowHelp = false;
                ob.ShowReadOnly = false;
                ob.Title = Title;
                if (ob.ShowDialog() == DialogResult.OK)
                {
                    return ob.FileNames;
                }
            }
            return new string[] { };
        }

        /// <summary>
        /// Диалоговое окно, предназначенное для выбора файлов
        /// </summary>
        /// <param name="Filter">Фильтр диалогового окна</param>
        /// <param name="options">Опции диалогового окна</param>
        /// <returns></returns>
        public static string[] SelectFiles(string Filter, DialogFilesOptionsEnum options = DialogFilesOptionsEnum.None)
        {
            return SelectFiles(SystemNames.Documents, Filter, string.Empty, string.Empty, null, options);
        }

        /// <summary>
        /// Диалоговое окно, предназначенное для сохранения файла
        /// </summary>
        /// <param name="InitialDirectory">Начальная директория</param>
        /// <param name="Filter">Фильтр диалогового окна</param>
        /// <param name="Title">Заголовок диалогового окна</param>
        /// <param name="DefaultExt">Расширение файла по умолчанию</param>
        /// <param name="options">Опции диалогового окна</param>
        /// <returns></returns>
        public static string SaveFile(string InitialDirectory, string Filter, string Title = "", string DefaultExt = "", DialogFilesOptionsEnum options = DialogFilesOptionsEnum.None)
        {
            using (SaveFileDialog ob = new SaveFileDialog())
            {
                #region Options
                ob.AddExtension = options.HasFlag(DialogFilesOptionsEnum.AddExtension);
                ob.AutoUpgradeEnabled = options.HasFlag(DialogFilesOptionsEnum.AutoUpgradeEnabled);
                ob.CheckFileExists = options.HasFlag(DialogFilesOptionsEnum.CheckFileExists);
                ob.CheckPathExists = options.HasFlag(DialogFilesOptionsEnum.CheckPathExists);
                #endregion

                ob.Filter = Filter;
                ob.DefaultExt = DefaultExt;
                ob.DereferenceLinks = options.HasFlag(DialogFilesOptionsEnum.DereferenceLinks);
                ob.FilterIndex = 1;
                ob.InitialDirectory = InitialDirectory;
                ob.OverwritePrompt = options.HasFlag(DialogFilesOptionsEnum.OverwritePrompt);
                ob.RestoreDirectory = options.HasFlag(DialogFilesOptionsEnum.RestoreDirectory);
                ob.ShowHelp = false;
                ob.Title = Title;

                if (ob.ShowDialog() == DialogResult.OK)
                {
                    return ob.FileName;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Диалоговое окно, предназначенное для сохранения файла
        /// </summary>
        /// <param name="Filter">Фильтр диалогового окна</param>
        /// <param name="DefaultExt">Расширение файла по умолчанию</param>
        /// <param name="options">Опции диалогового окна</param>
        /// <returns></returns>
        public static string SaveFile(string Filter, string DefaultExt, DialogFilesOptionsEnum options = DialogFilesOptionsEnum.None)
        {
            return SaveFile(SystemNames.Documents, Filter, string.Empty, DefaultExt, options);
        }
    }
}
