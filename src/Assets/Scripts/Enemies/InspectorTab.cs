namespace _WildCity.Enemies
{
    public enum InspectorTab
    {
        Generic,
        Collision
    }
}
