/*
 * Checks RSA signatures against a Base64 public key. Init converts the key into RSAParameters held
 * in _rsaKeyInfo, and Verify must run after it. Verify hashes the message's ASCII bytes with SHA1
 * and tests the Base64 signature against them.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Security;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;

public class GoogleSignatureVerify {
	private RSAParameters _rsaKeyInfo;

	public void Init(string GooglePublicKey)
	{
		byte[] Buffer = Convert.FromBase64String(GooglePublicKey); 
		Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters _publicKey = (Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters)Org.BouncyCastle.Security.PublicKeyFactory.CreateKey(Buffer);



		byte[] publicKeyExponentArray = _publicKey.Exponent.ToByteArray();
		byte[] publicKeyModulusArray = _publicKey.Modulus.ToByteArray();

		int numLeadingZeros = 0;
		// Counts leading zero bytes, such as the sign byte ToByteArray adds when the top bit is
		// set. Dropping them gives the unsigned modulus, so a 2048-bit key's 257 bytes become 256.
		for (int i = 0; i < publicKeyModulusArray.Length; i++) {
			if (publicKeyModulusArray[i] == 0)
				numLeadingZeros++;
			else
				break;
		}


		byte[] publicKeyModulusArrayFixed = new byte[publicKeyModulusArray.Length - numLeadingZeros];
		System.Array.Copy(publicKeyModulusArray, numLeadingZeros, publicKeyModulusArrayFixed, 0, (publicKeyModulusArray.Length - numLeadingZeros));


		_rsaKeyInfo = new RSAParameters();
		_rsaKeyInfo.Exponent = publicKeyExponentArray;
		_rsaKeyInfo.Modulus = publicKeyModulusArrayFixed;
	}
	

	public bool Verify(string Message, string Signature) {
		using (RSACryptoServiceProvider x = new RSACryptoServiceProvider()) {
			x.ImportParameters(_rsaKeyInfo);

			bool bv = x.VerifyData(System.Text.Encoding.ASCII.GetBytes(Message), "SHA1", Convert.FromBase64String(Signature));
			return bv;

		}
	}
}
