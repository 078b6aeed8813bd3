/*
 * Keeps a persistent list of files identified by name, creation time and length in an XML file
 * under the local app folder. A static stream opened with FileShare.None holds that file for the
 * process. FTTS4 loads the list on first use and subscribes to its Save event, so each Add or
 * Remove rewrites the whole file.
 */
using PribeTo;
using PribeTo.SimsMods;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ModConflictDetector.ModAnalyzer.ThisIsTheSims4
{
    public class ThisTheSims4
    {
      
        private static XmlSerializer serializer = new XmlSerializer(typeof(FileThisTheSims4));
        /// <summary>
        /// Opened when the type is first used; the file is created if missing and other processes
        /// cannot open it meanwhile.
        /// </summary>
        private static FileStream fs = new FileStream(SystemNames.LocalApp + "\\ThisIsTheSims4_2.data", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
        [Serializable]
        public class FileThisTheSims4 : List<FileThisTheSims4.FileInfo>
        {
            [Serializable]
            public class FileInfo
            {
                public String Name { get; set; }
                public DateTime Date { get; set; }
                public long Length { get; set; }
            }
            public event Action Save ;
            public void Add(System.IO.FileInfo fi)
            {
                base.Add(new FileInfo() { Date = fi.CreationTime, Length = fi.Length, Name = fi.Name });
                Save();
            }            
            public bool Contains(System.IO.FileInfo fi)
            {               
                // A record matches only when name, creation time and length all equal those of fi.
                return Exists(z => z.Date == fi.CreationTime && z.Length == fi.Length && z.Name == fi.Name);
            }
            public void Remove(System.IO.FileInfo fi)
            {                              
               // Removes every matching record, then saves even when none matched.
               foreach (var i in FindAll(z => z.Date == fi.CreationTime && z.Length == fi.Length && z.Name == fi.Name))
                {
                    base.Remove(i);
                }
                Save();
            }
        }

        private static FileThisTheSims4 _FTTS4;
        public static FileThisTheSims4 FTTS4
        {
            get {
                if (_FTTS4 == null)
                {
                    // An empty file means nothing has been stored, so no deserialization is tried.
                    if (fs.Length == 0)
                    {
                        _FTTS4 = new FileThisTheSims4();
                    }
                    else
                    {
                        try
                        {
                            _FTTS4 = serializer.Deserialize(fs) as FileThisTheSims4;
                        }
                        catch (InvalidOperationException)
                        {
                            _FTTS4 = new FileThisTheSims4();
                        }
                    }
                    _FTTS4.Save += _FTTS4_Save;
                }
                return _FTTS4;
            }
           
        }
        private static void _FTTS4_Save()
        {                        
           // Truncates first so shorter XML leaves no old bytes behind, then reopens the stream
           // for the next write.
           fs.SetLength(0);
           serializer.Serialize(fs, FTTS4);
           fs.Dispose();
           fs.Close();
           fs = new FileStream(SystemNames.LocalApp + "\\ThisIsTheSims4_2.data", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
        }
    }
}
