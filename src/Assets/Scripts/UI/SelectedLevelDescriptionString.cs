using SmartLocalization;
using THUtils;
using UnityEngine;
using UnityEngine.UI;

public class SelectedLevelDescriptionString : MonoBehaviour
{
	[SerializeField] Text _text;

	void Start()
	{
		if (!PlayerInventory.HasLoaded)
			PlayerInventory.Loaded += delegate { this.DelayExec(0, () => { UpdateLevel(); }); };
		else
			UpdateLevel();

		LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
		LevelSelectionMenu.SelectedLevelChanged += UpdateLevel;
	}

	public void OnDestroy()
	{
		if (LanguageManager.Instance != null)
		{
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}
		LevelSelectionMenu.SelectedLevelChanged -= UpdateLevel;
	}

	void OnChangeLanguage(LanguageManager thisLanguageManager)
	{
		UpdateLevel();
	}

	void UpdateLevel()
	{
		_text.text = LanguageManager.Instance.GetTextValue("Menu.Label.Level") + " " + (LevelSelectionMenu.LevelNumber + 1);
	}
}
