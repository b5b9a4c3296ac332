/*
 * Replacement for the SevenZipSharp package, which is not served here; the entry type of
 * SevenZipExtractor.ArchiveFileData, holding only the Index ExtractService passes to ExtractFiles.
 */
namespace SevenZip
{
    public struct ArchiveFileInfo
    {
        internal ArchiveFileInfo(int index)
        {
            Index = index;
        }

        /// <summary>The entry's position in the archive, as ExtractFiles expects it.</summary>
        public int Index { get; }
    }
}
