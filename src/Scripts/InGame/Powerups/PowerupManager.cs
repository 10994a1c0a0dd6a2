/*
 * Chooses, launches and tracks the single active powerup. SetNextPowerup picks the next type from
 * a random bucket of unlocked types, or prefers types whose tutorial is not done. LaunchPowerUp
 * cancels any running powerup, loads the chosen one and starts it with OnPowerupFinished as its
 * callback. It then records usage, picks the following type and schedules a material blink toward
 * the end of the powerup. Update forwards to the active powerup's DoUpdate. When a powerup
 * finishes, the step count is reset from the per-level config and the current score level is
 * stored; StepsToNextPowerup counts down from that stored level.
 */
using System.Collections.Generic;
using DG.Tweening;
using _WildCity.Data;
using _WildCity.Map;
using _WildCity.Menu;
using _WildCity.UI;
using GameAnalyticsSDK;
using Google2u;
using ProceduralToolkit;
using SmartLocalization;
using THUtils;
using Trollpants.CloudOnce;
using UnityEngine;

namespace _WildCity.PowerUp
{
	public class PowerupManager : Singleton<PowerupManager>
	{
		[SerializeField]
		private PowerupType _debugPowerup;

		[SerializeField]
		private AnimationCurve _blinkCurve;

		[SerializeField]
		private Material _powerupMaterial;

		private PowerupType _nextPowerup;

		private int _stepsToNextPowerup;
		private int _stepsWhenPowerupFinished;

		private RandomBucket<PowerupType> _bucket;

		private bool _powerupsUsed = false;

		public PowerupBase ActivePowerup { get; private set; }

		private Tween _materialTween;

		public int StepsToNextPowerup
		{
			get
			{
				// With 30 steps set when the score level was 40 and a current score level of 55,
				// this gives 30 - 15 = 15, floored at 0.
				return Mathf.Max(_stepsToNextPowerup - (Singleton<ScoreManager>.Instance.ScoreLevel - _stepsWhenPowerupFinished), 0);
			}
		}

		public bool PowerupsEnabled
		{
			get
			{
				// Powerups are on once the selected animal's stamina cooldown has passed, or
				// always on level 0.
				return PlayerInventory.SelectedAnimalInfo.StaminaCooldownFinishTime <= System.DateTime.Now || Singleton<MapManager>.Instance.Parameters.LevelNumber == 0;
			}
		}

		public PowerupType NextPowerup
		{
			get
			{
				return _nextPowerup;
			}
		}

		public bool PowerupsUsed
		{
			get
			{
				return _powerupsUsed;
			}
		}

		private int _powerupsUsedThisSession = 0;
		public int PowerupsUsedThisSession {
			get {
				return _powerupsUsedThisSession;
			}
		}

		[SerializeField]
		private bool _useDebugPowerup;

		protected override void Awake()
		{
			base.Awake();
		}

		public void SetNextPowerup(bool preferNotUsed = false)
		{
			if (!PowerupsEnabled)
				return;
			var powerupTypes = PlayerInventory.UnlockedPowerupTypes();
			if(powerupTypes.Count == 0)
				return;

			if (_bucket == null)
			{
				// The bucket is built once from the types unlocked at the first call; types
				// unlocked later do not enter it.
				_bucket = new RandomBucket<PowerupType>(2, true, powerupTypes);
			}
			if (!preferNotUsed)
			{
				_nextPowerup = _bucket.Next;
			}
			else
			{
				// When preferNotUsed is set, a random type is picked from those whose powerup
				// tutorial is not done, with the bucket used only if every tutorial is done.
				var powerupTypeCopy = new List<PowerupType>(powerupTypes);
				var preferedPowerups = new List<PowerupType>();

				for (var i = 0; i < powerupTypeCopy.Count; i++)
				{
					var powerup = powerupTypeCopy[i];
					if (!Singleton<TutorialManager>.Instance.IsPowerupTutorialDone(powerup))
						preferedPowerups.Add(powerup);
				}

				if (preferedPowerups.Count > 0)
				{
					_nextPowerup = preferedPowerups.GetRandom();
				}
				else
				{
					_nextPowerup = _bucket.Next;
				}
			}
		}

		public PowerupBase LaunchPowerUp()
		{
			if (ActivePowerup != null)
				ActivePowerup.Cancel();
			ActivePowerup = GetPowerupFromEnum(_nextPowerup);
			ActivePowerup.Init(OnPowerupFinished);
			GameAnalytics.NewDesignEvent("activatepowerup:" + _nextPowerup, 1);

			// Usage counts toward the cloud total only once PowerupBoxAvailable has passed, but
			// the cloud save runs either way.
			if (System.DateTime.Now >= CloudVariables.PowerupBoxAvailable) {
				CloudVariables.PowerupsUsed = CloudVariables.PowerupsUsed + 1;
				_powerupsUsedThisSession++;
			}
			Singleton<CloudManager>.Instance.Save ();
			SetNextPowerup(false);
			_powerupsUsed = true;

			_powerupMaterial.SetFloat("_colorMultiplier", 0);
			// The blink lasts as long as the time of the curve's last key.
			float blinkDuration = _blinkCurve[_blinkCurve.length - 1].time;
			PowerupBase launched = ActivePowerup;
			// The blink is timed to end with the powerup: a TimeLeft of 10 and a blink of 2 start
			// it after 8. The captured reference keeps a powerup that was replaced in the meantime
			// from triggering it.
			this.DelayExec(Mathf.Max(ActivePowerup.TimeLeft - blinkDuration, 0f), () =>
				{
					// a powerup that ended early (cancelled) does not blink
					if (ActivePowerup == launched)
						_materialTween = _powerupMaterial.DOFloat(1, "_colorMultiplier", blinkDuration).SetEase(_blinkCurve);
				});

			return ActivePowerup;
		}

		private void Update()
		{
			if (ActivePowerup != null)
				ActivePowerup.DoUpdate();
		}

		private void Start()
		{
			Singleton<Player>.Instance.Revived += PlayerOnRevived;

			// The popup shows only if the usage key was present, no powerup tutorial state is set,
			// the cooldown has passed, and more than 5 minutes have gone by since the stored
			// timestamp, with a fixed fallback used when none is stored.
			if (PlayerPrefs.HasKey("powerupusage")) {
				PlayerPrefs.DeleteKey("powerupusage");

				if (!Singleton<TutorialManager>.Instance.PowerupTutorialActive.HasValue
				    && PlayerInventory.SelectedAnimalInfo.StaminaCooldownFinishTime <= System.DateTime.Now) {
					if (System.DateTime.Now.Subtract(System.DateTime.Parse(PlayerPrefs.GetString("powerupusage_last","2000-01-01T11:11:11.1111111+00:00"),null,System.Globalization.DateTimeStyles.RoundtripKind)).TotalMinutes > 5) {
						Singleton<PopupManager>.Instance.DoPopupWindow(
							LanguageManager.Instance.GetTextValue("Menu.Popup.NoPowerupsUsed"),
							null, null, false
						);
						PlayerPrefs.SetString("powerupusage_last",System.DateTime.Now.ToString("o"));
					}
				}
			}
		}

		private void PlayerOnRevived(int logicalPositionTeleported)
		{
			// Distance skipped by a revive teleport is added to the steps needed for the next
			// powerup.
			_stepsToNextPowerup += logicalPositionTeleported;
		}

		private PowerupBase GetPowerupFromEnum(PowerupType type)
		{
			switch (type)
			{
				case PowerupType.SlowMotion:
					return Resources.Load<PowerupBase>("Powerup/SlowMotionPowerup");
				case PowerupType.CoinMagnet:
					return Resources.Load<PowerupBase>("Powerup/CoinMagnetPowerup");
				case PowerupType.RescueRing:
					return Resources.Load<PowerupBase>("Powerup/RescueRingPowerup");
				case PowerupType.BirdCall:
					return Resources.Load<PowerupBase>("Powerup/BirdCallPowerup");
				case PowerupType.Shield:
					return Resources.Load<PowerupBase>("Powerup/ShieldPowerup");
				case PowerupType.Dash:
					return Resources.Load<PowerupBase>("Powerup/DashPowerup");
				case PowerupType.Invincibility:
					return Resources.Load<PowerupBase>("Powerup/InvincibilityPowerup");
				case PowerupType.PowerShot:
					return Resources.Load<PowerupBase>("Powerup/PowerShotPowerup");
				case PowerupType.HordeCall:
					return Resources.Load<PowerupBase>("Powerup/HordeCallPowerup");
				
			}
			// Types without a case return null.
			return null;
		}

		public void OverrideStepsToNextPowerup(int steps)
		{
			_stepsToNextPowerup = steps;
			Singleton<PowerupUI>.Instance.UpdatePowerupButton();
		}

		public void OverrideNextPowerup(PowerupType powerupType)
		{
			_nextPowerup = powerupType;
		}

		private void OnPowerupFinished()
		{
			ActivePowerup = null;
			var nextPowerupLevels = GSPowerupSystemConfig.Instance.GetRow(GSPowerupSystemConfig.rowIds.NextPowerup)._PerLevel;
			// The config list is indexed by animal level - 1, so level 1 reads the first entry.
			_stepsToNextPowerup = nextPowerupLevels[PlayerInventory.SelectedAnimalInfo.Level - 1];
			_stepsWhenPowerupFinished = Singleton<ScoreManager>.Instance.ScoreLevel;

			// Stops any blink in progress and resets the material so the next powerup starts
			// unlit.
			if (_materialTween != null)
				_materialTween.Kill();
			_powerupMaterial.SetFloat("_colorMultiplier", 0);
		}

		/// <summary>
		/// Picks a new next type and runs the finish path; it clears ActivePowerup without calling
		/// Cancel or End on it.
		/// </summary>
		public void DismissPowerup()
		{
			SetNextPowerup(false);
			OnPowerupFinished();
		}
	}
}
