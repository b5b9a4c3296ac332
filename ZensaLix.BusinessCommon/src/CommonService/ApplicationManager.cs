/*
 * Restarts the application by launching a new copy of the current executable with the argument
 * "Restart", then ending the current process.
 */
using System;
using System.Diagnostics;

namespace ZensaLix.BusinessCommon.CommonService
{
    public class ApplicationManager
    {
        public static void ReStart()
        {
            string path = Process.GetCurrentProcess().MainModule.FileName;
            ProcessStartInfo info = new ProcessStartInfo();
            info.WorkingDirectory = Environment.CurrentDirectory;
            info.FileName = path;
            info.UseShellExecute = true;
            info.Arguments = "Restart";
            Process process = new Process();
            process.StartInfo = info;
            process.Start();

            // Kill ends this process at once, without normal shutdown, after the new instance has
            // been started.
            var currentProcess = Process.GetCurrentProcess();
            currentProcess.Kill();
        }
    }
}
