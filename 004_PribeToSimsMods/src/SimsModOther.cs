/*
 * Covers files that are neither packages, scripts nor disabled mods, and sorts them into Cfg or
 * Unknown by extension.
 */
using PribeTo.SimsMods.Enums;

namespace PribeTo.SimsMods
{
    public class SimsModOther : SimsModBase
    {
        OtherCategoriesEnum _Categories = OtherCategoriesEnum.None;

        internal SimsModOther(string file) : base(file)
        {
        }

        public OtherCategoriesEnum Categories
        {
            get
            {
                // Computed on first read from the cached extension: .cfg gives Cfg and every other
                // extension gives Unknown.
                if (_Categories == OtherCategoriesEnum.None)
                {
                    if (ExtType == ExtensionsTypeFile.cfg)
                    { _Categories = OtherCategoriesEnum.Cfg; }
                    else
                    { _Categories = OtherCategoriesEnum.Unknown; }
                }
                return _Categories;
            }
            internal set { _Categories = value; }
        }

        internal void Dispose()
        {
        }
    }
}
