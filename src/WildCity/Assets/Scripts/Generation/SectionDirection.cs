namespace _WildCity.Procedual
{
    /// <summary>
    /// The way the street of a section runs: Right along world x, Left along world z.
    /// Forward and Horizontal are the names the rotation and the horde code use for Right.
    /// </summary>
    public enum SectionDirection
    {
        Right,
        Left,
        Forward = Right,
        Horizontal = Right
    }
}
