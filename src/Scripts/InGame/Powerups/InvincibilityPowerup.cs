/*
 * Temporarily swaps the player to the mammoth prefab and grants invincibility, with the powerup
 * lasting the ice block animation longer than configured. A coroutine on the player marks it dead
 * during that animation and then restores it, and OnEnd reverts the swap.
 */
using THUtils;
using _WildCity.Data;
using _WildCity.Map;
using UnityEngine;
using System.Collections;

namespace _WildCity.PowerUp
{
	public class InvincibilityPowerup : PowerupBase
	{
		[SerializeField]
		private float _iceBlockAnimationTime;

		[SerializeField]
		private float _hidePlayerAfterDelay;

		[SerializeField]
		private Transform _mammothAnimalPrefab;

		public override PowerupType Type
		{
			get { return PowerupType.Invincibility; }
		}

		public override void Init(System.Action onFinishedCallback)
		{
			base.Init(onFinishedCallback);
			// base.Init has already set _time and called OnStart, so the animation time is added
			// on top of the configured duration.
			_time += _iceBlockAnimationTime;
		}

		protected override void OnStart()
		{
			Player.Instance.StartCoroutine(DoSwitch());
		}

		protected override void OnEnd()
		{
			base.OnEnd();
			Player.Instance.TemporarySwitchAnimal(null, string.Empty, 0);
		}

		private IEnumerator DoSwitch()
		{
			Player.Instance.IsDead = true;
			Player.Instance.TemporarySwitchAnimal(_mammothAnimalPrefab, "MammothAppear", _hidePlayerAfterDelay);
			Player.Instance.SetInvincibility(Duration + _iceBlockAnimationTime, InvincibilityType.Powerup);
			yield return new WaitForSeconds(_iceBlockAnimationTime);
			Player.Instance.IsDead = false;
		}
	}
}
