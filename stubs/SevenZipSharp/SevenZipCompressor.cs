/*
 * Replacement for the SevenZipSharp package, which is not served here; ExtractService only calls
 * SetLibraryPath through this class (inherited from SevenZipBase, which just records the path),
 * so it holds no compression members and cannot be created.
 */
namespace SevenZip
{
    public sealed class SevenZipCompressor : SevenZipBase
    {
        private SevenZipCompressor()
        {
        }
    }
}
