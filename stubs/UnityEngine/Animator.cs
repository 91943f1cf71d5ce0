// Stands in for the Unity engine's Animator: keeps its parameters and plays the state the code asks for.
// The controller asset is missing, so its state machine is reduced to the plain rules of the game's controllers:
// - setting an integer parameter to n enters the state tagged "n.<name>" (the game's tag convention), whose tag is
//   found among the strings given to StringToHash, at the animator's step after the scripts' Update (as in Unity, the
//   state the scripts read changes a frame later); a value with no state of its own (120) leaves the current state
//   playing; the default state Idle (0) lets a one-shot clip finish first. A state's name hash is its tag hash.
// - every clip lasts 1 s: normalizedTime advances 1 per second of game time times speed. Looping states (Idle, Walk,
//   Run, Swim, Fly, Select, the *Idle and *Mid holds, Die's last pose) play on; a one-shot state whose clip has ended
//   goes on to its follow-up (AttackReady to AttackIdle, *Start to *Mid) or back to the looping state asked for or
//   last played.
// - Idle goes to Run while the float fMoveSpeed is above 0, and Run back to Idle when it is 0 unless Run is asked for.
// - with applyRootMotion, the Run clip carries the object forward RUN_METRES a second times speed times fMoveSpeed, and
//   the Roll clip carries it sideways (to its right for a positive fMoveX) as far times fMoveSpeed times fMoveX.
// - re-enabling the object starts it again from its defaults (Unity rebinds an Animator on enable).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private const float CLIP_LENGTH = 1f;
		private const float RUN_METRES = 4f;

		private static readonly Dictionary<int, string> s_dicHashedNames = new Dictionary<int, string>();

		private readonly Dictionary<string, float> m_dicFloat = new Dictionary<string, float>();
		private readonly Dictionary<string, int> m_dicInteger = new Dictionary<string, int>();
		private int m_iStateValue;
		private bool m_bAsked;
		private int m_iStateHash;
		private int m_iLoopHash;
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
			if (value == m_iStateValue)
			{
				return;
			}
			m_iStateValue = value;
			m_bAsked = true;
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_iStateHash = stateNameHash;
			if (Loops(stateNameHash))
			{
				m_iLoopHash = stateNameHash;
			}
			m_fNormalizedTime = normalizedTime;
			m_fMarkTime = Time.time;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(Current(), CLIP_LENGTH, NormalizedTime());

		// No transition is ever under way.
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default(AnimatorStateInfo);

		// Layers, look-at and IK only shape the drawn pose; nothing is drawn.
		public void SetLayerWeight(int layerIndex, float weight) { }
		public void SetLookAtPosition(Vector3 lookAtPosition) { }
		public void SetLookAtWeight(float weight) { }
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { }

		// The state machine's step of a frame, after the scripts' Update: clip ends, Idle/Run, root motion.
		internal void Update()
		{
			int iHash = Current();
			string strName = Name(iHash);
			int iAskedHash = Tagged(m_iStateValue + ".");
			if (m_bAsked && iAskedHash != 0 && (m_iStateValue != 0 || Loops(iHash) || NormalizedTime() >= 1f))
			{
				m_bAsked = false;
				Play(iAskedHash, 0, 0f);
			}
			else if (!Loops(iHash) && NormalizedTime() >= 1f)
			{
				int iNext = strName == "AttackReady" ? Tagged(".AttackIdle") : strName.EndsWith("Start") ? Tagged("." + strName.Substring(0, strName.Length - 5) + "Mid")
					: strName.EndsWith("_start") ? Tagged("." + strName.Substring(0, strName.Length - 6) + "_mid") : 0;
				Play(iNext != 0 ? iNext : Loops(iAskedHash) ? iAskedHash : m_iLoopHash != 0 ? m_iLoopHash : Tagged("0."), 0, 0f);
			}
			else if (strName == "Idle" && GetFloat("fMoveSpeed") > 0f && Tagged(".Run") != 0)
			{
				Play(Tagged(".Run"), 0, 0f);
			}
			else if (strName == "Run" && GetFloat("fMoveSpeed") <= 0f && Name(iAskedHash) != "Run")
			{
				Play(Tagged("0."), 0, 0f);
			}
			if (applyRootMotion && Name(Current()) == "Run")
			{
				transform.position += transform.forward * (RUN_METRES * m_fSpeed * GetFloat("fMoveSpeed") * Time.deltaTime);
			}
			else if (applyRootMotion && Name(Current()) == "Roll")
			{
				transform.position += transform.rotation * new Vector3(RUN_METRES * m_fSpeed * GetFloat("fMoveSpeed") * GetFloat("fMoveX") * Time.deltaTime, 0f, 0f);
			}
		}

		internal void Rebind()
		{
			m_dicFloat.Clear();
			m_dicInteger.Clear();
			m_iStateValue = m_iStateHash = m_iLoopHash = 0;
			m_bAsked = false;
		}

		private int Current()
		{
			if (m_iStateHash == 0)
			{
				Play(Tagged("0."), 0, 0f);
			}
			return m_iStateHash;
		}

		// The hash of the state tag "n.<name>" that starts (n.) or ends (.name) so; 0 when none.
		private static int Tagged(string strPart)
		{
			bool bStart = char.IsDigit(strPart[0]);
			foreach (KeyValuePair<int, string> pair in s_dicHashedNames)
			{
				if (bStart ? pair.Value.StartsWith(strPart, System.StringComparison.Ordinal) : pair.Value.EndsWith(strPart, System.StringComparison.Ordinal) && char.IsDigit(pair.Value[0]))
				{
					return pair.Key;
				}
			}
			return 0;
		}

		private static string Name(int iHash) => s_dicHashedNames.TryGetValue(iHash, out string s) ? s.Substring(s.IndexOf('.') + 1) : "";

		private static bool Loops(int iHash)
		{
			string strName = Name(iHash);
			return strName == "Walk" || strName == "Run" || strName == "Swim" || strName == "Fly" || strName == "Select" || strName == "Die"
				|| strName.EndsWith("Idle") || strName.EndsWith("Mid") || strName.EndsWith("_mid");
		}

		private float NormalizedTime() => m_fNormalizedTime + (Time.time - m_fMarkTime) * m_fSpeed / CLIP_LENGTH;
	}
}
