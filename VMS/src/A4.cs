using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VMS.A4
{
	public delegate void C4(int min, int max, int value);

	/// <summary>
	/// Decrypts a licence file: AES with the SHA-256 of the key string as key and its MD5 as IV.
	/// </summary>
	public class B4
	{
		public static void E1(string licFile, string outFile, string key, C4 progress)
		{
			byte[] keyBytes = Encoding.UTF8.GetBytes(key);
			using(Aes aes = Aes.Create())
			using(FileStream input = new FileStream(licFile, FileMode.Open, FileAccess.Read))
			using(FileStream output = new FileStream(outFile, FileMode.Create, FileAccess.Write))
			{
				aes.Key = SHA256.Create().ComputeHash(keyBytes);
				aes.IV = MD5.Create().ComputeHash(keyBytes);
				using(CryptoStream decrypted = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
				{
					byte[] buffer = new byte[4096];
					int read;
					while((read = decrypted.Read(buffer, 0, buffer.Length)) > 0)
					{
						output.Write(buffer, 0, read);
						progress(0, (int)input.Length, (int)input.Position);
					}
				}
			}
		}
	}
}
