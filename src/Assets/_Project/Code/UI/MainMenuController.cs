/*
 * Runs the main menu's horizontally laid-out tabs. A holder RectTransform slides so that the
 * current tab fills the canvas, moved either by swipes built from CustomTouchInputModule pointer
 * events or by tab-button toggles calling GoToTab. Tab i sits at x = (i - 2) * width, and the
 * holder's target for it is (2 - i) * width, so index 2 is centred at start. Update eases the
 * holder toward _targetX, or pins it there during a swipe. GoToTab and a finished swipe both
 * restyle the bottom buttons, raise SwitchToTab and log analytics for tabs 0, 1 and 4.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using THUtils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityQuery;
using _WildCity.Scripts.UI.ButtonControllers;

public class MainMenuController : Singleton<MainMenuController>
{
    [SerializeField] private List<MenuTab> _menuTabs;
    [SerializeField] private List<MenuTabButton> _menuTabButton;
    /// <summary>
    /// These objects are activated in Awake, so they initialise with the scene even if saved
    /// inactive.
    /// </summary>
    [SerializeField] private GameObject[] _enableOnAwake;
    [SerializeField] private GameObject _startButton;
    [SerializeField] private RectTransform _childTransform;
    [SerializeField] private RectTransform _tabHolder;
    [SerializeField] private Color _normalIconColor;
    [SerializeField] private Color _activeIconColor;

    /// <summary>
    /// Serves as SmoothDamp's smooth time for the holder and as the slide time of MenuTab moves.
    /// </summary>
    [SerializeField] public float TransitionDuration = 0.3f;

    public int CurrentTabIndex { get; private set; }
    public bool IsMenuNavigationActive { get; private set; }

    private readonly List<LayoutElement> _tabLayoutElements = new List<LayoutElement>();

    private bool _transitionInProgress;

    /// <summary>
    /// Holder x being moved toward. The default 0 is tab 2's position, which matches the starting
    /// index.
    /// </summary>
    private float _targetX;
    private float _velocity;

    /// <summary>
    /// _couldBeSwipe means a touch is down but not yet classified. _swipeInProgress means a
    /// horizontal drag was recognised and the holder follows the finger.
    /// </summary>
    private bool _swipeInProgress;
    private bool _couldBeSwipe;
    private Vector2 _lastLocalPos;
    private Vector2 _touchStartPos;
    private float _swipeStartTime;
    private RectTransform _canvasRect;
    private float _width;
    private float[] _tabPositions;
    /// <summary>
    /// Holder target when the touch began. On release it tells how far, and which way, the swipe
    /// went.
    /// </summary>
    private float _menuStartPos;


    public event Action<int> SwitchToTab;

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < _enableOnAwake.Length; i++)
        {
            var go = _enableOnAwake[i];
            go.SetActive(true);
        }
    }

    private void Start()
    {
        _canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();

        ResizeMenuTabs();

        CurrentTabIndex = 2;
        _transitionInProgress = false;

        for (var index = 0; index < _menuTabButton.Count; index++)
        {
            var menu = _menuTabButton[index];

            var layoutElement = menu.GetComponent<LayoutElement>();
            _tabLayoutElements.Add(layoutElement);

            // Copies the loop index so each listener keeps its own tab number.
            var tabIndex = index;
            menu.Toggle.onValueChanged.AddListener(isOn =>
            {
                if (isOn)
                {
                    GoToTab(tabIndex);
                }
            });

            if (index != CurrentTabIndex)
            {
                // Hides labels of inactive tabs instantly (zero duration). Only the starting tab
                // shows its label and the active icon colour.
                menu.Text.CrossFadeAlpha(0, 0, true);
            }
            else
            {
                menu.Icon.color = _activeIconColor;
            }
        }

        CustomTouchInputModule.Instance.Move += InstanceOnMove;
        CustomTouchInputModule.Instance.PointerDown += InstanceOnPointerDown;
        CustomTouchInputModule.Instance.PointerUp += InstanceOnPointerUp;

        DeviceChange.OnOrientationChange += DeviceChangeOnOnOrientationChange;
        DeviceChange.OnResolutionChange += DeviceChangeOnOnResolutionChange;
    }

    private void ResizeMenuTabs()
    {
        // Each tab is as wide as the canvas. With a width of 1080, tabs sit at -2160 to 2160 and
        // the holder targets run from 2160 for index 0 down to -2160 for index 4.
        _width = _canvasRect.sizeDelta.x;

        for (int i = 0; i < _menuTabs.Count; i++)
        {
            var tab = _menuTabs[i];

            tab.RectTransform.sizeDelta = tab.RectTransform.sizeDelta.WithX(_width);
            tab.RectTransform.anchoredPosition =
                tab.RectTransform.anchoredPosition.WithX((i - 2) * _width);
        }

        _tabPositions = new[] {_width * 2, _width, 0, -_width, -_width * 2};
    }

    private void DeviceChangeOnOnResolutionChange(Vector2 vector2)
    {
        ResizeMenuTabs();
        // After a size change the target is recomputed for the current tab, and Update eases the
        // holder back into place.
        _targetX = _tabPositions[CurrentTabIndex];
    }

    private void DeviceChangeOnOnOrientationChange(DeviceOrientation deviceOrientation)
    {
        ResizeMenuTabs();
        _targetX = _tabPositions[CurrentTabIndex];
    }

    private void InstanceOnPointerUp(PointerEventData pointerEventData)
    {
        var forceObject = false;
        if (CustomTouchInputModule.Instance != null)
        {
            forceObject = CustomTouchInputModule.Instance.ForceOnlyInteractWithThisObject != null;
        }

        // Swipes are ignored until the inventory has loaded and while the input module restricts
        // interaction to one object.
        if (PlayerInventory.HasLoaded && !forceObject)
        {
            if (_swipeInProgress)
            {
                int newIndex;
                // The target is always reset to a tab position, so a short drag snaps back to the
                // current tab.
                _targetX = CheckNewPosition(_tabPositions, _menuStartPos, _targetX, out newIndex);

                if (newIndex != CurrentTabIndex)
                {
                    // Runs while CurrentTabIndex is still the old tab so the old button gets
                    // restyled. Turning the new toggle on calls GoToTab, which returns at once
                    // because the index already matches.
                    AnimateMenuTabButton(newIndex);
                    CurrentTabIndex = newIndex;
                    OnSwitchToTab(newIndex);

                    switch (newIndex)
                    {
                        case 0:
                            TutorialManager.Instance.OnOpenShop();
                            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ui:open:shop", 1f);
                            break;
                        case 1:
                            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ui:open:inventory", 1f);
                            break;
                        case 4:
                            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ui:open:leaderboards", 1f);
                            break;
                    }
                }
            }

            _swipeInProgress = false;
            _couldBeSwipe = false;
        }
    }

    /// <summary>
    /// Moves at most one tab. A drag of over 100 canvas units leftward goes to the next index and
    /// rightward to the previous one, bounded by the array's ends. For example, at tab 2 with width
    /// 1080, starting at 0 and releasing at -150 gives index 3 and returns -1080.
    /// </summary>
    private float CheckNewPosition(float[] tabPositions, float menuStartPos, float targetX, out int newTabIndex)
    {
        newTabIndex = CurrentTabIndex;

        var delta = Mathf.Abs(menuStartPos - targetX);
        if (delta > 100)
        {
            if (targetX < menuStartPos && CurrentTabIndex < tabPositions.Length - 1)
            {
                newTabIndex = CurrentTabIndex + 1;
            }

            if (targetX > menuStartPos && CurrentTabIndex > 0)
            {
                newTabIndex = CurrentTabIndex - 1;
            }
        }

        return tabPositions[newTabIndex];
    }

    private void InstanceOnPointerDown(PointerEventData pointerEventData)
    {
        var forceObject = false;
        if (CustomTouchInputModule.Instance != null)
        {
            forceObject = CustomTouchInputModule.Instance.ForceOnlyInteractWithThisObject != null;
        }

        // Only the first touch is recorded; further presses are ignored until release clears
        // _couldBeSwipe.
        if (PlayerInventory.HasLoaded && !forceObject && !_couldBeSwipe)
        {
            _touchStartPos = pointerEventData.position;
            // Stores the target, not the current position, so a touch during easing measures from
            // where the holder is headed.
            _menuStartPos = _targetX;
            _couldBeSwipe = true;
        }
    }

    private void InstanceOnMove(PointerEventData pointerEventData)
    {
        var forceObject = false;
        if (CustomTouchInputModule.Instance != null)
        {
            forceObject = CustomTouchInputModule.Instance.ForceOnlyInteractWithThisObject != null;
        }

        if (PlayerInventory.HasLoaded && !forceObject)
        {
            if (_couldBeSwipe)
            {
                var dragDelta = Mathf.Abs(pointerEventData.position.x - _touchStartPos.x);
                var verticalDelta = Mathf.Abs(pointerEventData.position.y - _touchStartPos.y);

                // Vertical movement past the drag threshold drops the candidate for the rest of
                // this touch.
                if (verticalDelta > EventSystem.current.pixelDragThreshold)
                {
                    _couldBeSwipe = false;
                    return;
                }

                // A horizontal move past the threshold that outweighs the vertical one starts the
                // swipe. The local point becomes the base for later deltas, and the event is
                // marked used.
                if (dragDelta > EventSystem.current.pixelDragThreshold &&
                    dragDelta > verticalDelta)
                {
                    Vector2 lp;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(
                        _canvasRect,
                        pointerEventData.position, Camera.main, out lp);
                    _lastLocalPos = lp;
                    _swipeInProgress = true;
                    pointerEventData.Use();
                    _couldBeSwipe = false;
                }
            }
            else if (_swipeInProgress)
            {
                pointerEventData.Use();

                Vector2 lp;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasRect,
                    pointerEventData.position, Camera.main, out lp);

                // Adds the finger's movement in canvas units, so the holder tracks the finger one
                // to one.
                _targetX += lp.x - _lastLocalPos.x;

                // Allows a third of a tab past the outer tabs. With width 1080 the target stays
                // within ±2520, while the edge tabs sit at ±2160.
                var delta = _width * 2 + _width / 3;
                _targetX = Mathf.Clamp(_targetX, -delta, delta);

                _lastLocalPos = lp;
            }
        }
    }

    public MenuTab GetTab(int index)
    {
        return _menuTabs[index];
    }

    private void Update()
    {
        var pos = _tabHolder.anchoredPosition;

        // SmoothDamp carries _velocity between frames, so easing stays continuous when the target
        // changes mid-move.
        if (_swipeInProgress)
        {
            pos.x = _targetX;
        }
        else
        {
            pos.x = Mathf.SmoothDamp(pos.x, _targetX, ref _velocity, TransitionDuration);
        }

        _tabHolder.anchoredPosition = pos;
    }

    private void CloseNavigationBar()
    {
        // After 0.1 s this selects the start button when the stage tab (index 2) is current; the
        // other tabs select nothing.
        this.DelayExec(0.1f, () =>
        {
            switch (CurrentTabIndex)
            {
                case 0: // Shop
                    break;
                case 1: // Inventory
                    break;
                case 2: // Stage
                    EventSystem.current.SetSelectedGameObject(_startButton);
                    break;
                case 3: // Settings
                    break;
                case 4: // Leaderboard
                    break;
            }
        });

        ScaleMenuBar(0);

        IsMenuNavigationActive = false;
    }

    private void ScaleMenuBar(int target)
    {
        // Tweens over 0.2 s from the bar's current height toward the target. Each step sets width
        // 0 and height 195 plus the tweened value.
        DOTween.To(() => _childTransform.sizeDelta.y, x => _childTransform.sizeDelta = new Vector2(0, 195 + x), target,
            0.2f);
    }

    private void FocusTabNavigation()
    {
        // Moves the event-system selection to the current tab's button before growing the bar.
        EventSystem.current.SetSelectedGameObject(_menuTabButton[CurrentTabIndex].gameObject);
        IsMenuNavigationActive = true;

        ScaleMenuBar(100);
    }

    public void GoToTab(int newTabIndex, bool instantMove = false)
    {
        // This early return is what keeps the toggle listener from switching again after
        // AnimateMenuTabButton turns a toggle on.
        if (CurrentTabIndex == newTabIndex)
        {
            return;
        }

        AnimalInfoPopup.Instance.Hide();
        PowerupInfoPopup.Instance.Hide();

        // Equals _tabPositions[newTabIndex]; for example, index 0 at width 1080 gives 2160.
        _targetX = (2 - newTabIndex) * (_width);
            

        // An instant move places the holder now. Otherwise Update eases it over roughly
        // TransitionDuration.
        if (instantMove)
        {
            var pos = _tabHolder.anchoredPosition;
            pos.x = _targetX;
            _tabHolder.anchoredPosition = pos;
        }

        AnimateMenuTabButton(newTabIndex);
        CurrentTabIndex = newTabIndex;
        OnSwitchToTab(newTabIndex);

        switch (newTabIndex)
        {
            case 0:
                TutorialManager.Instance.OnOpenShop();
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ui:open:shop", 1f);
                break;
            case 1:
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ui:open:inventory", 1f);
                break;
            case 4:
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ui:open:leaderboards", 1f);
                break;
        }

        NotificationsManager.Instance.Hide(false);

        _transitionInProgress = true;
        this.DelayExec(TransitionDuration, () => { _transitionInProgress = false; });
    }

    void AnimateMenuTabButton(int newTabIndex)
    {
        var duration = 0.3f;

        // Reads CurrentTabIndex as the old tab, so it must run before the index changes. Every
        // caller here first checks that the index differs. The new button widens to a preferred
        // width of 280 and the old one returns to 200.
        _tabLayoutElements[CurrentTabIndex].DOPreferredSize(new Vector2(200, 200), duration);
        _tabLayoutElements[newTabIndex].DOPreferredSize(new Vector2(280, 200), duration);

        var newMenu = _menuTabButton[newTabIndex];
        var oldMenu = _menuTabButton[CurrentTabIndex];

        // the new index first: the toggle's listener then finds the tab switched and does not switch it again
        CurrentTabIndex = newTabIndex;
        newMenu.Toggle.isOn = true;

        // The new icon rises 26 units, its label fades in and it takes the active colour. The old
        // button reverses all three.
        newMenu.IconRectTransform.DOAnchorPosY(26, duration);
        oldMenu.IconRectTransform.DOAnchorPosY(0, duration);
        newMenu.Text.CrossFadeAlpha(1f, duration, false);
        oldMenu.Text.CrossFadeAlpha(0f, duration, false);
        newMenu.Icon.DOColor(_activeIconColor, duration);
        oldMenu.Icon.DOColor(_normalIconColor, duration);
    }

    public void HideAllTabs()
    {
        for (int i = 0; i < _menuTabs.Count; i++)
        {
            var menu = _menuTabs[i];
            menu.gameObject.SetActive(false);
        }
    }

    protected virtual void OnSwitchToTab(int index)
    {
        if (SwitchToTab != null) SwitchToTab(index);
    }

    public void OnOpenSettings()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ui:open:settings");
    }

    private void SwipeRight()
    {
        if (CurrentTabIndex < _menuTabs.Count - 1)
        {
            GoToTab(CurrentTabIndex + 1);
        }
    }

    private void SwipeLeft()
    {
        if (CurrentTabIndex > 0)
        {
            GoToTab(CurrentTabIndex - 1);
        }
    }

    public void ForceSelectTabButton(int newTabIndex)
    {
        // Restyles the buttons and sets the index without moving the holder, raising SwitchToTab
        // or logging.
        if (CurrentTabIndex == newTabIndex)
        {
            return;
        }

        AnimateMenuTabButton(newTabIndex);
        CurrentTabIndex = newTabIndex;
    }
}
