// Stands in for the UnityEngine.SceneManagement namespace, which the scripts name in a using and nothing more.
namespace UnityEngine.SceneManagement
{
	internal static class NamespaceMarker
	{
	}
}
