// Stand-in for UnityEngine.AudioSource: a source's clip and settings; nothing is heard.
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public float pitch { get; set; } = 1f;

		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		/// <summary>
		/// Plays nothing in this stub; Unity starts playing the assigned clip.
		/// </summary>
		public void Play()
		{
		}

		public void Stop()
		{
		}
	}
}
