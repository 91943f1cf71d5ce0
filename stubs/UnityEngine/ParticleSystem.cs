// Stands in for the Unity engine's ParticleSystem: no particle is made or drawn; it keeps its
// settings. Defaults are Unity's.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration { get; private set; } = 5f;
		public bool loop { get; set; } = true;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;

		public void Play() { }
		public void Clear() { }
		public void Clear(bool withChildren) { }
	}
}
