/*
 * Reads and writes key=value entries under [section] headers of an ini file, and keeps the
 * machine code in the current user's registry. Write creates the section or key when missing and
 * saves the file at once, unless autoSave is false: then the change is kept in memory, where Read
 * finds it, until save writes every such file.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZensaLix.Utils
{
	public static class IniUtils
	{
		private const string RegistryKeyPath = @"Software\WinSorting";
		private static readonly object _lock = new object();
		private static readonly Dictionary<string, List<string>> _unsaved = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// 读取键值；文件、节或键不存在时为空串
		/// </summary>
		public static string Read(string filePath, string section, string key)
		{
			lock (_lock)
			{
				var lines = Load(filePath);
				int index = FindKey(lines, section, key, out _);
				if (index < 0)
					return "";
				var line = lines[index];
				return line.Substring(line.IndexOf('=') + 1).Trim();
			}
		}

		public static void Write(string filePath, string section, string key, string value, bool autoSave = true)
		{
			lock (_lock)
			{
				var lines = Load(filePath);
				int index = FindKey(lines, section, key, out int sectionEnd);
				string entry = key + "=" + value;
				if (index >= 0)
					lines[index] = entry;
				else if (sectionEnd >= 0)
					lines.Insert(sectionEnd, entry);
				else
				{
					lines.Add("[" + section + "]");
					lines.Add(entry);
				}
				_unsaved[Path.GetFullPath(filePath)] = lines;
				if (autoSave)
					Save(filePath);
			}
		}

		/// <summary>
		/// 保存所有未保存的ini文件
		/// </summary>
		public static void save()
		{
			lock (_lock)
			{
				foreach (var filePath in new List<string>(_unsaved.Keys))
					Save(filePath);
			}
		}

		private static List<string> Load(string filePath)
		{
			if (_unsaved.TryGetValue(Path.GetFullPath(filePath), out var lines))
				return lines;
			return new List<string>(File.Exists(filePath) ? File.ReadAllLines(filePath, Encoding.UTF8) : new string[0]);
		}

		private static void Save(string filePath)
		{
			var fullPath = Path.GetFullPath(filePath);
			Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
			File.WriteAllLines(fullPath, _unsaved[fullPath], new UTF8Encoding(false));
			_unsaved.Remove(fullPath);
		}

		public static string ReadRegistry(string name)
		{
			using (var key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath))
			{
				return key?.GetValue(name) as string;
			}
		}

		/// <summary>
		/// 生成机器码，存入注册表MachineID并返回
		/// </summary>
		public static string WriteMachineCode()
		{
			string code = Guid.NewGuid().ToString("N");
			using (var key = Registry.CurrentUser.CreateSubKey(RegistryKeyPath))
			{
				key.SetValue("MachineID", code);
			}
			return code;
		}

		// Returns the line of key in section, or -1; sectionEnd is the line after the section's
		// last line, or -1 when the section is missing.
		private static int FindKey(List<string> lines, string section, string key, out int sectionEnd)
		{
			sectionEnd = -1;
			bool inSection = false;
			for (int i = 0; i < lines.Count; i++)
			{
				var line = lines[i].Trim();
				if (line.StartsWith("[") && line.EndsWith("]"))
				{
					if (inSection)
						return -1;
					inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
					if (inSection)
						sectionEnd = i + 1;
					continue;
				}
				if (!inSection)
					continue;
				if (line.Length > 0)
					sectionEnd = i + 1;
				int equals = line.IndexOf('=');
				if (equals > 0 && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
					return i;
			}
			return -1;
		}
	}
}
