/*
 * Moves data between files, byte arrays and strings through an AESEncryptor that each method
 * builds fresh from the caller's password with the 256-bit option, so no state is shared between
 * calls. Every byte or file input is decoded as UTF-8 text before it reaches the encryptor. Every
 * byte or file output is the UTF-8 encoding of the string the encryptor returns. The decrypt
 * methods build the encryptor the same way as the encrypt methods, so a round trip needs the same
 * password on both sides.
 */
using UnityEngine;
using System.IO;
using System.Text;
using Rennevio;

public static class CEncryptor 
{
	/// <summary>
	/// Reads the whole source file, encrypts its UTF-8 text and writes the result to target. When
	/// source does not exist, the method returns without writing anything or throwing.
	/// </summary>
	public static void EncryptFileToFile(string source, string target, string password)
	{
		string inFile = source;
		FileInfo f1 = new FileInfo(inFile);
		
		//check if inFile exists
		if (f1.Exists)
		{
		    byte[] fileByteArray = null;
		    //open the inFile and get the data
		    FileStream fIn = File.OpenRead(inFile);
		    fileByteArray = new byte[fIn.Length];
		    fIn.Read(fileByteArray, 0, (int)fIn.Length);
		   	System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding(true);
			string myString = enc.GetString(fileByteArray);
		    fIn.Close();
		    
		    AESEncryptor encriptor=new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
			string enc_data=encriptor.Encrypt(myString);
			
			// The true flag only affects GetPreamble, so GetBytes writes no byte order mark ahead
			// of the encrypted text.
			byte[] utf8Bytes = (new UTF8Encoding(true)).GetBytes(enc_data);
	
		    // FileMode.Create replaces any existing target file, so an earlier output at that path
		    // is lost.
		    FileStream fOut = new FileStream(target, FileMode.Create);
		    fOut.Write(utf8Bytes, 0, utf8Bytes.Length);
		    fOut.Close();
		}
	}
	
	public static void EncryptByteToFile(byte[] byteArray, string target, string password)
	{
	   	System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding(true);
		string myString = enc.GetString(byteArray);
	    
	    AESEncryptor encriptor=new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
		string enc_data=encriptor.Encrypt(myString);
		
		byte[] utf8Bytes = (new UTF8Encoding(true)).GetBytes(enc_data);
	
	    FileStream fOut = new FileStream(target, FileMode.Create);
	    fOut.Write(utf8Bytes, 0, utf8Bytes.Length);
	    fOut.Close();
	}
	
	/// <summary>
	/// Runs the same steps as EncryptByteToFile, but the UTF-8 bytes are returned to the caller and
	/// no file is touched.
	/// </summary>
	public static byte[] EncryptByteToByte(byte[] byteArray, string target, string password)
	{
	   	System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding(true);
		string myString = enc.GetString(byteArray);
	    
	    AESEncryptor encriptor=new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
		string enc_data=encriptor.Encrypt(myString);
		
		byte[] utf8Bytes = (new UTF8Encoding(true)).GetBytes(enc_data);
		return utf8Bytes;
	}
	
	public static string  EncryptStringToString(string str, string password )
	{
		AESEncryptor encriptor=new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
		string enc_data=encriptor.Encrypt(str);
		return enc_data;
	}
	
	public static string  DecryptStringToString(string str, string password )
	{
		AESEncryptor encriptor=new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
		string enc_data=encriptor.Decrypt(str);
		return enc_data;
	}
	
	/// <summary>
	/// Returns null rather than throwing when source does not exist, so callers must check the
	/// result before using it.
	/// </summary>
	public static byte[] DecryptFileToByte(string source, string password)
	{
		string inFile = source;
		FileInfo f1 = new FileInfo(inFile);
		
		//check if inFile exists
		if (f1.Exists)
		{
		    byte[] fileByteArray = null;
		    //open the inFile and get the data
		    FileStream fIn = File.OpenRead(inFile);
		    fileByteArray = new byte[fIn.Length];
		    fIn.Read(fileByteArray, 0, (int)fIn.Length);
		   	System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding(true);
			string myString = enc.GetString(fileByteArray);
		    fIn.Close();
		    
		    AESEncryptor decriptor=new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
			string dec_data=decriptor.Decrypt(myString);
			
			byte[] utf8Bytes = (new UTF8Encoding(true)).GetBytes(dec_data);
	
		   return utf8Bytes;
		}
		
		return null;
	}
	
	public static byte[] DecryptByteToByte(byte[] byteArray, string password)
	{
		// A null array returns null before any decoding or encryptor construction happens.
		if(byteArray == null)
			return null;
		
	   	System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding(true);
		string myString = enc.GetString(byteArray);
	    
	    AESEncryptor encriptor=new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
		string dec_data=encriptor.Decrypt(myString);
		
		byte[] utf8Bytes = (new UTF8Encoding(true)).GetBytes(dec_data);
	
	    return utf8Bytes;
	}
	
	/// <summary>
	/// Inverse of EncryptFileToFile: the source must hold text that method wrote, and the decrypted
	/// text is written to target as UTF-8, replacing any existing file.
	/// </summary>
	public static void DecryptFileToFile(string source, string target, string password)
	{
		string inFile = source;
		FileInfo f1 = new FileInfo(inFile);
		
		//check if inFile exists
		if (f1.Exists)
		{
		    byte[] fileByteArray = null;
		    //open the inFile and get the data
		    FileStream fIn = File.OpenRead(inFile);
		    fileByteArray = new byte[fIn.Length];
		    fIn.Read(fileByteArray, 0, (int)fIn.Length);
		   	System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding(true);
			string myString = enc.GetString(fileByteArray);
		    fIn.Close();
		    
		    AESEncryptor encriptor=new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
			string enc_data=encriptor.Decrypt(myString);
			
			byte[] utf8Bytes = (new UTF8Encoding(true)).GetBytes(enc_data);
	
		    FileStream fOut = new FileStream(target, FileMode.Create);
		    fOut.Write(utf8Bytes, 0, utf8Bytes.Length);
		    fOut.Close();
		} // END if
	} // END DecryptFileToFile
} // END CEncryptor
