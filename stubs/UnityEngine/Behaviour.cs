// Stand-in for UnityEngine.Behaviour (Unity 4 API): a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		public bool enabled = true;
	}
}
