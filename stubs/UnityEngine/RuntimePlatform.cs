// Stands in for UnityEngine.RuntimePlatform: the platforms the scripts test for.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
	}
}
