/*
 * Keeps the program settings in one FileSettings instance, loaded the first time the class is
 * used. Each static property reads that instance. Each setter changes one field and then rewrites
 * the whole file through Save. A file that is missing or cannot be deserialized gives the defaults
 * instead of an error.
 */
using PribeTo;
using System;
using System.IO;
using System.Xml.Serialization;

namespace ModConflictDetector.Settings
{
    /// <summary>
    /// Настройки программы; хранятся в LocalApp (Settings.xml) и сохраняются при каждом изменении
    /// </summary>
    public static class ClassSettings
    {
        /// <summary>
        /// XmlSerializer needs FileSettings' public parameterless constructor and its public
        /// read-write properties. The [Serializable] attribute plays no part in XML serialization.
        /// </summary>
        private static XmlSerializer serializer = new XmlSerializer(typeof(FileSettings));
        private static string file = SystemNames.LocalApp + "\\Settings.xml";
        [Serializable]
        public class FileSettings
        {
            /// <summary>
            /// The property initializers are the defaults. The serializer constructs the object
            /// first, so any element missing from the file keeps its default value.
            /// </summary>
            public String Lang { get; set; } = "en-US";
            public String HomeDir { get; set; } = SystemNames.Documents + @"\Electronic Arts\The Sims 4\Mods";
            public String GameDir { get; set; } = "";
            public String SearchMask { get; set; } = "*.*;*.package;*.ts4script;*.cfg;*.disable";
            public bool SizeAreas { get; set; } = true;
            public bool PanelResources { get; set; } = true;
            public bool PanelTree { get; set; } = true;
            public bool PanelСolorsLegend { get; set; } = true;
            public bool UseToolTip { get; set; } = true;
            public bool IsGameLoad { get; set; }
            public bool BuiltInBrowser { get; set; }
            public bool StatisticsAndErrorReporting { get; set; }
            public bool TrueDebug { get; set; }
            public bool OneProcess { get; set; } = true;
            public int SpeedMultiplier { get; set; } = 1;
            public bool IsMaximized { get; set; }
            public double[] Location { get; set; } = new double[] { -1, -1 };
            public double[] XY { get; set; } = new double[] { -1, -1 };
            public long LastScan { get; set; }
        }

        /// <summary>
        /// This field must stay below serializer and file, because static field initializers run in
        /// text order and Load needs both to be set already.
        /// </summary>
        private static FileSettings fs = Load();
        private static FileSettings Load()
        {
            try
            {
                // Any exception while opening or reading, and a null result, both end with a fresh
                // default instance.
                using (var f = new FileStream(file, FileMode.Open, FileAccess.Read))
                    return serializer.Deserialize(f) as FileSettings ?? new FileSettings();
            }
            catch
            {
                return new FileSettings();
            }
        }
        private static void Save()
        {
            // FileMode.Create truncates the old file. Errors here are not caught, so they reach
            // whoever called the setter.
            using (var f = new FileStream(file, FileMode.Create, FileAccess.Write))
                serializer.Serialize(f, fs);
        }

        public static String Lang { get { return fs.Lang; } set { fs.Lang = value; Save(); } }
        public static String HomeDir { get { return fs.HomeDir; } set { fs.HomeDir = value; Save(); } }
        public static String GameDir { get { return fs.GameDir; } set { fs.GameDir = value; Save(); } }
        public static String SearchMask { get { return fs.SearchMask; } set { fs.SearchMask = value; Save(); } }
        public static bool SizeAreas { get { return fs.SizeAreas; } set { fs.SizeAreas = value; Save(); } }
        public static bool PanelResources { get { return fs.PanelResources; } set { fs.PanelResources = value; Save(); } }
        public static bool PanelTree { get { return fs.PanelTree; } set { fs.PanelTree = value; Save(); } }
        public static bool PanelСolorsLegend { get { return fs.PanelСolorsLegend; } set { fs.PanelСolorsLegend = value; Save(); } }
        public static bool UseToolTip { get { return fs.UseToolTip; } set { fs.UseToolTip = value; Save(); } }
        public static bool IsGameLoad { get { return fs.IsGameLoad; } set { fs.IsGameLoad = value; Save(); } }
        public static bool BuiltInBrowser { get { return fs.BuiltInBrowser; } set { fs.BuiltInBrowser = value; Save(); } }
        public static bool StatisticsAndErrorReporting { get { return fs.StatisticsAndErrorReporting; } set { fs.StatisticsAndErrorReporting = value; Save(); } }
        public static bool TrueDebug { get { return fs.TrueDebug; } set { fs.TrueDebug = value; Save(); } }
        public static bool OneProcess { get { return fs.OneProcess; } set { fs.OneProcess = value; Save(); } }
        public static int SpeedMultiplier { get { return fs.SpeedMultiplier; } set { fs.SpeedMultiplier = value; Save(); } }
        public static bool IsMaximized { get { return fs.IsMaximized; } set { fs.IsMaximized = value; Save(); } }
        /// <summary>
        /// The getters return the stored array itself. Changing its elements changes the setting in
        /// memory but writes nothing until some setter runs, so assign a new array to save it.
        /// </summary>
        public static double[] Location { get { return fs.Location; } set { fs.Location = value; Save(); } }
        public static double[] XY { get { return fs.XY; } set { fs.XY = value; Save(); } }
        public static long LastScan { get { return fs.LastScan; } set { fs.LastScan = value; Save(); } }
    }
}
