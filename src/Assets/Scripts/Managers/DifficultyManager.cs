/*
 * Computes per-level difficulty values from the level number in MapManager's parameters and the
 * tuning in DifficultySettings. DifficultyFactor maps the level to 0..1 through the global curve,
 * or returns the editor override. GetValue, GetRange and GetRandom interpolate between easy and
 * hard values using a section curve evaluated at that factor. The factor, level length, path
 * curviness and curve distance are computed on first read and cached in static fields until
 * ClearCachedValues resets them. The star times are recomputed on every read.
 */
using System;
using UnityEngine;
using _WildCity.Map;
using AdvancedInspector;
using THUtils;

public static class DifficultyManager
{
    /// <summary>
    /// When set, this replaces the computed factor on every read. ClearCachedValues does not reset
    /// it.
    /// </summary>
    public static float? DifficultyFactorEditorOverride = null;
    /// <summary>
    /// In these cache fields a negative value, or null for the range, means not yet computed.
    /// </summary>
    private static float _difficultyFactorCached = -1;
    private static int _levelLengthCached = -1;
    private static float _playerPathCurvinessCached = -1;
    private static RangeInt? _curveDistanceCached = null;
    /// <summary>
    /// Keys at (0,0) and (1,1) with tangents of 1 form a straight line, so between 0 and 1 this
    /// curve returns its input. The overloads without a section curve use it.
    /// </summary>
    private readonly static AnimationCurve _curve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));

    public static float DifficultyFactor
    {
        get
        {
            if (DifficultyFactorEditorOverride.HasValue)
            {
                return DifficultyFactorEditorOverride.Value;
            }

            if (_difficultyFactorCached < 0)
            {
                // Example: level 10 with MaxDifficultyInLevel 40 gives 0.25 before the global
                // curve; levels past the maximum clamp to 1. A negative curve result is not kept,
                // because negatives mean not cached, so it would be recomputed on each read.
                _difficultyFactorCached = Mathf.Clamp01(MapManager.Instance.Parameters.LevelNumber / (float)DifficultySettings.Instance.MaxDifficultyInLevel);
                _difficultyFactorCached = DifficultySettings.Instance.GlobalDifficultyCurve.Evaluate(_difficultyFactorCached);
                if (Application.isPlaying)
                {
                    // Logged only when the value is computed and only in play mode. LevelLength
                    // and ThreeStarsTime do not read DifficultyFactor, so building the message
                    // does not recurse.
                    Debug.Log("Difficulty: " + _difficultyFactorCached * 100 + "% - Level Length: " + LevelLength + " - 3 Star Time: " + ThreeStarsTime + " - Dynamic Difficulty Multiplier: " + Trollpants.CloudOnce.CloudVariables.DynamicDifficultyMultiplier);
                }
            }

            return _difficultyFactorCached;
        }
    }

    public static int GetLevelLengthForLevel(int level)
    {
        // Up to the maximum level, the length curve gives the length directly. Beyond it, length
        // grows linearly from the curve's value at the maximum. Example: maximum 40, a curve value
        // of 200 there and a multiplier of 5 give level 43 a length of 215.
        if (level <= DifficultySettings.Instance.MaxDifficultyInLevel)
        {
            return Mathf.RoundToInt(DifficultySettings.Instance.LevelLengthCurve.Evaluate(level));
        }
        return Mathf.RoundToInt(DifficultySettings.Instance.LevelLengthCurve.Evaluate(DifficultySettings.Instance.MaxDifficultyInLevel) 
            + (level - DifficultySettings.Instance.MaxDifficultyInLevel) * DifficultySettings.Instance.LevelLengthMultiplicatorAfterMaxLevel);
    }

    public static int LevelLength
    {
        get
        {
            if (_levelLengthCached < 0)
            {
                _levelLengthCached = GetLevelLengthForLevel(MapManager.Instance.Parameters.LevelNumber);
            }

            return _levelLengthCached;
        }
    }

    public static float PlayerPathCurvinessPercent
    {
        get
        {
            if (_playerPathCurvinessCached < 0)
            {
                _playerPathCurvinessCached = DifficultySettings.Instance.PlayerPathCurviness.Evaluate(DifficultyFactor) * 100f;
            }

            return _playerPathCurvinessCached;
        }
    }

    public static RangeInt CurveDistance
    {
        get
        {
            if (!_curveDistanceCached.HasValue)
            {
                // A per-level override wins and is cached at once, skipping the start-level rule.
                for (int i = 0; i < DifficultySettings.Instance.CurveDistanceOverrides.Length; i++)
                {
                    if (DifficultySettings.Instance.CurveDistanceOverrides[i].Level == MapManager.Instance.Parameters.LevelNumber)
                    {
                        _curveDistanceCached = DifficultySettings.Instance.CurveDistanceOverrides[i].CurveDistance;
                        return _curveDistanceCached.Value;
                    }
                }

                // Levels before StartCurvesInLevel get int.MaxValue at both ends of the range;
                // later levels interpolate the easy and hard distances.
                if (MapManager.Instance.Parameters.LevelNumber < DifficultySettings.Instance.StartCurvesInLevel)
                {
                    _curveDistanceCached = new RangeInt(int.MaxValue, int.MaxValue);
                }
                else
                {
                    _curveDistanceCached = GetRange(DifficultySettings.Instance.EasyCurveDistance, DifficultySettings.Instance.HardCurveDistance, _curve);
                }
            }

            return _curveDistanceCached.Value;
        }
    }

    public static AnimationCurve DefaultDifficultyCurve
    {
        get
        {
            return _curve;
        }
    }

    public static float ThreeStarsTime
    {
        get
        {
            // Uses the same clamped level ratio as DifficultyFactor, but neither the global curve
            // nor the editor override, and the result is not cached.
            var multiplicator = DifficultySettings.Instance.LengthTimeHighscoreMultiplier.Evaluate(Mathf.Clamp01(MapManager.Instance.Parameters.LevelNumber / (float)DifficultySettings.Instance.MaxDifficultyInLevel));
            return LevelLength * multiplicator;
        }
    }

    public static float TwoStarsTime
    {
        get { return ThreeStarsTime * DifficultySettings.Instance.TwoStarsMultiplier; }
    }

    public static float OneStarsTime
    {
        get { return ThreeStarsTime * DifficultySettings.Instance.OneStarsMultiplier; }
    }

    public static float GetLerp(AnimationCurve sectionCurve)
    {
        var curveValue = sectionCurve.Evaluate(DifficultyFactor);
        // Multiplying and dividing by DifficultyFactor leaves the curve value. When the factor is
        // 0 the expression is NaN, so the result becomes 0 even if the curve is nonzero there.
        var lerp = DifficultyFactor * (curveValue / DifficultyFactor);
        if (float.IsNaN(lerp))
        {
            lerp = 0;
        }

        return lerp;
    }

    public static float GetRandom(RangeFloat easy, RangeFloat hard, AnimationCurve sectionCurve)
    {
        var lerp = GetLerp(sectionCurve);
        // Both bounds use the same lerp. Example: easy 2..4 and hard 6..10 at lerp 0.5 give a draw
        // between 4 and 7.
        var outMin = Mathf.Lerp(easy.min, hard.min, lerp);
        var outMax = Mathf.Lerp(easy.max, hard.max, lerp);
        return UnityEngine.Random.Range(outMin, outMax);
    }

    public static float GetRandom(RangeFloat easy, RangeFloat hard)
    {
        return GetRandom(easy, hard, _curve);
    }

    public static int GetRandom(RangeInt easy, RangeInt hard, AnimationCurve sectionCurve)
    {
        var lerp = GetLerp(sectionCurve);
        var outMin = Mathf.Lerp(easy.min, hard.min, lerp);
        var outMax = Mathf.Lerp(easy.max, hard.max, lerp);
        // The float draw is rounded, so bounds of 4 and 7 can yield any integer from 4 to 7.
        return Mathf.RoundToInt(UnityEngine.Random.Range(outMin, outMax));
    }


    public static int GetRandom(RangeInt easy, RangeInt hard)
    {
        return GetRandom(easy, hard, _curve);
    }

    public static RangeFloat GetRange(RangeFloat easy, RangeFloat hard, AnimationCurve sectionCurve)
    {
        var lerp = GetLerp(sectionCurve);
        var outMin = Mathf.Lerp(easy.min, hard.min, lerp);
        var outMax = Mathf.Lerp(easy.max, hard.max, lerp);
        return new RangeFloat(outMin, outMax);
    }

    public static RangeFloat GetRange(RangeFloat easy, RangeFloat hard)
    {
        return GetRange(easy, hard, _curve);
    }

    public static RangeInt GetRange(RangeInt easy, RangeInt hard, AnimationCurve sectionCurve)
    {
        var lerp = GetLerp(sectionCurve);
        var outMin = Mathf.Lerp(easy.min, hard.min, lerp);
        var outMax = Mathf.Lerp(easy.max, hard.max, lerp);
        // Each bound is rounded to the nearest integer on its own. Mathf.RoundToInt rounds halves
        // to even, so 2.5 becomes 2.
        return new RangeInt(Mathf.RoundToInt(outMin), Mathf.RoundToInt(outMax));
    }

    public static RangeInt GetRange(RangeInt easy, RangeInt hard)
    {
        return GetRange(easy, hard, _curve);
    }

    public static float GetValue(float easy, float hard, AnimationCurve sectionCurve)
    {
        var lerp = GetLerp(sectionCurve);
        return Mathf.Lerp(easy, hard, lerp);
    }

    public static float GetValue(float easy, float hard)
    {
        return GetValue(easy, hard, _curve);
    }

    public static void ClearCachedValues()
    {
        // Needed whenever the level changes; otherwise cached values from the previous level
        // persist.
        _difficultyFactorCached = -1;
        _levelLengthCached = -1;
        _playerPathCurvinessCached = -1;
        _curveDistanceCached = null;
    }
}
