/*
 * Deletes files through the shell's SHFileOperation, with FileOperationFlags choosing between the
 * Recycle Bin and permanent removal. Send checks the path, fills SHFILEOPSTRUCT for a delete, and
 * reports success only when the return code, the abort flag and a final existence check all agree.
 * SendAll calls Send for each path and keeps the failures in input order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace PribeTo.API.NativeMethods
{
    /// <summary>
    /// Удаление файлов через SHFileOperation (в корзину или насовсем)
    /// </summary>
    public static class FileOperation
    {
        [Flags]
        public enum FileOperationFlags : ushort
        {
            FOF_NOCONFIRMATION = 0x10,
            FOF_ALLOWUNDO = 0x40,
            FOF_NOERRORUI = 0x400
        }

        const uint FO_DELETE = 0x0003;
        const ushort FOF_SILENT = 0x0004;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            public uint wFunc;
            public string pFrom;
            public string pTo;
            public ushort fFlags;
            public bool fAnyOperationsAborted;
            public IntPtr hNameMappings;
            public string lpszProgressTitle;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        static extern int SHFileOperation(ref SHFILEOPSTRUCT FileOp);

        /// <summary>
        /// Удаляет файл; false, если файла нет или удалить не удалось
        /// </summary>
        public static bool Send(string path, FileOperationFlags flags)
        {
            // File.Exists is false for directories, so a folder path is refused without calling
            // the shell.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return false;
            // pFrom is a list of names that ends with an empty one, hence the two extra nulls.
            // FOF_SILENT is always added, so no progress window appears. FOF_ALLOWUNDO in flags
            // sends the file to the Recycle Bin.
            var fs = new SHFILEOPSTRUCT
            {
                wFunc = FO_DELETE,
                pFrom = path + '\0' + '\0',
                fFlags = (ushort)((ushort)flags | FOF_SILENT)
            };
            // The existence check also counts a call that returns 0 but leaves the file in place
            // as a failure.
            return SHFileOperation(ref fs) == 0 && !fs.fAnyOperationsAborted && !File.Exists(path);
        }

        /// <summary>
        /// Удаляет файлы; возвращает те, что удалить не удалось
        /// </summary>
        public static string[] SendAll(string[] paths, FileOperationFlags flags)
        {
            var failed = new List<string>();
            foreach (var path in paths)
                if (!Send(path, flags))
                    failed.Add(path);
            return failed.ToArray();
        }
    }
}
