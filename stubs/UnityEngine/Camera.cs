// Stand-in for UnityEngine.Camera (Unity 4 API): real orthographic (and perspective) projection; renders nothing.
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float depth;
		public int cullingMask = -1;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color( 0.192f, 0.302f, 0.475f, 0.02f );
		public Rect rect { get; set; } = new Rect( 0f, 0f, 1f, 1f );

		public static Camera current { get; internal set; }

		public static Camera main
		{
			get
			{
				foreach ( Camera c in Engine.cameras() )
					if ( c.enabled && c.gameObject.tag == "MainCamera" )
						return c;
				return null;
			}
		}

		public Rect pixelRect
		{
			get
			{
				float x0 = Mathf.Clamp01( rect.xMin ), y0 = Mathf.Clamp01( rect.yMin ), x1 = Mathf.Clamp01( rect.xMax ), y1 = Mathf.Clamp01( rect.yMax );
				return new Rect( x0 * Screen.width, y0 * Screen.height, ( x1 - x0 ) * Screen.width, ( y1 - y0 ) * Screen.height );
			}
		}

		/// <summary>
		/// Here aspect can only be read and always follows pixelRect; in Unity it can also be set,
		/// and the set value overrides the ratio.
		/// </summary>
		public float aspect { get { Rect r = pixelRect; return r.width / r.height; } }

		// half the view height at distance z
		float halfHeight( float z ) { return orthographic ? orthographicSize : z * Mathf.Tan( fieldOfView * 0.5f * Mathf.Deg2Rad ); }

		public Vector3 WorldToScreenPoint( Vector3 position )
		{
			Vector3 v = Quaternion.Inverse( transform.rotation ) * ( position - transform.position );
			Rect r = pixelRect;
			float hh = halfHeight( v.z );
			return new Vector3( r.x + ( v.x / ( hh * aspect ) + 1f ) * 0.5f * r.width, r.y + ( v.y / hh + 1f ) * 0.5f * r.height, v.z );
		}

		// colour of the screen after the cameras up to the current one cleared it
		internal static Color screenColor()
		{
			Color c = Color.black;
			foreach ( Camera cam in Engine.cameras().OrderBy( x => x.depth ) )
				if ( cam.enabled && ( current == null || cam.depth <= current.depth ) && ( cam.clearFlags == CameraClearFlags.SolidColor || cam.clearFlags == CameraClearFlags.Skybox ) )
					c = cam.backgroundColor;
			return c;
		}
	}
}
