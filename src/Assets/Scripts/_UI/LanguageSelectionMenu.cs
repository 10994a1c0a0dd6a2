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
			Transform c = Instantiate(first);
			c.SetParent(transform);
			c.localScale = Vector3.one;
			c.GetComponentInChildren<Text>().text = UppercaseFirst(language.nativeName);
			var t = c.GetComponent<Toggle>();
			t.isOn = LanguageManager.Instance.CurrentlyLoadedCulture == language;
			t.onValueChanged.AddListener((o =>
			{
				if(o == true) LanguageSelect(language);
			}));
		}
		
		first.gameObject.SetActive(false);
	}

	private string UppercaseFirst(string s)
	{
		return char.ToUpper(s[0]) + s.Substring(1);
	}

	private void LanguageSelect(SmartCultureInfo language)
	{
		LanguageManager.Instance.ChangeLanguage(language.languageCode);
		PlayerPrefs.SetString("lang", language.languageCode);
	}
}
