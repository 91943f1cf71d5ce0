// Stands in for UnityEngine.SerializeField: marks a private field the editor saves (Instantiate copies every field here).
namespace UnityEngine
{
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public sealed class SerializeField : System.Attribute
	{
		public SerializeField() { }
	}
}
