/*
 * Keeps one static Rijndael setup and converts strings to and from Base64 ciphertext, encoding the
 * text as UTF-8 first. Initialize must run before either conversion, or both return an empty
 * string. The same key and IV serve every call.
 */
using System.Security.Cryptography;
using System.IO;
using System;
using System.Text;

public class AyCrypt
{
	static byte[] keybytes;
	static Rijndael rijn;

	static private byte[] rgbIVbytes = null;

	/// <summary>
	/// Key and IV are the ASCII bytes of the strings, so their character counts must be lengths
	/// Rijndael accepts, or creating a transform throws.
	/// </summary>
	public static void Initialize(string key, string rbgIV)
	{
		rgbIVbytes = Encoding.ASCII.GetBytes(rbgIV);
		keybytes = Encoding.ASCII.GetBytes(key);
		rijn = Rijndael.Create();
	}

	public static bool IsInitialized()
	{
		return rgbIVbytes != null;
	}

	public static string EncryptString(string ClearText)
	{
		if (rgbIVbytes == null)
		{
			return string.Empty;
		}
		byte[] dataBytes = System.Text.Encoding.UTF8.GetBytes(ClearText);
		MemoryStream ms = new MemoryStream();

		ICryptoTransform rijndaelEncryptor = rijn.CreateEncryptor(keybytes, rgbIVbytes);
		CryptoStream cs = new CryptoStream(ms, rijndaelEncryptor, CryptoStreamMode.Write);
		cs.Write(dataBytes, 0, dataBytes.Length);
		// Closing flushes the final padded block into the memory stream before ToArray reads it.
		cs.Close();

		string encryptedResult = System.Convert.ToBase64String(ms.ToArray());
		return encryptedResult;
	}

	public static string DecryptString(string EncryptedText)
	{
		if (rgbIVbytes == null || EncryptedText == string.Empty)
		{
			return string.Empty;
		}
		byte[] dataBytes = System.Convert.FromBase64String(EncryptedText);
		MemoryStream ms = new MemoryStream();

		ICryptoTransform rijndaelDecryptor = rijn.CreateDecryptor(keybytes, rgbIVbytes);
		CryptoStream cs = new CryptoStream(ms, rijndaelDecryptor, CryptoStreamMode.Write);
		cs.Write(dataBytes, 0, dataBytes.Length);
		cs.Close();

		string decryptedResult = System.Text.Encoding.UTF8.GetString(ms.ToArray());
		return decryptedResult;
	}
}
