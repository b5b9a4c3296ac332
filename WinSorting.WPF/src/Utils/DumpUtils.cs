/*
 * Writes a minidump of this process into the log\Dump folder beside the program, for crash
 * reports; a failure to write it is only logged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using ZensaLix.Utils;

namespace WinSorting.WPF.Utils
{
    /// <summary>
    /// Writes a dump of the running process through dbghelp's MiniDumpWriteDump into a new .dmp
    /// file named by the local time to the second. Exceptions from building the folder, opening the
    /// file or the call are caught and logged, so the caller goes on.
    /// </summary>
    public static class DumpUtils
    {
        /// <summary>
        /// The last three arguments are passed as IntPtr.Zero, so the dump carries no exception
        /// record, user streams or callback.
        /// </summary>
        [DllImport("dbghelp.dll", SetLastError = true)]
        private static extern bool MiniDumpWriteDump(IntPtr hProcess, int processId, SafeHandle hFile, int dumpType, IntPtr exceptionParam, IntPtr userStreamParam, IntPtr callbackParam);

        private const int MiniDumpNormal = 0;

        public static void CreateMiniDump(Application application)
        {
            try
            {
                var directory = Path.Combine(GlobalConstValueUtils.CURRENT_PATH, "log", "Dump");
                // This does nothing when the folder already exists.
                Directory.CreateDirectory(directory);
                var process = Process.GetCurrentProcess();
                // Two dumps in the same second get the same name, and FileMode.Create overwrites
                // the earlier one.
                var file = Path.Combine(directory, DateTime.Now.ToString("yyyyMMddHHmmss") + ".dmp");
                using (var stream = new FileStream(file, FileMode.Create))
                {
                    MiniDumpWriteDump(process.Handle, process.Id, stream.SafeFileHandle, MiniDumpNormal, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.ERROR, ex, "生成dump文件失败", "DumpUtils.CreateMiniDump");
            }
        }
    }
}
