/*
 * Extracts archives with SevenZipSharp, either in one blocking call or entry by entry on a
 * background worker that reports percentage progress and honours cancellation. The constructor
 * picks the 64-bit or 32-bit native library by operating system. Both extraction paths then set
 * the extractor's library again, to the 32-bit file, before they run. The asynchronous path hands
 * the archive path and target folder to its worker as the work argument, and its work handler uses
 * the worker that raised the event, so each call extracts its own archive.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using ZensaLix.Models.Interfaces.BusinessFramework;
using SevenZip;
using System.Reflection;
using ZensaLix.Utils;

namespace ZensaLix.BusinessFramework.BaseBusiness
{
    class ExtractService : IExtractService
    {
        private BackgroundWorker _bgWork;
        private string _willExtractFile;
        private string _extractDirectory;


        /// <summary>
        /// Failures setting the library path are logged and swallowed, so construction always
        /// completes.
        /// </summary>
        public ExtractService()
        {
            try
            {
                if (Environment.Is64BitOperatingSystem)
                {
                    SevenZipCompressor.SetLibraryPath(AppDomain.CurrentDomain.BaseDirectory + "\\7z64.dll");
                    SevenZipExtractor.SetLibraryPath(AppDomain.CurrentDomain.BaseDirectory + "\\7z64.dll");
                }
                else
                {
                    SevenZipCompressor.SetLibraryPath(AppDomain.CurrentDomain.BaseDirectory + "\\7z32.dll");
                    SevenZipExtractor.SetLibraryPath(AppDomain.CurrentDomain.BaseDirectory + "\\7z32.dll");
                }

            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Info, e);
            }

        }
        public void ExtractFileSync(string willExtractFile, string extractDirectory)
        {
            // Returns with only a log line when FileUtils.IsEmploy is true for the archive path.
            if (FileUtils.IsEmploy(willExtractFile))
            {
                Log.Write(Log.LogType.Info, willExtractFile + " is IsEmploy");
                return;
            }
            // Forward slashes become backslashes and a trailing backslash is added, so
            // "C:/tmp/out" becomes "C:\tmp\out\".
            extractDirectory = extractDirectory.Replace("/", "\\");
            if (!extractDirectory.EndsWith("\\"))
            {
                extractDirectory += "\\";
            }

            SevenZipExtractor.SetLibraryPath(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "7z32.dll"));
            using (var fs = File.OpenRead(willExtractFile))
            {
                using (var extractor = new SevenZipExtractor(fs))
                {
                    extractor.ExtractArchive(extractDirectory);
                }
            }
        }

        #region implement the IExtractService interface

        public void ExtractFileAync(string willExtractFile, string extractDirectory,
            RunWorkerCompletedEventHandler completedHandler = null)
        {
            var bgWork = new BackgroundWorker();
            // Null or empty arguments throw ArgumentNullException before the worker starts. An
            // archive path for which FileUtils.IsEmploy returns true throws the same exception.
            if (string.IsNullOrEmpty(willExtractFile))
            {
                throw new ArgumentNullException("willExtractFile");
            }
            if (string.IsNullOrEmpty(extractDirectory))
            {
                throw new ArgumentNullException("extractDirectory");
            }
            if (FileUtils.IsEmploy(willExtractFile))
            {
                throw new ArgumentNullException("willExtractFile");
            }


            _willExtractFile = willExtractFile;
            _extractDirectory = extractDirectory;
            _bgWork = bgWork;
            _bgWork.WorkerSupportsCancellation = true;
            _bgWork.WorkerReportsProgress = true;
            _bgWork.DoWork += BgWorkOnDoWork;
            _bgWork.RunWorkerAsync(new[] { willExtractFile, extractDirectory });
            if (completedHandler != null)
            {
                _bgWork.RunWorkerCompleted += completedHandler;
            }
        }

        private void BgWorkOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            string strDllPath = AppDomain.CurrentDomain.BaseDirectory;
            var bgWork = (BackgroundWorker)sender;
            var args = (string[])doWorkEventArgs.Argument;
            SevenZipCompressor.SetLibraryPath(strDllPath + "7z32.dll");
            SevenZipExtractor.SetLibraryPath(strDllPath + "7z32.dll");
            using (SevenZipExtractor extractor = new SevenZipExtractor(File.OpenRead(args[0])))
            {
                int finishedCount = 0;
                int count = extractor.ArchiveFileData.Count;
                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        // Cancellation is checked before each entry, so entries already extracted
                        // stay on disk when the run stops.
                        if (bgWork.CancellationPending)
                        {
                            doWorkEventArgs.Cancel = true;
                            return;
                        }
                        finishedCount++;
                        extractor.ExtractFiles(args[1], extractor.ArchiveFileData[i].Index);
                        // finishedCount rises before the entry is extracted. With 4 entries the
                        // reports are 25, 50, 75 and 100. An empty archive skips the loop and
                        // never divides.
                        int progressPercentage = finishedCount * 100 / count;
                        bgWork.ReportProgress(progressPercentage);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Info, "文件解压失败-----------文件路径：", ex.ToString(), "ExtraService.BgWorkOnDoWork");
                        // Rethrowing ends the loop, and BackgroundWorker hands the exception to
                        // RunWorkerCompleted handlers through the Error property.
                        throw;
                    }
                    
                }
                bgWork.ReportProgress(int.MaxValue);
            }
        }

        #endregion

        public string ZipFilePassWord { get; set; }
    }
}
