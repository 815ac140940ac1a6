using UnityEngine;
using System.Collections.Generic;

// a text laid out by CText into one mesh of glyph quads
public class CStaticText : CText
{
	public CStaticText( CFont _font ) : base( _font ){}
	
	public override void setTextEx( string _text, E_HALIGN _horAlign, E_VALIGN _verAlign, float _lineWidth )
	{
		LinkedList<SCharLocate> chars = locateChars( _text, _horAlign, _verAlign, _lineWidth );
		beginQuads();
		if ( chars != null )
		{
			foreach ( SCharLocate c in chars )
				addQuad( c.ch, c.posite );
		}
		endQuads( _text );
	}
}
