/*
 * Builds one toggle per supported language by cloning the first child as a template, marks the
 * loaded culture, and hides the template afterwards.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelectionMenu : MonoBehaviour
{
	public void Awake()
	{
		var first = transform.GetChild(0);

		var languages = LanguageManager.Instance.GetSupportedLanguages();
		for (var i = 0; i < languages.Count; i++)
		{
			SmartCultureInfo language = languages[i];
			Transform entry = Instantiate(first);
			entry.SetParent(transform);
			entry.localScale = Vector3.one;
			entry.GetComponentInChildren<Text>().text = UppercaseFirst(language.nativeName);
			var toggle = entry.GetComponent<Toggle>();
			toggle.isOn = LanguageManager.Instance.CurrentlyLoadedCulture == language;
			// Only a toggle turning on switches language; a toggle turning off does nothing.
			toggle.onValueChanged.AddListener((isOn =>
			{
				if(isOn == true) LanguageSelect(language);
			}));
		}
		
		first.gameObject.SetActive(false);
	}

	private string UppercaseFirst(string s)
	{
		// Needs at least one character in s; for example, "français" becomes "Français".
		return char.ToUpper(s[0]) + s.Substring(1);
	}

	private void LanguageSelect(SmartCultureInfo language)
	{
		LanguageManager.Instance.ChangeLanguage(language.languageCode);
		// The chosen code is also kept in PlayerPrefs under "lang".
		PlayerPrefs.SetString("lang", language.languageCode);
	}
}
