/*
 * A menu whose Show only makes its canvas visible.
 */
namespace _WildCity.Menu
{
	public class EndgameMenu : MenuBase<EndgameMenu>
	{
		public void Show()
		{
			ChangeCanvasState(show: true);
		}
	}
}
