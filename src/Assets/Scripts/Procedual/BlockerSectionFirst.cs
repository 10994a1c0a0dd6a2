/*
 * One-row section that runs the base gameplay fill and then puts a blocker on the first point
 * GetFreePlayerPath returns, passing whether that column is sidewalk.
 */
using _WildCity.Map;
using UnityEngine;
using _WildCity.Procedual;

public class BlockerSectionFirst : Section
{
    [SerializeField] private BlockerPrefab _blockerPrefab;
    public override int Length
    {
        get { return 1; }
    }

    protected override internal void OnCreateSection()
    {
    }

    protected override void FillGameplayLayout()
    {
        base.FillGameplayLayout();

        // Only index 0 of the free path receives the blocker.
        var freePath = GetFreePlayerPath()[0];

	    var mapBlocker = new MapElementBlocker(CurrentCurve.Biome.BiomeType, IsLocalXPositionSidewalk(freePath.X), true, _blockerPrefab);
        AddGameplayElement(freePath, mapBlocker);
    }
}
