// Stands in for the Unity engine's Projector.
namespace UnityEngine
{
	public class Projector : Behaviour
	{
		public float orthographicSize { get; set; } = 10f;
	}
}
