// Stands in for the Unity engine's Material: keeps its shader and its property values.
// Shaders are not read, so the material has every property; an unset color is white.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private const string MAIN_TEXTURE = "_MainTex";

		private readonly Dictionary<string, Color> m_dicColor = new Dictionary<string, Color>();
		private readonly Dictionary<string, float> m_dicFloat = new Dictionary<string, float>();
		private readonly Dictionary<string, Texture> m_dicTexture = new Dictionary<string, Texture>();
		private Shader m_shader;

		// The renderer this material is an instance of (see Renderer.materials).
		internal Renderer m_owner;

		public Material() { }

		// A copy, named as Unity names a renderer's instance of a shared material.
		internal Material(Material source)
		{
			name = source.name + " (Instance)";
			m_shader = source.m_shader;
			m_dicColor = new Dictionary<string, Color>(source.m_dicColor);
			m_dicFloat = new Dictionary<string, float>(source.m_dicFloat);
			m_dicTexture = new Dictionary<string, Texture>(source.m_dicTexture);
		}

		// A material always has a shader.
		public Shader shader
		{
			get => m_shader ??= Shader.Find("Diffuse");
			set => m_shader = value;
		}

		public Texture mainTexture
		{
			get => GetTexture(MAIN_TEXTURE);
			set => SetTexture(MAIN_TEXTURE, value);
		}

		public bool HasProperty(string propertyName) => true;

		public Color GetColor(string propertyName) => m_dicColor.TryGetValue(propertyName, out Color color) ? color : Color.white;

		public void SetColor(string propertyName, Color color)
		{
			m_dicColor[propertyName] = color;
		}

		public void SetFloat(string propertyName, float value)
		{
			m_dicFloat[propertyName] = value;
		}

		public Texture GetTexture(string propertyName) => m_dicTexture.TryGetValue(propertyName, out Texture texture) ? texture : null;

		public void SetTexture(string propertyName, Texture texture)
		{
			m_dicTexture[propertyName] = texture;
		}
	}
}
