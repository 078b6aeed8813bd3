/*
 * Represents one mod file on disk and hands back a subclass chosen by its extension. FileOpen
 * picks SimsModPackage, SimsModScript, SimsModDisabled or SimsModOther. The base then lazily
 * caches the FileInfo, the extension kind and the mod kind, and opens a shared read/write
 * FileStream that the subclasses read from. Categories, ToString and Dispose dispatch on the
 * cached kind through the ToSimsMod casts, which throw SimsModBaseCanNotConvert when the kind does
 * not match. Disabling renames the file and reopens the stream. Dispose releases subclass
 * resources before it closes the stream.
 */
using System;
using System.IO;
using PribeTo.SimsMods.Interfaces;
using PribeTo.SimsMods.Enums;
using PribeTo.SimsMods.Exceptions;
namespace PribeTo.SimsMods
{
    public class SimsModBase : ISimsMod, IDisposable
    {
        /// <summary>
        /// Cached mod kind. None means it has not been computed yet; the first read of TypeISimsMod
        /// fills it.
        /// </summary>
        private TypeISimsModEnum _TypeISimsMod = TypeISimsModEnum.None;
        /// <summary>
        /// Stays null until AboutFile finds the file on disk.
        /// </summary>
        private FileInfo _AboutFile = null;
        private ExtensionsTypeFile _ExtType = ExtensionsTypeFile.None;
        internal String ModFile { get; set; }
        /// <summary>
        /// Internal so that subclasses can close and reopen the stream after they rename the file.
        /// </summary>
        internal FileStream _StreamFile = null;

        #region Base
        internal SimsModBase(String file)
        {
            ModFile = file;
        }

        public static SimsModBase FileOpen(String file)
        {
            // Uses a fresh FileInfo rather than AboutFile, so classification works even when the
            // file does not exist yet. Anything that is not a package, script or disabled file,
            // including .cfg, becomes SimsModOther.
            var extType = GetExtensionsTypeFile(new FileInfo(file));
            if (extType == ExtensionsTypeFile.Package)
            { return new SimsModPackage(file); }
            else if (extType == ExtensionsTypeFile.ScriptMod)
            { return new SimsModScript(file); }
            else if (extType == ExtensionsTypeFile.Disabled)
            { return new SimsModDisabled(file); }
            else
            { return new SimsModOther(file); }
        }

        public TypeISimsModEnum TypeISimsMod
        {
            get
            {
                // Derived from ExtType, so it matches the subclass FileOpen chose: .cfg and
                // unknown extensions both fall into Other.
                if (_TypeISimsMod == TypeISimsModEnum.None)
                {
                    if (ExtType == ExtensionsTypeFile.Package)
                    { _TypeISimsMod = TypeISimsModEnum.Package; }
                    else if (ExtType == ExtensionsTypeFile.Disabled)
                    { _TypeISimsMod = TypeISimsModEnum.Disabled; }
                    else if (ExtType == ExtensionsTypeFile.ScriptMod)
                    { _TypeISimsMod = TypeISimsModEnum.ScriptMod; }
                    else
                    { _TypeISimsMod = TypeISimsModEnum.Other; }
                }
                return _TypeISimsMod;
            }
        }

        public FileInfo AboutFile
        {
            get
            {
                // Stays null while the file is missing, and the check is retried on each read
                // until the file exists.
                if (_AboutFile == null && File.Exists(ModFile))
                {
                    _AboutFile = new FileInfo(ModFile);
                }
                return _AboutFile;
            }
        }

        public ExtensionsTypeFile ExtType
        {
            get
            {
                if (_ExtType == ExtensionsTypeFile.None)
                {
                    _ExtType = GetExtensionsTypeFile();
                }
                return _ExtType;
            }
        }

        public FileStream StreamFile
        {
            get
            {
                if (_StreamFile == null)
                {
                    // Falls back to a FileInfo of ModFile when AboutFile is null. OpenOrCreate
                    // creates an empty file when none exists instead of throwing. Sharing read,
                    // write and delete lets other handles to the same file coexist.
                    _StreamFile = (AboutFile ?? new FileInfo(ModFile)).Open(FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete | FileShare.Inheritable);
                }
                return _StreamFile;
            }
        }

        /// <summary>
        /// Exposed as an int so callers can use it on any subclass. The value is cast to and from
        /// that subclass's own category enum.
        /// </summary>
        public int Categories
        {
            get
            {
                if (TypeISimsMod == TypeISimsModEnum.Package)
                { return (int)ToSimsModPackage().Categories; }
                else if (TypeISimsMod == TypeISimsModEnum.ScriptMod)
                { return (int)ToSimsModScript().Categories; }
                else if (TypeISimsMod == TypeISimsModEnum.Disabled)
                { return (int)ToSimsModDisabled().Categories; }
                else
                { return (int)ToSimsModOther().Categories; }
            }
            set
            {
                if (TypeISimsMod == TypeISimsModEnum.Package)
                { ToSimsModPackage().Categories = (PackageCategoriesEnum)value; }
                else if (TypeISimsMod == TypeISimsModEnum.ScriptMod)
                { ToSimsModScript().Categories = (ScriptCategoriesEnum)value; }
                else if (TypeISimsMod == TypeISimsModEnum.Disabled)
                { ToSimsModDisabled().Categories = (DisabledCategoriesEnum)value; }
                else
                { ToSimsModOther().Categories = (OtherCategoriesEnum)value; }
            }
        }

        public ExtensionsTypeFile GetExtensionsTypeFile()
        {
            // AboutFile is null when the file is absent, so this overload needs the file on disk.
            return GetExtensionsTypeFile(AboutFile);
        }

        private static ExtensionsTypeFile GetExtensionsTypeFile(FileInfo AboutFile)
        {
            // Compared in lower case, so "Mod.PACKAGE" maps to Package. Only the last extension
            // counts, so "mod.package.disable" maps to Disabled.
            string extension = AboutFile.Extension.ToLower();
            if (extension == ".zip" || extension == ".rar" || extension == ".ts4script")
            {
                return ExtensionsTypeFile.ScriptMod;
            }
            else if (extension == ".package")
            {
                return ExtensionsTypeFile.Package;
            }
            else if (extension == ".cfg")
            {
                return ExtensionsTypeFile.cfg;
            }
            else if (extension == ".disable")
            {
                return ExtensionsTypeFile.Disabled;
            }
            return ExtensionsTypeFile.Unknown;
        }

        public SimsModPackage ToSimsModPackage()
        {
            // The kind comes from the extension, so a match means FileOpen built this object as
            // that subclass and the as-cast does not yield null.
            if (TypeISimsMod == TypeISimsModEnum.Package)
            { return this as SimsModPackage; }
            throw new SimsModBaseCanNotConvert(typeof(SimsModPackage));
        }

        public SimsModScript ToSimsModScript()
        {
            if (TypeISimsMod == TypeISimsModEnum.ScriptMod)
            { return this as SimsModScript; }
            throw new SimsModBaseCanNotConvert(typeof(SimsModScript));
        }

        public SimsModOther ToSimsModOther()
        {
            if (TypeISimsMod == TypeISimsModEnum.Other)
            { return this as SimsModOther; }
            throw new SimsModBaseCanNotConvert(typeof(SimsModOther));
        }
        #endregion

        /// <summary>
        /// Hides object.ToString rather than overriding it. Casting to object calls
        /// Object.ToString, which yields the subclass's type name because neither the base nor the
        /// shown subclasses override it.
        /// </summary>
        public string ToString()
        {
            string rez = "";
            if (TypeISimsMod == TypeISimsModEnum.Package)
            { rez += ((object)ToSimsModPackage()).ToString(); }
            else if (TypeISimsMod == TypeISimsModEnum.ScriptMod)
            { rez += ((object)ToSimsModScript()).ToString(); }
            else if (TypeISimsMod == TypeISimsModEnum.Disabled)
            { rez += ((object)ToSimsModDisabled()).ToString(); }
            else
            { rez += ((object)ToSimsModOther()).ToString(); }
            return rez;
        }
        
        #region Dispose
        private bool disposed = false;
        /// <summary>
        /// The finalizer passes false, so only the disposed flag is set and no stream or subclass
        /// resource is touched.
        /// </summary>
        ~SimsModBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            if (disposed)
            { return; }
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The subclass cleanup runs first, while the kind is still cached, so the matching cast
        /// succeeds.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (TypeISimsMod == TypeISimsModEnum.Package)
                { ToSimsModPackage().Dispose(); }
                else if (TypeISimsMod == TypeISimsModEnum.ScriptMod)
                { ToSimsModScript().Dispose(); }
                else if (TypeISimsMod == TypeISimsModEnum.Disabled)
                { ToSimsModDisabled().Dispose(); }
                else
                { ToSimsModOther().Dispose(); }

                ModFile = string.Empty;
                // Goes through the Categories setter, which also dispatches on the kind, so it
                // must run before _TypeISimsMod is reset below.
                Categories = 0;
                _AboutFile = null;
                _ExtType = ExtensionsTypeFile.None;
                _StreamFile?.Close();
                _StreamFile = null;
                _TypeISimsMod = TypeISimsModEnum.None;
            }
            disposed = true;
        }
        #endregion

        public void SetStreamFile(FileStream fs)
        {
            // Closes the previous stream only when a different one is passed, so passing the
            // current stream back leaves it open.
            if (_StreamFile != fs) { _StreamFile?.Close(); }
            _StreamFile = fs;
        }

        public void Disabling()
        {
            // After MoveTo the FileInfo points at the new path, for example "a.package" becomes
            // "a.package.disable", so ModFile is refreshed from it. The object keeps its cached
            // kind and class; calling FileOpen on the new path gives a SimsModDisabled.
            AboutFile.MoveTo(AboutFile.FullName + ".disable");
            ModFile = AboutFile.FullName;
            // The old stream still refers to the file under its former name, so it is closed and a
            // new one is opened on the renamed path.
            _StreamFile?.Close();
            _StreamFile = AboutFile.Open(FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete | FileShare.Inheritable);
        }

        public SimsModDisabled ToSimsModDisabled()
        {
            if (TypeISimsMod == TypeISimsModEnum.Disabled)
            { return this as SimsModDisabled; }
            throw new SimsModBaseCanNotConvert(typeof(SimsModDisabled));
        }
    }
}
