// Stands in for the Unity engine's legacy Animation: plays named states on game time.
// A state is made the first time its name is used; its clip lasts 1 s.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		private readonly Dictionary<string, AnimationState> m_dicState = new Dictionary<string, AnimationState>();
		private AnimationClip m_clip;

		// The default clip.
		public AnimationClip clip
		{
			get => m_clip ??= new AnimationClip();
			set => m_clip = value;
		}

		public AnimationState this[string name]
		{
			get
			{
				if (!m_dicState.TryGetValue(name, out AnimationState state))
				{
					state = new AnimationState();
					m_dicState.Add(name, state);
				}
				return state;
			}
		}

		// Stops the other states and plays this one from its start.
		public bool Play(string animation)
		{
			foreach (AnimationState state in m_dicState.Values)
			{
				state.Stop();
			}
			this[animation].Start(Time.time);
			return true;
		}

		// Plays the state once every state playing now has ended.
		public AnimationState PlayQueued(string animation)
		{
			float fStart = Time.time;
			foreach (AnimationState state in m_dicState.Values)
			{
				if (state.IsPlaying())
				{
					fStart = System.Math.Max(fStart, state.EndTime());
				}
			}
			AnimationState queued = this[animation];
			queued.Start(fStart);
			return queued;
		}

		public bool IsPlaying(string name) => m_dicState.TryGetValue(name, out AnimationState state) && state.IsPlaying();

		public void Stop(string name)
		{
			this[name].Stop();
		}

		// Back to the start; a playing state keeps playing.
		public void Rewind(string name)
		{
			AnimationState state = this[name];
			if (state.IsPlaying())
			{
				state.Start(Time.time);
			}
		}

		public IEnumerator GetEnumerator() => m_dicState.Values.GetEnumerator();
	}
}
