/*
 * Wraps one AES-128 key in a CBC engine with PKCS7 padding; the key comes either from a
 * cryptographic random source or from the caller. Both constructors build the encryptor and
 * decryptor once. Encrypt and Decrypt then each run a whole buffer through them in a single call.
 */
using System.Text;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;

public class AesCrypt
{
	public static readonly int AES128_KEY_LENGTH = 16;
	private static readonly int BITS_IN_BYTE = 8;
	private readonly byte[] key;
	private AesManaged aesEngine;
	private ICryptoTransform encryptor;
	private ICryptoTransform decryptor;

	public AesCrypt()
	{
		key = new byte[AES128_KEY_LENGTH];
		using (RandomNumberGenerator random = RandomNumberGenerator.Create())
		{
			random.GetBytes(key);
		}
		InitEngine();
	}

	public AesCrypt(byte[] key)
	{
		this.key = key;
		InitEngine();
	}

	private void InitEngine()
	{
		aesEngine = new AesManaged
		{
			KeySize = AES128_KEY_LENGTH * BITS_IN_BYTE,
			Key = key,
			BlockSize = 128,
			Mode = CipherMode.CBC,
			Padding = PaddingMode.PKCS7,
			IV = new byte[16],
		};

		encryptor = aesEngine.CreateEncryptor(aesEngine.Key, aesEngine.IV);
		decryptor = aesEngine.CreateDecryptor(aesEngine.Key, aesEngine.IV);
	}

	public byte[] Encrypt(byte[] input)
	{
		// PKCS7 pads the output to whole 16-byte blocks, so a 20-byte input yields 32 bytes.
		return encryptor.TransformFinalBlock(input, 0, input.Length);
	}

	public byte[] Decrypt(byte[] input)
	{
		return decryptor.TransformFinalBlock(input, 0, input.Length);
	}
}
