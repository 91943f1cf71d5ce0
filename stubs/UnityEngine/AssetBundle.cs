// Stands in for the Unity engine's AssetBundle: bundle files are not read, so a bundle opened
// from an existing file holds no asset.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		// null when the file is missing, as in Unity.
		public static AssetBundle CreateFromFile(string path)
		{
			return System.IO.File.Exists(path) ? new AssetBundle { name = System.IO.Path.GetFileName(path) } : null;
		}

		public Object Load(string name, System.Type type) => null;

		public Object[] LoadAll() => new Object[0];

		public Object[] LoadAll(System.Type type) => new Object[0];

		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
