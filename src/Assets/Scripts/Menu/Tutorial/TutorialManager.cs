/*
 * Runs first-time tutorials for both the menu scene and the in-game run, picked by the serialized
 * mode, and records which ones have finished. Finished state lives in a small settings object
 * holding a list of finished tutorial kinds and a list of powerups whose intro has been shown.
 * Load reads it from a Base64-encoded JSON cloud variable, and Save writes it back and requests a
 * cloud save. Start waits for the player inventory to load, then loads and runs
 * CheckTutorialProgress, which checks level thresholds and finished flags to show popups, hide
 * menu elements or start guided sequences. Guided sequences chain ShowHand calls: each parks a
 * pointer hand on a control, limits touch input to it, and starts the next step from a one-shot
 * click or toggle listener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using DigitalRubyShared;
using DigitalRubyShared.Internal;
using Facebook.Unity;
using SmartLocalization;
using THUtils;
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.CloudSync;
using Trollpants.CloudOnce.Internal.Utils;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using _WildCity;
using _WildCity.Data;
using _WildCity.Map;
using _WildCity.PowerUp;
using _WildCity.Procedual;
using _WildCity.Rewards;
using _WildCity.UI;

/// <summary>
/// Each inspector field is grouped by tutorial. The IsMenu condition on its Inspect attribute shows
/// it only for the mode it applies to.
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
    /// <summary>
    /// Chooses which branch of CheckTutorialProgress runs. Only Ingame loads settings in Awake;
    /// Menu waits for the inventory load in Start.
    /// </summary>
    private enum TutorialManagerMode
    {
        Menu,
        Ingame
    }

    /// <summary>
    /// Values are kept in TutorialSettings.TutorialsDone, which JsonUtility writes as integers.
    /// Inserting or reordering members would therefore change what previously saved lists mean.
    /// None is the idle value of ActiveTutorial.
    /// </summary>
    public enum TutorialType
    {
        None,
        Tap,
        Swipe,
        BoxesSlots,
        Lives,
        DoubleCoin,
        NotificationRequest,
        SlotmachineUnlock,
        AnimalsUnlockStarted,
        AnimalsUnlockComplete,
        SecondAnimal,
        ShopUnlock,
        DiamondChestUnlocked,
        AnimalLevelup,
        PowerupLevelup,
        PowerupBoxPointer,
        FreeBoxesUnlock,
        FreeBoxPointer,
        Diamond,
        OpenAllButton,
        ItemUse,
        RewardBoxIntro,
        StaminaIntro,
        ShopFirstOpen,
        CameraLooseCondition,
        FBBenefits
    }

    /// <summary>
    /// The persisted state. JsonUtility serializes it because it is marked Serializable and its
    /// lists are public fields. Both lists are used as sets: SetDone and SetPowerupTutorialDone
    /// check Contains before adding. DoShopUnlockTutorial is the one place that adds and then
    /// removes directly.
    /// </summary>
    [Serializable]
    class TutorialSettings
    {
        public List<TutorialType> TutorialsDone = new List<TutorialType>();
        public List<PowerupType> PowerupTutorialsShown = new List<PowerupType>();
    }

    /// <summary>
    /// A concrete type, so the mapping field can be serialized and edited.
    /// GetPowerupTutorialSectionAndActivate looks up the level section for a pending powerup here.
    /// </summary>
    [Serializable]
    class PowerupTutorialSectionDict : UDictionary<PowerupType, Section>
    {
    }

    /// <summary>
    /// Only Ingame calls Load in Awake; Menu mode loads when the inventory has loaded.
    /// </summary>
    [Inspect(Priority = -1000)]
    [SerializeField] 
    private TutorialManagerMode _mode = TutorialManagerMode.Menu;

    [SerializeField] 
    private bool _debugUnlockAll = false;

    [SerializeField]
    private bool _forceShowTutorial = false;

    /// <summary>
    /// Returned in place of any powerup section when the level number is 0.
    /// </summary>
    [SerializeField] 
    private Section _blockerTutorialSection;

    /// <summary>
    /// Hidden at the start of each animal walkthrough; nothing in this class shows it again.
    /// </summary>
    [SerializeField]
    private GameObject _slotmachineParent;

    /// <summary>
    /// DoPowerupOverlay reads an EventTrigger from this button, so the button must carry that
    /// component.
    /// </summary>
    [Group("Powerup Tutorial")]
    [SerializeField]
    [Inspect("IsMenu", Condition = false)]
    private THButton _powerupButton;

    [Group("Powerup Tutorial")]
    [Inspect("IsMenu", Condition = false)]
    [SerializeField] 
    private GameObject _powerupButtonMask;

    [Inspect("IsMenu", Condition = false)]
    [Group("Powerup Tutorial")]
    [SerializeField]
    private PowerupTutorialSectionDict _powerupSectionMapping = new PowerupTutorialSectionDict();

    [SerializeField]
    [Inspect("IsMenu", Condition = false)]
    [Group("Powerup Tutorial")]
    private GameObject _rescueRingTapPrefab;

    /// <summary>
    /// One-based, because it is compared with LevelNumber + 1. The default 1 therefore means the
    /// first level.
    /// </summary>
    [SerializeField]
    [Inspect("IsMenu", Condition = false)]
    [Group("Tap Tutorial")]
    private int _tapTutorialInLevel = 1;

    [Inspect("IsMenu", Condition = false)]
    [SerializeField]
    [Group("Tap Tutorial")]
    private GameObject _tapTutorialPrefab;
    
    /// <summary>
    /// Seconds without a jump before ShowTapReminder spawns the tap prefab. WaitForSeconds uses
    /// scaled time, so the countdown pauses while timeScale is 0.
    /// </summary>
    [SerializeField]
    [Inspect("IsMenu", Condition = false)]
    [Group("Tap Tutorial")]
    private int _showTapReminderAfterSeconds = 5;

    [Inspect("IsMenu", Condition = false)]
    [Group("Swipe Tutorial")]
    [SerializeField]
    private int _swipeTutorialInLevel = 2;

    [Inspect("IsMenu", Condition = false)]
    [Group("Swipe Tutorial")]
    [SerializeField]
    private GameObject _swipeTutorialPrefab;

    [Inspect("IsMenu", Condition = false)]
    [Group("Swipe Tutorial")]
    [SerializeField]
    private GameObject[] _pauseMenuButton;

    [Inspect("IsMenu", Condition = true)]
    [Group("Boxen Slots")]
    [SerializeField] 
    private GameObject _boxesParent;

    /// <summary>
    /// Compared with &gt;= against LevelReached + 1, so the box intro can still appear on any later
    /// level while the first box is locked.
    /// </summary>
    [Group("Boxen Slots")]
    [Inspect("IsMenu", Condition = true)]
    [SerializeField] 
    private int _unlockBoxesAfterLevel = 2;

    [SerializeField]
    [Group("Boxen Slots")]
    [Inspect("IsMenu", Condition = true)]
    private Selectable _leftBox;

    [Group("Boxen Slots")]
    [Inspect("IsMenu", Condition = true)]
    [SerializeField] 
    private Selectable _startUnlockButton;

    [SerializeField]
    [Inspect("IsMenu", Condition = false)]
    [Group("Coins Tutorial")]
    private GameObject _coinsParent;

    [SerializeField]
    [Group("Coins Tutorial")]
    [Inspect("IsMenu", Condition = false)]
    private GameObject _coinsParentResults;

    [Inspect("IsMenu", Condition = false)]
    [SerializeField]
    [Group("Coins Tutorial")]
    private Sprite _coinSprite;

    [Group("Coins Tutorial")]
    [SerializeField]
    private int _coinsTutorialInLevel;

    [SerializeField]
    [Group("Lifes Tutorial")]
    [Inspect("IsMenu", Condition = false)]
    private GameObject _lifesParent;

    [Group("Lifes Tutorial")]
    [Inspect("IsMenu", Condition = false)]
    [SerializeField]
    private Sprite _lifesSprite;

    /// <summary>
    /// Compared with &gt;= against levelReached, together with the player having zero lives.
    /// </summary>
    [SerializeField]
    [Group("Lifes Tutorial")]
    private int _lifesTutorialInLevel;

    [SerializeField]
    [Group("Lifes Tutorial")]
    [Inspect("IsMenu", Condition = true)]
    private UnityEngine.UI.Button _freeLifesButton;

    [Inspect("IsMenu", Condition = false)]
    [SerializeField]
    [Group("Double Coin Popup")]
    private string _doubleCoinTextKey;

    [Group("Double Coin Popup")]
    [SerializeField]
    [Inspect("IsMenu", Condition = false)]
    private int _doubleCoinInLevel = 3;

    /// <summary>
    /// CheckNotificationPopup tests LevelNumber + 1 &gt;= this value. With the default 3, the
    /// request is handled from the third level onward.
    /// </summary>
    [Group("Notification Request")]
    [Inspect("IsMenu", Condition = false)]
    [SerializeField] 
    private int _notificationRequestInLevel = 3;

    [Inspect("IsMenu", Condition = false)]
    [SerializeField]
    [Group("Notification Request")]
    private GameObject _notificationRequestPopup;

    [Group("Slotmachine Unlock")]
    [Inspect("IsMenu", Condition = true)]
    [SerializeField] 
    private int _slotmachineIntroAfterLevel = 3;

    [Group("Slotmachine Unlock")]
    [SerializeField] 
    [Inspect("IsMenu", Condition = true)]
    private GameObject _slotmachineButton;

    [Group("Diamond Tutorial")]
    [Inspect("IsMenu", Condition = false)]
    [SerializeField]
    private int _diamondTutorialInLevel = 7;

    [Group("Diamond Tutorial")]
    [Inspect("IsMenu", Condition = false)]
    [SerializeField]
    private GameObject _diamondUIParentResults;

    /// <summary>
    /// Two tests use it. BoxOpened requires equality with LastPlayedLevel + 1.
    /// CheckTutorialProgress requires levelReached to be at least this value.
    /// </summary>
    [Group("Animals Lock")]
    [Inspect("IsMenu", Condition = true)]
    [SerializeField] 
    private int _unlockAnimalsAfterLevel = 4;

    [Group("Animals Lock")]
    [Inspect("IsMenu", Condition = true)]
    [SerializeField]
    private GameObject _animalsLock;

    [Inspect("IsMenu", Condition = true)]
    [Group("Animals Lock")]
    [SerializeField] 
    private Toggle _animalsButton;

    [Inspect("IsMenu", Condition = true)]
    [Group("Animals Lock")]
    [SerializeField] 
    private Transform _animalsButtonsParent;

    [Group("Animals Lock")]
    [Inspect("IsMenu", Condition = true)]
    [SerializeField] 
    private Button _slotmachineBackButton;

    [Inspect("IsMenu", Condition = true)]
    [Group("Animals Lock")]
    [SerializeField] 
    private Toggle _mainMenuNavRunButton;

    [Group("Animals Lock")]
    [SerializeField] 
    [Inspect("IsMenu", Condition = true)]
    private Button _animalInfoPopupRunButton;

    [Group("Animals Lock")]
    [Inspect("IsMenu", Condition = true)]
    [SerializeField] 
    private GameObject _animalsButtonMask;

    /// <summary>
    /// Equality with LastPlayedLevel + 1. It gates both the SecondAnimal flag and the stamina intro
    /// popup.
    /// </summary>
    [Group("Second Animal Tutorial")]
    [Inspect("IsMenu", Condition = true)]
    [SerializeField] 
    private int _secondAnimalTutorialAfterLevel = 4;

    [Group("Slotmachine Reset")]
    [Inspect("IsMenu", Condition = true)]
    [SerializeField]
    private GameObject _slotmachineRerollButton;

    [SerializeField]
    [Inspect("IsMenu", Condition = true)]
    [Group("Slotmachine Reset")]
    private int _slotmachineResetAfterLevel = 5;

    [Group("Shop Lock")]
    [SerializeField]
    [Inspect("IsMenu", Condition = true)]
    private GameObject _shopLock;

    [Group("Shop Lock")]
    [SerializeField]
    [Inspect("IsMenu", Condition = true)]
    private Toggle _shopButton;

    [Group("Shop Lock")]
    [Inspect("IsMenu", Condition = true)]
    [SerializeField]
    private ScrollRect _shopScrollView;

    [SerializeField]
    [Inspect("IsMenu", Condition = true)]
    [Group("Shop Lock")]
    private int _unlockShopAfterLevel = 6;

    [Group("Shop Lock")]
    [SerializeField]
    [Inspect("IsMenu", Condition = true)]
    private GameObject _coinsPlusParent;

    [SerializeField]
    [Inspect("IsMenu", Condition = true)]
    [Group("Shop Lock")]
    private GameObject _lifesPlusParent;

    /// <summary>
    /// While levelReached is below this value, the shop boxes group is made non-interactable. This
    /// class only ever sets it to false.
    /// </summary>
    [Inspect("IsMenu", Condition = true)]
    [SerializeField]
    [Group("Shop Lock")]
    private int _enableShopBoxesAfterLevel = 6;

    [Inspect("IsMenu", Condition = true)]
    [SerializeField]
    [Group("Shop Lock")]
    private CanvasGroup _shopBoxesGroup;

    /// <summary>
    /// Used in two ways. Equality with the last played level marks DiamondChestUnlocked, and a
    /// levelReached below this value hides the diamond chest.
    /// </summary>
    [Group("Diamond Chest Unlock")]
    [Inspect("IsMenu", Condition = true)]
    [SerializeField]
    private int _unlockDiamondChestAfterLevel = 7;

    [SerializeField]
    [Group("Diamond Chest Unlock")]
    [Inspect("IsMenu", Condition = true)]
    private GameObject _diamondChestParent;
    
    /// <summary>
    /// Free boxes unlock once levelReached reaches this value and the game has been started at
    /// least twice.
    /// </summary>
    [Inspect("IsMenu", Condition = true)]
    [SerializeField]
    [Group("Free Chest Unlock")]
    private int _freeChestAfterLevel = 9;

    [Inspect("IsMenu", Condition = true)]
    [Group("Free Chest Unlock")]
    [SerializeField]
    private GameObject _freeChestParent;

    [Group("Free Chest Unlock")]
    [SerializeField]
    [Inspect("IsMenu", Condition = true)]
    private Button _freeChestUnlockButton;

    [Group("Powerup Box Unlock")]
    [SerializeField]
    [Inspect("IsMenu", Condition = true)]
    private Button _powerupChestUnlockButton;

    [SerializeField]
    [Inspect("IsMenu", Condition = true)]
    [Group("Animal Levelup Tutorial")]
    private int _animalLevelupTutorialAfterLevel = 10;

    [SerializeField]
    [Group("Animal Levelup Tutorial")]
    [Inspect("IsMenu", Condition = true)]
    private Button _animalLevelupButton;

    [Group("Powerup Levelup Tutorial")]
    [Inspect("IsMenu", Condition = true)]
    [SerializeField]
    private int _powerupLevelupTutorialAfterLevel = 13;

    [Inspect("IsMenu", Condition = true)]
    [Group("Powerup Levelup Tutorial")]
    [SerializeField]
    private Transform _powerupButtonsParent;

    [SerializeField]
    [Group("Powerup Levelup Tutorial")]
    [Inspect("IsMenu", Condition = true)]
    private Button _powerupLevelupButton;

    [SerializeField]
    [Inspect("IsMenu", Condition = true)]
    [Group("Powerup Levelup Tutorial")]
    private ScrollRect _animalScrollView;

    [SerializeField]
    [Group("Shield Powerup Tutorial")]
    [Inspect("IsMenu", Condition = false)]
    private AudioMixerSnapshot _normalSnapshot;

    [Inspect("IsMenu", Condition = false)]
    [Group("Shield Powerup Tutorial")]
    [SerializeField]
    private AudioMixerSnapshot _durnigTutorialSnapshot;

    /// <summary>
    /// The shared pointer graphic. It is reparented under whichever control is being pointed at and
    /// detached with SetParent(null) when a step ends.
    /// </summary>
    [SerializeField]
    private RectTransform _hand;

    /// <summary>
    /// Used instead of _hand when ShowHand gets useBottomHand. The cleanup code checks it for null.
    /// </summary>
    [SerializeField]
    private RectTransform _handBottom;

    /// <summary>
    /// Tested with equality against levelReached, so the login prompt is offered on that level
    /// only.
    /// </summary>
    [Group("Facebook Login Reminder Tutorial")]
    [Inspect("IsMenu", Condition = true)]
    [SerializeField] 
    private int _showBenefitsAfterLevel = 10;

    /// <summary>
    /// Starts empty and is replaced by Load. IsDone reads it before loading too, so until then
    /// every tutorial reads as not done.
    /// </summary>
    private TutorialSettings _settings = new TutorialSettings();

    /// <summary>
    /// The listener each button received from ShowHand or HighlightButton, kept so the click
    /// handler can remove exactly that delegate. If a button already has an entry, ShowHand keeps
    /// the old listener and ignores the new finish action.
    /// </summary>
    private Dictionary<Selectable, UnityAction> _activeShowHandButtonCallbacks = new Dictionary<Selectable, UnityAction>();
    /// <summary>
    /// Same as the button map, for toggles. The stored delegate only reacts when the toggle turns
    /// on.
    /// </summary>
    private Dictionary<Selectable, UnityAction<bool>> _activeShowHandToggleCallbacks = new Dictionary<Selectable, UnityAction<bool>>();
    /// <summary>
    /// Set while a tap or swipe prefab is showing; None means idle. The tap tutorial and both swipe
    /// prompts also end when this changes away from their own value, so overwriting it cancels
    /// them.
    /// </summary>
    public TutorialManager.TutorialType ActiveTutorial { get; private set; }

    /// <summary>
    /// In Ingame mode, loading here lets SetDone and Save act from the first frame instead of being
    /// deferred. The event system captured here is the one the box-slot chain disables and
    /// OnBoxOpenReady enables again.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (_mode == TutorialManagerMode.Ingame)
            Load();

        _eventSystem = EventSystem.current;
    }

    private void Start()
    {
        // If the inventory has not loaded, the handler runs on the Loaded event. Otherwise it is
        // scheduled through DelayExec with zero delay.
        if (!PlayerInventory.HasLoaded)
        {
            PlayerInventory.Loaded += PlayerInventoryOnLoaded;
        }
        else
        {
            this.DelayExec(0, PlayerInventoryOnLoaded);
        }
    }

    #region Powerup Tutorial

    /// <summary>
    /// The powerup whose tutorial is pending this run. CheckPowerupTutorial sets or clears it, and
    /// the overlay's pointer-down clears it. While it has a value, ShowTapReminder does nothing.
    /// </summary>
    private PowerupType? _powerupTutorialActive;

    /// <summary>
    /// When true, CheckPowerupTutorial ignores whether the powerup's intro was already shown.
    /// </summary>
    [SerializeField]
    private bool _forcePowerupTutorial;
    private EventSystem _eventSystem;

    public PowerupType? PowerupTutorialActive
    {
        get { return _powerupTutorialActive; }
    }

    /// <summary>
    /// True from DoPowerupOverlay until the powerup button is pressed. The passive window opened at
    /// the end of CheckShowPowerupTutorial closes once it turns false.
    /// </summary>
    private bool _showingPowerupTutorial;

    public bool ShowingPowerupTutorial
    {
        get { return _showingPowerupTutorial; }
    }

    /// <summary>
    /// Will be called when a <see cref="RewardBox"/> will be opened.
    /// </summary>
    public void BoxOpened()
    {
        // One-based number of the level just played, since LastPlayedLevel is zero-based here.
        int level = MapManager.LastPlayedLevel + 1;
        Debug.Log(IsDone(TutorialType.ItemUse)+" - "+level);
        // The item-use popup appears only after the first level, and only once.
        if (!IsDone(TutorialType.ItemUse) && level == 1)
        {
            PopupManager.Instance.DoPopupWindow(LanguageManager.Instance.GetTextValue("Tutorial.PowerupIntro"));
            SetDone(TutorialType.ItemUse);
        }
        // On the animal-unlock level, only the start flag is set. CheckTutorialProgress then
        // starts the walkthrough; it runs from SetDone and again from the explicit call below.
        // _animalUnlockStartedInternal keeps the walkthrough from starting twice.
        if (!IsDone(TutorialType.AnimalsUnlockComplete) && level == _unlockAnimalsAfterLevel)
        {
            SetDone(TutorialType.AnimalsUnlockStarted);
            CheckTutorialProgress();
        }

        // At most one upgrade walkthrough starts, and the animal upgrade takes precedence over the
        // powerup upgrade.
        if (!IsDone(TutorialType.AnimalLevelup) && PlayerInventory.CanUpgradeAnimal)
            DoAnimalsUpgradeTutorial();
        else if (!IsDone(TutorialType.PowerupLevelup) && PlayerInventory.CanUpgradePowerup)
            DoPowerupUpgradeTutorial();
    }

    /// <summary>
    /// Counts jumps against a blocker since the last successful jump; PlayerJumped resets it to 0.
    /// </summary>
    private int _blockerJump;

    /// <summary>
    /// Shows the swipe prefab until the Swipe flag is set. The prefab is removed when the player
    /// leaves the position captured here, dies, or another tutorial takes ActiveTutorial. Any of
    /// these endings marks Swipe done.
    /// </summary>
    public void PlayerInfrontOfBlocker()
    {
        if (IsDone(TutorialType.Swipe))
            return;

        var currentPlayerPosition = Player.Instance.transform.position;
        ActiveTutorial = TutorialType.Swipe;
        Func<bool> doneFunction = () =>
        {
            return Player.Instance.transform.position != currentPlayerPosition || ActiveTutorial != TutorialType.Swipe || Player.Instance.IsDead;
        };
        SpawnTutorialPrefab(_swipeTutorialPrefab, doneFunction, () =>
        {
            ActiveTutorial = TutorialType.None;
            SetDone(TutorialType.Swipe);
        });
    }

    /// <summary>
    /// The third blocked jump in a row repeats the swipe hint if no tutorial is showing, without
    /// marking anything done. The test uses ==, so jumps four and later do not repeat it until
    /// PlayerJumped resets the count.
    /// </summary>
    public void PlayerJumpAgainstBlocker()
    {
        _blockerJump++;
        if (_blockerJump == 3 && ActiveTutorial == TutorialType.None)
        {
            var currentPlayerPosition = Player.Instance.transform.position;
            ActiveTutorial = TutorialType.Swipe;
            Func<bool> swipeDoneFunction = () =>
            {
                return Player.Instance.transform.position != currentPlayerPosition || ActiveTutorial != TutorialType.Swipe || Player.Instance.IsDead;
            };
            SpawnTutorialPrefab(_swipeTutorialPrefab, swipeDoneFunction, () =>
            {
                ActiveTutorial = TutorialType.None;
            });
        }
    }

    private Coroutine _tapReminderCoroutine;

    /// <summary>
    /// Restarts the inactivity countdown. The previous reminder coroutine is stopped first, so only
    /// one countdown runs at a time.
    /// </summary>
    public void PlayerJumped()
    {
        _blockerJump = 0;

        if (_tapReminderCoroutine != null)
            StopCoroutine(_tapReminderCoroutine);

        _tapReminderCoroutine = StartCoroutine(ShowTapReminder());
    }

    /// <summary>
    /// After the wait, nothing happens while a powerup tutorial is pending or another tutorial is
    /// active. The tap prefab is shown under the Swipe value of ActiveTutorial. Its done check
    /// ignores ActiveTutorial, so it ends only when the player moves or dies.
    /// </summary>
    private IEnumerator ShowTapReminder()
    {
        yield return new WaitForSeconds(_showTapReminderAfterSeconds);

        if (_powerupTutorialActive.HasValue)
            yield break;

        if (ActiveTutorial == TutorialType.None)
        {
            ActiveTutorial = TutorialType.Swipe;
            var currentPlayerPosition = Player.Instance.transform.position;
            Func<bool> doneFunction = () =>
            {
                return Player.Instance.transform.position != currentPlayerPosition || Player.Instance.IsDead;
            };
            SpawnTutorialPrefab(_tapTutorialPrefab, doneFunction, () =>
            {
                ActiveTutorial = TutorialType.None;
            });
        }
    }

    #endregion

    /// <summary>
    /// Gates every write. SetDone, SetPowerupTutorialDone, OnBoxOpenReady and OnOpenShop wait until
    /// it is true, and Save does nothing while it is false. So no save can replace the stored cloud
    /// value with the empty default settings.
    /// </summary>
    private bool _loaded;

    private bool _diamondRegistered;

    /// <summary>
    /// Hidden while a powerup tutorial is staged and shown again whenever a powerup is marked done.
    /// It may be unassigned.
    /// </summary>
    [SerializeField]
    private GameObject _pauseButton;

    public bool IsPowerupTutorialDone(PowerupType powerup)
    {
        return _settings.PowerupTutorialsShown.Contains(powerup);
    }

    /// <summary>
    /// The pause button comes back at once, even when recording the powerup must wait for loading.
    /// An already recorded powerup causes no save.
    /// </summary>
    public void SetPowerupTutorialDone(PowerupType powerup)
    {
        if (_pauseButton != null)
            _pauseButton.SetActive(true);

        if (!_loaded)
        {
            this.DelayUntil(() => _loaded, () =>
            {
                SetPowerupTutorialDone(powerup);
            });
            return;
        }

        if (!_settings.PowerupTutorialsShown.Contains(powerup))
        {
            _settings.PowerupTutorialsShown.Add(powerup);
            Save();
        }
    }

    /// <summary>
    /// Asks PowerupManager to choose the next powerup, then keeps it pending only if powerups are
    /// enabled and its intro is not yet shown or is forced. Returns the pending powerup, or null
    /// with the pending value cleared.
    /// </summary>
    public PowerupType? CheckPowerupTutorial()
    {
        PowerupManager.Instance.SetNextPowerup(true);

        _powerupTutorialActive = PowerupManager.Instance.NextPowerup;
        if (!PowerupManager.Instance.PowerupsEnabled || (IsPowerupTutorialDone(_powerupTutorialActive.Value) && !_forcePowerupTutorial))
        {
            _powerupTutorialActive = null;
            return null;
        }

        return _powerupTutorialActive.Value;
    }

    /// <summary>
    /// Level 0 is handled on its own: the next powerup is forced to Dash with an overridden step
    /// count, and the fixed blocker section is returned. Otherwise, with a pending powerup, the
    /// staging coroutine starts before the mapping lookup, so it runs whether or not a section is
    /// found.
    /// </summary>
    public Section GetPowerupTutorialSectionAndActivate(int startSectionLength)
    {
        if (MapManager.Instance.Parameters.LevelNumber == 0)
        {
            PowerupManager.Instance.OverrideStepsToNextPowerup(52);
            PowerupManager.Instance.OverrideNextPowerup(PowerupType.Dash);
            return _blockerTutorialSection;
        }

        if (_powerupTutorialActive == null)
            return null;

        StartCoroutine(CheckShowPowerupTutorial(startSectionLength, _powerupTutorialActive.Value));

        if (!_powerupSectionMapping.ContainsKey(_powerupTutorialActive.Value))
        {
            Debug.LogError("Missing Powerup Tutorial Section setting for powerup " + _powerupTutorialActive.Value);
            return null;
        }

        return _powerupSectionMapping[_powerupTutorialActive.Value];
    }

    /// <summary>
    /// Polls every frame until the camera controller and its current curve exist, then hides the
    /// pause button and stages the tutorial for the given powerup.
    /// </summary>
    private IEnumerator CheckShowPowerupTutorial(int startSectionLength, PowerupType powerup)
    {
        while (CameraController.Instance == null || CameraController.Instance.CurrentCurve == null)
        {
            yield return null;
        }

        if (_pauseButton != null)
            _pauseButton.SetActive(false);

        // BirdCall and HordeCall wait 2 seconds, freeze time and fall through to the shared
        // overlay. Shield and RescueRing show passive text and the tap prefab, then end without
        // the overlay. Any other powerup goes straight to the overlay.
        switch (powerup)
        {
            case PowerupType.BirdCall:
            case PowerupType.HordeCall:
            {
                PowerupManager.Instance.OverrideStepsToNextPowerup(20);

                yield return new WaitForSeconds(2f);
                // Gameplay stays frozen until the overlay's PointerDown listener sets timeScale
                // back to 1.
                Time.timeScale = 0f;
                break;
            }
            case PowerupType.Shield:
            {
                // Switches the audio mix for the tutorial. After the player moves, the prefab's
                // finish action returns to the normal snapshot following a delay of 3.
                _durnigTutorialSnapshot.TransitionTo(0.3f);
                yield return new WaitForSeconds(1f);

                PowerupManager.Instance.OverrideStepsToNextPowerup(0);

                var shieldText = LanguageManager.Instance.GetTextValue("Description.Powerups." + powerup + ".Short") + "\n\n" + LanguageManager.Instance.GetTextValue("Tutorial.Powerup.CTA.Passive");
                // The popup's close callback sets timeScale back to 1.
                PopupManager.Instance.DoPopupWindow(shieldText, null, () => Time.timeScale = 1, true);

                // The predicate is polled. On the check that first sees the player away from the
                // start position, it records the powerup as done and returns true, which destroys
                // the prefab.
                Func<bool> doneFunction = () =>
                {
                    if (Player.Instance.transform.position != Player.StartingPosition)
                        SetPowerupTutorialDone(powerup);

                    return Player.Instance.transform.position != Player.StartingPosition;
                };
                SpawnTutorialPrefab(_rescueRingTapPrefab, doneFunction, () => 
                {
                    this.DelayExec(3, () => _normalSnapshot.TransitionTo(1));
                });
                yield break;
            }
            case PowerupType.RescueRing:
            {
                PowerupManager.Instance.OverrideStepsToNextPowerup(0);

                var rrText = LanguageManager.Instance.GetTextValue("Description.Powerups." + powerup + ".Short") + "\n\n" + LanguageManager.Instance.GetTextValue("Tutorial.Powerup.CTA.Passive");
                // This passive window closes as soon as any powerup is active.
                PopupManager.Instance.DoPassiveWindow(rrText, () => { return PowerupManager.Instance.ActivePowerup != null; });

                Func<bool> doneFunction = () =>
                {
                    if (Player.Instance.transform.position != Player.StartingPosition)
                        SetPowerupTutorialDone(powerup);

                    return Player.Instance.transform.position != Player.StartingPosition;
                };
                SpawnTutorialPrefab(_rescueRingTapPrefab, doneFunction);
                yield break;
            }
        }

        // Reached only for powerups that are neither Shield nor RescueRing.
        DoPowerupOverlay(powerup);
        
        var text = LanguageManager.Instance.GetTextValue("Description.Powerups."+powerup + ".Short")+"\n\n" + LanguageManager.Instance.GetTextValue("Tutorial.Powerup.CTA.Active");
        // The window closes when the overlay button is pressed, because that clears
        // _showingPowerupTutorial.
        PopupManager.Instance.DoPassiveWindow(text, () => { return !_showingPowerupTutorial; });
    }

    /// <summary>
    /// Marks the player dead and the tutorial as showing, points the hand at the powerup button,
    /// and adds a PointerDown entry that removes itself on the first press. That press undoes the
    /// state, restores timeScale to 1 and hides both hands. At level 0 the powerup is made pending
    /// here but is not recorded as shown.
    /// </summary>
    public void DoPowerupOverlay(PowerupType powerup)
    {
        if (MapManager.Instance.Parameters.LevelNumber == 0)
            _powerupTutorialActive = powerup;
        PowerupButton.Instance.Button.interactable = true;
        PowerupManager.Instance.OverrideStepsToNextPowerup(0);
        Player.Instance.IsDead = true;
        _showingPowerupTutorial = true;

        ShowHand(_powerupButton);

        EventTrigger trigger = _powerupButton.GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((o) =>
                {
                    trigger.triggers.Remove(entry);
                    _showingPowerupTutorial = false;
                    Player.Instance.IsDead = false;
                    if (MapManager.Instance.Parameters.LevelNumber > 0)
                        SetPowerupTutorialDone(powerup);
                    Time.timeScale = 1;
                    _powerupTutorialActive = null;
                    _hand.gameObject.SetActive(false);
                    _hand.SetParent(null);
                    if (_handBottom != null)
                    {
                        _handBottom.gameObject.SetActive(false);
                        _handBottom.SetParent(null);
                    }
                });
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// Shows no popup. Once the one-based level reaches the threshold, it turns notifications on
    /// and marks the request done.
    /// </summary>
    public void CheckNotificationPopup()
    {
        if (!IsDone(TutorialType.NotificationRequest) && MapManager.Instance.Parameters.LevelNumber + 1 >= _notificationRequestInLevel)
        {
            GameSettings.Instance.AllowNotifications = true;
            SetDone(TutorialType.NotificationRequest);
        }
    }

    /// <summary>
    /// levelReached is the one-based highest level reached; lastLev, where used, is the one-based
    /// level last played. A won last level in Menu mode only updates unlock flags and visibility,
    /// then returns. In Ingame mode a won level returns at once. Each SetDone here that adds a new
    /// flag calls back into this method before the current pass continues.
    /// </summary>
    public void CheckTutorialProgress()
    {
        var levelReached = CloudVariables.LevelReached + 1;

        if (LevelSelectionMenu.WonLastLevel)
        {
            if (_mode == TutorialManagerMode.Menu)
            {
                var lastLev = MapManager.LastPlayedLevel + 1;
                
                // Free boxes need at least two game starts as well as the level.
                if(!IsDone(TutorialType.FreeBoxesUnlock) && CloudVariables.GameStartCount >= 2 && levelReached >= _freeChestAfterLevel)
                    SetDone(TutorialType.FreeBoxesUnlock);

                if (!IsDone(TutorialType.DiamondChestUnlocked) && lastLev == _unlockDiamondChestAfterLevel)
                    SetDone(TutorialType.DiamondChestUnlocked);

                if (!IsDone(TutorialType.SlotmachineUnlock) && CloudVariables.LevelReached + 1 >= _slotmachineIntroAfterLevel)
                    SetDone(TutorialType.SlotmachineUnlock);

                // Visibility is applied again on every pass. Only the slot machine button follows
                // its flag; the other elements are hidden here and never shown.
                _slotmachineButton.SetActive(IsDone(TutorialType.SlotmachineUnlock));
                _animalsLock.SetActive(false);

                if(levelReached < _unlockDiamondChestAfterLevel || !IsDone(TutorialType.DiamondChestUnlocked))
                    _diamondChestParent.SetActive(false);

                if(levelReached < _enableShopBoxesAfterLevel)
                    _shopBoxesGroup.interactable = false;

                if (!IsDone(TutorialType.FreeBoxesUnlock))
                    _freeChestParent.SetActive(false);
            }
            return;
        }

        if(_mode == TutorialManagerMode.Ingame)
        {
            // One-based number of the level being played.
            var levelNumber = MapManager.Instance.Parameters.LevelNumber + 1;
            if (!IsDone(TutorialType.Tap) && levelNumber == _tapTutorialInLevel)
            {
                ShowTapTutorial();
                PopupManager.Instance.DoPopupWindow(LanguageManager.Instance.GetTextValue("Tutorial.Popup.Intro"));
            }

            // The coin and life displays are hidden on the first level.
            if (levelNumber == 1)
            {
                _coinsParent.SetActive(false);
                _lifesParent.SetActive(false);
            }

            // Starts the tap-reminder countdown at run start, as though the player had just
            // jumped.
            PlayerJumped();
        }
        else //Menu
        {
            var lastLev = MapManager.LastPlayedLevel + 1;
            // Needs the first reward box to be locked. The chain is: popup, hand on the left box,
            // then hand on the unlock button. After that the event system is disabled until
            // OnBoxOpenReady enables it again.
            if (!IsDone(TutorialType.BoxesSlots) && levelReached >= _unlockBoxesAfterLevel && !RewardBoxesInventory.Instance.RewardBoxes[0].IsUnlocked)
            {
                PopupManager.Instance.DoPopupWindow(LanguageManager.Instance.GetTextValue("Tutorial.BoxIntro"), null, () =>
                    {
                        ShowHand(_leftBox, () =>
                            {
                                ShowHand(_startUnlockButton, () => 
                                    {
                                        SetDone(TutorialType.BoxesSlots);
                                        _eventSystem.enabled = false;
                                    });
                            });
                    });
            }

            if (!IsDone(TutorialType.FreeBoxesUnlock) && CloudVariables.GameStartCount >= 2 && levelReached >= _freeChestAfterLevel)
                SetDone(TutorialType.FreeBoxesUnlock);

            if (!IsDone(TutorialType.SecondAnimal) && lastLev == _secondAnimalTutorialAfterLevel)
                SetDone(TutorialType.SecondAnimal);

            if (!IsDone(TutorialType.DiamondChestUnlocked) && lastLev == _unlockDiamondChestAfterLevel)
                SetDone(TutorialType.DiamondChestUnlocked);

            if (!IsDone(TutorialType.SlotmachineUnlock) && CloudVariables.LevelReached + 1 >= _slotmachineIntroAfterLevel)
                SetDone(TutorialType.SlotmachineUnlock);

            // _animalUnlockStartedInternal is only in memory. It keeps the walkthrough from
            // starting again on re-entrant calls or later calls in the same session.
            if (levelReached >= _unlockAnimalsAfterLevel && IsDone(TutorialType.AnimalsUnlockStarted) && !IsDone(TutorialType.AnimalsUnlockComplete) && !_animalUnlockStartedInternal)
            {
                _animalUnlockStartedInternal = true;
                DoAnimalsUnlockTutorial();
            }

            if (!IsDone(TutorialType.AnimalLevelup) && PlayerInventory.CanUpgradeAnimal)
                DoAnimalsUpgradeTutorial();
            else if (!IsDone(TutorialType.PowerupLevelup) && PlayerInventory.CanUpgradePowerup)
                DoPowerupUpgradeTutorial();

            if (!IsDone(TutorialType.StaminaIntro) && lastLev == _secondAnimalTutorialAfterLevel)
            {
                PopupManager.Instance.DoPopupWindow(LanguageManager.Instance.GetTextValue("Tutorial.StaminaIntro"));
                SetDone(TutorialType.StaminaIntro);
            }

            // Points the hand at the free lives button while the popup is open, only when the
            // player has no lives. Closing the popup hides and detaches the hand and marks Lives
            // done.
            if (!IsDone(TutorialType.Lives) && levelReached >= _lifesTutorialInLevel && PlayerInventory.Lifes == 0)
            {
                _hand.transform.SetParent(_freeLifesButton.transform);
                _hand.transform.localPosition = Vector3.zero;
                _hand.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                _hand.gameObject.SetActive(true);
                PopupManager.Instance.DoPopupWindow(LanguageManager.Instance.GetTextValue("Menu.Popup.FreeLives"), null, () =>
                    {
                        _hand.gameObject.SetActive(false);
                        _hand.SetParent(null);

                        SetDone(TutorialType.Lives);
                    });
            }

            _slotmachineButton.SetActive(IsDone(TutorialType.SlotmachineUnlock));
            _animalsLock.SetActive(false);

            if (levelReached < _unlockDiamondChestAfterLevel || !IsDone(TutorialType.DiamondChestUnlocked))
                _diamondChestParent.SetActive(false);

            if(levelReached < _enableShopBoxesAfterLevel)
                _shopBoxesGroup.interactable = false;

            if (!IsDone(TutorialType.FreeBoxesUnlock))
                _freeChestParent.SetActive(false);


            // Offered only on the exact level. It is marked done whether or not a login happens,
            // so it is not offered again.
            if (!IsDone(TutorialType.FBBenefits) && levelReached == _showBenefitsAfterLevel)
            {
                if (!FB.IsLoggedIn)
                {
                    FacebookHandler.Instance.Login(true);
                }
                SetDone(TutorialType.FBBenefits);
            }
        }
    }

    /// <summary>
    /// Tap is marked done on any ending: the player leaves the start position, dies, or another
    /// tutorial replaces ActiveTutorial.
    /// </summary>
    private void ShowTapTutorial()
    {
        ActiveTutorial = TutorialType.Tap;
        Func<bool> doneFunction = () =>
        {
            return Player.Instance.transform.position != Player.StartingPosition || ActiveTutorial != TutorialType.Tap || Player.Instance.IsDead;
        };
        SpawnTutorialPrefab(_tapTutorialPrefab, doneFunction, () =>
        {
            SetDone(TutorialType.Tap);
            ActiveTutorial = TutorialType.None;
        });
    }

    /// <summary>
    /// A four-step hand chain: the animals toggle (bottom hand, with a mask), the third entry of
    /// the animal list, the info popup's run button, then the start-game button. Each later step is
    /// scheduled 0.3 after the previous click. Only the last click sets AnimalsUnlockComplete, so
    /// an interrupted chain leaves it unset. The list must have at least three children.
    /// </summary>
    private void DoAnimalsUnlockTutorial()
    {
        _slotmachineParent.SetActive(false);
        _animalsButtonMask.SetActive(true);
        ShowHand(_animalsButton, () =>
            {
                _animalsButtonMask.SetActive(false);
                this.DelayExec(0.3f, () =>
                    {
                        var animalsButton = _animalsButtonsParent.GetChild(2).GetComponent<Toggle>();
                        ShowHand(animalsButton, () =>
                            {
                                this.DelayExec(0.3f, () =>
                                    {
                                        ShowHand(_animalInfoPopupRunButton, () =>
                                            {
                                                Button runButton = StartGameButton.Instance.GetComponent<Button>();
                                                this.DelayExec(0.3f, () =>
                                                    {
                                                        ShowHand(runButton, () =>
                                                            {
                                                                SetDone(TutorialType.AnimalsUnlockComplete);
                                                            }); 
                                                    }, false);
                                            }, true);
                                    }, false);
                            }, true);
                    }, false);
            }, true, true);
    }

    /// <summary>
    /// Three steps: the animals toggle, the second entry of the animal list, then the level-up
    /// button. The flag is set only after the last click.
    /// </summary>
    private void DoAnimalsUpgradeTutorial()
    {
        _slotmachineParent.SetActive(false);
        ShowHand(_animalsButton, () =>
            {
                this.DelayExec(0, () =>
                    {
                        var secondAnimalButton = _animalsButtonsParent.GetChild(1).GetComponent<Toggle>();
                        ShowHand(secondAnimalButton, () =>
                            {
                                this.DelayExec(0.3f, () =>
                                    {
                                        ShowHand(_animalLevelupButton, () => 
                                            {
                                                SetDone(TutorialType.AnimalLevelup);
                                            });
                                    }, false);
                            });
                    }, false);
            }, true, true);
    }

    /// <summary>
    /// Scrolls the first powerup display that has a level-up available into view and points at it,
    /// then at the level-up button. First throws when no display has one. Both callers start this
    /// only when PlayerInventory.CanUpgradePowerup is true.
    /// </summary>
    private void DoPowerupUpgradeTutorial()
    {
        _slotmachineParent.SetActive(false);
        ShowHand(_animalsButton, () =>
            {
                this.DelayExec(0, () =>
                    {
                        var items = _powerupButtonsParent.GetComponentsInChildren<PowerupInfoDisplay>();
                        Button powerupButton = items.First(o => o.LevelUpAvailable).GetComponent<Button>();

                        THUtils.UnityUtils.ForceScrollTo(_animalScrollView, powerupButton.transform, -900, 0);
                        ShowHand(powerupButton, () =>
                            {
                                this.DelayExec(0.3f, () =>
                                    {
                                        ShowHand(_powerupLevelupButton, () => 
                                            {
                                                SetDone(TutorialType.PowerupLevelup);
                                            });
                                    }, false);
                            });
                    }, false);
            }, true, true);
    }

    /// <summary>
    /// The static Loaded event can fire after this component is destroyed. Unity's overloaded ==
    /// makes the check true then, so the handler does nothing.
    /// </summary>
    private void PlayerInventoryOnLoaded()
    {
        if (this == null || gameObject == null)
            return;

        Load();
        CheckTutorialProgress();
    }

    #region Hand TUtorials

    /// <summary>
    /// After 0.1, touch input is limited to the control. The chosen hand is reparented to it,
    /// centered and shown. Unless useSelectable is false, a one-shot listener hides the hands and
    /// runs onFinishedAction. Buttons finish on click; toggles finish only when switched on. This
    /// class never clears the input lock; each later ShowHand or HighlightButton replaces it.
    /// </summary>
    private void ShowHand(Selectable button, System.Action onFinishedAction = null, bool useSelectable = true, bool useBottomHand = false)
    {
        var finishedAction = onFinishedAction;
        this.DelayExec(0.1f, () => {CustomTouchInputModule.Instance.ForceOnlyInteractWithThisObject = button.gameObject;}, true);

        var hand = _hand;
        if (useBottomHand)
            hand = _handBottom;

        hand.transform.SetParent(button.transform);
        hand.transform.localPosition = Vector3.zero;
        hand.transform.localScale = Vector3.one;
        hand.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        hand.gameObject.SetActive(true);

        if (!useSelectable)
            return;

        UnityEngine.UI.Button buttonButton = button as UnityEngine.UI.Button;
        if (buttonButton != null)
        {
            var entry = new UnityAction(() => HandButtonOnClick(finishedAction, buttonButton));
            if (!_activeShowHandButtonCallbacks.ContainsKey(buttonButton))
            {
                _activeShowHandButtonCallbacks.Add(buttonButton, entry);
                buttonButton.onClick.AddListener(entry);
            }
        }

        var buttonToggle = button as UnityEngine.UI.Toggle;
        if (buttonToggle != null)
        {
            var entry = new UnityAction<bool>((isOn) =>
                {
                    if (isOn)
                        HandButtonOnClick(finishedAction, null, buttonToggle);
                });
            if (!_activeShowHandToggleCallbacks.ContainsKey(buttonToggle))
            {
                _activeShowHandToggleCallbacks.Add(buttonToggle, entry);
                buttonToggle.onValueChanged.AddListener(entry);
            }
        }
    }

    /// <summary>
    /// Mask-based variant with no hand. It uses the same listener maps, but through Add, which
    /// throws if the control already has a listener stored by ShowHand or HighlightButton.
    /// </summary>
    private void HighlightButton(GameObject mask, Selectable button, System.Action onFinishedAction = null, bool useSelectable = true)
    {
        mask.SetActive(true);
        var finishedAction = onFinishedAction;
        this.DelayExec(0.1f, () => {CustomTouchInputModule.Instance.ForceOnlyInteractWithThisObject = button.gameObject;}, true);
        if (!useSelectable)
            return;

        UnityEngine.UI.Button buttonButton = button as UnityEngine.UI.Button;
        if (buttonButton != null)
        {
            var entry = new UnityAction(() => HighlightButtonOnClick(mask, finishedAction, buttonButton));
            _activeShowHandButtonCallbacks.Add(buttonButton, entry);
            buttonButton.onClick.AddListener(entry);
        }

        var buttonToggle = button as UnityEngine.UI.Toggle;
        if (buttonToggle != null)
        {
            var entry = new UnityAction<bool>((isOn) =>
                {
                    if (isOn)
                        HighlightButtonOnClick(mask, finishedAction, null, buttonToggle);
                });
            _activeShowHandToggleCallbacks.Add(buttonToggle, entry);
            buttonToggle.onValueChanged.AddListener(entry);
        }
    }

    /// <summary>
    /// Removes the exact delegate stored for the control and its map entry, then hides the mask and
    /// runs the finish action.
    /// </summary>
    private void HighlightButtonOnClick(GameObject mask, System.Action finishedAction, UnityEngine.UI.Button button = null, UnityEngine.UI.Toggle toggle = null)
    {
        if (button != null)
        {
            button.onClick.RemoveListener(_activeShowHandButtonCallbacks[button]);
            _activeShowHandButtonCallbacks.Remove(button);
        }

        if (toggle != null)
        {
            toggle.onValueChanged.RemoveListener(_activeShowHandToggleCallbacks[toggle]);
            _activeShowHandToggleCallbacks.Remove(toggle);
        }

        mask.SetActive(false);
        if (finishedAction != null)
            finishedAction();
    }

    /// <summary>
    /// Hides both hands whichever was used, and removes this control's listener and map entry
    /// before the finish action runs. A chained ShowHand in that action can therefore register on
    /// the same control again.
    /// </summary>
    private void HandButtonOnClick(System.Action finishedAction, UnityEngine.UI.Button button = null, UnityEngine.UI.Toggle toggle = null)
    {
        _hand.gameObject.SetActive(false);
        _hand.SetParent(null);

        if (_handBottom != null)
        {
            _handBottom.gameObject.SetActive(false);
            _handBottom.SetParent(null);
        }

        if (button != null)
        {
            button.onClick.RemoveListener(_activeShowHandButtonCallbacks[button]);
            _activeShowHandButtonCallbacks.Remove(button);
        }

        if (toggle != null)
        {
            toggle.onValueChanged.RemoveListener(_activeShowHandToggleCallbacks[toggle]);
            _activeShowHandToggleCallbacks.Remove(toggle);
        }

        if (finishedAction != null)
            finishedAction();
    }

    /// <summary>
    /// Instantiates the prefab at the origin and polls doneFunction through DelayUntil. When it
    /// returns true, the instance is destroyed and finishedAction runs. doneFunction may have side
    /// effects, as the powerup predicates do.
    /// </summary>
    private void SpawnTutorialPrefab(GameObject spawnPrefab, Func<bool> doneFunction, System.Action finishedAction = null)
    {
        var tutorialInstance = Instantiate(spawnPrefab, Vector3.zero, Quaternion.identity);
        this.DelayUntil(() => doneFunction(), () =>
            {
                Destroy(tutorialInstance);
                if (finishedAction != null)
                    finishedAction();
            });
    }

    /// <summary>
    /// Uses the hand directly instead of ShowHand, so there is no click listener or input lock.
    /// When the popup closes, the hand is deactivated but stays parented under the button.
    /// </summary>
    public void ShowOpenFreeBoxTutorial()
    {
        if (!IsDone(TutorialType.FreeBoxPointer))
        {
            var hand = _hand;
            hand.transform.SetParent(_freeChestUnlockButton.transform);
            hand.transform.localPosition = Vector3.zero;
            hand.transform.localScale = Vector3.one;
            hand.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            hand.gameObject.SetActive(true);
            PlayAnywayPopup.Instance.Show(LanguageManager.Instance.GetTextValue("Menu.Popup.PlayAnyway.FreeBoxAvailable"), null, string.Empty, false, () =>
                {
                    hand.gameObject.SetActive(false);
                    SetDone(TutorialType.FreeBoxPointer);
                });
        }
    }

    public void ShowOpenPowerupBoxTutorial()
    {
        if (!IsDone(TutorialType.PowerupBoxPointer))
        {
            var hand = _hand;
            hand.transform.SetParent(_powerupChestUnlockButton.transform);
            hand.transform.localPosition = Vector3.zero;
            hand.transform.localScale = Vector3.one;
            hand.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            hand.gameObject.SetActive(true);
            PlayAnywayPopup.Instance.Show(LanguageManager.Instance.GetTextValue("Menu.Popup.PlayAnyway.PowerupBoxAvailable"), null, string.Empty, false, () =>
                {
                    hand.gameObject.SetActive(false);
                    SetDone(TutorialType.PowerupBoxPointer);
                });
        }
    }

    #endregion

    /// <summary>
    /// If settings are not loaded, the call is replayed with the same arguments once they are. A
    /// flag that is already recorded causes no save and no re-check. checkAgain re-runs
    /// CheckTutorialProgress, which may call SetDone again; passing false stops that chain.
    /// </summary>
    public void SetDone(TutorialType tutorialType, bool checkAgain = true, bool saveChanges = true)
    {
        if (!_loaded)
        {
            this.DelayUntil(() => _loaded, () =>
            {
                SetDone(tutorialType, checkAgain, saveChanges);
            });
            return;
        }

        if (!_settings.TutorialsDone.Contains(tutorialType))
        {
            _settings.TutorialsDone.Add(tutorialType);
            if (saveChanges) Save();

            if (checkAgain)
                CheckTutorialProgress();
        }
    }

    /// <summary>
    /// Before Load this reads the empty default settings, so every type reads as not done.
    /// </summary>
    public bool IsDone(TutorialType tutorialType)
    {
        return _settings.TutorialsDone.Contains(tutorialType);
    }

    /// <summary>
    /// Runs once. An empty cloud value keeps the default settings. Otherwise the Base64 text is
    /// decoded and parsed by JsonUtility, which replaces both lists, and a null result falls back
    /// to empty settings.
    /// </summary>
    void Load()
    {
        if (_loaded)
            return;

        if(!string.IsNullOrEmpty(CloudVariables.TutorialsDone))
            _settings = JsonUtility.FromJson<TutorialSettings>(CloudVariables.TutorialsDone.FromBase64StringToString());

        if (_settings == null)
            _settings = new TutorialSettings();

        _loaded = true;
    }

    /// <summary>
    /// Encodes the settings as JSON, then Base64, into the cloud variable and asks for a cloud save
    /// after each change.
    /// </summary>
    void Save()
    {
        if (!_loaded)
            return;

        CloudVariables.TutorialsDone = JsonUtility.ToJson(_settings).ToBase64String();
        CloudManager.Instance.Save();
    }

    #region Inspector

    /// <summary>
    /// Named in the Inspect attributes so each field is shown only in the matching mode.
    /// </summary>
    private bool IsMenu()
    {
        return _mode == TutorialManagerMode.Menu;
    }

    #endregion


    /// <summary>
    /// Continues after the box-slot chain disabled the event system. It enables the system again
    /// and points at the left box once; RewardBoxIntro is set when that box is clicked.
    /// </summary>
    public void OnBoxOpenReady()
    {
        if (IsDone(TutorialType.BoxesSlots) && !IsDone(TutorialType.RewardBoxIntro))
        {
            if (!_loaded)
            {
                this.DelayUntil(() => _loaded, OnBoxOpenReady);
                return;
            }

            _eventSystem.enabled = true;
            ShowHand(_leftBox, () => SetDone(TutorialType.RewardBoxIntro));
        }
    }

    /// <summary>
    /// Only in memory and never saved, so a new session can start the animal-unlock walkthrough
    /// again while its flags allow it.
    /// </summary>
    private bool _animalUnlockStartedInternal;

    /// <summary>
    /// Adds ShopUnlock to the list so the re-check runs with it counted as done, then removes it
    /// before the real completion. The flag is saved only by the final SetDone after the life entry
    /// is clicked. That entry is found by a fixed child path in the shop content, which that
    /// hierarchy must match.
    /// </summary>
    private void DoShopUnlockTutorial()
    {
        ShowHand(_shopButton, () => 
            {
                _settings.TutorialsDone.Add(TutorialType.ShopUnlock);
                CheckTutorialProgress();
                _settings.TutorialsDone.Remove(TutorialType.ShopUnlock);

                this.DelayExec(0.3f, () =>
                    {
                        var lifeButton = _shopScrollView.content.GetChild(2).GetChild(1).GetChild(0);

                        THUtils.UnityUtils.ForceScrollTo(_shopScrollView, lifeButton, -900, 0);

                        this.DelayExec(0, () =>
                            {
                                ShowHand(lifeButton.GetComponentInChildren<UnityEngine.UI.Button>(), () => SetDone(TutorialType.ShopUnlock));
                            }, false);
                    }, false);
            });
    }

    /// <summary>
    /// Acts on the first shop open only. The intro popup is scheduled 0.1 later, while the flag is
    /// set at once.
    /// </summary>
    public void OnOpenShop()
    {
        if (!_loaded)
        {
            this.DelayUntil(() => _loaded, OnOpenShop);
            return;
        }

        if (!IsDone(TutorialType.ShopFirstOpen))
        {
            this.DelayExec(0.1f, () =>
                {
                    PopupManager.Instance.DoPopupWindow(LanguageManager.Instance.GetTextValue("Tutorial.ShopIntro"));
                }, false);
            SetDone(TutorialType.ShopFirstOpen);
        }
    }
}
