namespace _WildCity.Map
{
    /// <summary>
    /// The edge of the camera view a distance function waits for.
    /// </summary>
    public enum Edge
    {
        Top,
        Bottom
    }
}
