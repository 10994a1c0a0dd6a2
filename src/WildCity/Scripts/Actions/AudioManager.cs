using UnityEngine;
using UnityEngine.Audio;
using THUtils;
using _WildCity;

/**
 * \addtogroup WildCity
 * @{
 * \addtogroup terrain
 * @{
 * \addtogroup graphics
 * @{
 */

public class AudioManager : Singleton<AudioManager>
{
	private AudioClipSettings _audioClipSettings;

	protected override void Awake ()
	{
		base.Awake ();
		_audioClipSettings = ScriptableSingleton<AudioClipSettings>.Instance;
	}

	/// <summary>
	///     Play a audio effect.
	///     Creates a new AudioSource component, plays the given audioclip, and then deletes the AudioSource component
	/// </summary>
	public void PlayEffect ( AudioClip clip, float pitch = -1 )
	{
		if ( clip == null )
		{
			return;
		}
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		// The default -1, or anything below it, means normal pitch 1. Any value above -1 is used
		// as given.
		source.pitch = pitch > -1 ? pitch : 1;

		AudioClipSettings.AudioClipSettingsHolder settingsHolder;
		if ( _audioClipSettings.Settings.TryGetValue ( clip, out settingsHolder ) )
		{
			source.volume = settingsHolder.Volume;
			source.outputAudioMixerGroup = settingsHolder.MixerGroup;
		}

		source.Play ();

		// The lifetime scales with pitch. A 2 s clip at pitch 2 is removed after 1.1 s. The extra
		// 0.1 s keeps the end of the clip from being cut off.
		Destroy ( source, clip.length / source.pitch + 0.1f );
	}

	private void Update ()
	{
		if ( Singleton<CameraController>.Instance != null )
		{
			transform.rotation = Singleton<CameraController>.Instance.transform.rotation;
		}
	}
}

/**
 * @}
 * @}
 * @}
 */
