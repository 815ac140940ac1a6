/*
 * Picks a cipher for an E_CRYPT type and runs it over a MemoryStream; COPY makes no cipher, so the
 * stream is left as it is.
 */
using UnityEngine;
using System.IO;

public static class Crypt
{
	// both work in place on the stream from its Position to its end
	public static void encrypt( MemoryStream stream, E_CRYPT type, byte[] key, byte[] iv )
	{
		CCrypt crypt = create( type, key, iv );
		if ( crypt != null )
			crypt.encrypt( stream );
	}
	
	public static void decrypt( MemoryStream stream, E_CRYPT type, byte[] key, byte[] iv )
	{
		CCrypt crypt = create( type, key, iv );
		if ( crypt != null )
			crypt.decrypt( stream );
	}
	
	static CCrypt create( E_CRYPT type, byte[] key, byte[] iv )
	{
		switch ( type )
		{
			case E_CRYPT.COPY:		return null;
			case E_CRYPT.XOR:		return new CXorCrypt( key, iv );
			// RC6 and RC6_10 differ only in the number passed first, 20 or 10.
			case E_CRYPT.RC6:		return new CRC6Crypt( 20, key, iv );
			case E_CRYPT.RC6_10:	return new CRC6Crypt( 10, key, iv );
			// Every type not listed above goes to CNetCrypt along with the type itself.
			default:				return new CNetCrypt( type, key, iv );
		}
	}
}
