/*
 * Makes the powerup button's icon, countdown fill, button, level text and level container
 * available as a singleton for other code to drive, and empties the countdown fill on Start.
 */
using _WildCity.Data;
using _WildCity.PowerUp;
using THUtils;
using UnityEngine;
using UnityEngine.UI;

public class PowerupButton : Singleton<PowerupButton>
{
	[SerializeField]
	private Image _icon;
	[SerializeField]
	private Image _countdownImage;
	[SerializeField]
	private Button _button;
	[SerializeField]
	private Text _levelText;
	[SerializeField]
	private GameObject _levelParent;

	public Image Icon
	{
		get
		{
			return _icon;
		}
	}

	public Image CountdownImage
	{
		get
		{
			return _countdownImage;
		}
	}

	public Button Button
	{
		get
		{
			return _button;
		}
	}

	public Text LevelText
	{
		get
		{
			return _levelText;
		}
	}

	public GameObject LevelParent
	{
		get
		{
			return _levelParent;
		}
	}

	public void Start()
	{
		_countdownImage.fillAmount = 0;

	}
}
