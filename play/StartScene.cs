using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static WildCity.Play.SceneParts;

namespace WildCity.Play
{
	/// <summary>
	/// The scene "Start": the cloud save and the managers the game keeps across scenes. CloudManager keeps its object
	/// (DontDestroyOnLoad) and with it the settings and sound managers, there from the start on (GameSettings follows
	/// the inventory's first load). On load complete CloudManager goes to level 0 or to "Menu".
	/// </summary>
	public static class StartScene
	{
		public static void Build()
		{
			GameObject overlay = LoadingOverlay();
			GameObject managers = Managers(overlay);

			overlay.SetActive(true);
			managers.SetActive(true);
		}

		// The start-up screen, shown until the cloud save has loaded; it belongs to this scene.
		static GameObject LoadingOverlay()
		{
			GameObject canvas = UiObject("LoadingCanvas", null, false);
			canvas.AddComponent<Canvas>();
			GameObject overlay = UiObject("LoadingOverlay", canvas.transform, false);
			overlay.AddComponent<Image>();
			return canvas;
		}

		static GameObject Managers(GameObject overlayCanvas)
		{
			GameObject root = SceneParts.Object("Managers", null, false);
			Set(root.AddComponent<CloudManager>(), "_loadingOverlay", overlayCanvas.transform.Find("LoadingOverlay").gameObject);
			Set(root.AddComponent<GameSettings>(), "_mixer", Resources.Load<AudioMixer>("Art/Audio/Mixer"));
			root.AddComponent<AudioManager>();
			return root;
		}
	}
}
