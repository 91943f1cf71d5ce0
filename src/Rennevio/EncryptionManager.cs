/*
 * Provides an MD5 digest helper and a TripleDES cipher whose key and IV come from a password and
 * salt through PasswordDeriveBytes. Each TripleDES call builds a new derivation object, so the
 * same password and salt give the same 16-byte key and 8-byte IV every time, which is what lets
 * Decrypt undo Encrypt. The string overloads wrap the same cipher in UTF-16 encoding and Base64.
 */
namespace Rennevio
{
using System.IO;
using System.Security.Cryptography;
using System;
using System.Text;


	public class MD5Encryptor
	{
		public MD5Encryptor()
		{
		}

		/// <summary>
		/// Computes the hashbyte array of the string passed in as a
		/// string.
		/// </summary>
		/// <param name="data">The string to compute the hash on.</param>
		/// <returns>The computed hashbyte</returns>
		public string GetMD5(byte[] data)
		{
			MD5 engine = new MD5CryptoServiceProvider();
			// BitConverter.ToString writes uppercase hex pairs joined by hyphens, so a 16-byte
			// digest becomes 47 characters.
			return BitConverter.ToString(engine.ComputeHash(data));
		}

		public string GetMD5(string data)
		{
			// Encoding.Default depends on the platform, so the digest of non-ASCII text can differ
			// between systems.
			return GetMD5(System.Text.Encoding.Default.GetBytes(data));
		}
	}

	public class TripleDESEncryptor
	{
		private string fPassword;
		private byte[] fSalt = new byte[] {0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d}; // placeholder salt

		public TripleDESEncryptor(string password)
		{
			fPassword = password;
		}

		public TripleDESEncryptor(string password, byte[] salt)
		{
			fPassword = password;
			fSalt = salt;
		}

		private byte[] iEncrypt(byte[] data, byte[] key, byte[] iv)
		{
			MemoryStream msInput = new MemoryStream();

			TripleDES engine = TripleDES.Create();

			// Setup the encryption engine.
			engine.Key = key;
			engine.IV = iv;

			CryptoStream csDecrypt = new CryptoStream(msInput, engine.CreateEncryptor(), CryptoStreamMode.Write);
			
			csDecrypt.Write(data, 0, data.Length);
			// Closing the CryptoStream flushes the final padded block into msInput; ToArray still
			// works on the closed MemoryStream.
			csDecrypt.Close();

			return msInput.ToArray();
		}

		public string Encrypt(string data)
		{
			byte[] toEncrypt;
			toEncrypt = System.Text.Encoding.Unicode.GetBytes(data);

			PasswordDeriveBytes keyGen = new PasswordDeriveBytes(fPassword, fSalt);
			// The key must be read before the IV because GetBytes continues the same derived
			// sequence, so swapping the calls changes both values.
			return Convert.ToBase64String(iEncrypt(toEncrypt, keyGen.GetBytes(16), keyGen.GetBytes(8)));
		}

		public byte[] Encrypt(byte[] data)
		{
			PasswordDeriveBytes keyGen = new PasswordDeriveBytes(fPassword, fSalt);
			return iEncrypt(data, keyGen.GetBytes(16), keyGen.GetBytes(8));
		}

		private byte[] iDecrypt(byte[] data, byte[] key, byte[] iv)
		{
			MemoryStream msInput = new MemoryStream();

			TripleDES engine = TripleDES.Create();
			
			// Setup the encryption engine.
			engine.Key = key;
			engine.IV = iv;

			CryptoStream csDecrypt = new CryptoStream(msInput, engine.CreateDecryptor(), CryptoStreamMode.Write);
			
			csDecrypt.Write(data, 0, data.Length);
			csDecrypt.Close();

			return msInput.ToArray();
		}

		public string Decrypt(string data)
		{
			byte[] toDecrypt;
			toDecrypt = Convert.FromBase64String(data);

			PasswordDeriveBytes keyGen = new PasswordDeriveBytes(fPassword, fSalt);
			return Encoding.Unicode.GetString(iDecrypt(toDecrypt, keyGen.GetBytes(16), keyGen.GetBytes(8)));
		}

		public byte[] Decrypt(byte[] data)
		{
			PasswordDeriveBytes keyGen = new PasswordDeriveBytes(fPassword, fSalt);
			return iDecrypt(data, keyGen.GetBytes(16), keyGen.GetBytes(8));
		}
		
		public string Password
		{
			get { return fPassword; }
			set { fPassword = value; }
		}

		public byte[] Salt
		{
			get { return fSalt; }
			// Data encrypted under the previous salt needs that salt again to decrypt.
			set { fSalt = value; }
		}
	}
}
