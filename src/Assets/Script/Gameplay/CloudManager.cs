/*
 * A persistent singleton that starts the CloudOnce services, reacts to their events, and sends the
 * game either to the first level or to the menu once data has loaded. Awake keeps only the first
 * instance, shows the loading overlay, marks a fresh install when a PlayerPrefs key is absent, and
 * subscribes the handlers that OnDestroy removes. Completing either the load or the initialization
 * counts a game start, ensures a unique ID, schedules a save, and loads the inventory. Saves are
 * throttled through Save and FixedUpdate: a one-second delay, then a five-second block, with a
 * deferred request flushed after the block or on pause.
 */
using System;
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Internal;
using GameAnalyticsSDK;
using UnityEngine;
using THUtils;
using _WildCity;
using Google2u;
using _WildCity.Map;
using _WildCity.Procedual;
using UnityEngine.SceneManagement;

public class CloudManager : Singleton<CloudManager>
{
    [SerializeField] private GameObject _loadingOverlay;
    private float _saveBlockTime;
    private float _saveReqDelay;
    private bool _saveRequested;

    private bool _freshInstall = false;

    protected override void Awake()
	{
        // A duplicate destroys itself before subscribing, so it adds no second set of handlers.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

	    if (_loadingOverlay != null)
	    {
	        _loadingOverlay.SetActive(true);
	    }

	    if (!PlayerPrefs.HasKey("TrollpantsDevString"))
	    {
	        _freshInstall = true;
	    }

	    Cloud.OnCloudLoadComplete += CloudOnOnCloudLoadComplete;
	    Cloud.OnSignedInChanged += CloudOnSignedIn;
	    Cloud.OnSignInFailed += CloudOnOnSignInFailed;
        Cloud.OnInitializeComplete += CloudOnOnInitializeComplete;
	    UnifiedAchievement.AchievmentUnlocked += OnAchievmentUnlocked;
	    base.Awake();
    }

    private void CloudOnOnInitializeComplete()
    {
        // Initialization completion runs the same startup path as a successful cloud load.
        CloudOnOnCloudLoadComplete(true);
    }

    private void CloudOnOnSignInFailed()
    {
        Debug.Log("XX Cloud XX SignedInFailed");
    }

    protected override void OnDestroy()
    {
	    base.OnDestroy();

	    Cloud.OnCloudLoadComplete -= CloudOnOnCloudLoadComplete;
	    Cloud.OnSignedInChanged -= CloudOnSignedIn;
	    Cloud.OnSignInFailed -= CloudOnOnSignInFailed;
	    Cloud.OnInitializeComplete -= CloudOnOnInitializeComplete;
	    UnifiedAchievement.AchievmentUnlocked -= OnAchievmentUnlocked;
    }

	/// Called when an achievement is unlocked
    /// param name="internalId">Internal identifier.</param>
	private void OnAchievmentUnlocked(string internalId)
	{
		Debug.LogFormat("Achievement Unlocked! ID: {0}", internalId);
		// give the player coins
		foreach (GSAchievementConfig.rowIds rowId in (GSAchievementConfig.rowIds[]) Enum.GetValues(typeof(GSAchievementConfig.rowIds)))
		{
			if (rowId.ToString() == internalId)
			{
				PlayerInventory.AddCoins(GSAchievementConfig.Instance.GetRow(rowId)._GoldForAchivemente, false, string.Empty);
				break;
			}
		}
	}

	private void CloudOnSignedIn(bool success)
	{
		Debug.Log("XX Cloud XX SignedIn: " + success);
		if (success)
		{
			GameAnalytics.NewDesignEvent("service:playgames:connected", 1f);
		}
	}

	private void CloudOnOnCloudLoadComplete(bool success)
	{
	    // A fresh install whose cloud data already has a level reached of 0 or more writes it to
	    // disk.
	    if (_freshInstall && CloudVariables.LevelReached >= 0)
	    {
	        DataManager.SaveToDisk();
	    }

        Debug.Log("XX Cloud XX CloudLoadComplete: " + success);
		CloudVariables.GameStartCount++;
		if (string.IsNullOrEmpty(CloudVariables.UniqueID))
		{
			CloudVariables.UniqueID = Guid.NewGuid().ToString();
			GameAnalytics.SetCustomId(CloudVariables.UniqueID);
		}

		// Save is called one second later through the throttle.
		this.DelayExec(1, delegate
		{
			Save();
		});
		PlayerInventory.Load();

        // A negative LevelReached with no map loaded starts level 0 directly, without showing the
        // menu.
        if (CloudVariables.LevelReached < 0 && MapManager.Instance == null)
        {
            MapManager.StartupParameters = new ProcedualLevelParametersOverride
            {
                LevelNumber = 0
            };

            MapManager.LoadGameLevel();
        }
        else
        {
            SceneManager.LoadScene("Menu");
            if (_loadingOverlay != null)
            {
                _loadingOverlay.SetActive(false);
            }
        }
    }

    public void Save()
	{
		// For example, the first call starts a 1 s delay and a 5 s block. A second call 2 s later
		// only sets _saveRequested, which FixedUpdate flushes once the block reaches zero.
		if (_saveReqDelay <= 0 && _saveBlockTime <= 0)
		{
			_saveReqDelay = 1f;
			_saveBlockTime = 5f;
		}
		else if (_saveBlockTime >= 0)
		{
			_saveRequested = true;
		}
	}

    private void Start()
    {
        Cloud.Initialize(false, true);
        
        if (!string.IsNullOrEmpty(CloudVariables.UniqueID))
        {
            GameAnalytics.SetCustomId(CloudVariables.UniqueID);
        }
    }

	public void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// A pending deferred save is flushed when the app pauses, instead of waiting for the
			// block.
			if (_saveRequested)
			{
				_saveRequested = false;
				Cloud.Storage.Save();
			}
		}
		else
		{
			// Resuming from pause counts as another game start.
			CloudVariables.GameStartCount++;
		}
	}

	public void FixedUpdate()
	{
		if (_saveReqDelay > 0)
		{
			// Unscaled time keeps the save timers running while the game's time scale is zero.
			_saveReqDelay -= Time.unscaledDeltaTime;
			if (_saveReqDelay <= 0)
			{
				Cloud.Storage.Save();
			}
		}
		if (_saveBlockTime > 0)
		{
			_saveBlockTime -= Time.unscaledDeltaTime;
		}
		if (_saveBlockTime <= 0 && _saveRequested)
		{
			_saveRequested = false;
			Cloud.Storage.Save();
		}
	}
}
