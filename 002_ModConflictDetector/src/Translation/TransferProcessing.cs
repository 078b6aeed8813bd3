/*
 * Extension methods that turn mod analysis values into localized display text through T.String
 * keys: flag sets of main mod types, numeric mod categories, byte counts and conflict groups. The
 * private switches map one value to one key, and callers use the public wrappers.
 */
using static ModConflictDetector.Controls.ContentThis;
using ModConflictDetector.ModAnalyzer.Infos;
using PribeTo.SimsMods.Enums;
using System;

namespace ModConflictDetector.Translation
{
    public static class TransferProcessing
    {
        /// <summary>
        /// Maps exactly one flag value, not a combination. Values without a case fall back to the
        /// default key.
        /// </summary>
        private static string StringMainModTypeEnum(MainModTypeEnum FT)
        {
            switch (FT)
            {
                case MainModTypeEnum.NormalFile:
                    return T.String("s_s_s2");
                case MainModTypeEnum.NotAnalyzed:
                    return T.String("s_s_s4");
                case MainModTypeEnum.CopyFile:
                    return T.String("s_s_s5");
                case MainModTypeEnum.ConflictGame:
                    return T.String("s_s_s9");
                case MainModTypeEnum.ConflictMods:
                    return T.String("U7_s_s_s3");
                case MainModTypeEnum.GameFile:
                    return T.String("s_s_s14");
                case MainModTypeEnum.Empty:
                    return T.String("U5_s_s_s5");
                case MainModTypeEnum.None:
                    return T.String("U7_s_s_s3");
                default:
                    return T.String("s_s_s15");
            }
        }

        /// <summary>
        /// The int parameter lets values from several category enums share one switch, so their
        /// numeric values must not overlap or the switch will not compile. 4096, 8192, 16384 and
        /// 32768 are matched as raw numbers, and unmatched values get the default key.
        /// </summary>
        private static string StringTypeModEnum(int FT)
        {
            switch (FT)
            {
                case (int)DisabledCategoriesEnum.Disabled:
                    return T.String("U5_s_s_s3");
                case (int)ScriptCategoriesEnum.IncorrectContents:
                    return T.String("s_s_s1");
                case (int)ScriptCategoriesEnum.RequiresExtraction:
                    return T.String("U9_s_s_s2");
                case (int)ScriptCategoriesEnum.ErrorScript:
                    return T.String("U9_s_s_s3");
                case (int)PackageCategoriesEnum.TS4:
                    return T.String("s_s_s11");
                case (int)PackageCategoriesEnum.TS3:
                    return T.String("s_s_s12");
                case (int)PackageCategoriesEnum.TS3New:
                    return T.String("U9_s_s_s4");
                case (int)PackageCategoriesEnum.TS4Convert:
                    return T.String("U5_s_s_s4");
                case (int)PackageCategoriesEnum.ErorPackage:
                    return T.String("U3_s_s_s1");
                case (int)ScriptCategoriesEnum.NormalScript:
                    return T.String("U9_s_s_s5");
                case (int)OtherCategoriesEnum.Cfg:
                    return T.String("U14_s_s_s10");
                case (int)OtherCategoriesEnum.Unknown:
                    return T.String("s_s_s13");
                case 4096:
                    return T.String("U9_s_s_s1");
                case 16384:
                    return T.String("s_s_s1");
                case 8192:
                    return T.String("U10_s_s_s1");
                case 32768:
                    return T.String("U10_s_s_s2");
                default:
                    return T.String("U9_s_s_s6");
            }
        }

        /// <summary>
        /// Collects the text of every non-zero flag set in FT and joins them with commas, in the
        /// order Enum.GetValues returns them (ascending value). A value with two flags set gives
        /// two texts separated by one comma, and zero gives an empty string.
        /// </summary>
        public static string GetStringMainModTypeEnum(this MainModTypeEnum FT)
        {
            string resur = string.Empty;

            foreach (MainModTypeEnum value in Enum.GetValues(typeof(MainModTypeEnum)))
            {
                if (value != 0 && FT.HasFlag(value))
                {
                    var currstr = StringMainModTypeEnum(value);

                    resur += (!string.IsNullOrWhiteSpace(resur) ? "," : string.Empty) + currstr;
                }
            }

            return resur;
        }

        public static string GetStringTypeModEnum(this int FT)
        {
            return StringTypeModEnum(FT);
        }

        /// <summary>
        /// Picks the unit by integer division, then formats the exact quotient with two decimals in
        /// the UI culture. 1536 gives 1536/1024 = 1, below 1024, so the second key gets 1.5, shown
        /// as "1.50" (or "1,50" under a comma-decimal culture). Values under 1024, negatives
        /// included, use the first key, e.g. 512 as "512.00".
        /// </summary>
        public static string GetStringFileSize(this long FS)
        {
            if (FS < 1024)
            {
                return T.String("s_s_s21", FS.ToString("F2", App.Languages.Language));
            }
            else if (FS / 1024 < 1024)
            {
                return T.String("s_s_s22", (FS / 1024.0).ToString("F2", App.Languages.Language));
            }
            else if (FS / 1024 / 1024 < 1024)
            {
                return T.String("s_s_s23", (FS / 1024.0 / 1024.0).ToString("F2", App.Languages.Language));
            }
            else
            {
                return T.String("s_s_s24", (FS / 1024.0 / 1024.0 / 1024.0).ToString("F2", App.Languages.Language));
            }
        }

        /// <summary>
        /// The none case and any unlisted value both use the same key.
        /// </summary>
        public static string GetStringFileType(this VisualGroupConflicts FT)
        {
            switch (FT)
            {
                case VisualGroupConflicts.Conflict:
                    return T.String("U2_s_s_s1");
                case VisualGroupConflicts.Copy:
                    return T.String("U2_s_s_s2");
                case VisualGroupConflicts.none:
                    return T.String("U2_s_s_s3");
                default:
                    return T.String("U2_s_s_s3");
            }
        }
    }
}
