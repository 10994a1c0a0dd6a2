/*
 * Drives a powerup box button that becomes openable once the player has used enough powerups and a
 * cooldown has passed. Counts, the next-available time and the number of boxes opened live in
 * CloudVariables, so progress is read from and saved to that cloud-backed state. A coroutine
 * refreshes the button, countdown and progress bar once per second. UpdateCountAndBar recomputes
 * the threshold and fill after load and after each opening.
 */
using System;
using System.Collections;
using _WildCity.Rewards;
using Google2u;
using THUtils;
using Trollpants.CloudOnce;
using UnityEngine;
using UnityEngine.UI;

namespace _WildCity.Scripts.UI.ButtonControllers
{
    public class PowerupBoxUI : Singleton<PowerupBoxUI>
    {
        [SerializeField]
        private Text _diamondCountText;

        [SerializeField]
        private Image _fill;

        [SerializeField]
        private Button _button;

        [SerializeField]
        private Text _CountdownText;

        [SerializeField]
        private GameObject _progressParent;

        [SerializeField]
        private GameObject _openTextGameobject;

        [SerializeField]
        private GameObject _highlight;

        [SerializeField]
        private GameObject _activateOnActive;

        [SerializeField]
        private GameObject _deactivateOnActive;

        private bool _init;
        private int _powerupsNeeded;

        /// <summary>
        /// Mirrors the button's interactable flag, which the update loop turns on only when both
        /// conditions hold.
        /// </summary>
        public bool PowerupBoxAvailable
        {
            get { return _button.interactable; }
        }

        void Start()
        {
            _button.interactable = false;
            _button.onClick.AddListener(OnClick);

            if (PlayerInventory.HasLoaded)
            {
                Init();
            }
            else
            {
                PlayerInventory.Loaded += Init;
            }
        }

        /// <summary>
        /// Opens a generic Diamond box, resets the used-powerup count to zero and advances the box
        /// counter. It then schedules the next availability the configured number of minutes from
        /// now and saves. The threshold is recomputed here, before the loop's next tick reads it.
        /// </summary>
        private void OnClick()
        {
            _highlight.SetActive(false);
            RewardBoxesInventory.Instance.OpenBox(RewardBoxFactory.CreateGenericRewardBox("Diamond", 0, true), true, -1, null);
            CloudVariables.PowerupsUsed = 0;
            CloudVariables.PowerupBoxesOpened++;
            CloudVariables.PowerupBoxAvailable = System.DateTime.Now.AddMinutes(GSTimingConfig.Instance.GetRow(GSTimingConfig.rowIds.PowerupBoxTime)._TimeInMinutes);
            UpdateCountAndBar();
            _button.interactable = false;
            CloudManager.Instance.Save();
        }

        /// <summary>
        /// Unity runs OnEnable before Start, so the loop waits for Init to set _init and load the
        /// threshold before reading it.
        /// </summary>
        private IEnumerator DoUpdate()
        {
            while (!_init)
            {
                yield return null;
            }
            yield return null;
            while (true)
            {
                var enoughDiamonds = CloudVariables.PowerupsUsed >= _powerupsNeeded;
                var timeToUnlock = CloudVariables.PowerupBoxAvailable.Subtract(System.DateTime.Now);

                // There are four states. Threshold met and timer elapsed enables the button;
                // threshold met with time left shows the countdown. Threshold not met shows the
                // progress bar once the timer has elapsed, or the countdown while it is still
                // running.
                if (enoughDiamonds)
                {
                    if (timeToUnlock.TotalSeconds <= 0)
                    {
                        _CountdownText.gameObject.SetActive(false);
                        _button.interactable = true;
                        _progressParent.SetActive(false);
                        _openTextGameobject.SetActive(true);
                    }
                    else
                    {
                        _CountdownText.gameObject.SetActive(true);
                        _button.interactable = false;
                        _CountdownText.text = timeToUnlock.ToReadable(addSec: true, showZeroValues: true); ;
                        _progressParent.SetActive(true);
                        _openTextGameobject.SetActive(false);
                    }
                }
                else
                {
                    if (timeToUnlock.TotalSeconds <= 0)
                    {
                        _CountdownText.gameObject.SetActive(false);
                        _progressParent.SetActive(true);
                    }
                    else
                    {
                        _CountdownText.gameObject.SetActive(true);
                        _CountdownText.text = timeToUnlock.ToReadable(addSec: true, showZeroValues: true);
                        _progressParent.SetActive(false);

                    }
                    _openTextGameobject.SetActive(false);
                    _button.interactable = false;
                }
                _activateOnActive.SetActive(_button.interactable);
                _deactivateOnActive.SetActive(!_button.interactable);
                yield return new WaitForSeconds(1f);
            }
        }

        private void Init()
        {
            _init = true;
            UpdateCountAndBar();
        }

        private void UpdateCountAndBar()
        {
            var powerBoxesNeeded = GSPowerupSystemConfig.Instance.GetRow(GSPowerupSystemConfig.rowIds.PowerupBoxRequires)._PerLevel;
            // The index clamps to the last entry, so later boxes reuse the final threshold; for
            // example, with thresholds 5, 10, 20 and seven boxes opened, the index is 2 and 20
            // powerups are needed.
            var currentIndex = Mathf.Min(CloudVariables.PowerupBoxesOpened, powerBoxesNeeded.Count - 1);
            _powerupsNeeded = powerBoxesNeeded[currentIndex];
            // The used count is capped at the threshold, so 12 used of 10 shows 10/10 and a full
            // bar.
            _diamondCountText.text = string.Format("{0}/{1}", Mathf.Min(CloudVariables.PowerupsUsed, _powerupsNeeded), _powerupsNeeded);
            _fill.fillAmount = Mathf.Min(CloudVariables.PowerupsUsed, _powerupsNeeded) / (float)_powerupsNeeded;
        }

        void OnEnable()
        {
            StartCoroutine(DoUpdate());
        }
    }
}
