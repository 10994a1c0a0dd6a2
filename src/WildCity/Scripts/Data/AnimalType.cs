/*
 * Animal kinds with explicit values 0 to 2, so reordering the members keeps each number.
 */
namespace _WildCity.Data
{
	public enum AnimalType
	{
		Tiger = 0,
		Panda = 1,
		Penguin = 2,
	}
}
