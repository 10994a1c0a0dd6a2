/*
 * Drives the powerup button HUD. When powerups are enabled, Start hooks up the button's
 * pointer-down, the dismiss button and the player events. Score, death, win and revive changes all
 * run InstanceOnScoreChanged, which compares readiness with _lastCanUsePowerup. The ready
 * animation, model and sound therefore run only when readiness turns on, and the teardown only
 * when it turns off. Pressing the button goes through OnUsePowerup into DoCountDown, which
 * launches the powerup, drains the timer each frame while it stays active and ends with
 * UpdatePowerupButton to re-check readiness. Level 0 also runs a scripted tutorial.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using THUtils;
using _WildCity.Data;
using _WildCity.Menu;
using _WildCity.PowerUp;
using _WildCity.Map;
using DG.Tweening;
using Object = UnityEngine.Object;

namespace _WildCity.Menu
{
	public class PowerupUI : THUtils.Singleton<PowerupUI>
	{
		[SerializeField]
		private PowerupButton _button;

		[SerializeField]
		private Image _timeLeftSlider;

		[SerializeField]
		private Text _timeLeftText;

		[SerializeField]
		private Text _stepsToNextPowerupText;

		[SerializeField]
		private Button _dismissPowerupButton;

		[SerializeField]
		private RectTransform _dismissPowerupButtonImage;

		[SerializeField]
		private GameObject _powerupsDisabled;

		[SerializeField]
		private AnimationCurve _powerupButtonScaleAnim;

		[SerializeField]
		private AnimationCurve _startEnableScaleAnim;

		[SerializeField]
		private Sprite _questionmarkSprite;

		[SerializeField]
		private AudioClip _powerupAvailable;

		/// <summary>
		/// Readiness from the previous InstanceOnScoreChanged call; comparing against it stops
		/// repeated score events from restarting the ready animation.
		/// </summary>
		private bool _lastCanUsePowerup;

		/// <summary>
		/// Looping pulse started after the ready scale-up; it is killed whenever readiness is lost
		/// or the powerup is used.
		/// </summary>
		private Tweener _powerupPulse;

		[SerializeField]
		private float _powerupButtonScaleMax = 1.2f;

		[SerializeField]
		private float _powerupButtonScaleMin = 1.1f;

		[SerializeField]
		private float _startEnableScaleAnimDuration = 1f;

		[SerializeField]
		private float _enabledScaleAnimDuration = 1f;

		[SerializeField]
		private float _dismissButtonActiveTime = 4f;

		/// <summary>
		/// Pickup model shown on the player while a powerup is ready; it is destroyed whenever
		/// readiness ends or the powerup is used.
		/// </summary>
		private Transform _powerupModel;

		/// <summary>
		/// Captured in Start so Revived can put the HUD back after HideUI moved it down.
		/// </summary>
		private Vector3 _startPosition;

		private Tweener _hideTransformTween;

		private void Start()
		{
			// With powerups disabled, only the disabled marker is shown, and on levels 0 and 1 the
			// whole UI is hidden. No event handlers are registered in this case.
			if (!Singleton<PowerupManager>.Instance.PowerupsEnabled)
			{
				_button.gameObject.SetActive(false);
				_button.LevelParent.SetActive(false);
				_powerupsDisabled.SetActive(true);
				_dismissPowerupButton.gameObject.SetActive(false);

				if (Singleton<MapManager>.Instance.Parameters.LevelNumber <= 1)
				{
					gameObject.SetActive(false);
				}

				return;
			}

			_timeLeftSlider.gameObject.SetActive(false);

			EventTrigger.Entry onUse = new EventTrigger.Entry
			{
				eventID = EventTriggerType.PointerDown,
			};
			// Pointer-down rather than click, so the powerup fires on touch without waiting for
			// release.
			onUse.callback.AddListener(_ => OnUsePowerup());
			_button.Button.GetComponent<EventTrigger>().triggers.Add(onUse);

			_dismissPowerupButton.onClick.AddListener(OnDismissPowerup);
			// Sets the icon, the level label and, through InstanceOnScoreChanged, the initial
			// ready state before any score event arrives.
			UpdatePowerupButton();

			Singleton<ScoreManager>.Instance.ScoreChanged += InstanceOnScoreChanged;
			_startPosition = transform.localPosition;

			if (Singleton<MapManager>.Instance.Parameters.LevelNumber == 0)
			{
				StartCoroutine(DoZooEscapeTutorial());
			}

			Singleton<Player>.Instance.Died += delegate
			{
				InstanceOnScoreChanged();
				HideUI();
			};

			Singleton<Player>.Instance.WonLevel += delegate
			{
				_dismissPowerupButton.gameObject.SetActive(false);
				InstanceOnScoreChanged();
			};

			Singleton<Player>.Instance.Revived += delegate
			{
				InstanceOnScoreChanged();
				// Completing the hide tween before resetting the position stops it from moving the
				// HUD down again after the revive.
				_hideTransformTween.Complete();
				transform.localPosition = _startPosition;
			};
		}

        public void HideUI()
        {
            _dismissPowerupButton.gameObject.SetActive(false);
            // Slides the HUD 300 units down over half a second; the tween is kept so Revived can
            // complete it.
            this._hideTransformTween = GetComponent<RectTransform>().DOAnchorPosY(-300, 0.5f);
        }

		private IEnumerator DoZooEscapeTutorial()
		{
			// Off screen at the start of the tutorial, and shown again after the gate closes.
			transform.localPosition = _startPosition + Vector3.down * 300;
			yield return new WaitForSeconds(1f);
			// Waits until the player is within 3.9 units of the level end, for example past 96.1
			// on a level of length 100.
			while (Singleton<Player>.Instance.LogicalPositionFloat < Singleton<MapManager>.Instance.LevelLength - 3.9f)
			{
				yield return null;
			}

			// While the player is flagged dead, OnUsePowerup and OnDismissPowerup accept input
			// only when a powerup tutorial is showing or active.
			Singleton<Player>.Instance.IsDead = true;
			Singleton<ZooGateMesh>.Instance.CloseGate();
			yield return new WaitForSeconds(1f);

			transform.localPosition = _startPosition;
			Singleton<AudioManager>.Instance.PlayEffect(_powerupAvailable);
			Singleton<TutorialManager>.Instance.DoPowerupOverlay(PowerupType.Dash);
		}

		private void OnDismissPowerup()
		{
			if (Singleton<Player>.Instance.IsDead && !Singleton<TutorialManager>.Instance.PowerupTutorialActive.HasValue)
			{
				return;
			}

			Singleton<PowerupManager>.Instance.DismissPowerup();
			// Greys the icon at once; UpdatePowerupButton then refreshes the sprite, the label and
			// readiness for the next powerup.
			_button.Icon.color = _button.Button.colors.disabledColor;
			UpdatePowerupButton();
		}

		private void InstanceOnScoreChanged()
		{
			// Readiness is frozen while a powerup runs; DoCountDown re-checks it when the powerup
			// ends.
			if (Singleton<PowerupManager>.Instance.ActivePowerup != null)
			{
				return;
			}

			int stepsToDo = Singleton<PowerupManager>.Instance.StepsToNextPowerup;
			// Ready once the step counter is zero or below, and never while dead. With 3 steps
			// left the label shows "3" and the button stays off.
			bool canUsePowerup = (stepsToDo <= 0) && !Singleton<Player>.Instance.IsDead;
			// On level 0 this method never changes whether the button is interactable.
			if (Singleton<MapManager>.Instance.Parameters.LevelNumber > 0)
			{
				_button.Button.interactable = canUsePowerup;
			}
			// Blank when ready or dead, otherwise the remaining step count.
			_stepsToNextPowerupText.text = (canUsePowerup || Singleton<Player>.Instance.IsDead) ? string.Empty : stepsToDo.ToString();

			if (canUsePowerup && !_lastCanUsePowerup)
			{
				// Removes any model still present from an earlier ready phase before a new one is
				// made.
				if (_powerupModel != null)
				{
					Object.Destroy(_powerupModel.gameObject);
				}

				if (Singleton<MapManager>.Instance.Parameters.LevelNumber > 0)
				{
					_powerupModel = ScriptableSingleton<PowerupSettings>.Instance.InstantiateModel(Singleton<PowerupManager>.Instance.NextPowerup);
					_powerupModel.SetParent(Singleton<Player>.Instance.PowerupModelParent);
					_powerupModel.localScale = Vector3.one;
					_powerupModel.localPosition = ScriptableSingleton<AnimalPrefabSettings>.Instance.GetPowerupModelOffset(PlayerInventory.SelectedAnimalType);
					_powerupModel.localRotation = Quaternion.identity;
				}


				_button.Icon.sprite = ScriptableSingleton<PowerupSettings>.Instance.GetSprite(Singleton<PowerupManager>.Instance.NextPowerup);
				_button.Icon.color = _button.Button.colors.normalColor;
				_dismissPowerupButton.gameObject.SetActive(true);
				// Scales up to the max size, then loops a pulse toward the min size.
				// SetUpdate(true) keeps both tweens running when timeScale is 0.
				this._button.transform.DOScale(this._powerupButtonScaleMax * Vector3.one, this._startEnableScaleAnimDuration)
					.SetEase(this._startEnableScaleAnim)
					.SetUpdate(true)
					.OnComplete(() =>
					{
						System.Nullable<PowerupType> powerupTutorialActive = Singleton<TutorialManager>.Instance.PowerupTutorialActive;
						// The pulse is skipped only while the shield tutorial is active.
						if ((powerupTutorialActive.GetValueOrDefault() != PowerupType.Shield) || !powerupTutorialActive.HasValue)
						{
							this._powerupPulse = this._button.transform.DOScale(this._powerupButtonScaleMin * Vector3.one, this._enabledScaleAnimDuration)
								.SetLoops(-1)
								.SetEase(this._powerupButtonScaleAnim)
								.SetUpdate(true);
							return;
						}
					});
				
				// The sound plays only above score level 5 and outside level 0.
				if (ScoreManager.Instance.ScoreLevel > 5 && Singleton<MapManager>.Instance.Parameters.LevelNumber > 0)
				{
					Singleton<AudioManager>.Instance.PlayEffect(_powerupAvailable);
				}

				// The dismiss option stays visible for only _dismissButtonActiveTime seconds after
				// the powerup becomes ready.
				StartCoroutine(DisableDismiss());
			}
			else if (!canUsePowerup && _lastCanUsePowerup)
			{
				if (_powerupPulse != null)
				{
					_powerupPulse.Kill();
				}

				_powerupPulse = null;

				if (_powerupModel != null)
				{
					Destroy(_powerupModel.gameObject);
				}

				_powerupModel = null;
				_dismissPowerupButton.gameObject.SetActive(false);
				// Shrinks the button back to normal size when readiness is lost without the
				// powerup being used.
				this._button.transform.DOScale(1f * Vector3.one, 1f).SetEase(Ease.InBack).SetUpdate(true);
			}

			if (Singleton<TutorialManager>.Instance.PowerupTutorialActive.HasValue)
			{
				// During a powerup tutorial the dismiss button is hidden, overriding the
				// activation above.
				_dismissPowerupButton.gameObject.SetActive(false);
			}

			_lastCanUsePowerup = canUsePowerup;
		}

		private IEnumerator DisableDismiss()
		{
			yield return new WaitForSeconds(_dismissButtonActiveTime);
			_dismissPowerupButton.gameObject.SetActive(false);
		}
        
        public void ForceUsePowerUp()
        {
            OnUsePowerup();
        }

		public void UpdatePowerupButton()
		{
			// The real icon is shown only during a powerup tutorial; otherwise the question mark
			// hides which powerup comes next.
			_button.Icon.sprite = Singleton<TutorialManager>.Instance.PowerupTutorialActive.HasValue
				? ScriptableSingleton<PowerupSettings>.Instance.GetSprite(Singleton<PowerupManager>.Instance.NextPowerup)
				: _questionmarkSprite;
			_button.LevelText.text = PlayerInventory.GetPowerupInfo(Singleton<PowerupManager>.Instance.NextPowerup).Level.ToString();

			InstanceOnScoreChanged();
		}
        
        private void OnUsePowerup()
		{
			// The EventTrigger receives pointer-down whatever the Button's interactable flag is,
			// so this check carries the readiness set by InstanceOnScoreChanged.
			if (!_button.Button.interactable)
			{
				return;
			}

			if (Singleton<PowerupManager>.Instance.ActivePowerup != null)
			{
				return;
			}

			if (Singleton<Player>.Instance.IsDead && !Singleton<TutorialManager>.Instance.ShowingPowerupTutorial)
			{
				return;
			}

			// Turned off first, so a second press cannot launch again before the countdown starts.
			_button.Button.interactable = false;
			_dismissPowerupButton.gameObject.SetActive(false);
			_button.GetComponent<AudioSource>().Play();

			if (_powerupPulse != null)
			{
				_powerupPulse.Kill();
			}

			_powerupPulse = null;

			if (_powerupModel != null)
			{
				Destroy(_powerupModel.gameObject);
			}

			_powerupModel = null;

			_button.transform.DOScale(_powerupButtonScaleMax, 0.3f);
			// Stops DisableDismiss and any earlier countdown, so only this countdown runs.
			StopAllCoroutines();
			StartCoroutine(DoCountDown());
		}

		private IEnumerator DoCountDown()
		{
			_timeLeftSlider.gameObject.SetActive(true);

			// The loop below polls ActivePowerup to learn when the launched powerup ends.
			PowerupBase powerUp = Singleton<PowerupManager>.Instance.LaunchPowerUp();

			while (Singleton<PowerupManager>.Instance.ActivePowerup != null)
			{
				// Progress rises toward 1, so the fill drains; a progress of 0.25 gives a fill of
				// 0.75.
				_timeLeftSlider.fillAmount = 1f - powerUp.Progress;
				// Rounds up, so 2.1 seconds left shows "3 s"; the text is blank once no time
				// remains.
				_timeLeftText.text = powerUp.TimeLeft > 0 ? Mathf.CeilToInt(powerUp.TimeLeft) + " s" : string.Empty;
				yield return null;
			}

			_button.Icon.color = _button.Button.colors.disabledColor;
			_timeLeftSlider.fillAmount = 0f;
			_timeLeftText.text = string.Empty;
			_timeLeftSlider.gameObject.SetActive(false);

			// Re-checks readiness now that ActivePowerup is null, because InstanceOnScoreChanged
			// ignored score changes while the powerup ran.
			UpdatePowerupButton();
		}
	}
}
