/*
 * While active, each fixed update collects every collectable on top of the map cells in a 7×7
 * square around the player. It then pulls the collected transforms toward the player, and a coin
 * scores, plays its sound and goes back to the pool once it is within 1 unit. OnEnd only stops new
 * collection; CheckPlayerPos unsubscribes itself once collection is stopped and no coin is still
 * in flight.
 */
using System.Collections.Generic;
using _WildCity.Data;
using Google2u;
using THUtils.Scripts;
using THUtils;
using _WildCity.Map;
using PathologicalGames;
using Unitilities.Tuples;
using UnityEngine;



namespace _WildCity.PowerUp
{
	public class CoinMagnetPowerup : PowerupBase
	{
		private List<Tuple<Transform, AudioClip>> _activeCoins = new List<Tuple<Transform, AudioClip>>();

		private bool _stop = false;

		public override PowerupType Type
		{
			get { return PowerupType.CoinMagnet; }
		}

		protected override void OnStart()
		{
			Singleton<MagnetMarker>.Instance.Particles.Play();
			UnityUpdateHelper.Instance.OnFixedUpdate += CheckPlayerPos;
			_stop = false;
		}

		protected override void OnEnd()
		{
			Singleton<MagnetMarker>.Instance.Particles.Stop();
			_stop = true;
		}

		private void CheckPlayerPos()
		{
			if(!_stop)
			{
				var pos = MapManager.GetMapPos(Player.Instance.transform);
				// The range X-3 to X+3 covers 7 columns, and the inner loop covers 7 rows the same
				// way.
				for(int x = pos.X - 3; x < pos.X + 4; x++)
				{
					for(int y = pos.Y - 3; y < pos.Y + 4; y++)
					{
						var element = Singleton<MapManager>.Instance.GetMapElementAt(x, y);
						if (element == null)
							continue;

						var collectable = element.TopMost as MapElementCollectableBase;
						if (collectable == null)
							continue;
						AudioClip clip;
						var collectedTransform = collectable.CollectedExternal(out clip).transform;
						if(collectedTransform != null)
							_activeCoins.Add(new Tuple<Transform, AudioClip>(collectedTransform, clip));
					}
				}
			}
			var playerPos = Player.Instance.transform.position;
			for(int i = 0; i < _activeCoins.Count; i++)
			{
				var coinTransform = _activeCoins[i].first;
				// Each step covers 10% of the remaining gap, so a coin 10 units away is 9, then
				// 8.1 units away.
				coinTransform.position = Vector3.Lerp(coinTransform.position, playerPos, .1f);
				if((coinTransform.position - playerPos).sqrMagnitude <= 1 * 1)
				{
					Singleton<ScoreManager>.Instance.OnCoinCollected();
					Singleton<AudioManager>.Instance.PlayEffect(_activeCoins[i].second);
					PoolManager.Pools["Objects"].Despawn(coinTransform);
					// The index is decremented so the element that shifts into slot i is not
					// skipped.
					_activeCoins.RemoveAt(i--);
				}
			}
			if(_stop && _activeCoins.Count == 0)
				UnityUpdateHelper.Instance.OnFixedUpdate -= CheckPlayerPos;
		}
	}
}
