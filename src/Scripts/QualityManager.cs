using UnityEngine;

namespace _WildCity
{
	public static class QualityManager
	{
		public enum QualityLevel
		{
			Low,
			Medium,
			High
		}

		/// <summary>
		/// current graphics quality.
		/// </summary>
		/// <value>The current quality level.</value>
		public static QualityLevel CurrentQualityLevel
		{
			get
			{
				return (QualityLevel)PlayerPrefs.GetInt(PlayerPrefsKey);
			}

			set
			{
				PlayerPrefs.SetInt(PlayerPrefsKey, (int)value);
				ApplyQualityLevel(value);
			}
		}

		private const string PlayerPrefsKey = "GraphicsQualityLevel";

		/// <summary>
		/// Sets the quality for the level used by setup.
		/// </summary>
		/// <param name="newQualityLevel">new Quality level.</param>
		private static void ApplyQualityLevel(QualityLevel newQualityLevel)
		{
			QualitySettings.SetQualityLevel((int)newQualityLevel);
		}

		/// <summary>
		/// Determines whether the quality setting was set. (Aka. Played before)
		/// </summary>
		/// <returns>bool, true player has played before.</returns>
		public static bool IsQualityDefined()
		{
			return PlayerPrefs.HasKey(PlayerPrefsKey);
		}

		public static void SaveQualitySettings()
		{
			PlayerPrefs.SetInt(PlayerPrefsKey, (int)CurrentQualityLevel);
		}

		/// <summary>
		/// Gets the possible quality levels in decreasing order.
		/// </summary>
		/// <returns>possible quality levels in decreasing order.</returns>
		public static QualityLevel[] GetPossibleQualityLevelsInDecreasingOrder()
		{
			return new QualityLevel[] { QualityLevel.High, QualityLevel.Medium, QualityLevel.Low };
		}
	}
}
