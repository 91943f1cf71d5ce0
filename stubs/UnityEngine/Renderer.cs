// Stands in for the Unity engine's Renderer: nothing is drawn; it keeps its flag and materials.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material[] m_materials = new Material[0];

		public bool enabled { get; set; } = true;

		// As in Unity, reading materials first gives this renderer its own copies of shared
		// materials, so a change to them shows on this renderer only.
		public Material[] materials
		{
			get
			{
				if (System.Array.Exists(m_materials, m => m != null && m.m_owner != this))
				{
					m_materials = System.Array.ConvertAll(m_materials, m => m == null || m.m_owner == this ? m : new Material(m) { m_owner = this });
				}
				return m_materials;
			}
			set => m_materials = value ?? new Material[0];
		}
	}
}
