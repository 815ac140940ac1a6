// Stand-in for UnityEngine.AudioClip (Unity 4 API): a sound that is never played; its length comes from the WAV header.
using System;
using System.Text;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float seconds;

		public float length { get { return seconds; } }

		// RIFF/WAVE: length = data bytes / (channels * bytes per sample) / sample rate; other data gives length 0
		internal static AudioClip fromBytes( string name, byte[] bytes )
		{
			// Only RIFF/WAVE data gets a length here, unlike Unity, which also reads other audio
			// formats.
			AudioClip clip = new AudioClip();
			clip.name = name;
			int channels = 0, rate = 0, bits = 0;
			if ( bytes.Length < 12 || Encoding.ASCII.GetString( bytes, 0, 4 ) != "RIFF" || Encoding.ASCII.GetString( bytes, 8, 4 ) != "WAVE" )
				return clip;
			for ( int pos = 12; pos + 8 <= bytes.Length; )
			{
				string id = Encoding.ASCII.GetString( bytes, pos, 4 );
				int size = BitConverter.ToInt32( bytes, pos + 4 );
				if ( id == "fmt " && pos + 24 <= bytes.Length )
				{
					channels = BitConverter.ToInt16( bytes, pos + 10 );
					rate = BitConverter.ToInt32( bytes, pos + 12 );
					bits = BitConverter.ToInt16( bytes, pos + 22 );
				}
				else if ( id == "data" && channels > 0 && rate > 0 && bits > 0 )
				{
					clip.seconds = (float)size / ( channels * bits / 8 ) / rate;
					break;
				}
				pos += 8 + size + ( size & 1 );
			}
			return clip;
		}
	}
}
