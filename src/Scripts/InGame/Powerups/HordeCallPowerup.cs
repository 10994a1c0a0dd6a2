/*
 * Spawns a level-based number of enemies in one row, centred on the player's horizontal offset and
 * clamped to stay inside the street; each enemy has one life.
 */
using System.Collections.Generic;
using THUtils;
using _WildCity.Data;
using _WildCity.Map;
using _WildCity.Procedual;
using UnityEngine;


namespace _WildCity.PowerUp
{
	public class HordeCallPowerup : EnemySpawningPowerup
	{
		public override PowerupType Type
		{
			get
			{
				return PowerupType.HordeCall;
			}
		}

		protected override List<Point> GetSpawnPositions(int horizontalPlayerPosition, int streetWidth, SectionDirection direction)
		{
			var positions = new List<Point>();
			var enemyCount = GetValueForPowerupLevel();
			// Example for a left-facing street: 4 enemies, player at 3 and width 6 give 3 - 2 = 1,
			// then max(1, -2) = 1, then min(1, -2 + 6 - 4) = 0, so the enemies spawn at 0 through
			// 3.
			var leftmostPos = horizontalPlayerPosition - enemyCount / 2;

			if (direction == SectionDirection.Left)
			{
				leftmostPos = Mathf.Max(leftmostPos, -2);
				leftmostPos = Mathf.Min(leftmostPos, -2 + streetWidth - enemyCount);
			}
			else
			{
				// Street columns start at -3 here instead of -2, so the row is clamped between -3
				// and -3 + width - count.
				leftmostPos = Mathf.Max(leftmostPos, -3);
				leftmostPos = Mathf.Min(leftmostPos, -3 + streetWidth - enemyCount);
			}
			for (int i = leftmostPos; i < leftmostPos + enemyCount; i++)
			{
				positions.Add(new Point(i, 0));
			}

			return positions;
		}

		protected override int GetEnemyLifes()
		{
			return 1;
		}
	}
}
