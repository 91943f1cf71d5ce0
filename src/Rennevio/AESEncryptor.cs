namespace Rennevio
{
using System.IO;
using System.Security.Cryptography;
using System;
using System.Text;

	/// <summary>
	/// AES (CBC, PKCS7) with the key and IV derived from the password the way TripleDESEncryptor
	/// derives them: one PasswordDeriveBytes, the key taken before the IV.
	/// </summary>
	public class AESEncryptor
	{
		private string fPassword;
		private EncryptionOptions.AESBits fBits;
		private byte[] fSalt = new byte[] {0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d};

		public AESEncryptor(string password, EncryptionOptions.AESBits bits)
		{
			fPassword = password;
			fBits = bits;
		}

		private byte[] iTransform(byte[] data, bool bEncrypt)
		{
			PasswordDeriveBytes keyGen = new PasswordDeriveBytes(fPassword, fSalt);
			using (Aes engine = Aes.Create())
			{
				engine.Key = keyGen.GetBytes((int)fBits / 8);
				engine.IV = keyGen.GetBytes(16);
				MemoryStream msOutput = new MemoryStream();
				CryptoStream cs = new CryptoStream(msOutput, bEncrypt ? engine.CreateEncryptor() : engine.CreateDecryptor(), CryptoStreamMode.Write);
				cs.Write(data, 0, data.Length);
				cs.Close();
				return msOutput.ToArray();
			}
		}

		public string Encrypt(string data)
		{
			return Convert.ToBase64String(iTransform(Encoding.Unicode.GetBytes(data), true));
		}

		public string Decrypt(string data)
		{
			return Encoding.Unicode.GetString(iTransform(Convert.FromBase64String(data), false));
		}
	}
}
