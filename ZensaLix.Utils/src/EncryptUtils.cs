/*
 * DES encryption of short texts kept in local settings, such as the saved login password. The
 * eight-byte key also serves as the IV; the cipher text is written as Base64. Zero padding leaves
 * trailing '\0' characters after decryption, which callers strip.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ZensaLix.Utils
{
	public static class EncryptUtils
	{
		public static string EncryptDes(string text, string key)
		{
			using (var des = CreateDes(key))
			using (var encryptor = des.CreateEncryptor())
			{
				var data = Encoding.UTF8.GetBytes(text ?? "");
				return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
			}
		}

		public static string DecryptDes(string cipherText, string key)
		{
			using (var des = CreateDes(key))
			using (var decryptor = des.CreateDecryptor())
			{
				var data = Convert.FromBase64String(cipherText);
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
			}
		}

		private static DES CreateDes(string key)
		{
			var keyBytes = new byte[8];
			Encoding.UTF8.GetBytes(key).CopyTo(keyBytes, 0);
			var des = DES.Create();
			des.Key = keyBytes;
			des.IV = keyBytes;
			des.Padding = PaddingMode.Zeros;
			return des;
		}
	}
}
