namespace _WildCity.Map
{
    /// <summary>
    /// A rotation around the up axis, the value is the angle in degrees.
    /// </summary>
    public enum Direction
    {
        D0 = 0,
        D90 = 90,
        D180 = 180,
        D270 = 270
    }
}
