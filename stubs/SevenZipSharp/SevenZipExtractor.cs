/*
 * Replacement for the SevenZipSharp package, which is not served here; holds only the members
 * ExtractService and App.xaml.cs call (the path and stream constructors, ArchiveFileData,
 * ExtractArchive, ExtractFiles and Dispose), handing the work on to System.IO.Compression's
 * ZipArchive, so only zip archives can be opened; anything else throws InvalidDataException from
 * the constructor. Extracted files overwrite existing ones, directories are created as needed,
 * and an entry whose path would leave the target directory throws IOException. Dispose closes
 * the archive, including a stream passed in. An archive opened by path is shared for deletion,
 * so App.xaml.cs can delete it inside its using block once extraction succeeds.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace SevenZip
{
    public sealed class SevenZipExtractor : SevenZipBase, IDisposable
    {
        private readonly ZipArchive _archive;

        public SevenZipExtractor(string archiveFullName)
            : this(new FileStream(archiveFullName, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete))
        {
        }

        public SevenZipExtractor(Stream archiveStream)
        {
            if (archiveStream == null)
            {
                throw new ArgumentNullException(nameof(archiveStream));
            }
            try
            {
                _archive = new ZipArchive(archiveStream, ZipArchiveMode.Read, false);
            }
            catch
            {
                archiveStream.Dispose();
                throw;
            }
            ArchiveFileData = new ReadOnlyCollection<ArchiveFileInfo>(
                Enumerable.Range(0, _archive.Entries.Count).Select(i => new ArchiveFileInfo(i)).ToList());
        }

        /// <summary>One entry per archive entry, directories included, in archive order.</summary>
        public ReadOnlyCollection<ArchiveFileInfo> ArchiveFileData { get; }

        public void ExtractArchive(string directory)
        {
            string root = PrepareDirectory(directory);
            foreach (ZipArchiveEntry entry in _archive.Entries)
            {
                ExtractEntry(entry, root);
            }
        }

        public void ExtractFiles(string directory, params int[] indexes)
        {
            if (indexes == null)
            {
                throw new ArgumentNullException(nameof(indexes));
            }
            string root = PrepareDirectory(directory);
            foreach (int index in indexes)
            {
                if (index < 0 || index >= _archive.Entries.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(indexes), index, "No archive entry has this index.");
                }
                ExtractEntry(_archive.Entries[index], root);
            }
        }

        public void Dispose()
        {
            _archive.Dispose();
        }

        // Creates the directory and returns its full path ending in a separator.
        private static string PrepareDirectory(string directory)
        {
            if (string.IsNullOrEmpty(directory))
            {
                throw new ArgumentNullException(nameof(directory));
            }
            string root = Path.GetFullPath(directory);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            Directory.CreateDirectory(root);
            return root;
        }

        private static void ExtractEntry(ZipArchiveEntry entry, string root)
        {
            string target = Path.GetFullPath(Path.Combine(root, entry.FullName));
            if (!(target + Path.DirectorySeparatorChar).StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Archive entry '" + entry.FullName + "' lies outside the target directory.");
            }
            if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
            {
                Directory.CreateDirectory(target);
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            entry.ExtractToFile(target, true);
        }
    }
}
