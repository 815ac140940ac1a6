using UnityEngine;
using System.Collections.Generic;

// a text that changes often (effects): laid out as CStaticText lays out its text
public class CDynamicText : CStaticText
{
	public CDynamicText( CFont _font ) : base( _font ){}
}
