/*
 * Lays out a six-row tutorial stretch. After the base fill it spawns a crossing street over the
 * full length, registers each of its rows as a horizontal lane, and places the bird-call graphics
 * prefab at the section origin.
 */
using _WildCity.Map;
using _WildCity.Procedual;
using UnityEngine;

public class BirdCallPowerupTutorialSection : Section {
    
    [SerializeField]
    private Transform _birdCallGraphicsSection;

    public override int Length {
        get { return 6; }
    }

    protected override internal void OnCreateSection() {

    }

    protected override void FillGameplayLayout()
    {
        
    }
    public override void Fill(GameplayLayout gameplayLayout, GenericGraphicsLayout genericGraphicsLayout)
    {
        base.Fill(gameplayLayout, genericGraphicsLayout);
       
        SpecialVisuals.SpawnCrossingStreet(new Point(0, 0), this, Length);
        // Registers rows LogicalStartPosition to LogicalStartPosition + 5 in HorizontalBlocked
        // only, because dontSpawnStreet keeps its false default.
        for (int i = 0; i < Length; i++)
        {
            SectionMapGenerator.RegisterHorizontalLane(LogicalStartPosition + i);
        }
        genericGraphicsLayout.AddPrefab(Point.Zero, CurrentCurve, _birdCallGraphicsSection, new Point(1, 6));
    }
}
