namespace _WildCity
{
	/// <summary>
	/// What killed the player.
	/// </summary>
	public enum KillReason
	{
		Other,
		Camera,
		Water,
		WaterOutOfMap,
		Sewer,
		TimedSewer,
		TurtleTimed,
		Aligator,
		Aperoller,
		Banana,
		Camel,
		Car,
		Elephant,
		Gorilla,
		Ostrich,
		Rino,
		Snake,
		Zebra
	}
}
