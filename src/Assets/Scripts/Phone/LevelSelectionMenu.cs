/*
 * Builds and maintains a scrolling level map with a zigzag of level buttons and footstep markers
 * between them, reusing pooled instances. Awake places buttons around the furthest reached level
 * plus a few locked ones. OnScroll then spawns and despawns buttons and footsteps at both ends of
 * two linked lists as they enter or leave the visible range. Level i sits at y = 250 + 300·i, at x
 * = -300 for even and 300 for odd levels, and its footsteps sit at y = 100 + 300·i. When
 * WonLastLevel is set, Awake also runs an unlock animation for the newest level, which a touch or
 * key press can skip in Update, and Facebook friend scores are mapped to levels so their avatars
 * show on the matching buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Facebook.Unity;
using G;
using PathologicalGames;
using THUtils;
using Trollpants.CloudOnce;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityQuery;
using Object = System.Object;
using _WildCity.Rewards;

public class LevelSelectionMenu : Singleton<LevelSelectionMenu> {
    [SerializeField] private LevelSelectionButton _buttonPrefab;

    [SerializeField] private RectTransform _footstepsPrefab;

    /// <summary>
    /// Z rotation in degrees for footsteps leading to an odd level; footsteps leading to an even
    /// level use 180 minus this value.
    /// </summary>
    [SerializeField] private int _footstepsRotation = 35;

    [SerializeField] private GameObject _loadingOverlay;

    /// <summary>
    /// Instances already placed in the scene; Awake registers them with the pool under the prefab
    /// names so later spawns can reuse them.
    /// </summary>
    [SerializeField] private Transform[] _prespawnedButtons;

    [SerializeField] private Transform[] _prespawnedFootsteps;

    [SerializeField] private float _backToMenuNewLevelDelay = 1.5f;

    /// <summary>
    /// Selected level shared by all instances; buttons spawned in OnScroll are highlighted when
    /// their number matches it.
    /// </summary>
    private static Int32 _levelNumber = 0;

    /// <summary>
    /// When true, Awake plays the unlock animation for level LevelReached + 1; it is cleared once
    /// that animation and the following tab change have run.
    /// </summary>
    public static bool WonLastLevel;

    /// <summary>
    /// True until the first OnEnable, which must not scroll because Awake already schedules the
    /// initial scroll.
    /// </summary>
    private bool _init = true;

    private Image[] _lastUnlockedLevelFootsteps;

    private LevelSelectionButton _lastUnlockedLevelButton;

    /// <summary>
    /// Live buttons ordered by level: First holds the highest level and Last the lowest, because
    /// higher levels are added with AddFirst and lower ones with AddLast.
    /// </summary>
    private LinkedList<RectTransform> _buttons = new LinkedList<RectTransform>();

    /// <summary>
    /// Live footstep markers in the same order as _buttons, highest level first.
    /// </summary>
    private LinkedList<RectTransform> _footsteps = new LinkedList<RectTransform>();

    /// <summary>
    /// Friend avatars per level number, kept so buttons spawned later by OnScroll can show them
    /// again after the pool clears them.
    /// </summary>
    private Dictionary<Int32, List<Sprite>> _levelFriendPictures = new Dictionary<Int32, List<Sprite>>();

    private ScrollRect _scrollView;

    /// <summary>
    /// Running unlock animation, or null; Update completes it early on input.
    /// </summary>
    private Sequence _sequence;

    private SpawnPool _spawnPool;

    /// <summary>
    /// Stars per level parsed from CloudVariables.LevelStars, indexed by level number.
    /// </summary>
    private Int32[] _stars;

    public static event Action SelectedLevelChanged;

    /// <summary>
    /// Every assignment raises SelectedLevelChanged, even when the value is unchanged.
    /// </summary>
    public static Int32 LevelNumber {
        get { return _levelNumber; }
        set {
            _levelNumber = value;
            OnSelectedLevelChanged();
        }
    }

    protected override void Awake() {
        base.Awake();

        FacebookHandler.OnScoresReceived += FacebookHandlerOnOnScoresReceived;

        _scrollView = GetComponentInParent<ScrollRect>();

        _scrollView.onValueChanged.AddListener(OnScroll);

        // Both prefabs get their own prefab pool inside the shared "Objects" pool before any Spawn
        // call below.
        _spawnPool = PoolManager.Pools["Objects"];
        _spawnPool.CreatePrefabPool(new PrefabPool(_buttonPrefab.transform));
        _spawnPool.CreatePrefabPool(new PrefabPool(_footstepsPrefab.transform));

        for (Int32 i = 0; i < _prespawnedButtons.Length; i++) {
            _spawnPool.Add(_prespawnedButtons[i], _buttonPrefab.name, true);
        }

        for (Int32 i = 0; i < _prespawnedFootsteps.Length; i++) {
            _spawnPool.Add(_prespawnedFootsteps[i], _footstepsPrefab.name, true);
        }

        RectTransform contentRectTransform = GetComponent<RectTransform>();
        _stars = new Int32[0];
        // LevelStars holds comma-separated integers, one per level; an empty or null string leaves
        // no stars.
        if (!String.IsNullOrEmpty(CloudVariables.LevelStars)) {
            _stars = CloudVariables.LevelStars.Split(',').Select(i => Int32.Parse(i)).ToArray();
        }

        // Padding to LevelReached + 2 entries keeps _stars[i] valid for every level up to
        // LevelReached + 1; for example, LevelReached 5 gives at least 7 entries, indices 0 to 6.
        if (_stars.Length < CloudVariables.LevelReached + 2) {
            Array.Resize(ref _stars, CloudVariables.LevelReached + 2);
        }

        Int32 direction = -300;
        // Start position for level LevelReached - 1, so level i lands at 250 + 300·i; LevelReached
        // 5 starts posY at 1450 for level 4. The Max with 1 covers LevelReached 0, where level -1
        // is skipped without advancing posY and level 0 still lands at 250.
        Int32 posY = -50 + 300 * Mathf.Max(CloudVariables.LevelReached, 1);

        LevelSelectionButton foundHighlightButton = null;
        // Places the three levels around LevelReached, skipping negative numbers; each iteration
        // adds a button and, for every level except 0, the footsteps leading to it 150 below the
        // button.
        for (Int32 i = CloudVariables.LevelReached - 1; i <= CloudVariables.LevelReached + 1; i++) {
            if (i < 0) {
                continue;
            }

            direction = i % 2 == 0 ? -300 : 300;

            if (i != 0) {
                RectTransform footsteps = (RectTransform) _spawnPool.Spawn(_footstepsPrefab);
                footsteps.SetParent(transform);
                footsteps.anchoredPosition = new Vector2(0, posY - 150);
                footsteps.rotation = Quaternion.Euler(0, 0, direction > 0 ? _footstepsRotation : 180 - _footstepsRotation);
                footsteps.localScale = Vector3.one;
                footsteps.localPosition = footsteps.localPosition.SetZ(0);

                // After a win, the footsteps to the newly unlocked level start fully transparent
                // and are kept for the fade-in below.
                if (i == CloudVariables.LevelReached + 1 && WonLastLevel) {
                    Image[] footstepsImage = footsteps.GetComponentsInChildren<Image>();
                    foreach (Image image in footstepsImage) {
                        image.color = Colors.WithAlpha(Color.white, 0);
                    }

                    _lastUnlockedLevelFootsteps = footstepsImage;
                }

                _footsteps.AddFirst(footsteps);
            }

            LevelSelectionButton levelSelectionButton = _spawnPool.Spawn(_buttonPrefab.transform).GetComponent<LevelSelectionButton>();
            levelSelectionButton.RectTransform.SetParent(transform);
            levelSelectionButton.RectTransform.anchoredPosition = new Vector2(direction, posY);
            levelSelectionButton.RectTransform.localScale = Vector3.one;
            levelSelectionButton.RectTransform.localPosition = levelSelectionButton.RectTransform.localPosition
                .SetZ(0);

            posY += 300;

            levelSelectionButton.LevelNumber = i;
            levelSelectionButton.SetStars(_stars[i]);
            levelSelectionButton.SetPosition(direction > 0);
            levelSelectionButton.ClearFriends();
            // AddFirst keeps the highest level at the head of the list, as OnScroll expects.
            _buttons.AddFirst(levelSelectionButton.RectTransform);

            // The newly unlocked button stays disabled until the animation enables it; every other
            // button overwrites foundHighlightButton, so the highest enabled level of the three
            // ends up highlighted.
            if (i == CloudVariables.LevelReached + 1 && WonLastLevel) {
                levelSelectionButton.Disable();
                _lastUnlockedLevelButton = levelSelectionButton;
            }
            else {
                foundHighlightButton = levelSelectionButton;
            }
        }

        if (foundHighlightButton != null) {
            foundHighlightButton.SetHighlight(true);
        }

        // Three locked levels beyond the newest playable one, disabled with zero stars and no
        // footsteps.
        for (Int32 i = CloudVariables.LevelReached + 2; i <= CloudVariables.LevelReached + 4; i++) {
            direction = i % 2 == 0 ? -300 : 300;

            LevelSelectionButton levelSelectionButton = _spawnPool.Spawn(_buttonPrefab.transform).GetComponent<LevelSelectionButton>();
            levelSelectionButton.RectTransform.SetParent(transform);
            levelSelectionButton.RectTransform.anchoredPosition = new Vector2(direction, posY);
            levelSelectionButton.RectTransform.localScale = Vector3.one;
            levelSelectionButton.RectTransform.localPosition = levelSelectionButton.RectTransform.localPosition
                .SetZ(0);

            posY += 300;

            levelSelectionButton.LevelNumber = i;
            levelSelectionButton.SetStars(0);
            levelSelectionButton.SetPosition(direction > 0);
            levelSelectionButton.ClearFriends();
            _buttons.AddFirst(levelSelectionButton.RectTransform);
            levelSelectionButton.Disable();
        }

        // posY now sits 300 past the last button, and 6600 more is added on top for the content
        // height.
        contentRectTransform.sizeDelta = new Vector2(0, posY + 6600);

        // Scrolls to the highlighted button through DelayExec with a zero delay rather than
        // inline.
        this.DelayExec(0, () => { UnityUtils.ForceScrollTo(_scrollView, LevelSelectionButton.HighlightedButton.RectTransform, 700); });

        // Unlock flow: show the overlay and wait for the input module, switch to tab 3, then wait
        // for the inventory before revealing the new level.
        if (WonLastLevel) {
            _loadingOverlay.SetActive(true);
            this.DelayUntil(() => CustomTouchInputModule.Instance != null, () => {
                // Touch input stays off for the whole animation and tab change; each branch of
                // OnComplete turns it back on.
                CustomTouchInputModule.Instance.enabled = false;
                this.DelayExec(0, () => {
                    Singleton<MainMenuController>.Instance.GoToTab(3, true);
                    this.DelayUntil(() => PlayerInventory.HasLoaded, () => {
                        _loadingOverlay.SetActive(false);
                        CustomTouchInputModule.Instance.enabled = false;
                        // Pauses 0.5 s, fades the footstep images in one after another at 0.15 s
                        // each, then enables, highlights and scrolls to the new button.
                        Sequence sequence = DOTween.Sequence();
                        sequence.AppendInterval(0.5f);
                        foreach (Image image in _lastUnlockedLevelFootsteps) {
                            sequence.Append(image.DOFade(1, 0.15f));
                        }

                        sequence.AppendCallback(() => { _lastUnlockedLevelButton.Enable(); });
                        sequence.AppendCallback(() => { _lastUnlockedLevelButton.SetHighlight(true); });
                        sequence.AppendCallback(() => { UnityUtils.ForceScrollTo(_scrollView, _lastUnlockedLevelButton.RectTransform, 700, 0.5f); });
                        // This also runs when Update skips the sequence, because Complete is
                        // called with callbacks.
                        sequence.OnComplete(() => {
                            _sequence = null;
                            // A pending non-empty reward box opens at once and the menu returns to
                            // tab 2 immediately; the tutorial check waits for the box callback.
                            if (RewardBoxesInventory.Instance.AutoOpenRewardBoxInMenu != null && !RewardBoxesInventory.Instance.AutoOpenRewardBoxInMenu.IsEmptyBox) {
                                RewardBoxesInventory.Instance.OpenBox(RewardBoxesInventory.Instance.AutoOpenRewardBoxInMenu, true, -1, () => {
                                    RewardBoxesInventory.Instance.AutoOpenRewardBoxInMenu = null;
                                    RewardBoxesInventory.Instance.Save();
                                    Singleton<TutorialManager>.Instance.CheckTutorialProgress();
                                });
                                Singleton<MainMenuController>.Instance.GoToTab(2, false);
                                CustomTouchInputModule.Instance.enabled = true;
                                WonLastLevel = false;
                            }
                            else {
                                // Otherwise return to tab 2 after _backToMenuNewLevelDelay,
                                // re-enable input 0.3 s later, and only then clear WonLastLevel
                                // and check tutorial progress.
                                Sequence nextSequence = DOTween.Sequence();
                                nextSequence.AppendInterval(_backToMenuNewLevelDelay);
                                nextSequence.AppendCallback(() => { Singleton<MainMenuController>.Instance.GoToTab(2, false); });
                                nextSequence.AppendInterval(0.3f);
                                nextSequence.AppendCallback(() => { CustomTouchInputModule.Instance.enabled = true; });
                                nextSequence.OnComplete(() => {
                                    WonLastLevel = false;
                                    Singleton<TutorialManager>.Instance.CheckTutorialProgress();
                                });
                            }
                        });
                        // Stored so Update can complete it early on input.
                        _sequence = sequence;
                    });
                });
            });
        }
    }

    /// <summary>
    /// Keeps pooled buttons and footsteps covering the visible range by despawning entries beyond
    /// an end and spawning the neighbour of an end that lies inside. Each pass adds or removes at
    /// most one item per end and kind, so the loop repeats while anything changed, capped at 10
    /// passes per scroll event.
    /// </summary>
    private void OnScroll(Vector2 pos) {
        Boolean next = false;

        // Visible range along the content's y axis in the children's anchoredPosition coordinates;
        // viewPortBottom is the larger value and is compared with the highest-level end.
        Single viewPortTop = -_scrollView.content.anchoredPosition.y;
        Single viewPortBottom = -_scrollView.content.anchoredPosition.y + ((RectTransform) _scrollView.content.parent).rect.height;

        Int32 iter = 0;

        do {
            iter++;

            next = false;

            // 150 is half the 300 spacing between levels, so an item is dropped only once it is
            // entirely past the edge.
            if (_buttons.First.Value.anchoredPosition.y - 150 > viewPortBottom) {
                _spawnPool.Despawn(_buttons.First.Value);
                _buttons.RemoveFirst();
                next = true;
            }

            if (_buttons.Last.Value.anchoredPosition.y + 150 < viewPortTop) {
                _spawnPool.Despawn(_buttons.Last.Value);
                _buttons.RemoveLast();
                next = true;
            }

            // The highest button is inside the range, so the next level is spawned 300 further
            // along with x mirrored, continuing the zigzag.
            if (_buttons.First.Value.anchoredPosition.y + 150 < viewPortBottom) {
                Single x = -_buttons.First.Value.anchoredPosition.x;
                Single y = _buttons.First.Value.anchoredPosition.y + 300;

                LevelSelectionButton levelSelectionButton = _spawnPool.Spawn(_buttonPrefab.transform).GetComponent<LevelSelectionButton>();
                levelSelectionButton.RectTransform.SetParent(transform);
                levelSelectionButton.RectTransform.anchoredPosition = new Vector2(x, y);
                levelSelectionButton.RectTransform.localScale = Vector3.one;
                levelSelectionButton.RectTransform.localPosition = levelSelectionButton.RectTransform.localPosition.SetZ(0);
                levelSelectionButton.LevelNumber = _buttons.First.Value.GetComponent<LevelSelectionButton>().LevelNumber + 1;
                levelSelectionButton.SetPosition(x > 0);
                levelSelectionButton.ClearFriends();
                // Friend avatars collected earlier are re-added, because the pooled button was
                // just cleared.
                if (_levelFriendPictures.ContainsKey(levelSelectionButton.LevelNumber)) {
                    for (Int32 i = 0; i < _levelFriendPictures[levelSelectionButton.LevelNumber].Count; i++) {
                        levelSelectionButton.AddFriend(_levelFriendPictures[levelSelectionButton.LevelNumber][i]);
                    }
                }

                // Levels past LevelReached + 1 stay locked; the rest take stars from _stars, which
                // Awake sized to cover them.
                if (levelSelectionButton.LevelNumber > CloudVariables.LevelReached + 1) {
                    levelSelectionButton.Disable();
                    levelSelectionButton.SetStars(0);
                }
                else {
                    levelSelectionButton.Enable();
                    levelSelectionButton.SetStars(_stars[levelSelectionButton.LevelNumber]);
                }

                levelSelectionButton.SetHighlight(_levelNumber == levelSelectionButton.LevelNumber);

                _buttons.AddFirst(levelSelectionButton.RectTransform);

                next = true;
            }

            // Spawning toward lower levels stops at level 0.
            if (_buttons.Last.Value.anchoredPosition.y - 150 > viewPortTop && _buttons.Last.Value.GetComponent<LevelSelectionButton>().LevelNumber != 0) {
                LevelSelectionButton lastButton = _buttons.Last.Value.GetComponent<LevelSelectionButton>();

                Single x = -_buttons.Last.Value.anchoredPosition.x;
                Single y = _buttons.Last.Value.anchoredPosition.y - 300;

                LevelSelectionButton levelSelectionButton = _spawnPool.Spawn(_buttonPrefab.transform).GetComponent<LevelSelectionButton>();
                levelSelectionButton.RectTransform.SetParent(transform);
                levelSelectionButton.RectTransform.anchoredPosition = new Vector2(x, y);
                levelSelectionButton.RectTransform.localScale = Vector3.one;
                levelSelectionButton.RectTransform.localPosition = levelSelectionButton.RectTransform.localPosition.SetZ(0);
                levelSelectionButton.LevelNumber = lastButton.LevelNumber - 1;
                levelSelectionButton.SetPosition(x > 0);
                levelSelectionButton.ClearFriends();
                if (_levelFriendPictures.ContainsKey(levelSelectionButton.LevelNumber)) {
                    for (Int32 i = 0; i < _levelFriendPictures[levelSelectionButton.LevelNumber].Count; i++) {
                        levelSelectionButton.AddFriend(_levelFriendPictures[levelSelectionButton.LevelNumber][i]);
                    }
                }

                if (levelSelectionButton.LevelNumber > CloudVariables.LevelReached + 1) {
                    levelSelectionButton.Disable();
                    levelSelectionButton.SetStars(0);
                }
                else {
                    levelSelectionButton.Enable();
                    levelSelectionButton.SetStars(_stars[levelSelectionButton.LevelNumber]);
                }

                levelSelectionButton.SetHighlight(_levelNumber == levelSelectionButton.LevelNumber);

                _buttons.AddLast(levelSelectionButton.RectTransform);

                next = true;
            }

            // With no footsteps live, pick the level whose footsteps are first at or past
            // viewPortTop: viewPortTop 1000 gives ceil(750 / 300) = 3, placed at 3·300 + 100 =
            // 1000. Level 0 has no footsteps, and levels past LevelReached + 1 get none.
            if (_footsteps.Count == 0) {
                Int32 desiredLevel = Mathf.CeilToInt((viewPortTop - 250) / 300);
                if (desiredLevel <= CloudVariables.LevelReached + 1 && desiredLevel > 0) {
                    Single y = desiredLevel * 300 + 100;
                    Single x = desiredLevel % 2 == 0 ? -300 : 300;

                    RectTransform footsteps = (RectTransform) _spawnPool.Spawn(_footstepsPrefab);
                    footsteps.SetParent(transform);
                    footsteps.anchoredPosition = new Vector2(0, y);
                    footsteps.rotation = Quaternion.Euler(0, 0, x > 0 ? _footstepsRotation : 180 - _footstepsRotation);
                    footsteps.localScale = Vector3.one;
                    footsteps.localPosition = footsteps.localPosition.SetZ(0);

                    _footsteps.AddLast(footsteps);

                    next = true;
                }
            }
            else {
                if (_footsteps.First.Value.anchoredPosition.y - 150 > viewPortBottom) {
                    _spawnPool.Despawn(_footsteps.First.Value);
                    _footsteps.RemoveFirst();
                    next = true;
                }
                else if (_footsteps.First.Value.anchoredPosition.y + 150 < viewPortBottom) {
                    // From y = 100 + 300·L this yields L + 1: head footsteps at 1000 (level 3)
                    // give round(600 / 300) + 2 = 4, spawned at 1300 and pointing left because 4
                    // is even.
                    Int32 desiredLevel = Mathf.RoundToInt((_footsteps.First.Value.anchoredPosition.y - 400) / 300) + 2;
                    if (desiredLevel <= CloudVariables.LevelReached + 1 && desiredLevel >= 0) {
                        Single y = _footsteps.First.Value.anchoredPosition.y + 300;
                        Single x = desiredLevel % 2 == 0 ? -300 : 300;

                        RectTransform footsteps = (RectTransform) _spawnPool.Spawn(_footstepsPrefab);
                        footsteps.SetParent(transform);
                        footsteps.anchoredPosition = new Vector2(0, y);
                        footsteps.rotation = Quaternion.Euler(0, 0, x > 0 ? _footstepsRotation : 180 - _footstepsRotation);
                        footsteps.localScale = Vector3.one;
                        footsteps.localPosition = footsteps.localPosition.SetZ(0);

                        _footsteps.AddFirst(footsteps);

                        next = true;
                    }
                }

                if (_footsteps.Last.Value.anchoredPosition.y + 150 < viewPortTop) {
                    _spawnPool.Despawn(_footsteps.Last.Value);
                    _footsteps.RemoveLast();
                    next = true;
                }
                else if (_footsteps.Last.Value.anchoredPosition.y - 150 > viewPortTop) {
                    // Here the result is L - 2, one below the level whose footsteps are spawned at
                    // y - 300, so the parity test is flipped: y 1000 gives 1, and the new
                    // footsteps at 700 lead to level 2 and point left. The >= 0 test keeps level 0
                    // without footsteps.
                    Int32 desiredLevel = Mathf.RoundToInt((_footsteps.Last.Value.anchoredPosition.y - 400) / 300) - 1;
                    if (desiredLevel <= CloudVariables.LevelReached + 1 && desiredLevel >= 0) {
                        Single y = _footsteps.Last.Value.anchoredPosition.y - 300;
                        Single x = desiredLevel % 2 == 0 ? 300 : -300;

                        RectTransform footsteps = (RectTransform) _spawnPool.Spawn(_footstepsPrefab);
                        footsteps.SetParent(transform);
                        footsteps.anchoredPosition = new Vector2(0, y);
                        footsteps.rotation = Quaternion.Euler(0, 0, x > 0 ? _footstepsRotation : 180 - _footstepsRotation);
                        footsteps.localScale = Vector3.one;
                        footsteps.localPosition = footsteps.localPosition.SetZ(0);

                        _footsteps.AddLast(footsteps);

                        next = true;
                    }
                }
            }
        } while (next && iter < 10);
    }

    /// <summary>
    /// Rebuilds the friend avatars per level from the friend score map; each score is placed in a
    /// running total of level lengths, and the avatar goes to the level whose cumulative range
    /// contains it.
    /// </summary>
    private void FacebookHandlerOnOnScoresReceived() {
        _levelFriendPictures.Clear();

        foreach (RectTransform buttonRectTransform in _buttons) {
            buttonRectTransform.GetComponent<LevelSelectionButton>().ClearFriends();
        }

        Dictionary<Friend, uint> friends = FacebookHandler.Instance.Friends;
        // levelLengths[k] holds the summed lengths of levels 0 to k; it is extended one entry at a
        // time, only as far as the scores require, and shared across friends.
        List<UInt32> levelLengths = new List<UInt32>();
        Int32 levelLength = DifficultyManager.GetLevelLengthForLevel(0);
        levelLengths.Add((UInt32) levelLength);
        UInt32 levelSum = (UInt32) levelLength;
        foreach (KeyValuePair<Friend, uint> friend in friends) {
            // The local player's own entry is skipped when not logged in to Facebook.
            if (friend.Key.IsMe && !FB.IsLoggedIn) {
                continue;
            }

            for (Int32 i = 0; ; i++) {
                if (i == levelLengths.Count - 1) {
                    levelLength = DifficultyManager.GetLevelLengthForLevel(i + 1);
                    levelSum += (UInt32) levelLength;
                    levelLengths.Add(levelSum);
                }

                // Scores up to level 0's length count as level 0; otherwise level i + 1 is chosen
                // when the score lies in (levelLengths[i], levelLengths[i + 1]]. With lengths 100,
                // 150 and 200 the totals are 100, 250 and 450, and a score of 300 lands on level
                // 2.
                if (friend.Value <= levelLengths[0]) {
                    if (friend.Key.Avatar == null) {
                        // Avatars not yet loaded are added when AvatarUpdated fires; that only
                        // fills the dictionary, so they appear on buttons spawned afterwards by
                        // OnScroll.
                        friend.Key.AvatarUpdated += avatar => { AddFriendSprite(0, avatar); };
                    }
                    else {
                        AddFriendSprite(0, friend.Key.Avatar);
                    }

                    break;
                }

                if (friend.Value > levelLengths[i] && friend.Value <= levelLengths[i + 1]) {
                    if (friend.Key.Avatar == null) {
                        friend.Key.AvatarUpdated += avatar => { AddFriendSprite(i + 1, avatar); };
                    }
                    else {
                        AddFriendSprite(i + 1, friend.Key.Avatar);
                    }

                    break;
                }
            }
        }

        // Buttons were cleared above, so each stored picture is added once.
        UpdateFriendSpriteButtons();

        Debug.Log("LL: " + levelLengths.Count);
    }

    /// <summary>
    /// Duplicates are kept; a list is created the first time a level is seen.
    /// </summary>
    public void AddFriendSprite(Int32 level, Sprite sprite) {
        if (!_levelFriendPictures.ContainsKey(level)) {
            _levelFriendPictures.Add(level, new List<Sprite>());
        }

        _levelFriendPictures[level].Add(sprite);
    }

    /// <summary>
    /// Adds the stored pictures to every live button with a matching level number, on top of
    /// whatever that button already shows.
    /// </summary>
    private void UpdateFriendSpriteButtons() {
        foreach (RectTransform buttonRectTransform in _buttons) {
            LevelSelectionButton levelSelectionButton = buttonRectTransform.GetComponent<LevelSelectionButton>();
            foreach (KeyValuePair<Int32, List<Sprite>> keyValuePair in _levelFriendPictures) {
                if (levelSelectionButton.LevelNumber == keyValuePair.Key) {
                    for (Int32 i = 0; i < keyValuePair.Value.Count; i++) {
                        levelSelectionButton.AddFriend(keyValuePair.Value[i]);
                    }
                }
            }
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        FacebookHandler.OnScoresReceived -= FacebookHandlerOnOnScoresReceived;
    }

    private void Update() {
        if (_sequence != null) {
            // Any touch or key press finishes the unlock animation at once, running its callbacks,
            // including OnComplete.
            if (Input.touchCount > 0 || Input.anyKeyDown) {
                _sequence.Complete(true);
                _sequence = null;
            }
        }
    }

    private void OnEnable() {
        // Skips the first enable after Awake, whose deferred scroll already covers it; later
        // enables scroll back to the highlighted button.
        if (!_init) {
            UnityUtils.ForceScrollTo(_scrollView, LevelSelectionButton.HighlightedButton.RectTransform, 700);
        }

        _init = false;
    }

    private static void OnSelectedLevelChanged() {
        // Copies the delegate before invoking it, so the null check and the call use the same
        // value.
        var handler = SelectedLevelChanged;
        if (handler != null) handler();
    }
}
