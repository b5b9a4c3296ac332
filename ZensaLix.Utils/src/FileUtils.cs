/*
 * File and folder helpers for downloads and archives: whether a file is held open by another
 * process, the folder part of a path, and creating a folder when it is missing.
 */
using System.IO;

namespace ZensaLix.Utils
{
	public static class FileUtils
	{
		/// <summary>
		/// 文件是否被占用；文件不存在时为false
		/// </summary>
		public static bool IsEmploy(string fileName)
		{
			if (!File.Exists(fileName))
				return false;
			try
			{
				using (new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				{
					return false;
				}
			}
			catch (IOException)
			{
				return true;
			}
		}

		public static string GetFilePath(string fileName)
		{
			return Path.GetDirectoryName(fileName);
		}

		public static void CreatePath(string path)
		{
			if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
				Directory.CreateDirectory(path);
		}
	}
}
