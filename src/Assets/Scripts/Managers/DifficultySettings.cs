/*
 * Singleton asset of difficulty and level-generation tunables: curves, curve and chill-section
 * distance ranges for easy and hard play, per-level overrides and star multipliers. It holds data
 * only.
 */
using UnityEngine;
using AdvancedInspector;
using THUtils;
using ProceduralToolkit;
using System;

public class DifficultySettings : ScriptableSingleton<DifficultySettings>
{
    /// <summary>
    /// With two keys and zero tangents this eases from 0 to 1 rather than rising linearly.
    /// </summary>
    public AnimationCurve GlobalDifficultyCurve = new AnimationCurve(new Keyframe(0, 0f), new Keyframe(1, 1f));

    /// <summary>
    /// Tangents of 1 at both keys make this a straight line from (0,0) to (1,1).
    /// </summary>
    public AnimationCurve PlayerPathCurviness = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));

    [Help(HelpType.Info, "LevelLength does not use the Difficuly Factor, it just uses the Level Number.")]
    public AnimationCurve LevelLengthCurve = new AnimationCurve(new Keyframe(0, 30f), new Keyframe(100, 150f));
    public CurveDistanceOverride[] CurveDistanceOverrides = new CurveDistanceOverride[0];
    public int StartCurvesInLevel = 10;
    [RangeValue(10, 200)]
    public RangeInt EasyCurveDistance = new RangeInt(20, 70);
    [RangeValue(10, 200)]
    public RangeInt HardCurveDistance = new RangeInt(20, 70);
    [RangeValue(10, 200)]
    public RangeInt EasyChillSectionDistance = new RangeInt(20, 70);
    [RangeValue(10, 200)]
    public RangeInt HardChillSectionDistance = new RangeInt(20, 70);
    public AnimationCurve LengthTimeHighscoreMultiplier = new AnimationCurve(new Keyframe(1, 1), new Keyframe(1, 1));
    public float TwoStarsMultiplier = 1.5f;
    public float OneStarsMultiplier = 2f;
    public int MaxDifficultyInLevel = 100;
    public float LevelLengthMultiplicatorAfterMaxLevel = 0.5f;

    /// <summary>
    /// Pairs a level number with a curve distance range to use for that level.
    /// </summary>
    [Serializable]
    public class CurveDistanceOverride
    {
        public int Level;
        [RangeValue(10, 200)]
        public RangeInt CurveDistance = new RangeInt(20, 70);
    }
}
