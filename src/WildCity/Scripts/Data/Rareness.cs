/*
 * Four rareness grades, valued 0 for Normal up to 3 for Legendary.
 */
namespace _WildCity.Data
{
	public enum Rareness
	{
		Normal,
		Rare,
		Epic,
		Legendary,
	}
}
