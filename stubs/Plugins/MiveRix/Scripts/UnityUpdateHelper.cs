// Stand-in for MiveRix' UnityUpdateHelper, the older name of THUtils' one: its Instance is the THUtils helper and its events.
namespace MiveRix.Scripts
{
	public class UnityUpdateHelper : THUtils.Scripts.UnityUpdateHelper
	{
	}
}
