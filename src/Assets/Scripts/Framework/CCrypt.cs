/*
 * Base for byte transforms that work in place on a MemoryStream; subclasses supply the stream
 * versions of encrypt and decrypt. The array overloads copy the chosen slice into a new stream,
 * run the transform, and return the whole stream contents as a new array.
 */
using UnityEngine;
using System.IO;

public abstract class CCrypt
{
	public abstract void encrypt( MemoryStream stream );
	public abstract void decrypt( MemoryStream stream );
	
	public byte[] encrypt( byte[] data, int offset, int length )
	{
		MemoryStream stream = new MemoryStream( length );
		stream.Write( data, offset, length );
		// Rewinding makes the transform start at the first byte instead of the end where Write
		// left the position.
		stream.Position = 0;
		encrypt( stream );
		data = stream.ToArray();
		stream.Close();
		
		return data;
	}
	
	public byte[] encrypt( byte[] data )
	{
		return encrypt( data, 0, data.Length );
	}
	
	public byte[] decrypt( byte[] data, int offset, int length )
	{
		MemoryStream stream = new MemoryStream( length );
		stream.Write( data, offset, length );
		stream.Position = 0;
		decrypt( stream );
		data = stream.ToArray();
		stream.Close();
		
		return data;
	}
	
	public byte[] decrypt( byte[] data )
	{
		return decrypt( data, 0, data.Length );
	}
}
