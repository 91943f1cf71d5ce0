// Stands in for the Unity engine's TrailRenderer.
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
	}
}
