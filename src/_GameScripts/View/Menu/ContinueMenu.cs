/*
 * Offers a continue after death. Show goes straight to the results menu when no lives are left and
 * otherwise shows the canvas; continuing spends lives and revives the player, and declining shows
 * the results with the counts stored by Show.
 */
namespace _WildCity.Menu
{
	public class ContinueMenu : MenuBase<ContinueMenu>
	{
		private int _coinCount;

		private int _diamondCount;

		public void Show(int coinCount, int diamondCount)
		{
			_coinCount = coinCount;
			_diamondCount = diamondCount;
			if (PlayerInventory.Lifes <= 0)
			{
				ResultsMenu.Instance.Show(false, coinCount, diamondCount, true);
				return;
			}
			ChangeCanvasState(show: true);
		}

		public void OnContinueClick()
		{
			ChangeCanvasState(show: false);
			PlayerInventory.UseLifes();
			Player.Instance.Revive();
		}

		public void OnDeclineClick()
		{
			ChangeCanvasState(show: false);
			ResultsMenu.Instance.Show(false, _coinCount, _diamondCount, false);
		}
	}
}
