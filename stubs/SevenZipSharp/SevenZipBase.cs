/*
 * Replacement for the SevenZipSharp package, which is not served here; holds only SetLibraryPath,
 * which App.xaml.cs calls here and ExtractService through SevenZipCompressor and
 * SevenZipExtractor. Extraction is handed on to System.IO.Compression, so no native 7-Zip
 * library is loaded: the path is only recorded, and need not exist.
 */
namespace SevenZip
{
    public abstract class SevenZipBase
    {
        protected SevenZipBase()
        {
        }

        /// <summary>The path most recently passed to SetLibraryPath; nothing loads it.</summary>
        internal static string LibraryPath { get; private set; }

        public static void SetLibraryPath(string libraryPath)
        {
            LibraryPath = libraryPath;
        }
    }
}
