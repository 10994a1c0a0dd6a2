/*
 * Drives timed powerups. Init stores the finish callback, reads the level from the inventory
 * (treating 0 as 1), loads the config row named after the type, sets the countdown, plays the
 * start clip and calls OnStart. DoUpdate counts down and calls End once _time drops below zero,
 * and Cancel forces End at once.
 */
using System;
using _WildCity.Data;
using Google2u;
using THUtils;
using UnityEngine;

namespace _WildCity.PowerUp
{
	public abstract class PowerupBase : ScriptableObject
	{
		protected float _time;
		private System.Action _onFinishedCallback;
		private GSPowerupConfigRow _powerupConfig;

		protected float Duration { get; set; }

		public int Level { get; private set; }

		public abstract PowerupType Type { get; }

		[SerializeField]
		private AudioClip _startClip;
		[SerializeField]
		private AudioClip _endClip;		

		public virtual void Init(Action onFinishedCallback)
		{
			_onFinishedCallback = onFinishedCallback;

			Level = PlayerInventory.GetPowerupInfo(Type).Level;
			if (Level == 0)
				Level = 1;
			_powerupConfig = GSPowerupConfig.Instance.GetRow(Type.ToString());
			Duration = GetDuration();
			_time = Duration;

            if (_startClip)
                Singleton<AudioManager>.Instance.PlayEffect(_startClip);
            OnStart();
		}

		private float GetDuration()
		{
			// A level past the table's end reuses the last entry, so Level 5 with 3 entries reads
			// index 2.
			return _powerupConfig._DurationPerLevel[Mathf.Min(Level - 1, _powerupConfig._DurationPerLevel.Count - 1)];
		}

		protected int GetValueForPowerupLevel()
		{
			return _powerupConfig._LevelupValue1[Mathf.Min(Level - 1, _powerupConfig._LevelupValue1.Count - 1)];
		}

		protected virtual void OnUpdate()
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnEnd()
		{
		}

		protected virtual void OnCancel()
		{
		}

		public virtual void DoUpdate()
		{
			// Unscaled time keeps the countdown running while Time.timeScale is slowed or zero.
			_time -= Time.unscaledDeltaTime;
			if (_time < 0f)
			{
				End();
			}
			else
			{
				OnUpdate();
			}
		}

		protected void End()
		{
			OnEnd();
			if (_onFinishedCallback != null)
				_onFinishedCallback();
			if (_endClip)
				Singleton<AudioManager>.Instance.PlayEffect(_endClip);
		}

		public virtual float Progress
		{
			get
			{
				// With Duration 10 and _time 4 this gives 0.6, and Clamp01 keeps the result within
				// range after _time goes negative.
				return Mathf.Clamp01((Duration - _time) / Duration);
			}
		}

		public virtual float TimeLeft
		{
			get { return _time; }
		}

		public void Cancel()
		{
			OnCancel();
			_time = 0;
			End();
		}
	}
}
