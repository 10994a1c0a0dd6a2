/*
 * Carries the player on a moving enemy. When the player lands, it snaps the jump's end onto the
 * nearest configured landing spot and attaches the player. Each fixed step it then shifts the
 * player by the platform's movement since the previous step. CheckOverrideJumpTarget is asked
 * before a jump whether the target lies on this platform; a hit sets a flag that makes the normal
 * leave callback ignore the player, so detaching then happens only on a miss there or on the
 * player's death. Update sinks the graphic before surfacePoint and after divePoint along the
 * travel axis, and setDivePoints orders those two points using DistanceAxis.
 */
using System.Collections.Generic;
using AdvancedInspector;
using UnityEngine;
using _WildCity.Map;
using _WildCity.PowerUp;
using THUtils;
using _WildCity.Procedual;

namespace _WildCity.Enemies
{
	public class MovingPlatform : MovingEnemyBase
	{
		
		#region Fields (8)

		/// <summary>
		/// True while the player is attached; it prevents attaching twice and gates the per-step
		/// carrying in FixedUpdate.
		/// </summary>
		protected bool _playerOnMe;

		/// <summary>
		/// Platform position at the end of the previous fixed step; its difference to the current
		/// position is the carry offset.
		/// </summary>
		Vector3 _lastPos;

		/// <summary>
		/// Landing spots on the platform; jump targets are snapped to the closest of these.
		/// </summary>
		[SerializeField]
		List<Transform> _possiblePlayerLocations;

		[SerializeField]
		int _diveOffset;

		/// <summary>
		/// Set by CheckOverrideJumpTarget when the next jump ends on this platform; while true,
		/// CollisionObjectLeft does not detach the player.
		/// </summary>
		bool _playerWillStayOnPlatform;

		#endregion Fields

		#region Properties (5)
		public override CollisionObjectType CollisionObjectType
		{
			get
			{
				
				return CollisionObjectType.MovingPlatform;
			
			}
		}

		public int DiveOffset
		{
			get 
			{
				return _diveOffset;
			}
		}

		#endregion Properties

		#region Methods (9)
		// Public Methods (4) 
		
		public override bool CollisionObjectEntered(ICollisionObject other)
		{
			
			if(other.CollisionObjectType == CollisionObjectType.Player)
			{
				
				// Dead or invincible players pass through without attaching, and an already
				// attached player is not attached again; the collision still reports true.
				if(Player.Instance.IsDead || PowerupManager.Instance.ActivePowerup is InvincibilityPowerup || Player.Instance.IsInvincible || _playerOnMe)
				{

					return true;
				
				}

				if(!Player.Instance.SamePlatform(this))
				{
					
					// Find Platform that player would land on.
					var mapPos = MapManager.GetMapPos(Player.Instance.transform).AsVector3;
					var minDistance = float.MaxValue;
					// The search starts from the player's own map position, so with no landing
					// spots the jump end is overridden to where the player already is.
					var closestPlatform = mapPos;
					foreach(var pl in _possiblePlayerLocations)
					{

						var dist = Vector3.Distance(pl.position, mapPos);
						if(dist < minDistance)
						{

							closestPlatform = pl.position;
							minDistance = dist;
						
						}

					}
					Player.Instance.OverrideJumpEndPos(closestPlatform);
				
				}
				Player.Instance.EnteredMovingPlatform(this);
				_playerOnMe = true;
				PlayerOnMeChanged();
			}
			return true;
		}

		public override void CollisionObjectLeft(ICollisionObject other)
		{
			
			// The hook runs before the flag is cleared, so an override still sees _playerOnMe as
			// true on detach, while on attach it sees the new value.
			if(other.CollisionObjectType == CollisionObjectType.Player && !_playerWillStayOnPlatform && _playerOnMe)
			{

				Player.Instance.LeftMovingPlatform(this);
				PlayerOnMeChanged();
				_playerOnMe = false;

			}

		}

		public Vector3? CheckOverrideJumpTarget(Vector3 position, Vector3 direction)
		{

			// No spawning onto platform during powerups
			if(PowerupManager.Instance.ActivePowerup is InvincibilityPowerup)
			{

				return null;
			
			}

			// Check if player will land on this platform if so return correct end jump position
			foreach(var possibleLandingPoint in _possiblePlayerLocations)
			{

				// Compares each spot with the point one unit ahead in the jump direction: position
				// (2,0,5) and direction (0,0,3) give (2,0,6), and a spot at (2.3,0,6) is 0.3 away,
				// under 0.5, so it becomes the target.
				var distance = Vector3.Distance(possibleLandingPoint.position, position + direction.normalized);
				if(distance < 0.5f)
				{
					
					_playerWillStayOnPlatform = true;
					// The stay flag is set before attaching, so a later leave callback keeps the
					// player on.
					CollisionObjectEntered(Player.Instance);
					return possibleLandingPoint.position;
				
				}
			
			}
			// player will not land here, return null
			_playerWillStayOnPlatform = false;
			// A jump that misses the platform detaches the player here directly, without waiting
			// for a leave callback.
			if(_playerOnMe)
			{

				Player.Instance.LeftMovingPlatform(this);
				PlayerOnMeChanged();
				_playerOnMe = false;
				
			}
			return null;
		
		}

		// Protected Methods (3) 
		
		protected override void FixedUpdate()
		{
			base.FixedUpdate();
			if(_playerOnMe)
			{
				
				if(Player.Instance.IsDead)
				{

					Player.Instance.LeftMovingPlatform(this);
					PlayerOnMeChanged();
					_playerOnMe = false;
				}
				else
				{

					// Moves the player by exactly the platform's displacement since the last fixed
					// step, so it rides along.
					Player.Instance.MoveOffset(transform.position - _lastPos);

				}
				
			}
			// Updated every step, attached or not, so the first carry after attaching covers only
			// one step's movement.
			_lastPos = transform.position;
			
		}

		#region shaking

		/// <summary>
		/// Both stay at the origin until setDivePoints is called.
		/// </summary>
		Vector3 surfacePoint;
		Vector3 divePoint;

		protected override void Update()
		{

			base.Update();

			if(_graphic == null)
			{
				
				return;
			
			}

			// The sink depth uses this local divisor 5, not the serialized _diveOffset exposed by
			// DiveOffset.
			var diveOffset = 5;
			// Reset each frame, so between the two points the graphic sits level with the
			// platform.
			_graphic.localPosition = Vector3.zero;
			if(Mathf.Abs(DistanceAxis.x) > Mathf.Abs(DistanceAxis.z))
			{
		
				if(DistanceAxis.x > 0)
				{
					
					// Before surfacePoint the graphic's y becomes (x - surfacePoint.x) / 5:
					// surfacePoint.x 10 and x 5 give -1, rising to 0 at the point. Past divePoint
					// the same formula runs the other way, so y falls as the platform moves on.
					if(transform.position.x < surfacePoint.x)
					{
						
						_graphic.position = transform.position.SetY((transform.position.x - surfacePoint.x) / diveOffset);
					
					}
					else if(transform.position.x > divePoint.x)
					{
						
						_graphic.position = transform.position.SetY((divePoint.x - transform.position.x) / diveOffset);

					}
				}
				else
				{

					if(transform.position.x > surfacePoint.x)
					{
						
						_graphic.position = transform.position.SetY((surfacePoint.x - transform.position.x) / diveOffset);
					
					}
					else if(transform.position.x < divePoint.x)
					{
						
						_graphic.position = transform.position.SetY((transform.position.x - divePoint.x) / diveOffset);

					}

				}
			
			}
			else
			{

				if(DistanceAxis.z > 0)
				{
					
					if(transform.position.z < surfacePoint.z)
					{
						
						_graphic.position = transform.position.SetY((transform.position.z - surfacePoint.z) / diveOffset);
					
					}
					else if(transform.position.z > divePoint.z)
					{
						
						_graphic.position = transform.position.SetY((divePoint.z - transform.position.z) / diveOffset);

					}
				}
				else
				{

					if(transform.position.z > surfacePoint.z)
					{
						
						_graphic.position = transform.position.SetY((surfacePoint.z - transform.position.z) / diveOffset);
					
					}
					else if(transform.position.z < divePoint.z)
					{
						
						_graphic.position = transform.position.SetY((transform.position.z - divePoint.z) / diveOffset);

					}

				}
			
			}

		}

		#endregion

		/// <summary>
		/// Hook for subclasses, called on each attach and detach of the player.
		/// </summary>
		protected virtual void PlayerOnMeChanged()
		{

		}
	
		/// <summary>
		/// Orders the two points so surfacePoint is the one reached first in the travel direction.
		/// Equal X means travel along z, so the Y values are compared: with DistanceAxis.z &gt; 0
		/// and Y values 3 and 8, 3 becomes the surface point. It reads DistanceAxis, so
		/// SetStartDirection must come first.
		/// </summary>
		public void setDivePoints(Point divePointLeft, Point divePointRight)
		{
			
			// Give the dive points a logical order.
			if(divePointLeft.X == divePointRight.X)
			{

				if(DistanceAxis.z > 0)
				{

					if(divePointLeft.Y < divePointRight.Y)
					{

						surfacePoint = divePointLeft;
						divePoint = divePointRight;

					}
					else
					{

						surfacePoint = divePointRight;
						divePoint = divePointLeft;

					}
				}
				else
				{

					if(divePointLeft.Y < divePointRight.Y)
					{

						surfacePoint = divePointRight;
						divePoint = divePointLeft;

					}
					else
					{

						surfacePoint = divePointLeft;
						divePoint = divePointRight;

					}
				}
			
			}
			else
			{

				if(DistanceAxis.x > 0)
				{
					
					if(divePointLeft.X < divePointRight.X)
					{

						surfacePoint = divePointLeft;
						divePoint = divePointRight;

					}
					else
					{

						surfacePoint = divePointRight;
						divePoint = divePointLeft;

					}
				}
				else
				{

					if(divePointLeft.X < divePointRight.X)
					{

						surfacePoint = divePointRight;
						divePoint = divePointLeft;

					}
					else
					{

						surfacePoint = divePointLeft;
						divePoint = divePointRight;

					}
				}
			
			}
		
		}
		#endregion
	}
}
