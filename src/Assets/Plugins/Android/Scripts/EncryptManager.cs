/*
 * Encrypts and decrypts strings with Rijndael using 256-bit blocks in CBC mode, giving and taking
 * Base64 text. Encrypt and Decrypt derive the key and IV the same way: PBKDF2 over the device's
 * unique identifier as the password, with the singleton's _Password as the salt. They then pass
 * the key and IV to EncryptRJ256 or DecryptRJ256. Ciphertext gives back the original text only
 * where both the device identifier and _Password match the ones used to encrypt it.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class EncryptManager : SingletonBase<EncryptManager>
{
	/// <summary>
	/// This is the salt for key derivation. An empty value logs an error, and changing it means
	/// earlier ciphertext no longer decrypts to its text.
	/// </summary>
	public string			_Password;

	static public string Encrypt(string aStrEncrypt)
	{
		byte[]		keyArr;
		byte[]		ivArr;
		GenerateKeyFromPassword( SystemInfo.deviceUniqueIdentifier, 256, out keyArr, 256, out ivArr );
		return EncryptRJ256( keyArr, ivArr, aStrEncrypt );
	}

	static public string Decrypt(string aStrDecrypt)
	{
		byte[]		keyArr;
		byte[]		ivArr;
		GenerateKeyFromPassword( SystemInfo.deviceUniqueIdentifier, 256, out keyArr, 256, out ivArr );
		return DecryptRJ256( keyArr, ivArr, aStrDecrypt );
	}

	static private void GenerateKeyFromPassword( string aPassword, int aKeySize, out byte[] aKey, int aBlockSize, out byte[] aIv )
	{
		byte[]	saltArr	= null;
		// An empty password logs an error and leaves saltArr null, and that null is still passed
		// into the derivation.
		if( string.IsNullOrEmpty( instance._Password ) )
		{
			Debug.LogError( "please set Password" );
		}
		else
		{
			saltArr = 	Encoding.UTF8.GetBytes( instance._Password );
		}
		var	rfc		= new Rfc2898DeriveBytes( aPassword, saltArr );
		// Changing the round count changes every derived key, so existing ciphertext would no
		// longer decrypt.
		rfc.IterationCount = 1000;
		// Sizes are given in bits, so 256 / 8 = 32 bytes. Each GetBytes call continues the same
		// derived stream, so the IV is the 32 bytes that follow the key.
		aKey	= rfc.GetBytes( aKeySize / 8 );
		aIv		= rfc.GetBytes( aBlockSize / 8 );
	}

    static private string EncryptRJ256(byte[] ar_byteKeyArr, byte[] ar_byteIvArr, string ar_strEncrypt)
    {
        RijndaelManaged             rijndaelManaged;
        ICryptoTransform            rijndaelTransform;
        MemoryStream                memoryStream;
        CryptoStream                cryptoStream;
        byte[]                      encryptedArr;
        byte[]                      plainArr;

        #region  Setting RijndaelManaged Instance.

        rijndaelManaged = new RijndaelManaged();
        // Zero padding fills the last 32-byte block with zero bytes. Five UTF-8 bytes become one
        // 32-byte block, while exactly 32 bytes get no extra block.
        rijndaelManaged.Padding = PaddingMode.Zeros;
        rijndaelManaged.Mode = CipherMode.CBC;
        rijndaelManaged.KeySize = 256;
        // A 256-bit block size matches the 32-byte IV made by GenerateKeyFromPassword.
        rijndaelManaged.BlockSize = 256;

        #endregion  Setting RijndaelManaged Instance.

        rijndaelTransform = rijndaelManaged.CreateEncryptor(ar_byteKeyArr, ar_byteIvArr);
        memoryStream      = new MemoryStream();
        cryptoStream      = new CryptoStream(memoryStream, rijndaelTransform, CryptoStreamMode.Write);

        plainArr = System.Text.Encoding.UTF8.GetBytes(ar_strEncrypt);
        cryptoStream.Write(plainArr, 0, plainArr.Length);
        // FlushFinalBlock pads and writes the last block, and it must run before ToArray reads the
        // stream.
        cryptoStream.FlushFinalBlock();

        encryptedArr = memoryStream.ToArray();

        cryptoStream.Close();
        rijndaelTransform.Dispose();
        rijndaelManaged.Clear();

        return Convert.ToBase64String(encryptedArr);
    }

    static private string DecryptRJ256(byte[] ar_byteKeyArr, byte[] ar_byteIvArr, string ar_strDecrypt)
    {
        RijndaelManaged             rijndaelManaged;
        ICryptoTransform            rijndaelTransform;
        MemoryStream                memoryStream;
        CryptoStream                cryptoStream;
        byte[]                      inputArr;
        byte[]                      outputArr;

        #region  Setting RijndaelManaged Instance.

        rijndaelManaged = new RijndaelManaged();
        rijndaelManaged.Padding = PaddingMode.Zeros;
        rijndaelManaged.Mode = CipherMode.CBC;
        rijndaelManaged.KeySize = 256;
        rijndaelManaged.BlockSize = 256;

        #endregion

        rijndaelTransform = rijndaelManaged.CreateDecryptor(ar_byteKeyArr, ar_byteIvArr);

        // The input must be Base64 text as produced by EncryptRJ256, and FromBase64String throws
        // on malformed text.
        inputArr = Convert.FromBase64String(ar_strDecrypt);

        // With zero padding the plaintext is never longer than the ciphertext, so a buffer of the
        // ciphertext's length holds all the decrypted bytes.
        outputArr = new byte[inputArr.Length];

        memoryStream = new MemoryStream(inputArr);
        cryptoStream = new CryptoStream(memoryStream, rijndaelTransform, CryptoStreamMode.Read);
        // readCount limits the bytes that get decoded. The later TrimEnd removes the zero padding,
        // and it also removes any NUL characters the original string ended with.
        int readCount = cryptoStream.Read(outputArr, 0, outputArr.Length);

        cryptoStream.Close();
        rijndaelTransform.Dispose();
        rijndaelManaged.Clear();

        // ゼロ埋めのパディングを取り除く
        return System.Text.Encoding.UTF8.GetString(outputArr, 0, readCount).TrimEnd('\0');
    }

}
