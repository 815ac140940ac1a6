/*
 * XORs each byte from the stream's position to its end with the key, restarting the key at that
 * position, so encrypt and decrypt apply the same transform and differ only in where they leave
 * the position.
 */
using System;
using System.IO;

public class CXorCrypt : CCrypt {
	private byte[] key;
	private byte[] iv;

	public CXorCrypt(byte[] _key, byte[] _iv) {
		key = new byte[_key.Length];
		Array.Copy(_key, key, key.Length);
		iv = new byte[_iv.Length];
		Array.Copy(_iv, iv, iv.Length);
	}

	public override void encrypt(MemoryStream stream) {
		MemoryStream inputStream = new MemoryStream();
		// Rebuilds the stream in a second buffer: the prefix before the position is copied
		// unchanged, then each remaining byte is XORed with key[i % key.Length]; e.g. a 3-byte key
		// applies key[0] to bytes 0, 3 and 6 after the position.
		int position = (int)stream.Position;
		inputStream.Write(stream.GetBuffer(), 0, position);
		for(int i=0 ; i<(int)stream.Length-position ; i++) {
			byte value = (byte)stream.ReadByte();
			inputStream.WriteByte((byte)(value ^ key[i%key.Length]));
		}
		// The stream is rewritten from its start, leaving the position at the end.
		stream.SetLength(0);
		stream.Write(inputStream.GetBuffer(), 0, (int)inputStream.Length);
	}

	public override void decrypt(MemoryStream stream) {
		MemoryStream inputStream = new MemoryStream();
		int position = (int)stream.Position;
		inputStream.Write(stream.GetBuffer(), 0, position);
		for(int i=0 ; i<(int)stream.Length-position ; i++) {
			byte value = (byte)stream.ReadByte();
			inputStream.WriteByte((byte)(value ^ key[i%key.Length]));
		}
		stream.SetLength(0);
		stream.Write(inputStream.GetBuffer(), 0, (int)inputStream.Length);
		// The position is restored to where the transformed bytes begin.
		stream.Position = position;
	}
}
