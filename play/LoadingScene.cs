using UnityEngine;
using UnityEngine.UI;
using static WildCity.Play.SceneParts;

namespace WildCity.Play
{
	/// <summary>
	/// The scene "Loading": the loading screen shown between the menu and the level (the next scene is loaded
	/// asynchronously behind it).
	/// </summary>
	public static class LoadingScene
	{
		public static void Build()
		{
			GameObject canvas = UiObject("LoadingCanvas", null, false);
			canvas.AddComponent<Canvas>();
			UiObject("LoadingScreen", canvas.transform).AddComponent<Image>();
			canvas.SetActive(true);
		}
	}
}
