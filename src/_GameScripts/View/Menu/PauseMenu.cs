/*
 * A pause overlay that freezes Time.timeScale while shown. Show and Hide do nothing when already
 * in that state, and OnDestroy restores normal time.
 */
using Trollpants.CloudOnce;
using UnityEngine;
using _WildCity.Map;

namespace _WildCity.Menu
{
	public class PauseMenu : MenuBase<PauseMenu>
	{
		[SerializeField]
		private GameObject _menuButton;

		private bool _pause;

		public bool IsPause => _pause;

		public void Show()
		{
			if (!_pause)
			{
				_pause = true;
				Time.timeScale = 0f;
				// The menu button shows when LevelReached is non-negative or the current level is
				// not level 0.
				bool showMenuButton = CloudVariables.LevelReached >= 0 || MapManager.Instance.Parameters.LevelNumber != 0;
				_menuButton.SetActive(showMenuButton);
				ChangeCanvasState(show: true);
			}
		}

		public void Hide()
		{
			if (_pause)
			{
				_pause = false;
				Time.timeScale = 1f;
				ChangeCanvasState(show: false);
			}
		}

		public void OnDestroy()
		{
			Time.timeScale = 1f;
		}
	}
}
