/*
 * Lists the matching file names once, sorted, and lays them out in columns that fill top to
 * bottom. A click on a file puts its name into the field, and OK accepts only a valid name. The
 * caller polls getResult, then reads getFilePath.
 */
using UnityEngine;
using System.IO;

// OnGUI file chooser: the *.extension files of a folder as buttons, a name field, OK and Cancel
public class CGuiSelectFile : CRelator
{
	const float BUTTON_WIDTH = 200f;
	const float BUTTON_HEIGHT = 26f;
	const float DELTA = 6f;
	
	string dir;
	string extension;
	bool allowNewName;
	string fileName;
	string[] files;
	int result = -1;
	
	// allowNewName: the name may be typed, otherwise one of the listed files must be chosen
	public CGuiSelectFile( string _dir, string _extension, bool _allowNewName, string defaultFileName )
	{
		dir = _dir;
		extension = "." + _extension;
		allowNewName = _allowNewName;
		fileName = defaultFileName ?? "";
		// A missing folder gives an empty list.
		files = Directory.Exists( dir ) ? Directory.GetFiles( dir, "*" + extension ) : new string[0];
		for ( int i = 0; i < files.Length; ++i )
			files[i] = Path.GetFileName( files[i] );
		System.Array.Sort( files );
		createGO();
		enableGui();
	}
	
	// -1 while open, 0 cancelled, 1 chosen
	public int getResult(){ return result; }
	
	public string getFilePath()
	{
		// The extension is added only when missing: "level" becomes dir/level plus the extension.
		return dir + "/" + ( fileName.EndsWith( extension ) ? fileName : fileName + extension );
	}
	
	public override void onGui()
	{
		// Rows that fit in 80% of the screen height, less two for the name and OK rows. Example:
		// 720 pixels gives 576 / 32 = 18, so 16 rows.
		int rows = Mathf.Max( 1, (int)( ( Render.getHeight() * 0.8f ) / ( BUTTON_HEIGHT + DELTA ) ) - 2 );
		int cols = Mathf.Max( 1, ( files.Length + rows - 1 ) / rows );
		// Rows shrink to the file count so a short list gets a short box; with no files it is 0
		// and the file loop does not run.
		rows = Mathf.Min( rows, files.Length );
		// At least two columns wide, so OK and Cancel fit side by side.
		float width = Mathf.Max( 2, cols ) * ( BUTTON_WIDTH + DELTA ) + DELTA;
		float height = ( rows + 2 ) * ( BUTTON_HEIGHT + DELTA ) + DELTA;
		float x = Render.getHalfWidth() - width / 2;
		float y = Render.getHalfHeight() - height / 2;
		GUI.Box( new Rect( x, y, width, height ), "" );
		for ( int i = 0; i < files.Length; ++i )
		{
			Rect r = new Rect( x + DELTA + ( i / rows ) * ( BUTTON_WIDTH + DELTA ), y + DELTA + ( i % rows ) * ( BUTTON_HEIGHT + DELTA ), BUTTON_WIDTH, BUTTON_HEIGHT );
			if ( GUI.Button( r, files[i] ) )
				fileName = files[i];
		}
		y += DELTA + rows * ( BUTTON_HEIGHT + DELTA );
		Rect nameRect = new Rect( x + DELTA, y, width - DELTA * 2, BUTTON_HEIGHT );
		if ( allowNewName )
			fileName = GUI.TextField( nameRect, fileName );
		else
			GUI.Label( nameRect, fileName );
		y += BUTTON_HEIGHT + DELTA;
		string name = fileName.Trim();
		// Without allowNewName, the untrimmed name must equal a listed file.
		bool valid = allowNewName ? name.Length > 0 : System.Array.IndexOf( files, fileName ) >= 0;
		if ( GUI.Button( new Rect( x + DELTA, y, BUTTON_WIDTH, BUTTON_HEIGHT ), "OK" ) && valid )
		{
			fileName = name;
			result = 1;
		}
		if ( GUI.Button( new Rect( x + width - DELTA - BUTTON_WIDTH, y, BUTTON_WIDTH, BUTTON_HEIGHT ), "Cancel" ) )
			result = 0;
	}
}
