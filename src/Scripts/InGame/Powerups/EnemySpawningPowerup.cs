/*
 * Base for powerups that spawn allied enemies around the player at once. Subclasses supply the
 * spawn offsets and the number of lives. OnStart builds one nested spawner per offset, registers
 * it with the map at the player's world point plus that offset, spawns right away and then turns
 * the player to the front. The nested spawner never hurts the player, adds no distance triggers,
 * and sets the lives on the first enemy it spawns when that enemy is a PowershopEnemyBase.
 */
using System.Collections.Generic;
using _WildCity.Enemies;
using _WildCity.Enemies.Spawn;
using THUtils;
using AdvancedInspector;
using UnityEngine;
using _WildCity.Procedual;
using _WildCity.Map;

namespace _WildCity.PowerUp
{
	public abstract class EnemySpawningPowerup : PowerupBase
	{
		[SerializeField]
		private MovingSpawnGroup _spawnGroup;

		[RangeValue(0, 30)]
		[SerializeField]
		private RangeFloat _speedMultiplier = new RangeFloat(7.5f, 8.5f);

		private class InstantEnemySpawnerSingle : EnemySpawnerSingle
		{
			private int _enemyLifes;

			protected override bool HurtPlayer
			{
				get { return false; }
			}


			public InstantEnemySpawnerSingle(int enemyLifes)
			{
				_enemyLifes = enemyLifes;
			}

			public void DoSpawn()
			{
				StartSpawn();
			}

			/// <summary>
			/// Left empty so the map never starts or stops this spawner by distance; spawning
			/// happens only through DoSpawn.
			/// </summary>
			public override void AddDistanceFunctionCalls(System.Action<int, System.Action, Edge> addFunction, bool addStartFunc, bool addStopFunc)
			{

			}

			protected override List<MovingEnemyBase> Spawn()
			{
				var spawned = base.Spawn();
				// Only the first spawned enemy is given the configured lives.
				var powershopEnemy = spawned[0] as PowershopEnemyBase;
				if (powershopEnemy != null)
				{
					powershopEnemy.Lifes = _enemyLifes;
				}
				return spawned;
			}
		}

		protected abstract List<Point> GetSpawnPositions(int horizontalPlayerPosition, int streetWidth, SectionDirection direction);

		protected abstract int GetEnemyLifes();

		protected override void OnStart()
		{
			var curve = Singleton<CameraController>.Instance.CurrentCurve;
			var offset = curve.GetHorizontalOffset(Player.Instance.transform.position);
			// The street width passed to subclasses is fixed at 6.
			var positions = GetSpawnPositions(Mathf.RoundToInt(offset), 6, curve.Direction);
			for (int i = 0; i < positions.Count; i++)
			{
				var spawner = new InstantEnemySpawnerSingle(GetEnemyLifes())
				{
					Group = _spawnGroup,
				};
				var playerIsRight = curve.IsRightDirection;
				spawner.Init(
					playerIsRight ? 90 : 0,
					curve.Direction,
					new RangeFloat(0, 0),
					50,
					0f,
					true,
					UnityUtils.RandomBetween(_speedMultiplier),
					new RangeInt(20, 20),
					true,
					0f
				);
				var position = positions[i];
				var worldPos = new Point(curve.GetWorldPosition(Player.Instance.LogicalPosition));
				// On right-facing curves the offset's X and Y are swapped before they are added to
				// the world point.
				if (playerIsRight)
				{
					worldPos.Y += position.X;
					worldPos.X += position.Y;
				}
				else
				{
					worldPos.X += position.X;
					worldPos.Y += position.Y;
				}
				Singleton<MapManager>.Instance.AddElement(
					spawner,
					worldPos,
					Player.Instance.LogicalPosition
				);
				spawner.DoSpawn();
			}
			Player.Instance.RotateToFront();
		}
	}
}
