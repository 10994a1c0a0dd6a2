// Stand-in for SmartLocalization's LanguageManager: the game's texts by key, one flat JSON file per language
// (Resources/Localization/<languageCode>.json beside the binaries); the language chosen is kept in PlayerPrefs "lang".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager
	{
		const string DefaultLanguage = "en";

		static LanguageManager instance;

		readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization");
		readonly List<SmartCultureInfo> supportedLanguages;
		Dictionary<string, string> texts;

		// A fresh engine starts with the language kept in its PlayerPrefs.
		static LanguageManager()
		{
			Host.EngineReset += () => instance = null;
		}

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LanguageManager();
				}
				return instance;
			}
		}

		public event Action<LanguageManager> OnChangeLanguage;

		public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

		LanguageManager()
		{
			supportedLanguages = Directory.GetFiles(folder, "*.json")
				.Select(Path.GetFileNameWithoutExtension)
				.OrderBy(code => code, StringComparer.Ordinal)
				.Select(code => new SmartCultureInfo(code, CultureInfo.GetCultureInfo(code).NativeName))
				.ToList();
			string chosen = PlayerPrefs.GetString("lang", DefaultLanguage);
			ChangeLanguage(supportedLanguages.Any(c => c.languageCode == chosen) ? chosen : DefaultLanguage);
		}

		public List<SmartCultureInfo> GetSupportedLanguages()
		{
			return supportedLanguages;
		}

		public void ChangeLanguage(string languageCode)
		{
			SmartCultureInfo culture = supportedLanguages.First(c => c.languageCode == languageCode);
			texts = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(folder, languageCode + ".json")));
			CurrentlyLoadedCulture = culture;
			OnChangeLanguage?.Invoke(this);
		}

		// A key without a text answers with the key itself, so that the screen shows what is missing.
		public string GetTextValue(string key)
		{
			if (texts.TryGetValue(key, out string text))
			{
				return text;
			}
			if (key.Length > 0)
			{
				Debug.LogWarning("No text for key \"" + key + "\" in language " + CurrentlyLoadedCulture.languageCode);
			}
			return key;
		}

		public List<string> GetKeysWithinCategory(string category)
		{
			return texts.Keys.Where(key => key.StartsWith(category, StringComparison.Ordinal)).ToList();
		}
	}
}
