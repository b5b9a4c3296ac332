/*
 * Small helpers of the program: ending a process by name, the focused window and posting key
 * messages to it, number parsing, and making a weight's last digit even.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using ZensaLix.Utils;

namespace WinSorting.WPF.Utils
{
    public static class Utils
    {
        [DllImport("user32.dll")]
        public static extern IntPtr GetFocus();

        [DllImport("user32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        /// <summary>
        /// 结束所有同名进程
        /// </summary>
        public static void KillProcess(string processName)
        {
            foreach (var process in Process.GetProcessesByName(processName))
            {
                try
                {
                    process.Kill();
                }
                catch (Exception)
                {
                    // 进程已退出或无权结束
                }
            }
        }

        /// <summary>
        /// 转为decimal，无法解析时为0
        /// </summary>
        public static decimal ToDecimal(string value)
        {
            return StringUtils.ToDecimal(value);
        }

        /// <summary>
        /// 最后一位数字为奇数时减一，如 1.23 变为 1.22
        /// </summary>
        public static string ReplaceLastNumWithEven(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            char last = value[value.Length - 1];
            if (char.IsDigit(last) && (last - '0') % 2 == 1)
                return value.Substring(0, value.Length - 1) + (char)(last - 1);
            return value;
        }
    }
}
