// Stands in for the Unity engine's Animator: keeps its parameters and the state it plays.
// The controller asset is missing, so its state machine is reduced to one rule: setting an
// integer parameter to n enters the state tagged "n.<name>" (the game's tag convention), whose
// tag is found among the strings given to StringToHash. A state's name hash is its tag hash.
// normalizedTime advances 1 per second of game time times speed (every clip lasts 1 s).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private const float CLIP_LENGTH = 1f;

		private static readonly Dictionary<int, string> s_dicHashedNames = new Dictionary<int, string>();

		private readonly Dictionary<string, float> m_dicFloat = new Dictionary<string, float>();
		private readonly Dictionary<string, int> m_dicInteger = new Dictionary<string, int>();
		private int m_iStateValue;
		private int m_iStateHash;
		private float m_fNormalizedTime;
		private float m_fMarkTime;
		private float m_fSpeed = 1f;

		public bool applyRootMotion { get; set; }
		public Avatar avatar { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public int layerCount => 1;

		public float speed
		{
			get => m_fSpeed;
			set
			{
				m_fNormalizedTime = NormalizedTime();
				m_fMarkTime = Time.time;
				m_fSpeed = value;
			}
		}

		public static int StringToHash(string name)
		{
			// FNV-1a: stable from run to run.
			uint uHash = 2166136261;
			foreach (char c in name)
			{
				uHash = (uHash ^ c) * 16777619;
			}
			s_dicHashedNames[(int)uHash] = name;
			return (int)uHash;
		}

		public float GetFloat(string name) => m_dicFloat.TryGetValue(name, out float f) ? f : 0f;

		public void SetFloat(string name, float value)
		{
			m_dicFloat[name] = value;
		}

		public int GetInteger(string name) => m_dicInteger.TryGetValue(name, out int i) ? i : 0;

		public void SetInteger(string name, int value)
		{
			m_dicInteger[name] = value;
			if (value != m_iStateValue)
			{
				m_iStateValue = value;
				Play(0, 0, 0f);
			}
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_iStateHash = stateNameHash;
			m_fNormalizedTime = normalizedTime;
			m_fMarkTime = Time.time;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (m_iStateHash == 0)
			{
				string strPrefix = m_iStateValue + ".";
				foreach (KeyValuePair<int, string> pair in s_dicHashedNames)
				{
					if (pair.Value.StartsWith(strPrefix, System.StringComparison.Ordinal))
					{
						m_iStateHash = pair.Key;
						break;
					}
				}
			}
			return new AnimatorStateInfo(m_iStateHash, CLIP_LENGTH, NormalizedTime());
		}

		// No transition is ever under way.
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default(AnimatorStateInfo);

		// Layers, look-at and IK only shape the drawn pose; nothing is drawn.
		public void SetLayerWeight(int layerIndex, float weight) { }
		public void SetLookAtPosition(Vector3 lookAtPosition) { }
		public void SetLookAtWeight(float weight) { }
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { }

		private float NormalizedTime() => m_fNormalizedTime + (Time.time - m_fMarkTime) * m_fSpeed / CLIP_LENGTH;
	}
}
