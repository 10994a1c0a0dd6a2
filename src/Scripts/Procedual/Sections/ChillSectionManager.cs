/*
 * Inserts ChillSection pieces at randomly spaced logical positions. Initialize schedules the first
 * position, and CheckCurve-style polling through CheckChillSection reschedules each time a
 * scheduled position is passed.
 */
using _WildCity.Procedual;
using _WildCity.Procedual.Sections;
using System;
using UnityEngine;

public static class ChillSectionManager
{
    private static int _nextChillSectionPosition;

    public static void Initialize()
    {
        _nextChillSectionPosition = GetChillSectionDistance();
    }

    public static void CheckChillSection(Section lastSection)
    {
        if (_nextChillSectionPosition < SectionMap.ContinuousParameters.LogicalPosition && SectionMap.ContinuousParameters.DistanceToLevelEnd > 15)
        {
            // A chill section never directly follows a vertical section or an after-curve section.
            // The schedule still advances, so a skipped slot is not retried on the next call.
            if (!(lastSection is VerticalSectionBase) && !(lastSection is AfterCurveSection))
            {
                SectionMapGenerator.SpawnNext(UnityEngine.Object.Instantiate(SectionAtlas.GetCodeSectionByType<ChillSection>()));
            }

            _nextChillSectionPosition = SectionMap.ContinuousParameters.LogicalPosition + GetChillSectionDistance();
        }
    }

    private static int GetChillSectionDistance()
    {
        // Draws a distance between the easy and hard chill distances from DifficultySettings.
        return DifficultyManager.GetRandom(THUtils.ScriptableSingleton<DifficultySettings>.Instance.EasyChillSectionDistance, THUtils.ScriptableSingleton<DifficultySettings>.Instance.HardChillSectionDistance);
    }
}
