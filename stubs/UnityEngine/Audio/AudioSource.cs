// Stand-in for UnityEngine.AudioSource: nothing is heard; it plays from Play until Stop or until its clip has run out at its pitch.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		// A copy of a playing source does not play.
		[NonSerialized]
		private bool _playing;
		[NonSerialized]
		private float _startTime;

		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public float pitch { get; set; } = 1f;

		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		// Sound runs on the unscaled clock.
		public bool isPlaying
		{
			get
			{
				if (!_playing || clip == null)
				{
					return false;
				}
				if (pitch == 0f)
				{
					return true;
				}
				return Time.unscaledTime - _startTime < clip.length / Mathf.Abs(pitch);
			}
		}

		public void Play()
		{
			_playing = true;
			_startTime = Time.unscaledTime;
		}

		public void Stop()
		{
			_playing = false;
		}
	}
}
