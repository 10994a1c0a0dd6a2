/*
 * Sets the attached Slider from GameSettings.Volume and writes every slider change back to it.
 */
using THUtils;
using UnityEngine;
using UnityEngine.UI;

public class VolumeSlider : MonoBehaviour
{
	private void Awake()
	{
		Slider slider = GetComponent<Slider>();
		slider.value = Singleton<GameSettings>.Instance.Volume;
		slider.onValueChanged.AddListener(VolumeChanged);
	}

	private void VolumeChanged(float volume)
	{
		Singleton<GameSettings>.Instance.Volume = volume;
	}
}
