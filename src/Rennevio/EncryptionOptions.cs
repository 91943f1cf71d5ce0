namespace Rennevio
{
	public class EncryptionOptions
	{
		/// <summary>
		/// The key size of AESEncryptor, in bits.
		/// </summary>
		public enum AESBits
		{
			BITS128 = 128,
			BITS192 = 192,
			BITS256 = 256,
		}
	}
}
