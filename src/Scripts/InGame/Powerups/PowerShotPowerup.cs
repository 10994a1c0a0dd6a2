/*
 * Spawns a single enemy at the player's horizontal position with a second coordinate of 1,
 * ignoring street width and direction. Its life count comes from the level's configured value.
 */
using System;
using System.Collections.Generic;
using _WildCity.Data;
using THUtils;
using _WildCity.Enemies;
using _WildCity.Enemies.Spawn;
using _WildCity.Map;
using _WildCity.Procedual;
using AdvancedInspector;
using UnityEngine;

namespace _WildCity.PowerUp
{
	public class PowerShotPowerup : EnemySpawningPowerup
	{

		public override PowerupType Type
		{
			get
			{
				return PowerupType.PowerShot;
			}
		}

		protected override List<Point> GetSpawnPositions(int horizontalPlayerPosition, int streetWidth, SectionDirection direction)
		{
			return new List<Point>{new Point(horizontalPlayerPosition, 1)};
		}

		protected override int GetEnemyLifes()
		{
			return GetValueForPowerupLevel();
		}
	}
}
