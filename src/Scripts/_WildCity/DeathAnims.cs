namespace _WildCity
{
	/// <summary>
	/// The death animation of the player; the names are the animator triggers.
	/// </summary>
	public enum DeathAnims
	{
		Generic,
		Drowning
	}
}
