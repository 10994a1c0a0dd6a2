// Stand-in for UnityEngine.Audio's AudioMixer, AudioMixerGroup and AudioMixerSnapshot: mixer assets; nothing is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

		// Keeps the exposed parameter's value.
		public bool SetFloat(string name, float value)
		{
			_parameters[name] = value;
			return true;
		}
	}

	public class AudioMixerGroup : Object
	{
	}

	public class AudioMixerSnapshot : Object
	{
		// No sound is mixed, so a transition has nothing to change.
		public void TransitionTo(float timeToReach)
		{
		}
	}
}
