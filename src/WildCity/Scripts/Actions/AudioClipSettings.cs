/*
 * Keeps per-clip playback settings keyed by the AudioClip asset itself. Each entry holds a mixer
 * group and a volume, and the volume starts at 1 when an entry is created.
 */
using System;
using AdvancedInspector;
using UnityEngine;
using THUtils;
using UnityEngine.Audio;

public class AudioClipSettings : ScriptableSingleton <AudioClipSettings>
{
	public AudioClipSettingsDictionary Settings = new AudioClipSettingsDictionary ();

	[Serializable]
	public class AudioClipSettingsHolder
	{
		public AudioMixerGroup MixerGroup;
		public float Volume = 1;

		public override string ToString ()
		{
			return string.Format ("Volume: {0}, MixerGroup: {1}", Volume, MixerGroup);
		}
	}

	[Serializable]
	public class AudioClipSettingsDictionary : UDictionary <AudioClip, AudioClipSettingsHolder>
	{
	}
}
