/*
 * Draws a centred box each OnGUI pass. index stays -1 until a button is pressed, then holds the
 * last pressed one; the caller polls getIndex.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

// OnGUI dialog: a title and a column of buttons; getIndex() is the pressed one
public class CGuiDialog : CRelator
{
	const float WIDTH = 400f;
	const float TITLE_HEIGHT = 80f;
	const float BUTTON_HEIGHT = 40f;
	const float DELTA = 10f;
	
	string title;
	string[] buttons;
	int index = -1;
	
	// first item is the title, the others are buttons
	public CGuiDialog( LinkedList<string> items ) : this( items.First.Value, items.Skip( 1 ).ToArray() )
	{}
	
	public CGuiDialog( string _title, params string[] _buttons )
	{
		title = _title;
		buttons = _buttons;
		createGO();
		enableGui();
	}
	
	public int getIndex(){ return index; }
	
	public override void onGui()
	{
		// Example with 3 buttons: 20 + 80 + 3 * 50 = 250 pixels tall.
		float height = DELTA * 2 + TITLE_HEIGHT + buttons.Length * ( BUTTON_HEIGHT + DELTA );
		Rect rect = new Rect( Render.getHalfWidth() - WIDTH / 2, Render.getHalfHeight() - height / 2, WIDTH, height );
		GUI.Box( rect, "" );
		GUI.Label( new Rect( rect.x + DELTA, rect.y + DELTA, WIDTH - DELTA * 2, TITLE_HEIGHT ), title );
		float y = rect.y + DELTA * 2 + TITLE_HEIGHT;
		for ( int i = 0; i < buttons.Length; ++i, y += BUTTON_HEIGHT + DELTA )
		{
			if ( GUI.Button( new Rect( rect.x + DELTA, y, WIDTH - DELTA * 2, BUTTON_HEIGHT ), buttons[i] ) )
				index = i;
		}
	}
}
