// Stand-in for UnityEngine.ParticleSystem: no particles; it plays from Play until Stop, with its active child systems by default.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		// A copy of a playing system does not play.
		[field: NonSerialized]
		public bool isPlaying { get; private set; }

		public void Play(bool withChildren = true)
		{
			SetPlaying(true, withChildren);
		}

		public void Stop(bool withChildren = true)
		{
			SetPlaying(false, withChildren);
		}

		private void SetPlaying(bool playing, bool withChildren)
		{
			isPlaying = playing;
			if (!withChildren)
			{
				return;
			}
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
			{
				system.isPlaying = playing;
			}
		}
	}
}
