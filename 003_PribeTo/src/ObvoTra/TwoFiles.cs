namespace PribeTo.ObvoTra {
    using System;
    using System.IO;

    public class TwoFiles {
        // 2 קבצים זהים אם תוכנם זהה
        public static bool IsIdentical(String file1, String file2, Stream fs1 = null, Stream fs2 = null) {
            if (file1 == file2) return true;

            // The same file reached by another spelling of its path is identical to itself.
            if (System.IO.Path.GetFullPath(file1) == System.IO.Path.GetFullPath(file2)) return true;

            int byte1, byte2;
            FileInfo fi1 = new FileInfo(file1);
            FileInfo fi2 = new FileInfo(file2);
            // The early exit needs both size and write time to differ, so files differing in only
            // one still get the full content comparison.
            if (fi1.Length != fi2.Length && fi1.LastWriteTime != fi2.LastWriteTime)
                return false;  // a quick and easy check first.

            bool close1 = fs1 == null, close2 = fs2 == null;
            // A stream the caller passes in is read from its start and left open; only
            // streams opened here are disposed.
            fs1 = fs1 == null ? new FileStream(file1, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete) : fs1;
            fs2 = fs2 == null ? new FileStream(file2, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete) : fs2;

            try {
                if (fs1.Length != fs2.Length)
                    return false;  // a quick and easy check first.

                fs1.Position = 0; fs2.Position = 0;
                // Note that this reads using a single byte each time.
                do {
                    byte1 = fs1.ReadByte();
                    byte2 = fs2.ReadByte();
                } while ((byte1 == byte2) && (byte1 != -1));
                return ((byte1 - byte2) == 0);
            } finally {
                if (close1) fs1.Dispose();
                if (close2) fs2.Dispose();
            }
        }
    }
}
