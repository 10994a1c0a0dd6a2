/*
 * Van that, when destroyed, scatters a difficulty-dependent number of coins onto free street cells
 * around itself before the usual destruction.
 */
using UnityEngine;
using AdvancedInspector;
using ProceduralToolkit;
using _WildCity.Map;
using _WildCity.Procedual;
using System.Collections.Generic;

namespace _WildCity.Enemies
{
	public class MoneyVan : Car
	{

		#region Fields (2)

		/// <summary>
		/// Easy and hard coin-count ranges; DifficultyManager.GetRandom picks the amount from them.
		/// </summary>
		[RangeValue(0, 10)]
		[SerializeField]
		RangeInt _coinAmountEasy = new RangeInt(0, 3);
		[RangeValue(0, 10)]
		[SerializeField]
		RangeInt _cointAmountHard = new RangeInt(0, 3);

		#endregion Fields

		#region Methods (1)

		// Public Methods (1) 

		public override void SetDestroyed()
		{
			
			var amount = DifficultyManager.GetRandom(_coinAmountEasy, _cointAmountHard);
			var watch = 0;
			var startMapPos = MapManager.GetMapPos(transform);
			var curveMap = MapManager.Instance.CurveMap;
			var logPos = curveMap.GetLogicalPositionForStreetWorldPos(startMapPos);
			var possibleCoinPositions = new List<Point>();
			var coinSpawner = CoinSpawner.Instance;
			AudioManager.Instance.PlayEffect(coinSpawner.CoinCollectSound);
			// Collects every street cell in five logical rows, from two behind to two ahead of the
			// van. Integer halving of StreetWidth gives columns -3..2 for width 6 and -2..1 for
			// width 5.
			for(int ypos = logPos - 2; ypos < logPos + 3; ypos++)
			{

				var section = MapManager.Instance.SectionMap.GetSectionForLogicalPosition(ypos);
				for(int xPos = -section.StreetWidth / 2; xPos < section.StreetWidth / 2; xPos++)
				{

					var normalizedY = (ypos - section.LogicalStartPosition);
					var mapPos = new Point(xPos, normalizedY);
					possibleCoinPositions.Add(section.GetWorldPosition(mapPos));
				
				}
			
			}

			Debug.Log("Money Van, coin amount we want to spawn: " + amount + " - available points count: " + possibleCoinPositions.Count);
			// watch counts consecutive picks that land on occupied cells and resets on each placed
			// coin, so the loop stops after 100 misses in a row even if coins remain.
			while(amount > 0 && watch < 100)
			{
				
				var point = possibleCoinPositions.GetRandom();
				if(MapManager.Instance.IsFree(point))
				{
					amount--;
					watch = 0;
					// we can place a coin here
					var coin = new MapElementCoin();
					// Each coin is animated from the van's map position and entered into collision
					// handling at its cell right away.
					coin.SetPrefab(coinSpawner.CoinPrefab, coinSpawner.CoinCollectSound, SectionDirection.Right);
					coin.AnimateFrom(startMapPos);
					MapManager.Instance.AddElement(coin, point, CurveMap.Instance.GetLogicalPositionForStreetWorldPos(point));
					MapManager.Instance.CollisionManualEnter(coin, point);
					Debug.Log("Money Van, spawned Coin!");
				}
				else
				{
					watch ++;
				}
				
			}
			

			base.SetDestroyed();
		}

		#endregion Methods
	}
}
