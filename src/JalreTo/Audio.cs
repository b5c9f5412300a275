/*
 * Awake maps each clip's name to a new AudioSource holding it, and playName and isPlaying read
 * that map; if a name repeats, only its last source stays reachable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JalreTo
{
	/// <summary>
	/// Plays the game's clips by name, one AudioSource per clip.
	/// </summary>
	public class Audio : MonoBehaviour
	{
		public static Audio instance;
		public AudioClip[] clips;
		public bool soundOn = true;
		private Dictionary<string, AudioSource> sources;

		void Awake()
		{
			instance = this;
			sources = new Dictionary<string, AudioSource>();
			foreach (AudioClip clip in clips)
			{
				AudioSource source = gameObject.AddComponent<AudioSource>();
				source.clip = clip;
				sources[clip.name] = source;
			}
		}

		public void playName(string name)
		{
			AudioSource source;
			// Muted calls and unknown names play nothing, while isPlaying ignores soundOn.
			if (soundOn && sources.TryGetValue(name, out source))
			{
				source.Play();
			}
		}

		public bool isPlaying(string name)
		{
			AudioSource source;
			return sources.TryGetValue(name, out source) && source.isPlaying;
		}
	}
}
