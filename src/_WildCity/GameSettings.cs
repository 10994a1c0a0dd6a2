/*
 * Stores audio, volume, notification and shadow settings and applies each change right away.
 * PlayerPrefs holds most of them, and cloud variables hold notifications. Awake applies the stored
 * values to the mixer and listener once.
 */
using GameAnalyticsSDK;
using THUtils;
using UnityEngine;
using UnityEngine.Audio;
using Trollpants.CloudOnce;


public class GameSettings : Singleton<GameSettings>
{
	[SerializeField] private AudioMixer _mixer;

	protected override void Awake()
	{
		// Does none of the setup when an instance is already set.
		if ((bool)Instance)
		{
			return;
		}
		base.Awake();
		AudioListener.volume = Volume;
		if (!PlayerPrefs.HasKey("EnableShadow"))
		{
			ShadowEnabled = true;
		}

		// 0 dB plays the group at full level, and -80 dB mutes it.
		_mixer.SetFloat("VolumeSFX", SFXEnabled ? 0 : -80);
		_mixer.SetFloat("VolumeMusic", MusicEnabled ? 0 : -80);

		PlayerInventory.Loaded += delegate
		{
			//to be sure that TutorialManager already made its awake
			this.DelayUntil(()=>TutorialManager.Instance!=null, ()=>UTNotifications.Manager.Instance.SetNotificationsEnabled(AllowNotifications));
		};
	}
	
	public bool SFXEnabled
	{
		get
		{
			// A missing key reads as 1, so sound starts out on.
			return PlayerPrefs.GetInt("SFX", 1) == 1;
		}
		set
		{
			var intvalue = value ? 1 : 0;
			PlayerPrefs.SetInt("SFX", intvalue);
			_mixer.SetFloat("VolumeSFX", value ? 0 : -80);
		}
	}

	public bool MusicEnabled
	{
		get
		{
			return PlayerPrefs.GetInt("Music", 1) == 1;
		}
		set
		{
			var intvalue = value ? 1 : 0;
			PlayerPrefs.SetInt("Music", intvalue);
			_mixer.SetFloat("VolumeMusic", value ? 0 : -80);
		}
	}

	public float Volume
	{
		get
		{
			return PlayerPrefs.GetFloat("Volume", 1f);
		}
		set
		{
			// Values are kept in 0..1; for example, 1.5 is stored and applied as 1.
			var fValue = Mathf.Clamp01(value);
			PlayerPrefs.SetFloat("Volume", fValue);
			AudioListener.volume = fValue;
		}
	}

	public bool AllowNotifications
	{
        get {
            return CloudVariables.AllowNotifications;
		}
		set
		{
            Debug.LogError("XXXXX ALLOW NOTIFICATION SET: " + value);
			CloudVariables.AllowNotifications = value;
			CloudManager.Instance.Save();
			UTNotifications.Manager.Instance.SetNotificationsEnabled(value);
			if (value) {
				GameAnalytics.NewDesignEvent("ios:requestpush:success", 1);
			}
		}
	}

	public bool ShadowEnabled
	{
		get
		{
			return true; //not supported at the moment
		}
		set
		{
			// Written and saved at once, but the getter returns true whatever is stored here.
			PlayerPrefs.SetInt("EnableShadow", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}
