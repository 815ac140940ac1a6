/*
 * Implements an RC6-style block cipher on 32-bit words, handling 16-byte blocks held as four words
 * in the fields a, b, c and d. The constructor derives two odd constants, expands the key into
 * 2*rounds+4 schedule words and copies the IV. encrypt and decrypt both replace the stream's
 * content from its position onward: encrypt pads a short final block with IV bytes, and decrypt
 * drops trailing bytes of the last block that match that padding pattern. The working words are
 * fields shared by every call, so calls on one instance must not overlap.
 */
using System;
using System.IO;

public class CRC6Crypt : CCrypt {

	private const int W = 32;
	private int rounds;
	/// <summary>
	/// Set in the constructor to round((e-2)*2^32) and round((sqrt(5)+1)/2-1)*2^32), each forced
	/// odd; they seed the key schedule.
	/// </summary>
	private UInt32 q;
	private UInt32 p;
	private int lgW;
	/// <summary>
	/// Current block words: encryptBlock and decryptBlock work on them directly, and expansionKey
	/// uses a and b as scratch.
	/// </summary>
	private UInt32 a, b, c, d;
	private byte[] iv;
	private UInt32[] key32;

	public CRC6Crypt(int _rounds, byte[] _key, byte[] _iv) {
		this.rounds = _rounds;

		// The key must be a whole number of 32-bit words, e.g. 16 bytes give 4 words; the IV must
		// be exactly 16 bytes.
		if((_key.Length*8%W)!=0) {
			throw new Exception("Error key length, want (key.Length % 32)==0 bits");
		}

		if((_iv.Length*8)!=128) {
			throw new Exception("Error iv length, want 128 bits");
		}

		q = (uint)Math.Round((Math.E-2)*Math.Pow(2,W));
		if((q%2)==0)
			q++;

		p = (uint)Math.Round(((Math.Pow(5,0.5)+1)/2 - 1)*Math.Pow(2,W));
		if((p%2)==0)
			p++;

		// lgW is log2 of the word size, 5 for 32-bit words.
		lgW = (int)(Math.Log(W)/Math.Log(2));

		key32 = expansionKey(byteToUInt32(_key));

		iv = new byte[_iv.Length];
		Array.Copy(_iv, iv, iv.Length);
	}

	/// <summary>
	/// C# masks uint shift counts to their low five bits, so any shift acts as a rotation modulo
	/// 32; a shift of 0 returns z_value unchanged.
	/// </summary>
	public UInt32 rotateRight(UInt32 z_value, int z_shift) {
		return ((z_value>>z_shift)|(z_value<<(W-z_shift)));
	}

	public UInt32 rotateLeft(UInt32 z_value, int z_shift) {
		return ((z_value<<z_shift)|(z_value>>(W-z_shift)));
	}

	/// <summary>
	/// Keeps the low lgW bits of v as a signed value in -16..15 by shifting left then
	/// arithmetically right; e.g. 3 stays 3 and 17 becomes -15, which the rotations treat as 17
	/// because shifts are masked modulo 32.
	/// </summary>
	private int offsetAmount(int v) {
		v=v<<(W-lgW);
		v=v>>(W-lgW);
		return v;
	}

		// функция перевода из byte[] в UInt32[]
	public UInt32[] byteToUInt32(byte[] arr) {
		if((arr.Length*8%W)!=0) {
			throw new Exception("Error length");
		}
		UInt32[] result = new UInt32[arr.Length*8/W];

		for(int i=0 ; i<result.Length ; i++) {
			// Little-endian: byte i*4 becomes the low byte of word i, matching
			// BinaryReader.ReadUInt32 used in encrypt.
			result[i] = (UInt32)( arr[i*4] | arr[i*4+1]<<8 | arr[i*4+2]<<16 | arr[i*4+3]<<24 );
		}

		return result;
	}

		// функция перевода из UInt32[] в byte[]
	public byte[] uint32ToByte(UInt32[] arr32) {
		byte[] result = new byte[arr32.Length*W/8];

		for(int i=0 ; i<arr32.Length ; i++) {
			result[i*4] = (byte)(arr32[i]&0x000000FF);
			result[i*4+1] = (byte)((arr32[i]&0x0000FF00)>>8);
			result[i*4+2] = (byte)((arr32[i]&0x00FF0000)>>16);
			result[i*4+3] = (byte)((arr32[i]&0xFF000000)>>24);
		}

		return result;
	}

		//функция расширения ключа ( из алгоритма )
	private UInt32[] expansionKey(UInt32[] l) {
		// The schedule starts at p and adds q per entry, then mixes in the key over three times
		// the longer array; e.g. 20 rounds and a 4-word key give 44 words and 132 mixing steps. l
		// is overwritten in place.
		UInt32[] S = new UInt32[2*rounds+4];

		S[0]=p;
		for(int i=1 ; i<2*rounds+4 ; i++) {
			S[i] = S[i-1]+q;
		}

		a = 0;
		b = 0;
		int I=0, J=0;

		for(int k=1 , _3V=3*Math.Max(l.Length, 2*rounds+4) ; k<=_3V ; k++) {

			// offsetAmount(3) is 3, so each schedule word is rotated left by three.
			a=S[I] = rotateLeft((S[I]+a+b),offsetAmount(3));
			b=l[J] = rotateLeft((l[J]+a+b),offsetAmount((int)(a+b)));

			I=(I+1)%(2*rounds+4);
			J=(J+1)%l.Length;
		}
		return S;
	}

		//функция расширения данных
	private byte[] expansionData(byte[] data, byte[] iv) {
		// Rounds the length up to a multiple of 16 and fills the tail backwards from the IV's end;
		// e.g. 5 input bytes give 16, with result[5] = iv[10] through result[15] = iv[0].
		int dataMax4 = data.Length/16;
		if((data.Length%16)!=0)
			dataMax4++;

		byte[] result = new byte[dataMax4*16];
		Array.Copy(data, result, data.Length);

		for(int i=data.Length ; i<result.Length ; i++) {
			result[i] = iv[iv.Length-1 - i];
		}

		return result;
	}

		// шифрование блока и тд
	private void encryptBlock(UInt32[] s) {
		// Pre-whitening adds the first two schedule words to b and d; each round then mixes a and
		// c and shifts the four words one place left.
		b=b+s[0];
		d=d+s[1];
		UInt32 t; UInt32 u;
		for(int i=1 ; i<=rounds ; i++) {
			// t and u are b*(2b+1) and d*(2d+1) wrapped to 32 bits and rotated by lgW; their low
			// bits then set the data-dependent rotations.
			t = rotateLeft(b*(2*b+1), lgW);
			u = rotateLeft(d*(2*d+1), lgW);
			a = rotateLeft(a^t, offsetAmount((int)u))+s[2*i];
			c = rotateLeft(c^u, offsetAmount((int)t))+s[2*i+1];
			t=a;
			a=b;
			b=c;
			c=d;
			d=t;
		}
		a = a+s[2*rounds+2];
		c = c+s[2*rounds+3];
	}

		// дешифрация блока и тд
	private void decryptBlock(UInt32[] s) {
		// Undoes encryptBlock in reverse order: post-whitening first, then per round the word
		// shift is undone before the subtraction and right rotation, and pre-whitening last.
		a = a-s[2*rounds+2];
		c = c-s[2*rounds+3];
		UInt32 u; UInt32 t;
		for(int i=rounds ; i>=1 ; i--) {
			u=d; d=c; c=b; b=a; a=u;
			u = rotateLeft(d*(2*d+1),offsetAmount(lgW));
			t = rotateLeft(b*(2*b+1),offsetAmount(lgW));
			a = rotateRight(a-s[2*i],offsetAmount((int)u))^t;
			c = rotateRight(c-s[2*i+1],offsetAmount((int)t))^u;
		}
		d = d-s[1];
		b = b-s[0];
	}

		// шифрование потока
	public override void encrypt(MemoryStream stream) {
		// The tail is copied out and the stream cut at its position, so ciphertext is written
		// there in 16-byte blocks; e.g. 20 input bytes produce 32. The position is left after the
		// ciphertext.
		MemoryStream inputStream = new MemoryStream();
		inputStream.Write(stream.GetBuffer(), (int)stream.Position, (int)(stream.Length-stream.Position));
		inputStream.Position = 0;
		stream.SetLength(stream.Position);

		BinaryReader reader = new BinaryReader(inputStream);
		BinaryWriter writer = new BinaryWriter(stream);
		while(inputStream.Position<inputStream.Length) {
			if((inputStream.Position+16)<=inputStream.Length) { // если можно считать
				a = reader.ReadUInt32();
				b = reader.ReadUInt32();
				c = reader.ReadUInt32();
				d = reader.ReadUInt32();
			} else { // если нужно расширить данные
				// Only the last 1 to 15 bytes reach this branch, so expansionData always yields
				// exactly one block.
				byte[] arr = new byte[inputStream.Length-inputStream.Position];
				reader.Read(arr, 0, arr.Length);
				UInt32[] s = byteToUInt32(expansionData(arr,iv));
				a=s[0];
				b=s[1];
				c=s[2];
				d=s[3];
			}

			encryptBlock(key32);
			writer.Write(a);
			writer.Write(b);
			writer.Write(c);
			writer.Write(d);
		}

		inputStream.Close();
	}

		// дешифрация потока
	public override void decrypt(MemoryStream stream) {
		MemoryStream inputStream = new MemoryStream();
		inputStream.Write(stream.GetBuffer(), (int)stream.Position, (int)(stream.Length-stream.Position));
		inputStream.Position = 0;
		stream.SetLength(stream.Position);

		long position = stream.Position;
		BinaryReader reader = new BinaryReader(inputStream);
		BinaryWriter writer = new BinaryWriter(stream);
		while(inputStream.Position<inputStream.Length) {
			// Ciphertext must be a whole number of blocks; otherwise this throws after earlier
			// blocks were already written.
			if((inputStream.Position+16)<=inputStream.Length) { // если можно считать
				a = reader.ReadUInt32();
				b = reader.ReadUInt32();
				c = reader.ReadUInt32();
				d = reader.ReadUInt32();
			} else {
				throw new Exception("Error stream size");
			}

			decryptBlock(key32);

			// On the final block, trailing bytes equal to the IV padding pattern are dropped by
			// scanning back to the first mismatch; e.g. if bytes 5..15 equal iv[10]..iv[0], only
			// bytes 0..4 are written.
			if(inputStream.Position>=inputStream.Length) {
				UInt32[] block = new UInt32[4];
				block[0] = a;
				block[1] = b;
				block[2] = c;
				block[3] = d;
				byte[] bytes = uint32ToByte(block);
				for(int i=bytes.Length-1 ; i>=0 ; i--) {
					if(bytes[i]!=iv[iv.Length-i-1]) {// данные
						writer.Write(bytes, 0, i+1);
						break;
					}

				}
			} else {
				writer.Write(a);
				writer.Write(b);
				writer.Write(c);
				writer.Write(d);
			}
		}

		inputStream.Close();
		// The position goes back to the start of the plaintext, unlike after encrypt.
		stream.Position = position;
	}
}
