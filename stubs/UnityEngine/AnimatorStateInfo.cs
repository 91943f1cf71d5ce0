// Stands in for the Unity engine's AnimatorStateInfo.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(int hash, float length, float normalizedTime)
		{
			nameHash = hash;
			// tagHash is the name hash in this stub; Unity hashes the state's tag.
			tagHash = hash;
			this.length = length;
			this.normalizedTime = normalizedTime;
		}

		public int nameHash { get; }
		public int tagHash { get; }
		public float length { get; }
		public float normalizedTime { get; }
	}
}
