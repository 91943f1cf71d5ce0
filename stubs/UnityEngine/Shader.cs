// Stands in for the Unity engine's Shader: no shader code is read; one shader object a name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_dicShader = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			if (!s_dicShader.TryGetValue(name, out Shader shader))
			{
				shader = new Shader { name = name };
				s_dicShader.Add(name, shader);
			}
			return shader;
		}
	}
}
