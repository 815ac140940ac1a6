/*
 * Encrypts or decrypts in place the part of a MemoryStream from its current position to its end,
 * using the .NET symmetric cipher selected by E_CRYPT. The constructor creates one encryptor and
 * one decryptor from the given key and IV, and both methods reuse them.
 */
using System;
using System.IO;
using System.Security.Cryptography;

public class CNetCrypt : CCrypt {
	private ICryptoTransform encryptor;
	private ICryptoTransform decryptor;

	public CNetCrypt(E_CRYPT cryptType, byte[] key, byte[] iv)
	{
		if(cryptType==E_CRYPT.AES_256) {
			RijndaelManaged managed = new RijndaelManaged();
			// Rijndael is given a 256-bit block here, while the key size follows the key array,
			// e.g. 32 bytes give 256 bits.
			managed.BlockSize = 256;
			managed.KeySize = key.Length*8;
			encryptor = managed.CreateEncryptor(key, iv);
			decryptor = managed.CreateDecryptor(key, iv);
		} else if(cryptType==E_CRYPT.AES_128) {
			RijndaelManaged managed = new RijndaelManaged();
			managed.BlockSize = 128;
			managed.KeySize = key.Length*8;
			encryptor = managed.CreateEncryptor(key, iv);
			decryptor = managed.CreateDecryptor(key, iv);
		} else if(cryptType==E_CRYPT.RC2) {
			// RC2 and DES keep the provider's default key and block sizes, so the key and IV must
			// have lengths those defaults accept or creation throws.
			RC2CryptoServiceProvider provider = new RC2CryptoServiceProvider();
			encryptor = provider.CreateEncryptor(key, iv);
			decryptor = provider.CreateDecryptor(key, iv);
		} else if(cryptType==E_CRYPT.DES) {
			DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
			encryptor = provider.CreateEncryptor(key, iv);
			decryptor = provider.CreateDecryptor(key, iv);
		} else {
			throw new Exception("Unknown .Net crypt algorithm");
		}
	}

	public override void encrypt(MemoryStream stream) {
		// The tail is copied out first, then the ciphertext is written through a CryptoStream over
		// the same bytes from the current position; with block padding the result can be longer
		// than the input. The position is left after the ciphertext.
		byte[] buffer = new byte[stream.Length-stream.Position];
		Array.Copy(stream.GetBuffer(), stream.Position, buffer, 0, buffer.Length);
		CryptoStream cryptStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Write);
		cryptStream.Write(buffer, 0, buffer.Length);
		cryptStream.FlushFinalBlock();
	}

	public override void decrypt(MemoryStream stream) {
		// Ciphertext goes to a separate stream and the original is cut at its position, so
		// decrypted bytes are appended one at a time; the position is then restored to the start
		// of the plaintext.
		MemoryStream inputStream = new MemoryStream();
		inputStream.Write(stream.GetBuffer(), (int)stream.Position, (int)(stream.Length-stream.Position));
		inputStream.Position = 0;
		long position = stream.Position;
		stream.SetLength(position);
		CryptoStream cryptStream = new CryptoStream(inputStream, decryptor, CryptoStreamMode.Read);
		while(true) {
			int b = cryptStream.ReadByte();
			if(b<0)
				break;
			stream.WriteByte((byte)b);
		}
		inputStream.Close();
		stream.Position = position;
	}
}
