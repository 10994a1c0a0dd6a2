using THUtils;
using UnityEngine;
using UnityEngine.UI;

public class VolumeSlider : MonoBehaviour
{
	private void Awake()
	{
		Slider component = GetComponent<Slider>();
		component.value = Singleton<GameSettings>.Instance.Volume;
		component.onValueChanged.AddListener(VolumeChanged);
	}

	private void VolumeChanged(float volume)
	{
		Singleton<GameSettings>.Instance.Volume = volume;
	}
}
