// Stand-in for UnityEngine.Transform (Unity 4 API): position, rotation and scale of a GameObject (no parenting).
namespace UnityEngine
{
	public sealed class Transform : Component
	{
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;

	}
}
