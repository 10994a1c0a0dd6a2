/*
 * Keeps a label reading the localized word for level plus the selected level number. It refreshes
 * on start or after inventory load, on language change and on level change.
 */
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
			PlayerInventory.Loaded += PlayerInventoryOnLoaded;
		else
			UpdateLevel();

		LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
		LevelSelectionMenu.SelectedLevelChanged += UpdateLevel;
	}

	void PlayerInventoryOnLoaded()
	{
		this.DelayExec(0, () => { UpdateLevel(); });
	}

	public void OnDestroy()
	{
		PlayerInventory.Loaded -= PlayerInventoryOnLoaded;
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
		// LevelNumber is zero-based here, so 0 is shown as 1.
		_text.text = LanguageManager.Instance.GetTextValue("Menu.Label.Level") + " " + (LevelSelectionMenu.LevelNumber + 1);
	}
}
