namespace _WildCity.Data
{
	/// <summary>
	/// The names are the row ids of GSPowerupConfig.
	/// </summary>
	public enum PowerupType
	{
		Dash,
		RescueRing,
		Shield,
		Invincibility,
		CoinMagnet,
		BirdCall,
		PowerShot,
		SlowMotion,
		HordeCall
	}
}
