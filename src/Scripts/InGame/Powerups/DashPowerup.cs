/*
 * Starts a player dash on start, sized by the level's configured value, and passes Cancel so the
 * dash itself ends the powerup.
 */
using THUtils;
using _WildCity.Data;
using UnityEngine;

namespace _WildCity.PowerUp
{
	public class DashPowerup : PowerupBase
	{
		[SerializeField]
		private float _afterDashInvincibility;

		public DashPowerup()
		{
			this._afterDashInvincibility = 0.1f;
		}

		public override PowerupType Type
		{
			get { return PowerupType.Dash; }
		}

		protected override void OnStart()
		{
			Singleton<Player>.Instance.DoDash(GetValueForPowerupLevel(), _afterDashInvincibility, Cancel);
			if (Singleton<DashMarker>.Instance.Particles)
				Singleton<DashMarker>.Instance.Particles.Play();
		}

		/// <summary>
		/// The empty override skips the base countdown, so only the dash's Cancel call finishes
		/// this powerup.
		/// </summary>
		public override void DoUpdate()
		{
		}

		protected override void OnEnd()
		{
		}
	}
}
