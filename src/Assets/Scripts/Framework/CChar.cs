using UnityEngine;

// a glyph of a CFont: metrics, and its cell in the font's atlas while some text uses it
public class CChar
{
	CCharData data;
	int uses;
	int cell = -1;
	CRect rect;
	
	public CChar( CCharData _data )
	{
		data = _data;
	}
	
	public float getDeltaX(){ return data == null ? 0 : data.getDeltaX(); }
	public float getDeltaY(){ return data == null ? 0 : data.getDeltaY(); }
	public float getRealWidth(){ return data == null ? 0 : data.getRealWidth(); }
	public float getWidth(){ return data == null ? 0 : data.getWidth(); }
	public float getHeight(){ return data == null ? 0 : data.getHeight(); }
	
	// atlas pixels, y from the top; valid while isPlaced()
	public CRect getRect(){ return rect; }
	public bool isPlaced(){ return cell >= 0; }
	
	public CCharData getData(){ return data; }
	public int getCell(){ return cell; }
	
	public int use(){ return ++uses; }
	public int unuse(){ return uses > 0 ? --uses : 0; }
	
	public void place( int _cell, CRect _rect )
	{
		cell = _cell;
		rect = _rect;
	}
}
