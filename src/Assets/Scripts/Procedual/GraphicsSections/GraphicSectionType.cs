namespace _WildCity.Procedual.GraphicsSections
{
    /// <summary>
    /// Which side of a curve a graphics section is placed on.
    /// </summary>
    public enum GraphicSectionType
    {
        Inner,
        Outer
    }
}
