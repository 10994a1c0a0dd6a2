// Stand-in for THUtils' THButton: the library's own button, a UI Button the game places in its menus.
using UnityEngine.UI;

namespace THUtils
{
	public class THButton : Button
	{
	}
}
