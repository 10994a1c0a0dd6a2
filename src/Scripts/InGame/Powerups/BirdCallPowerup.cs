/*
 * Builds a chain of waypoints ahead of the player and hands it to Player.BirdCallMove so the
 * player flies along them; the powerup has no time limit and ends only when Finished is called.
 * OnStart walks the section list, adds a waypoint for each curve section at or ahead of the
 * player, and stops at the first blocker-fill or end section that lies past a level-based goal
 * distance; AddMove then appends that final stop. Progress compares the player's distance to the
 * flattened final target with the distance measured at start. FindNearestStop rebuilds a shorter
 * chain to the nearest stop and overwrites _targetPos, which Progress also reads.
 */
using UnityEngine;
using System.Collections.Generic;
using _WildCity.Map;
using THUtils;
using _WildCity.Procedual;
using _WildCity.Data;
using _WildCity.Procedual.Sections;

namespace _WildCity.PowerUp
{
	class BirdCallPowerup : PowerupBase
	{
		[SerializeField]
		private AudioClip _startSound;

		private float _totalDistance;
		private Vector3 _targetPos;

		public override PowerupType Type
		{
			get{ return PowerupType.BirdCall; }
		}

		public override void Init(System.Action onFinishedCallback)
		{
			// An int.MaxValue duration keeps the powerup from ending on time; it ends through
			// Finished.
			Duration = int.MaxValue;
			base.Init(onFinishedCallback);
		}

		public override float TimeLeft
		{
			get
			{
				// Always 0, so PowerupManager starts the end-of-powerup blink after a delay of 0,
				// right at launch.
				return 0;
			}
		}

		protected override void OnStart()
		{
			Singleton<AudioManager>.Instance.PlayEffect(_startSound);
			var sections = Singleton<MapManager>.Instance.SectionMap.Sections;
			var moves = new List<BirdCallMoves>();
			Section moveNotFoundSection = null;

			for(int i = 0; i < sections.Count; i++)
			{
				var section = sections[i];

				// Only sections that start at or beyond the player add curve waypoints.
				if (section.LogicalStartPosition >= Player.Instance.LogicalPosition)
				{
					var curvesection = section as CurveSection;
					if (curvesection != null)
					{
						// The waypoint is column 0 and row StreetWidth / 2 - 1 of the curve
						// section; a street width of 6 gives Point(0, 2).
						var move = new BirdCallMoves(curvesection.GetWorldPosition(new Point(0, curvesection.StreetWidth / 2 - 1)).AsVector3);
						move.SetCurve(section.CurrentCurve);
						moves.Add(move);
					}
				}

				// This check runs even for sections behind the player, so the last blocker or end
				// section seen is remembered as a fallback stop.
				if (section is BlockerFillSection || section is EndSection)
				{
					moveNotFoundSection = section;

					var goalDistance = GetValueForPowerupLevel();

				// The goal is capped at the last logical position; with the player at 40, a level
				// value of 100 and a level length of 120, the first stop starting at 119 or later
				// ends the walk.
				if (section.LogicalStartPosition >= Mathf.Min(Player.Instance.LogicalPosition + goalDistance, Singleton<MapManager>.Instance.LevelLength - 1))
				{
					AddMove(section, moves);

					break;
				}
			}
			}
			// An empty list means no curve lay ahead and no stop passed the goal, so the path
			// falls back to the last blocker or end section seen.
			if(moves.Count == 0)
					AddMove(moveNotFoundSection, moves);

			_targetPos = moves[moves.Count - 1].Target;
			// Height is zeroed here, while every BirdCallMoves target sits at height 3.
			_targetPos.y = 0;
			_totalDistance = Vector3.Distance(Player.Instance.transform.position, _targetPos);

				Player.Instance.BirdCallMove(moves);
		}

		private static void AddMove(Section section, List<BirdCallMoves> moves)
		{
			// If the path starts at a stop on a different curve than the camera's, a first move at
			// the player's current position switches to that curve once it is reached.
			if(moves.Count == 0 && section.CurrentCurve != Singleton<CameraController>.Instance.CurrentCurve)
			{
				var move = new BirdCallMoves(Player.Instance.transform.position);
				moves.Add(move);
				move.TurnCurveOnReached = section.CurrentCurve;
			}
			if(section is EndSection)
			{
				// End sections aim at the second-to-last point of their free path; other sections
				// aim at LastFreePlayerPathPoint.
				var path = section.GetFreePlayerPath();
				moves.Add(new BirdCallMoves(section.GetWorldPosition(path[path.Count - 2]).AsVector3));
			}
			else
				moves.Add(new BirdCallMoves(section.GetWorldPosition(section.LastFreePlayerPathPoint).AsVector3));
		}

		public override float Progress
		{
			get
			{
				// With a start distance of 50 and 20 left, progress is 1 - 20 / 50 = 0.6.
				return 1 - Vector3.Distance(Player.Instance.transform.position, _targetPos) / _totalDistance;
			}
		}

		/// <summary>
		/// Returns null unless the active powerup is a BirdCallPowerup.
		/// </summary>
		public static List<BirdCallMoves> FindNearestStop()
		{
			var powerup = Singleton<PowerupManager>.Instance.ActivePowerup as BirdCallPowerup;
			if (powerup != null)
				return powerup.FindNearestStopInternal();
			return null;
		}

		private List<BirdCallMoves> FindNearestStopInternal()
		{
			var sections = Singleton<MapManager>.Instance.SectionMap.Sections;
			var moves = new List<BirdCallMoves>();
			Section moveNotFoundSection = null;
			
			for(int i = 0; i < sections.Count; i++)
			{
				var section = sections[i];

				// Curve waypoints get 5 units of slack behind the player, but a stop still has to
				// start at or ahead of the player.
				if (section.LogicalStartPosition >= Player.Instance.LogicalPosition - 5)
				{
					var curvesection = section as CurveSection;
					if (curvesection != null)
					{
						var move = new BirdCallMoves(curvesection.GetWorldPosition(new Point(0, curvesection.StreetWidth / 2 - 1)).AsVector3);
						move.SetCurve(section.CurrentCurve);
						moves.Add(move);
					}

					if (section is BlockerFillSection || section is EndSection)
					{
						moveNotFoundSection = section;
						if (section.LogicalStartPosition >= Player.Instance.LogicalPosition)
						{
							AddMove(section, moves);
							break;
						}
					}
				}
			}

			if(moves.Count == 0)
					AddMove(moveNotFoundSection, moves);

			// _totalDistance is left unchanged, so Progress keeps measuring against the distance
			// taken at start.
			_targetPos = moves[moves.Count - 1].Target;
			_targetPos.y = 0;

			return moves;
		}

		public static void Finished()
		{
			var powerup = Singleton<PowerupManager>.Instance.ActivePowerup as BirdCallPowerup;
			if (powerup != null)
				powerup.End();
		}

		public override void DoUpdate()
		{

		}
	}

	/// <summary>
	/// One waypoint: a target point and an optional curve to switch to on arrival.
	/// </summary>
	public class BirdCallMoves
	{
		public Vector3 Target;

		public Curve TurnCurveOnReached;

		public BirdCallMoves(Vector3 target)
		{
			Target = target;
			// Every target is forced to height 3, whatever height the caller passed.
			Target.y = 3;
		}

		public void SetCurve(Curve curve)
		{
			TurnCurveOnReached = curve;
		}
	}
}
