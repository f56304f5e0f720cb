// Stand-in for Unity's audio (not Unity's code): nothing is heard; AudioSource keeps what it was asked to play.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		// kept per source (a copied source starts with an empty list)
		static readonly ConditionalWeakTable<AudioSource, List<AudioClip>> s_played = new ConditionalWeakTable<AudioSource, List<AudioClip>>();
		public List<AudioClip> played => s_played.GetValue(this, _ => new List<AudioClip>());
		public AudioClip lastPlayed => played.Count > 0 ? played[played.Count - 1] : null;

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		float m_end = float.NegativeInfinity;

		public bool isPlaying => Time.time < m_end;
		public void Play()
		{
			if (clip == null) return;
			played.Add(clip);
			m_end = loop ? float.PositiveInfinity : Time.time + clip.length;
		}
		public void Stop() { m_end = float.NegativeInfinity; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
			played.Add(clip);
			if (Time.time + clip.length > m_end) m_end = Time.time + clip.length;
		}
	}
}
