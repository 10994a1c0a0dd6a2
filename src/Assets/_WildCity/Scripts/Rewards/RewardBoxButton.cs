/*
 * A UI button tied to one slot of the reward-box inventory by `_index`. Each frame it derives a
 * display state from that slot's box and the inventory's selected box. It rebuilds its texts and
 * sprite only when that state changes, while the unlock countdown text is refreshed every frame.
 * Clicks are routed by the current state: open a popup, open the box, or do nothing. A box flagged
 * `New` plays the animator's "new" trigger once, and the flag is then cleared and saved.
 */
using System;
using THUtils;
using UnityEngine;
using UnityEngine.UI;

namespace _WildCity.Rewards
{
    public class RewardBoxButton : MonoBehaviour
    {
        [SerializeField] private int _index;
        [SerializeField] private Image _image_boxSprite;
        [SerializeField] private Graphic _slotEmptyText;
        [SerializeField] private Graphic _startUnlockText;
        [SerializeField] private Graphic _skipCountdownText;
        [SerializeField] private GameObject _countdownParent;
        [SerializeField] private Text _countdownText;
        [SerializeField] private Text _totalOpenTimeText;
        [SerializeField] private Graphic _openBoxText;
        [SerializeField] private Graphic _waitForOtherBoxText;
        [SerializeField] private CanvasGroup _background;
        [SerializeField] private Image _filler;
        [SerializeField] private Color _fillHighlight = new Color(1, 0.8f, 0, 1);

        [SerializeField] private RewardButtonState _debuState;
        [SerializeField] private bool _useDebugState;

        private RewardButtonState _state;

        private Animator _imageAnimator;

        private void Awake()
        {
            _image_boxSprite.rectTransform.sizeDelta = new Vector2(-500, -500);
        }

        private void Start()
        {
            // `UpdateRewardButtonState` calls the animator, so this lookup must come before the
            // first state update below, or `SetBool` would hit a null animator.
            _imageAnimator = _image_boxSprite.GetComponentInParent<Animator>();
            GetComponent<Button>().onClick.AddListener(OnClick);

            // `UpdateGraphics` is called unconditionally because `_state` starts as Empty (0). For
            // an empty slot the update reports no change, so without this call the initial visuals
            // would never be drawn.
            UpdateRewardButtonState();
            UpdateGraphics();
        }

        private void Update()
        {
            // Visibility and sprite are rebuilt only on a state change; the countdown below still
            // updates every frame.
            if (UpdateRewardButtonState())
                UpdateGraphics();

            var rewardBox = RewardBoxesInventory.Instance.RewardBoxes[_index];
            switch (_state)
            {
                case RewardButtonState.DuringUnlock:
                    // The remaining time is truncated to whole seconds before formatting, so 61.9
                    // seconds is shown as 61.
                    var secondsLeft = (int)rewardBox.TimeRemaining;
                    _countdownText.text = UnityUtils.ToReadable(TimeSpan.FromSeconds(secondsLeft));
                    break;
            }

            // The flag is consumed only when the last level was not won and the player inventory
            // has loaded. Clearing `New` and saving keeps the "new" animation from retriggering on
            // later frames.
            if (!rewardBox.IsEmptyBox && rewardBox.New && !LevelSelectionMenu.WonLastLevel &&
                PlayerInventory.HasLoaded)
            {
                rewardBox.New = false;
                RewardBoxesInventory.Instance.Save();
                _imageAnimator.SetBool("empty", false);
                _imageAnimator.SetTrigger("new");
            }
        }

        private void OnClick()
        {
            // Empty ignores clicks. Unlockable boxes open the popup with a final argument of true,
            // and boxes waiting or counting down open it with false. Unlocked boxes open directly.
            var rewardBox = RewardBoxesInventory.Instance.RewardBoxes[_index];

            switch (_state)
            {
                case RewardButtonState.Empty:
                    break;

                case RewardButtonState.Closed_Unlockable:
                    RewardBoxPopup.Instance.Show(rewardBox, _index, null, true, true);
                    break;

                case RewardButtonState.Closed_OtherUnlocking:
                case RewardButtonState.DuringUnlock:
                    // Tutorial boxes ignore clicks while waiting or counting down.
                    if (rewardBox.BoxType == Google2u.GSBoxConfig.rowIds.Tutorial)
                        return;

                    RewardBoxPopup.Instance.Show(rewardBox, _index, null, true, false);
                    break;

                case RewardButtonState.Unlocked:
                    RewardBoxesInventory.Instance.OpenBox(false, _index);
                    break;
            }
        }

        /// <summary>
        /// Shared defaults are reset first: full background alpha, a half-transparent filler, and
        /// skip and total-time texts hidden. Each case then sets every remaining text, so the
        /// result does not depend on the previous state. An empty slot keeps its old sprite but
        /// hides the image.
        /// </summary>
        private void UpdateGraphics()
        {
            var rewardBox = RewardBoxesInventory.Instance.RewardBoxes[_index];
            if (_state != RewardButtonState.Empty)
                _image_boxSprite.sprite = RewardBoxSettings.Instance.GetRewardBoxSprite(rewardBox.BoxType);

            _background.alpha = 1;
            _filler.color = new Color(1, 1, 1, 0.5f);

            _skipCountdownText.enabled = false;
            _totalOpenTimeText.enabled = false;
            switch (_state)
            {
                case RewardButtonState.Empty:
                    _image_boxSprite.enabled = false;
                    _countdownText.enabled = false;
                    _startUnlockText.enabled = false;
                    _countdownText.enabled = false;
                    _openBoxText.enabled = false;
                    _waitForOtherBoxText.enabled = false;
                    _slotEmptyText.enabled = true;
                    _countdownParent.SetActive(false);
                    _background.alpha = 0.3f;
                    break;

                case RewardButtonState.Closed_OtherUnlocking:
                    _image_boxSprite.enabled = true;
                    _countdownText.enabled = false;
                    _startUnlockText.enabled = false;
                    _countdownText.enabled = false;
                    _openBoxText.enabled = false;
                    _waitForOtherBoxText.enabled = true;
                    _slotEmptyText.enabled = false;
                    _countdownParent.SetActive(false);
                    _totalOpenTimeText.enabled = true;
                    // The total open time appears only in the two closed states. During unlock the
                    // countdown replaces it, and `Update` writes that countdown.
                    _totalOpenTimeText.text =
                        UnityUtils.ToReadable(TimeSpan.FromSeconds(rewardBox.TotalOpenTime), false, false);
                    break;

                case RewardButtonState.Closed_Unlockable:
                    _image_boxSprite.enabled = true;
                    _countdownText.enabled = false;
                    _startUnlockText.enabled = true;
                    _countdownText.enabled = false;
                    _openBoxText.enabled = false;
                    _waitForOtherBoxText.enabled = false;
                    _slotEmptyText.enabled = false;
                    _countdownParent.SetActive(false);
                    _totalOpenTimeText.enabled = true;
                    _totalOpenTimeText.text =
                        UnityUtils.ToReadable(TimeSpan.FromSeconds(rewardBox.TotalOpenTime), false, false);
                    break;

                case RewardButtonState.DuringUnlock:
                    _image_boxSprite.enabled = true;
                    _countdownText.enabled = false;
                    _startUnlockText.enabled = false;
                    _countdownText.enabled = true;
                    _openBoxText.enabled = false;
                    _waitForOtherBoxText.enabled = false;
                    _slotEmptyText.enabled = false;
                    _countdownParent.SetActive(true);
                    _filler.color = _fillHighlight;
                    break;

                case RewardButtonState.Unlocked:
                    _image_boxSprite.enabled = true;
                    _countdownText.enabled = false;
                    _startUnlockText.enabled = false;
                    _countdownText.enabled = false;
                    _openBoxText.enabled = true;
                    _waitForOtherBoxText.enabled = false;
                    _slotEmptyText.enabled = false;
                    _countdownParent.SetActive(false);
                    _filler.color = _fillHighlight;
                    break;
            }
        }

        /// <summary>
        /// States are checked in priority order. A null or empty box gives Empty. No time left
        /// gives Unlocked, even if another box is selected. A selected index equal to `_index`
        /// gives DuringUnlock. Another selected box still counting gives Closed_OtherUnlocking, and
        /// anything else gives Closed_Unlockable. Example: slot 2 holds a box with 600 s left while
        /// `SelectedBoxIndex` is 0 with 30 s left, which gives Closed_OtherUnlocking. The method
        /// returns true only when the state changed.
        /// </summary>
        private bool UpdateRewardButtonState()
        {
            RewardButtonState state;
            var rewardBox = RewardBoxesInventory.Instance.RewardBoxes[_index];
            if (rewardBox == null || rewardBox.IsEmptyBox)
            {
                state = RewardButtonState.Empty;
                _imageAnimator.SetBool("empty", true);
            }
            else
            {
                if (rewardBox.TimeRemaining <= 0)
                {
                    // Because `_state` is assigned at the end of this same call, the tutorial is
                    // notified once per transition into Unlocked.
                    if (_state != RewardButtonState.Unlocked)
                    {
                        TutorialManager.Instance.OnBoxOpenReady();
                    }

                    state = RewardButtonState.Unlocked;
                }
                else if (RewardBoxesInventory.Instance.SelectedBoxIndex == _index)
                {
                    state = RewardButtonState.DuringUnlock;
                }
                else if (RewardBoxesInventory.Instance.SelectedBoxIndex >= 0 &&
                         RewardBoxesInventory.Instance.CurrentBox.TimeRemaining > 0)
                {
                    state = RewardButtonState.Closed_OtherUnlocking;
                }
                else
                {
                    state = RewardButtonState.Closed_Unlockable;
                }

                // While the box stays `New`, "prime" is triggered on every call.
                if (rewardBox.New)
                {
                    _imageAnimator.SetTrigger("prime");
                }
                else
                {
                    _imageAnimator.SetBool("empty", false);
                }
            }

            // The debug override replaces only the returned state; the animator calls above still
            // follow the real box.
            if (_useDebugState)
                state = _debuState;

            if (state == _state)
                return false;

            _state = state;

            return true;
        }

        private void SelectThis()
        {
            RewardBoxesInventory.Instance.SelectBox(_index);
        }

        /// <summary>
        /// Empty is 0, so it is also the value `_state` holds before the first update.
        /// </summary>
        private enum RewardButtonState
        {
            Empty = 0,
            Closed_Unlockable,
            Closed_OtherUnlocking,
            DuringUnlock,
            Unlocked
        }
    }
}
