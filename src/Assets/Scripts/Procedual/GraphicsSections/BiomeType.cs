namespace _WildCity.Procedual.GraphicsSections
{
	public enum BiomeType
	{
		City,
		Park,
		Zoo
	}
}
