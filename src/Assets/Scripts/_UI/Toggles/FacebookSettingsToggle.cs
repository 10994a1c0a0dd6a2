/*
 * Toggle that shows and changes the Facebook login state: turning it on logs in and turning it off
 * logs out.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class FacebookSettingsToggle : MonoBehaviour
{
	bool _init;

	private void Awake()
	{
		this.GetComponent<Toggle>().onValueChanged.AddListener(Toggle);
	}

	private void OnEnable()
	{
		// _init stops the isOn change below, which fires onValueChanged, from calling Login or
		// Logout.
		_init = true;
		this.GetComponent<Toggle>().isOn = FB.IsLoggedIn;
		this.GetComponentInChildren<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue(FB.IsLoggedIn ? "Menu.Button.SignOut" : "Menu.Button.SignIn");
		_init = false;
	}

	private void Toggle(bool value)
	{
		if (_init) return;
		if (value == false)
		{
			FacebookHandler.Instance.Logout();
		}
		else
		{
			FacebookHandler.Instance.Login(false);
		}
	}
}
