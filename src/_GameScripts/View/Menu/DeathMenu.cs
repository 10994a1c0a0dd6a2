/*
 * A menu whose Show only makes its canvas visible.
 */
namespace _WildCity.Menu
{
	public class DeathMenu : MenuBase<DeathMenu>
	{
		public void Show()
		{
			ChangeCanvasState(show: true);
		}
	}
}
