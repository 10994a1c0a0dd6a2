/*
 * Shows or hides an "open all" button for reward boxes and, when pressed, spends a fixed coin
 * amount to unlock every non-empty box. SetButtonState recomputes visibility after the inventory
 * loads, on enable, and whenever a box is opened from the inventory. Other scripts reach OpenAll
 * through the singleton instance.
 */
using THUtils;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using _WildCity.Rewards;
using Google2u;
using GameAnalyticsSDK;

public class OpenAllBoxesButton : Singleton<OpenAllBoxesButton>
{
    [SerializeField]
    private int _openAllCost = 5000;

    [SerializeField]
    private Button _button;

    [SerializeField]
    private GameObject _buttonParent;

    [SerializeField]
    private GameObject _lines;

    public int OpenAllCost
    {
        get { return _openAllCost; }
    }

    /// <summary>
    /// Both objects start hidden. The state is set now if the inventory has loaded, otherwise on
    /// its Loaded event.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        _button.onClick.AddListener(() => { OpenAll(); });
        _buttonParent.SetActive(false);
        _lines.SetActive(false);

        if (!PlayerInventory.HasLoaded)
        {
            PlayerInventory.Loaded += SetButtonState;
        }
        else
        {
            SetButtonState();
        }
    }

    void OnEnable()
    {
        RewardBoxesInventory.Instance.BoxOpenedFromInventory += SetButtonState;
        if (PlayerInventory.HasLoaded)
        {
            SetButtonState();
        }
    }

    /// <summary>
    /// Once the tutorial step is done, the button shows if any box is non-null, non-empty, still
    /// locked and not a Tutorial box. Before that it stays hidden until three non-empty boxes
    /// exist; for example, a third such box marks the step done without saving and shows the
    /// button. The lines object always follows the button's state.
    /// </summary>
    private void SetButtonState()
    {
        if (TutorialManager.Instance.IsDone(TutorialManager.TutorialType.OpenAllButton))
        {
            _buttonParent.SetActive(!RewardBoxesInventory.Instance.RewardBoxes.TrueForAll(b => b == null || b.IsEmptyBox || b.IsUnlocked || b.BoxType == GSBoxConfig.rowIds.Tutorial));
        }
        else
        {
            _buttonParent.SetActive(false);
            if (RewardBoxesInventory.Instance.RewardBoxes.Count(b => !b.IsEmptyBox) >= 3)
            {
                TutorialManager.Instance.SetDone(TutorialManager.TutorialType.OpenAllButton, saveChanges: false);
                _buttonParent.SetActive(true);
            }
        }

        _lines.SetActive(_buttonParent.activeSelf);
    }

    public void OnDisable()
    {
        RewardBoxesInventory.Instance.BoxOpenedFromInventory -= SetButtonState;
    }

    /// <summary>
    /// Returns false without charging when no box is left locked or when the coin spend fails.
    /// Otherwise it unlocks every non-empty box, saves, hides the button and logs the cost as an
    /// analytics sink.
    /// </summary>
    public bool OpenAll()
    {
        if (RewardBoxesInventory.Instance.RewardBoxes.TrueForAll(b => b == null ||b.IsEmptyBox || b.IsUnlocked))
        {
            return false;
        }

        // open for coins
        if (!PlayerInventory.UseCoins(_openAllCost, OnOpenAll))
        {
            return false;
        }
        for (var i = 0; i < RewardBoxesInventory.Instance.RewardBoxes.Count; i++)
        {
            var box = RewardBoxesInventory.Instance.RewardBoxes[i];
            if (!box.IsEmptyBox)
            {
                box.IsUnlocked = true;
            }
        }
        RewardBoxesInventory.Instance.Save();
        _buttonParent.SetActive(false);
        _lines.SetActive(false);
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coins", _openAllCost, "Timer", "Timer");
        return true;
    }

    public void OnOpenAll()
    {
        for (var i = 0; i < RewardBoxesInventory.Instance.RewardBoxes.Count; i++)
        {
            var box = RewardBoxesInventory.Instance.RewardBoxes[i];
            if (!box.IsEmptyBox)
            {
                box.IsUnlocked = true;
            }
        }
        RewardBoxesInventory.Instance.Save();
        _buttonParent.SetActive(false);
        _lines.SetActive(false);
    }
}
