/*
 * Shows the end-of-level results screen and applies the run's outcome to saved progress. Show
 * updates stamina, the dynamic difficulty multiplier, coins, distance totals, reached level and
 * analytics, and saves to the cloud. It then starts the ShowInternal coroutine, which pauses time
 * and builds one unscaled DOTween sequence that fades in the panel, counts up coins and level
 * score, and reveals a new highscore and a reward box. CheckAnyKey runs alongside and jumps the
 * sequence to its end on any key or touch. ShowOnComplete then restores input, starts a stamina
 * cooldown when stamina is spent, and makes the reward box clickable; Hide sets time scale back to
 * 1.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Google2u;
using System.Collections;
using System.Linq;
using Facebook.Unity;
using GameAnalyticsSDK;
using SmartLocalization;
using THUtils;
using _WildCity;
using _WildCity.Map;
using _WildCity.Menu;
using _WildCity.PowerUp;
using _WildCity.Procedual;
using _WildCity.Rewards;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ResultsMenu : MenuBase<ResultsMenu>
{
    /// <summary>
    /// Real-time seconds waited before the results appear after a finished level; the next field is
    /// the wait after a loss. Both are skipped when Show is called with doDelay false.
    /// </summary>
    [SerializeField] private float _popupDelayWon = 0.3f;
    [SerializeField] private float _popupDelayLost = 1f;
    /// <summary>
    /// Extra interval in the sequence between the level-score count-up and the highscore count-up;
    /// it is only appended on a new highscore.
    /// </summary>
    [SerializeField] private float _stepsHighscorePause = 1.5f;

    [SerializeField] private GameObject _starsHolder;
    [SerializeField] private GameObject[] _stars;
    [SerializeField] private Text _timeText;
    [SerializeField] private GameObject _timeParent;
    [SerializeField] private Text _coinsText;
    [SerializeField] private GameObject _coinsParent;
    [SerializeField] private GameObject _wonTextHolder;
    [SerializeField] private Text _wonText;
    [SerializeField] private GameObject _lostTextHolder;
    [SerializeField] private GameObject _animalTiredTextHolder;
    [SerializeField] private GameObject _animalTiredInfoBox;
    [SerializeField] private GameObject _hintBox;
    [SerializeField] private GameObject _rewardBoxParent;
    [SerializeField] private Image _rewardBoxImage;
    [SerializeField] private Text _rewardBoxNameText;
    [SerializeField] private GameObject _pauseButton;
    [SerializeField] private GameObject _showAdButton;

    // Progressbar
    [SerializeField] private Text _scoreText;
    [SerializeField] private Image _scoreBarSteps;
    [SerializeField] private Image _scoreBarHighscore;
    [SerializeField] private GameObject _stepsText;
    [SerializeField] private GameObject _newHighscoreText;

    [SerializeField] private GameObject _resultsBG;
    [SerializeField] private Text _continueButtonText;

    // Level Info
    [SerializeField] private Text _levelText;
    [SerializeField] private Image _animalImage;

    [SerializeField] private AudioClip _levelWonSound;

    /// <summary>
    /// While true, CheckAnyKey fast-forwards the sequence on input; ShowOnComplete clears it, which
    /// ends that loop.
    /// </summary>
    private bool _checkAnyKey;
    /// <summary>
    /// The results animation, which runs on unscaled time because Time.timeScale is 0 while it
    /// plays.
    /// </summary>
    private Sequence _sequence;

    /// <summary>
    /// ScoreLevel as seen by the previous Show on this instance, so each call credits only newly
    /// gained distance. For example, ScoreLevel 500 and then 800 gives differences of 500 and then
    /// 300.
    /// </summary>
    int distanceLastTime = 0;
    /// <summary>
    /// Coins credited for this result, including any ad doubling; TrackLevelLoot reports this
    /// value.
    /// </summary>
    private int _coinLoot;

    /// <summary>
    /// Fetched and given its click listener on the first Show only, so the listener is added once.
    /// </summary>
    private Button _rewardBoxButton;
    /// <summary>
    /// The event system disabled while the results animate; it is kept so the same instance is
    /// re-enabled afterwards.
    /// </summary>
    private EventSystem _eventSystem;
    private bool _doubleCoinsAnim;
    /// <summary>
    /// Read by TrackLevelLoot, which sends a Fail progression event only for an unfinished level.
    /// </summary>
    private bool _hasFinishedLevel;
    /// <summary>
    /// Expects ScoreManager to hold the level's final values. coinCount is added to the inventory
    /// here, and doDelay false skips the popup wait.
    /// </summary>
    public void Show(bool hasFinishedLevel, int coinCount, int diamondCount, bool doDelay = true)
    {        
        _hasFinishedLevel = hasFinishedLevel;
        if (_rewardBoxButton == null)
        {
            _rewardBoxButton = _rewardBoxImage.GetComponent<Button>();
            // On click, the listener reports the loot, loads the Loading scene, and then, through
            // a zero-delay call on CloudManager, loads the Menu scene.
            _rewardBoxButton.onClick.AddListener(()=> {
                this.TrackLevelLoot();
                SceneManager.LoadScene("Loading");
                THUtils.Singleton<CloudManager>.Instance.DelayExecSpecial(0f, () =>
                {
                    SceneManager.LoadScene("Menu");
                });

            });
        }

        // Sets the "powerupusage" PlayerPrefs value to 1 when no powerup was used this session and
        // LevelReached is at least 0.
        if (Singleton<PowerupManager>.Instance.PowerupsUsedThisSession == 0)
        {
            if (Trollpants.CloudOnce.CloudVariables.LevelReached >= 0)
            {
                PlayerPrefs.SetInt("powerupusage", 1);
            }
        }

        // Stamina handling
        if (MapManager.Instance.Parameters.LevelNumber == 1 && hasFinishedLevel)
        {
            PlayerInventory.SelectedAnimalInfo.Stamina = 0;
        }
        else if (MapManager.Instance.Parameters.LevelNumber <= 4)
        {
            PlayerInventory.SelectedAnimalInfo.Stamina = GSPowerupSystemConfig.Instance
                .GetRow(GSPowerupSystemConfig.rowIds.Stamina)._PerLevel[0];
        }

        // A run with at least one death lowers the multiplier by 2% and a deathless run raises it
        // by 1%. The result is clamped to 0.8–1.2; for example, 1.19 × 1.01 = 1.2019 clamps to
        // 1.2.
        if (Player.Instance.DeathCount > 0)
        {
            Trollpants.CloudOnce.CloudVariables.DynamicDifficultyMultiplier *= 0.98f;
        }
        else
        {
            Trollpants.CloudOnce.CloudVariables.DynamicDifficultyMultiplier *= 1.01f;
        }
        Trollpants.CloudOnce.CloudVariables.DynamicDifficultyMultiplier = Mathf.Clamp(Trollpants.CloudOnce.CloudVariables.DynamicDifficultyMultiplier, 0.8f, 1.2f);
        gameObject.SetActive(true);
        _pauseButton.SetActive(false);

        // Any running powerup is cancelled before the results take over.
        if (PowerupManager.Instance.ActivePowerup != null)
        {
            PowerupManager.Instance.ActivePowerup.Cancel();
        }

        if (hasFinishedLevel)
        {
            // Called before ScoreLevel is read below, so the distance used here is read after the
            // finish has been recorded.
            ScoreManager.Instance.FinishedLevel(DifficultyManager.LevelLength);
        }

        int playerDistance = ScoreManager.Instance.ScoreLevel;
        Debug.Log("TotalPlayerDistance: " + playerDistance);
        int playerDistanceDiff = playerDistance - distanceLastTime;
        distanceLastTime += playerDistanceDiff;
        // The reward box is chosen from the level number, the distance gained since the last Show,
        // and whether the level was finished. A box also switches the continue button label to the
        // reward text.
        GSBoxConfig.rowIds? boxId = PerDistanceBoxes.CheckRewardBox(MapManager.Instance.Parameters.LevelNumber, playerDistanceDiff, hasFinishedLevel);
        Sprite rewardBoxSprite = null;
        if (boxId.HasValue)
        {
            rewardBoxSprite = RewardBoxSettings.Instance.GetRewardBoxSprite(boxId.Value);
            _continueButtonText.text = LanguageManager.Instance.GetTextValue("Menu.Button.GetReward");
        }
        else
        {
            _continueButtonText.text = LanguageManager.Instance.GetTextValue("Menu.Button.Continue");
        }
        // Collected coins go into the inventory and into MenuCountCoins, and _coinLoot starts from
        // them.
        PlayerInventory.AddCoins(coinCount, false, "collectedInGame");
        PlayerInventory.MenuCountCoins += coinCount;
        _coinLoot = coinCount;
        
        Trollpants.CloudOnce.CloudVariables.TotalPlayerDistance += playerDistanceDiff;
        int starCount = 1;
        if (hasFinishedLevel)
        {
            // LevelReached only moves forward: replaying a lower level keeps it, and WonLastLevel
            // is set only when a new level is reached.
            if (MapManager.Instance.Parameters.LevelNumber > Trollpants.CloudOnce.CloudVariables.LevelReached)
            {
                Trollpants.CloudOnce.CloudVariables.LevelReached = MapManager.Instance.Parameters.LevelNumber;
                LevelSelectionMenu.WonLastLevel = true;
            }
            MapManager.LastPlayedLevel = MapManager.Instance.Parameters.LevelNumber;
            Singleton<AudioManager>.Instance.PlayEffect(_levelWonSound);
        }

        // Highscore  
        uint highscore = Trollpants.CloudOnce.CloudVariables.Highscore;
        Dictionary<string, string> scores = new Dictionary<string, string>() { {"score", highscore.ToString()} };
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.API("/me/scores", HttpMethod.POST, null, scores);
        }

        // Saves all the cloud variable changes made above in one call.
        Singleton<CloudManager>.Instance.Save();



        // Only the Complete event is sent here; TrackLevelLoot sends the Fail event when the
        // reward box is pressed.
        GAProgressionStatus gaStatus = hasFinishedLevel ? GAProgressionStatus.Complete : GAProgressionStatus.Fail;
        if (gaStatus == GAProgressionStatus.Complete)
        {

            GameAnalytics.NewProgressionEvent(gaStatus, "Level." + MapManager.Instance.Parameters.LevelNumber, "Distance." + ScoreManager.Instance.ScoreLevel, ScoreManager.Instance.ScoreTotal);
        }

        // Exactly one of the death and endgame menu objects is active, chosen by the outcome.
        DeathMenu.Instance.gameObject.SetActive(!hasFinishedLevel);
        EndgameMenu.Instance.gameObject.SetActive(hasFinishedLevel);

        
        // The reward box name key is empty when there is no box; ShowInternal still passes it to
        // localization.
        StartShowInternal(hasFinishedLevel, coinCount, starCount, playerDistance, ScoreManager.Instance.DiamondCount, rewardBoxSprite, boxId.HasValue ? GSBoxConfig.Instance.GetRow(boxId.Value)._NameKey : string.Empty, doDelay);

    }



    /// <summary>
    /// Show star on results menu and save progress.
    /// </summary>
    /// <param name="starCount">Amount of stars the player wants.</param>
    private void SaveStars(int starCount, int levelNumber)
    {
        // Stars are stored as comma-separated counts indexed by level number. The array grows so
        // that levelNumber is a valid index; for example, "3,2" with level 4 becomes [3,2,0,0,0].
        // Only an improvement is written back and saved.
        int[] stars = new int[0];

        if (!string.IsNullOrEmpty(Trollpants.CloudOnce.CloudVariables.LevelStars))
        {
            stars = Trollpants.CloudOnce.CloudVariables.LevelStars.Split(',').Select((string i) => int.Parse(i)).ToArray();
        }

        if (stars.Length <= levelNumber)
        {
            Array.Resize(ref stars, levelNumber + 1);
        }

        if (starCount > stars[levelNumber])
        {
            stars[levelNumber] = starCount;
            Trollpants.CloudOnce.CloudVariables.LevelStars = string.Join(",", stars.Select((int i) => i.ToString()).ToArray());
            Singleton<CloudManager>.Instance.Save();
        }
    }

    /// <summary>
    /// Note that the coroutine's parameter order moves delay to second place.
    /// </summary>
    private Coroutine StartShowInternal(bool hasFinishedLevel, int coinCount, int starCount, int playerDistance, int diamondCount, Sprite rewardBoxSprite, string rewardBoxName, bool delay = true)
    {
        return StartCoroutine(ShowInternal(hasFinishedLevel, delay, coinCount, starCount, playerDistance, diamondCount, rewardBoxSprite, rewardBoxName));
    }
    
    private IEnumerator ShowInternal(bool hasFinishedLevel, bool delay, int coinCount, int starCount, int playerDistance, int diamondCount, Sprite rewardBoxSprite, string rewardBoxName)
    {
        // Input stays off until ShowOnComplete and CheckAnyKey enable it again.
        _eventSystem = EventSystem.current;
        _eventSystem.enabled = false;

        _timeText.text = "0:00";
        _coinsText.text = "0";
        _scoreText.text = "0/" + MapManager.Instance.LevelLength;
        // The double-coins ad button shows only when coins were collected and LevelNumber is above
        // 1. Ad callbacks are registered under the same level condition.
        _showAdButton.SetActive(ScoreManager.Instance.CoinCount > 0 && THUtils.Singleton<MapManager>.Instance.Parameters.LevelNumber > 1);
        if (THUtils.Singleton<MapManager>.Instance.Parameters.LevelNumber > 1) // 19.09 Don't show ad on first 2 levels
        {
            Singleton<AdManager>.Instance.SetAdData(DoublePoints, AdFailed, LanguageManager.Instance.GetTextValue("Ad.DoubleCoins"), "DoubleCoins");
        }
        
        // The button starts invisible and is faded in by the sequence.
        _showAdButton.GetComponent<CanvasGroup>().alpha = 0;
        _scoreBarSteps.fillAmount = 0;
        _scoreBarHighscore.fillAmount = 0;
        // The displayed level is one higher than LevelNumber.
        _levelText.text = (MapManager.Instance.Parameters.LevelNumber +1).ToString(); // for good looks
        
        
        if (delay)
        {
            // Real-time wait, so it is unaffected by the time scale.
            yield return new WaitForSecondsRealtime(hasFinishedLevel ? _popupDelayWon : _popupDelayLost);
        }
        // A loss while LevelReached is below 0 skips the results entirely and reloads the game
        // level.
        if (Trollpants.CloudOnce.CloudVariables.LevelReached < 0 && !hasFinishedLevel)
        {
            MapManager.LoadGameLevel(true);
            yield break;
        }

        // From here the game is paused; every tween below must run with SetUpdate(true) to play.
        Time.timeScale = 0;
        
        _wonTextHolder.SetActive(hasFinishedLevel);
        _animalTiredInfoBox.SetActive(false);
        _lostTextHolder.SetActive(false);
        _animalTiredTextHolder.SetActive(false);
        _hintBox.SetActive(false);
        _rewardBoxButton.interactable = false;

        if (!hasFinishedLevel)
        {
            _lostTextHolder.SetActive(true);
        }

        _resultsBG.SetActive(true);

        // CheckAnyKey starts before this show's sequence is assigned, which is why it checks
        // _sequence for null.
        _checkAnyKey = true;
        StartCoroutine(CheckAnyKey());

        // The steps play in this order: panel fade (0.3 s), pause (0.2 s), coin count-up, ad
        // button fade, pause, then the level score count-up, followed optionally by the highscore
        // and the reward box.
        _sequence = DOTween.Sequence();
        _sequence.SetUpdate(true);

        const float tweenDuration = 0.300f;
        const float tweenPause = 0.200f;

        _sequence.Append(GetComponent<CanvasGroup>().DOFade(1.0f, tweenDuration));
        _sequence.AppendInterval(tweenPause);

            _starsHolder.SetActive(false);
            _timeParent.SetActive(false);
            _coinsParent.SetActive(true);
            _sequence.Append(_coinsText.DOText(coinCount.ToString(), tweenDuration));
            
        _sequence.Append(_showAdButton.GetComponent<CanvasGroup>().DOFade(1, tweenDuration));
        _sequence.AppendInterval(tweenPause);
        
        int levelScore = 0;
        int maxLevelScore = MapManager.Instance.LevelLength;
        _newHighscoreText.SetActive(false); 
        _stepsText.SetActive(true);
        int scoreLevel = ScoreManager.Instance.ScoreLevel;
        // Tweens levelScore from 0 to ScoreLevel, updating the label and the bar; for example, 150
        // of 300 shows "150/300" with the bar half full.
        _sequence.Append(DOTween.To(() => levelScore, (value) =>
        {
            levelScore = value;
            float t = (float) levelScore/(float) maxLevelScore;
            _scoreText.text = levelScore + "/" + maxLevelScore;
            _scoreBarSteps.fillAmount = t;
        }, scoreLevel, tweenDuration));
        
        // Highscore!
        bool newHighscore = ScoreManager.Instance.NewHighscore;
        // On a new highscore the sequence pauses, swaps the steps label for the highscore label,
        // and counts from 0 to ScoreTotal, with the bar reaching full at the end.
        if (newHighscore)
        {
            _sequence.AppendInterval(_stepsHighscorePause);
            int highscore = 0;
            _sequence.AppendCallback(()=> { _newHighscoreText.SetActive(true); _stepsText.SetActive(false); });
            _sequence.Append(DOTween.To(() => highscore, (value) =>
            {
                highscore = value;
                float t = (float)highscore / (float)ScoreManager.Instance.ScoreTotal;
                _scoreText.text = highscore.ToString();
                _scoreBarHighscore.fillAmount = t;
            }, ScoreManager.Instance.ScoreTotal, tweenDuration));
            
            if (FacebookHandler.Instance != null)
            {
                FacebookHandler.Instance.SetScores();
            }
        }
        // Rewardbox
        _rewardBoxParent.SetActive(rewardBoxSprite != null);
        _rewardBoxImage.sprite = rewardBoxSprite;
        _rewardBoxNameText.text = LanguageManager.Instance.GetTextValue(rewardBoxName);
        if (rewardBoxSprite != null)
        {
            _sequence.AppendInterval(tweenPause);
            var canvasGroup = _rewardBoxParent.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;
            _sequence.Append(canvasGroup.DOFade(1, tweenDuration));
        }


        // The death or endgame menu is shown right away, while the sequence is still playing.
        if (!hasFinishedLevel)
        {
            DeathMenu.Instance.Show();
        }
        else
        {
            EndgameMenu.Instance.Show();
        }

        // Also fires when CheckAnyKey forces the sequence to complete with callbacks.
        _sequence.OnComplete(ShowOnComplete);
        // The coroutine ends once the sequence is built; the sequence then plays on its own.
        yield return null;
    }

    /// <summary>
    /// Ends any-key checking and makes the reward box clickable. When stamina is 0 or less, sets a
    /// cooldown end time in local time: the minutes come from the config list indexed by animal
    /// level minus one, so a level 1 animal uses the first entry. The event system is re-enabled
    /// through a zero-delay call.
    /// </summary>
    private void ShowOnComplete()
    {
        ChangeCanvasState(true);
        _checkAnyKey = false;
        Debug.Log("Stamina: " + PlayerInventory.SelectedAnimalInfo.Stamina);
        if (PlayerInventory.SelectedAnimalInfo.Stamina <= 0)
        {
            Singleton<TutorialManager>.Instance.CheckNotificationPopup();
            var cooldowns = GSPowerupSystemConfig.Instance
                    .GetRow(GSPowerupSystemConfig.rowIds.StaminaCooldown)._PerLevel;
            PlayerInventory.SelectedAnimalInfo.StaminaCooldownFinishTime = DateTime.Now +
                                                                           TimeSpan.FromMinutes(cooldowns[PlayerInventory.SelectedAnimalInfo.Level - 1]);
            PlayerInventory.Save();
        }
        _rewardBoxButton.interactable = true;
        Debug.Log("XXX 1 Eventsystem: " + _eventSystem.enabled);
        this.DelayExec(0.0f, () =>
        {
            Debug.Log("XXX 2 Eventsystem: " + _eventSystem.enabled);
            _eventSystem.enabled = true;
            Debug.Log("XXX 3 Eventsystem: " + _eventSystem.enabled);
        });
    }
    /// <summary>
    /// Each frame while the flag is set, any key or touch jumps the sequence to its end and fires
    /// its callbacks. Once the flag clears, it enables the event system after 0.1 s and again after
    /// a further 0.3 s of real time.
    /// </summary>
    private IEnumerator CheckAnyKey()
    {
        while (_checkAnyKey)
        {
            // the first results of a level have no sequence yet when the check starts
            if ((Input.anyKey || Input.touchCount > 0) && _sequence != null)
            {
                _sequence.Complete(true);
            }
            yield return null;
        }
        Debug.Log("XXX - 1");
        yield return new WaitForSecondsRealtime(0.1f); // Buffer for having pressed any key
        Debug.Log("XXX - 2");
            
            Debug.Log("XXX 4 Eventsystem: " + _eventSystem.enabled + " - " + (EventSystem.current == _eventSystem));
            _eventSystem.enabled = true;
            Debug.Log("XXX 5 Eventsystem: " + _eventSystem.enabled + " - " + (EventSystem.current == _eventSystem));
            yield return new WaitForSecondsRealtime(0.3f); // Buffer for having pressed any key
            Debug.Log("XXX 6 Eventsystem: " + _eventSystem.enabled + " - " + (EventSystem.current == _eventSystem));
            _eventSystem.enabled = true;
            Debug.Log("XXX 7 Eventsystem: " + _eventSystem.enabled + " - " + (EventSystem.current == _eventSystem));
    }

    /// <summary>
    /// Resumes game time, hides the results background and canvas, and brings back the pause
    /// button.
    /// </summary>
    public void Hide()
    {       
        Time.timeScale = 1;
        _resultsBG.SetActive(false);
        ChangeCanvasState(false);
        _pauseButton.SetActive(true);
    }


    /// <summary>
    /// Ad success callback: it adds CoinCount a second time to the inventory and to _coinLoot.
    /// After 0.1 s, an unscaled sequence waits 1 s and retypes the coin label to twice CoinCount,
    /// for example 25 becomes "50".
    /// </summary>
    public void DoublePoints()
    {
        GameAnalytics.NewDesignEvent("adwatched:doublecoins:success", 1f);
        PlayerInventory.AddCoins(ScoreManager.Instance.CoinCount, false, string.Empty); // Add them normally
        _coinLoot += ScoreManager.Instance.CoinCount;
        Debug.Log(UnityQuery.Log.WithTimestamp("XYZ coin double start"));
        this.DelayExec(0.1f, () =>
        {
            Sequence seq = DOTween.Sequence();
            seq.SetUpdate(true);
            seq.AppendInterval(1f);
            seq.Append(_coinsText.DOText((ScoreManager.Instance.CoinCount*2).ToString(), 0.3f).SetUpdate(true));
            seq.OnComplete(() => { Debug.Log(UnityQuery.Log.WithTimestamp("XYZ coin double end")); });
        });
        
    }

    /// <summary>
    /// Ad failure callback: it only records the failure, and no coins are added.
    /// </summary>
    public void AdFailed()
    {
        GameAnalytics.NewDesignEvent("adwatched:doublecoins:failed", 0);
    }
    /// <summary>
    /// Reports _coinLoot, including any ad doubling, as a Coins source from the level.
    /// </summary>
    public void TrackLevelLoot()
    {
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Coins", _coinLoot, "Level", "Level");
        GAProgressionStatus gaStatus = GAProgressionStatus.Fail;
        // a finished level sent its Complete event when the results showed
        if (!_hasFinishedLevel)
            GameAnalytics.NewProgressionEvent(gaStatus, "Level." + MapManager.Instance.Parameters.LevelNumber, "Distance." + ScoreManager.Instance.ScoreLevel, ScoreManager.Instance.ScoreTotal);
    }
}
