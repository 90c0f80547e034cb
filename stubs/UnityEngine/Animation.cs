// Stand-in for Unity's legacy Animation, AnimationState and WrapMode: nothing moves; the component
// records which clip it was told to play, and hands out a state per clip name on demand.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class AnimationState
	{
		public string name { get; set; }
		// Stand-in: settable so that a test can give a clip a length.
		public float length { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		string m_playing;

		public WrapMode wrapMode { get; set; }

		// The state of the named clip, made on first use.
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!m_states.TryGetValue(name, out s))
				{
					s = new AnimationState { name = name };
					// Copied states of a clone get their own dictionary.
					m_states = new Dictionary<string, AnimationState>(m_states);
					m_states[name] = s;
				}
				return s;
			}
		}

		public bool isPlaying { get { return m_playing != null; } }

		public bool IsPlaying(string name) { return m_playing != null && m_playing == name; }

		public bool Play(string animation) { m_playing = animation; return true; }

		public void CrossFade(string animation) { m_playing = animation; }

		public void CrossFade(string animation, float fadeLength) { m_playing = animation; }

		public void Stop() { m_playing = null; }
	}
}
