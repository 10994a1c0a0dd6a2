using System;
using _WildCity.Map;
using Trollpants.CloudOnce;

/// <summary>
/// The score of the running level: the distance gained (ScoreLevel), the distance over all levels up to here
/// (ScoreTotal, what the highscore and the friends' scores count) and the coins and diamonds collected.
/// </summary>
public class ScoreManager : THUtils.Singleton<ScoreManager>
{
    public event Action ScoreChanged;

    private int _scoreLevel;
    private int _previousLevelsLength = -1;
    private int _coinCount;
    private int _diamondCount;
    private int _maxCoins;

    public int ScoreLevel
    {
        get { return _scoreLevel; }
    }

    public int ScoreTotal
    {
        get
        {
            if (_previousLevelsLength < 0)
            {
                _previousLevelsLength = 0;
                for (int i = 0; i < THUtils.Singleton<MapManager>.Instance.Parameters.LevelNumber; i++)
                {
                    _previousLevelsLength += DifficultyManager.GetLevelLengthForLevel(i);
                }
            }
            return _previousLevelsLength + _scoreLevel;
        }
    }

    public int CoinCount
    {
        get { return _coinCount; }
    }

    public int DiamondCount
    {
        get { return _diamondCount; }
    }

    /// <summary>
    /// Whether this level beat the highscore the player had before.
    /// </summary>
    public bool NewHighscore { get; private set; }

    public void AddScore(int points)
    {
        _scoreLevel += points;

        if (ScoreTotal > CloudVariables.Highscore)
        {
            CloudVariables.Highscore = (uint)ScoreTotal;
            NewHighscore = true;
        }

        if (ScoreChanged != null)
        {
            ScoreChanged();
        }
    }

    /// <summary>
    /// The level is won: the whole length counts.
    /// </summary>
    public void FinishedLevel(int levelLength)
    {
        if (_scoreLevel < levelLength)
        {
            AddScore(levelLength - _scoreLevel);
        }
    }

    public void OnCoinCollected()
    {
        _coinCount++;
    }

    public void DiamondCollected()
    {
        _diamondCount++;
    }

    /// <summary>
    /// The coins placed in the level.
    /// </summary>
    public void SetMaxCoins(int maxCoins)
    {
        _maxCoins = maxCoins;
    }

    /// <summary>
    /// More coins to get in the level (e.g. the coins in a box).
    /// </summary>
    public void AddMaxCoins(int coins)
    {
        _maxCoins += coins;
    }
}
