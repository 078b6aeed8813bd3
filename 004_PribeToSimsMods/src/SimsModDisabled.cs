/*
 * Handles a mod renamed with the .disable suffix and restores it: UnDisabling strips the suffix,
 * refreshes ModFile and reopens the base stream on the restored path.
 */
using System;
using System.IO;
using PribeTo.SimsMods.Enums;

namespace PribeTo.SimsMods
{
    public class SimsModDisabled : SimsModBase
    {
        DisabledCategoriesEnum _Categories = DisabledCategoriesEnum.None;

        internal SimsModDisabled(String file) : base(file)
        {

        }

        public DisabledCategoriesEnum Categories
        {
            get
            {
                // None marks the category as unset, so the first read fixes it at Disabled unless
                // the setter has already chosen another value.
                if (_Categories == DisabledCategoriesEnum.None)
                {
                    _Categories = DisabledCategoriesEnum.Disabled;
                }
                return _Categories;
            }
            internal set { _Categories = value; }
        }

        public void UnDisabling()
        {
            // Replace removes every ".disable" in the full path, so "a.package.disable" becomes
            // "a.package".
            AboutFile.MoveTo(AboutFile.FullName.Replace(".disable", ""));
            ModFile = AboutFile.FullName;
            _StreamFile?.Close();
            _StreamFile = AboutFile.Open(FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete | FileShare.Inheritable);
        }

        internal void Dispose()
        {
        }
    }
}
