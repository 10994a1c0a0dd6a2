/*
 * Two kinds of invincibility, Powerup and Respawn.
 */
namespace _WildCity.Map
{
	public enum InvincibilityType
	{
		Powerup,
		Respawn
	}
}
