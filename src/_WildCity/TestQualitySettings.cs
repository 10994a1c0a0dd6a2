/*
 * At startup, benchmarks quality levels from highest to lowest and keeps the first one that runs
 * fast enough, then reports it and loads the game level. Each level is applied, one frame is
 * skipped, and frames are counted over _testDuration seconds. A level passes when the average
 * frame time is under 1/40 s (25 ms). If none pass, Low is set.
 */
using _WildCity.Map;
using UnityEngine;

public class TestQualitySettings : MonoBehaviour
{
    [SerializeField]
    private float _testDuration = 0;

    private System.Collections.IEnumerator Start()
    {
        // A high frame cap keeps a lower frame limit from making every level measure the same.
        Application.targetFrameRate = 200;
        yield return new WaitForSecondsRealtime(0.3f);
        var qualityLevels = _WildCity.QualityManager.GetPossibleQualityLevelsInDecreasingOrder();
        var resultingQualityLevel = _WildCity.QualityManager.QualityLevel.Low;
        bool ok = false;
        for (int i = 0; i < qualityLevels.Length; i++)
        {
            resultingQualityLevel = qualityLevels[i];
            _WildCity.QualityManager.CurrentQualityLevel = resultingQualityLevel;
            // Yielding one frame lets the new level take effect before counting starts.
            yield return null;
            int startFrameCount = Time.frameCount;
            yield return new WaitForSeconds(_testDuration);
            int frameCountDelta = Time.frameCount - startFrameCount;
            // Example: 2 seconds and 100 frames give 0.02 s, that is 20 ms, which is under 25 ms,
            // so this level is kept.
            var averageFrameTime = _testDuration / frameCountDelta;
            Debug.Log("Performance Test result " + resultingQualityLevel + " :" + averageFrameTime*1000 + "ms" );
            if (averageFrameTime < (1.0 / 40))
            {
                ok = true;
                break;
            }
        }

        if (! ok)
        {
            resultingQualityLevel = _WildCity.QualityManager.QualityLevel.Low;
            _WildCity.QualityManager.CurrentQualityLevel = _WildCity.QualityManager.QualityLevel.Low;
        }

        // The chosen level, or Low after a full fallback, is sent as an analytics design event
        // before the game level loads.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("qualitySettings:" + resultingQualityLevel);

        _WildCity.Map.MapManager.LoadGameLevel();
    }
}
