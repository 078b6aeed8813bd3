/*
 * Reads a package file through the base stream. A lazily parsed header decides the game category,
 * and that category decides whether the resource index is parsed. Resources are then read from the
 * same stream at their indexed offsets and either copied or decompressed into a MemoryStream.
 * CheckIntegrityResources marks the package as an error when an index entry points past the end of
 * the file.
 */
using System.IO;
using System.Threading.Tasks;
using PribeTo.SimsMods.Methods;
using PribeTo.SimsMods.Enums;

namespace PribeTo.SimsMods
{
    public class SimsModPackage : SimsModBase
    {
        ReadHeader _HeaderFile = null;
        TheSims4PackageIndexResourceList _ResourceList = null;
        PackageCategoriesEnum _Categories = PackageCategoriesEnum.None;

        ReadHeader HeaderFile
        {
            get
            {
                if (_HeaderFile == null) { _HeaderFile = new ReadHeader(StreamFile); }
                return _HeaderFile;
            }
            set { _HeaderFile = value; }
        }
        public TheSims4PackageIndexResourceList ResourceList
        {
            get
            {
                if (_ResourceList == null)
                {
                    // Only these three categories get an index. For any other category the list
                    // stays null and this check repeats on each read.
                    if ((Categories == PackageCategoriesEnum.TS4
                        || Categories == PackageCategoriesEnum.TS3New
                        || Categories == PackageCategoriesEnum.TS4Convert))
                    {
                        try
                        {
                            _ResourceList = new TheSims4PackageIndexResourceList(StreamFile, HeaderFile);
                        }
                        catch
                        {
                            // On any parse failure the package is marked as an error and given an
                            // empty list, so later reads return that list without retrying.
                            Categories = PackageCategoriesEnum.ErorPackage;
                            _ResourceList = new TheSims4PackageIndexResourceList();
                        }
                    }
                }
                return _ResourceList;
            }
            private set
            {
                _ResourceList = value;
            }
        }

        public PackageCategoriesEnum Categories
        {
            get
            {
                if (_Categories == PackageCategoriesEnum.None)
                {
                    _Categories = HeaderFile.GetPackageGame();
                    // A TS3 header is reclassified as TS3New only when the creation, last write
                    // and last access times all fall on or after the fixed cutoff.
                    if (_Categories == PackageCategoriesEnum.TS3
                        && AboutFile.CreationTime >= new System.DateTime(2014, 9, 1)
                        && AboutFile.LastWriteTime >= new System.DateTime(2014, 9, 1)
                        && AboutFile.LastAccessTime >= new System.DateTime(2014, 9, 1))
                    { _Categories = PackageCategoriesEnum.TS3New; }
                }
                return _Categories;
            }
            set { _Categories = value; }
        }

        internal SimsModPackage(string file) : base(file)
        {
        }

        public Stream GetStreamResource(TheSims4PackageIndexResource rs)
        {
            // Moves the shared StreamFile position, so calls on one instance need to run one at a
            // time.
            StreamFile.Position = rs.StreamOffset;
            byte[] rz = null;
            // Equal stored and memory sizes mean the bytes are stored as they are. Otherwise the
            // Decompressor expands FileSize bytes into MemSize bytes.
            if (rs.FileSize == rs.MemSize)
            { rz = new BinaryReader(StreamFile).ReadBytes((int)rs.FileSize); }
            else { rz = Decompressor.UncompressStream(StreamFile, (int)rs.FileSize, (int)rs.MemSize); }
            MemoryStream o = new MemoryStream();
            o.Write(rz, 0, rz.Length);
            o.Position = 0;
            return o;
        }

        public void CheckIntegrityResources()
        {
            Parallel.For(0, ResourceList?.Count ?? 0, new ParallelOptions { MaxDegreeOfParallelism = System.Environment.ProcessorCount }, u =>
            {
                // For example, an offset of 900 with a size of 200 in a 1000-byte file ends at
                // 1100, which flags the package. A null list gives a count of zero, so nothing
                // runs.
                if ((ResourceList[u].StreamOffset + ResourceList[u].FileSize) > StreamFile.Length)
                {
                    Categories = PackageCategoriesEnum.ErorPackage;
                }
            });
        }

        internal void Dispose()
        {
            _ResourceList?.Dispose();
            _ResourceList = null;
        }
    }
}
