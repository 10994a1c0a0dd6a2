/*
 * Moves a map enemy along a heading in degrees; sine drives x and cosine drives z, so 0 is +z and
 * 90 is +x. It either glides constantly, with height following _upCurve across each tile, or hops
 * tile by tile. A hop lasts the last key time of _forwardCurve and samples the forward and up
 * curves; when it ends, Run snaps to the grid and starts the next hop. The expected order is
 * SetStartDirection, then Init or InitAndRun. Update destroys the object once its distance along
 * the main axis passes the limit, and SetDestroyed disables registered collision helpers and plays
 * a tumbling death animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using DG.Tweening;
using PathologicalGames;
using THUtils;
using UnityEngine;
using _WildCity.Map;
using _WildCity.PowerUp;
using _WildCity.Procedual;
using Random = UnityEngine.Random;
using UnityUtils = THUtils.UnityUtils;

namespace _WildCity.Enemies
{
	public abstract class MovingEnemyBase : EnemyBase, ICollisionDestroyable
	{

		#region Fields (29)

		#region Private (20) 

		/// <summary>
		/// Heading in degrees; _tempDirection, when set, overrides it in every movement
		/// calculation.
		/// </summary>
		protected float _direction;
		
		/// <summary>
		/// Length of one hop, taken from the last key of _forwardCurve in Init; _jumpTime counts
		/// down the part still left.
		/// </summary>
		float _jumpTimeTotal;
		float _jumpTime;

		Vector3 _startJump;

		float? _tempDirection;
		bool _upOnly;

		Quaternion _targetRotation;
		float _rotationOffset;
		float _jumpCalc;

		[Tab(InspectorTab.Generic)]
		[SerializeField]
		AnimationCurve _destructionY;

		[Tab(InspectorTab.Generic)]
		[SerializeField]
		[RangeValue(0, 10)]
		RangeFloat _destructionRandomSideways = new RangeFloat(3, 6);

		[Tab(InspectorTab.Generic)]
		[SerializeField]
		[RangeValue(0, 900)]
		RangeFloat _destructionRandomRotation = new RangeFloat(180, 360);

		[SerializeField]
		[RangeValue(-3, +2)]
		RangeFloat _destructionSoundPitch = new RangeFloat(1, 1);

		[Tab(InspectorTab.Generic)]
		[SerializeField]
		AudioClip _destructionSound;

		[Tab(InspectorTab.Generic)]
		[SerializeField]
		ParticleSystem _destructionParticlePrefab;

		[Tab(InspectorTab.Generic)]
		[SerializeField]
		AnimationCurve _upCurve;

		[Tab(InspectorTab.Generic)]
		[SerializeField]
		AnimationCurve _forwardCurve;

		[Tab(InspectorTab.Generic)]
		[SerializeField]
		bool _constantMovement;

		/// <summary>
		/// Once set, FixedUpdate marks the object destroyed when it next lines up with a tile.
		/// </summary>
		bool _stopOnNextTile;

		[Tab(InspectorTab.Collision)]
		[SerializeField]
		int _collisionWidth;

		[Tab(InspectorTab.Collision)]
		[SerializeField]
		int _collisionLength;
		
		#endregion Private 

		#region Protected (6) 

		/// <summary>
		/// Scales speed. In hop mode its absolute value sets the pace and its sign the forward
		/// direction, so negative values move backwards.
		/// </summary>
		[HideInInspector]
		protected float SpeedMultiplier = 1;
		protected bool _rotateWithDirection = true;
		[Tab(InspectorTab.Generic)]
		[SerializeField]
		protected Transform _graphic;

		protected float _timeAlive;
		protected bool _wasVisible;

		protected SectionDirection _sectionDirection;

		#endregion Protected 

		#region Private (9) 

		float _startY;
		Transform _transform;
		
		protected Vector3 _distanceAxis;
		/// <summary>
		/// Time to skip at start: the first hop begins this far in and skips the grid snap; in
		/// constant mode it is simply cleared.
		/// </summary>
		float _startTimeOffset;
		/// <summary>
		/// Coordinate on the main movement axis at Init, the origin for DistanceTraveled.
		/// </summary>
		float _movementAxisStartPosition;
		int _distanceToMove;

		List<CollisionPlaceHelper> _collisionPlaceHelpers = new List<CollisionPlaceHelper>();
		/// <summary>
		/// Elements this enemy placed, keyed by cell, so each cell gets at most one and removal can
		/// find it.
		/// </summary>
		Dictionary<Point, MapElement> _placedMapElements = new Dictionary<Point, MapElement>();

		bool _doDrown;

		#endregion Private 
		#endregion Fields

		#region Properties (7)

		float Direction
		{
			get
			{
				
				return _direction;
			
			}
		}


		public Vector3 DistanceAxis
		{
			
			get
			{
				
				return _distanceAxis;
			
			}
			
		}

		public string SpawnerName
		{
			
			get
			{
				
				return _spawnerName;
			
			}
			
		}


		protected virtual bool DrownInWater
		{

			get
			{

				return true; 
			
			}

		}
		protected virtual void Update()
					{
			
			// DestroyObject is called on every frame past the limit, so overrides must handle
			// repeated calls.
			if(DistanceTraveled > _distanceToMove)
			{
				
				DestroyObject();
			
			}
		}

		#endregion Properties

		#region Methods (60)

		// Public Methods (22) 

		protected float GetMovementFactor()
		{
			
			// Returns how far across the current tile the object is along its main axis, counted
			// in the travel direction: at heading 90 and x = 3.25 it is 0.25, at heading 270 it is
			// 0.75. Abs handles negative coordinates, since -3.25 % 1 is -0.25.
			var dirxSin = Mathf.Sin(Mathf.Deg2Rad * (_tempDirection ?? Direction));
			var dirxCos = Mathf.Cos(Mathf.Deg2Rad * (_tempDirection ?? Direction));
			var isSin = Mathf.Abs(dirxSin) > Mathf.Abs(dirxCos);
			var movementValue = isSin ? dirxSin : dirxCos;
			var posOnBlock = isSin ? transform.position.x % 1 : transform.position.z % 1;
			posOnBlock = Mathf.Abs(posOnBlock);
			if(movementValue < 0)
			{
				
				posOnBlock = 1 - posOnBlock;
			
			}
			return posOnBlock;
			
		}
		
		public void SetGraphicOffset(Vector3 offset)
		{
			
			if(_graphic != null)
			{
	
				_graphic.localPosition = offset;
				
			}
			
		}

		float GetMovementAxisPosition()
		{
			
			var dirxSin = Mathf.Sin(Mathf.Deg2Rad * (_tempDirection ?? Direction));
			var dirxCos = Mathf.Cos(Mathf.Deg2Rad * (_tempDirection ?? Direction));
			var isSin = Mathf.Abs(dirxSin) > Mathf.Abs(dirxCos);
			// Picks x when the heading is nearer the x axis, else z; ties at 45 degrees go to z.
			return isSin ? transform.position.x : transform.position.z;
			
		}

		protected virtual void FixedUpdate()
		{
			
			if(Destroyed)
			{
				
				return;
			
			}
			var dirxSin = Mathf.Sin(Mathf.Deg2Rad * (_tempDirection ?? Direction));
			var dirxCos = Mathf.Cos(Mathf.Deg2Rad * (_tempDirection ?? Direction));
			// Constant mode advances SpeedMultiplier units per second and sets height from
			// _upCurve at the tile fraction.
			if(_constantMovement)
			{
				
				var p = transform.position;
				if(_startTimeOffset > 0)
				{
					
					_startTimeOffset = 0;
				
				}
				p.x += dirxSin * SpeedMultiplier * Time.deltaTime;
				p.z += dirxCos * SpeedMultiplier * Time.deltaTime;
				p.y = _startJump.y + _upCurve.Evaluate(GetMovementFactor());
				transform.position = p;
			}
			else
			{
				
				// With no hop running, the temporary heading is dropped and nothing moves until
				// Run starts the next hop.
				if(_jumpTime <= 0)
				{
					
					_tempDirection = null;
					return;
				
				}
				
				// As _jumpTime falls, t runs from 0 to _jumpTimeTotal, so both curves are sampled
				// in their own time units.
				_jumpTime = Mathf.MoveTowards(_jumpTime, 0, Time.deltaTime * Mathf.Abs(SpeedMultiplier));
				// Jump
				var t = _jumpTimeTotal - _jumpTime;
				var pos = _startJump;
				if(!_upOnly)
				{
					
					var sign = Mathf.Sign(SpeedMultiplier);
					pos.x = _startJump.x + dirxSin * _forwardCurve.Evaluate(t) * sign;
					pos.z = _startJump.z + dirxCos * _forwardCurve.Evaluate(t) * sign;
				
				}

				pos.y = _startJump.y + _upCurve.Evaluate(t);
				_transform.position = pos;

				if(_rotateWithDirection)
				{
					
					// Lerp factor t / _jumpTimeTotal reaches the target rotation exactly as the
					// hop ends.
					_transform.rotation = Quaternion.Lerp(transform.rotation, _targetRotation, t / _jumpTimeTotal);
				
				}
				
				// Chains the next hop right away, keeping hop movement continuous.
				if(_jumpTime <= 0)
				{
					
					_upOnly = false;
					Run();
				
				}
			}
			if(_stopOnNextTile)
			{
				
				// Car manuell stoppen
				var moveEndOffset = 0.5f - _collisionLength % 2 * 0.5f;
				var movementAxis = Mathf.Abs(dirxSin) > Mathf.Abs(dirxCos) ? transform.position.x : (transform.position.z);
				var movementOffset = Mathf.Abs(movementAxis % 1f);
				if(Mathf.Abs(Mathf.Abs(Mathf.Abs(movementOffset - 0.5f) - 0.5f) - moveEndOffset) < 0.1f)
				{
					
					_destroyed = true;
				
				}
			}
		}

		public float TimeToDespawnPoint
		{
			get
			{
				
				// Remaining distance divided by speed; a negative SpeedMultiplier yields a
				// negative time.
				return (_distanceToMove - DistanceTraveled) / SpeedMultiplier;
			
			}
		}
		public float DistanceTraveled
		{
			get
			{

				return Mathf.Abs(GetMovementAxisPosition() - _movementAxisStartPosition);

			}
		}


		/// <summary>
		/// Clears per-run state, so a re-enabled object starts with no hop, no destroyed flag and
		/// no graphic offset.
		/// </summary>
		protected virtual void OnDisable()
		{
			
			_jumpTime = 0f;
			_upOnly = false;
			_destroyed = false;
			
			_wasVisible = false;
			_timeAlive = 0f;
			if(_graphic != null)
			{
				
				_graphic.localPosition = Vector3.zero;
			
			}
		}
		public virtual void SetStartDirection(float dir, Vector3 offset = default(Vector3))
		{
			
			_direction = dir;
			// Unit vector of the heading: 90 degrees gives (1,0,0). MovingPlatform uses it to
			// order its dive points.
			_distanceAxis = new Vector3(Mathf.Sin(Mathf.Deg2Rad * _direction), 0f, Mathf.Cos(Mathf.Deg2Rad * _direction));
			transform.position += offset;

		}

		/// <summary>
		/// Run snaps to the grid and starts the first hop, unless a start time offset was set.
		/// </summary>
		public void InitAndRun(int distanceToMove)
		{
			
			Init(distanceToMove);
			Run();
		
		}

		public override void SetDestroyed()
		{
			
			base.SetDestroyed();

			for(int i = 0; i < _collisionPlaceHelpers.Count; i++)
			{
				
				var collisionPlaceHelper = _collisionPlaceHelpers[i];
				collisionPlaceHelper.OnDisable();
			
			}

			// Coroutines start only on an active, enabled object; otherwise no death animation
			// plays.
			if(isActiveAndEnabled)
			{
				
				StartCoroutine(DestroyAnim());

			}

		}
		protected void StopOnNextTile()
		{
			
			_stopOnNextTile = true;
		
		}

		public virtual void SetSpeedMultiplier(float newSpeed)
		{
			
			SpeedMultiplier = newSpeed;
		
		}

		/// <summary>
		/// Adds an element only if this enemy has none at that cell yet and MapManager.IsEmpty is
		/// false there; it is added with logical position 0.
		/// </summary>
		public void PlaceMapElement(Point point, MapElement mapElement)
		{
			
			if(_placedMapElements.ContainsKey(point))
			{
				
				return;
			
			}
			
			if(MapManager.Instance.IsEmpty(point.X, point.Y))
			{
				
				return;
			
			}
			_placedMapElements.Add(point, mapElement);
			MapManager.Instance.AddElement(mapElement, point, 0);

		}
		

		public void RemoveMapElement(Point point)
		{
		
			MapElement mapElement;
			if(_placedMapElements.TryGetValue(point, out mapElement))
			{	
				
				MapManager.Instance.RemoveElement(mapElement, point);
			}
			// Dictionary.Remove does nothing for unknown keys, so removing an unplaced cell has no
			// effect.
			_placedMapElements.Remove(point);
		
		}

		// Protected Methods (6) 

		protected override void Init(int distanceToMove)
		{
			base.Init(distanceToMove);
			_startY = transform.position.y;
			_transform = GetComponent<Transform>();

			// _forwardCurve needs at least one key; the hop length is the time of its last key.
			_jumpTimeTotal = _forwardCurve.keys[_forwardCurve.keys.Length - 1].time;
			if(_rotateWithDirection)
			{
			
				_transform.rotation = Quaternion.Euler(0f, Direction, 0f);

			}
			// Must follow SetStartDirection, since the axis choice depends on the heading.
			_movementAxisStartPosition = GetMovementAxisPosition();
			_distanceToMove = distanceToMove;
			
		}
		/// <summary>
		/// Inspector button that builds a _collisionWidth by _collisionLength grid of helper
		/// children centered on the object, unless a CollisionObjects child already exists. Width 3
		/// gives x offsets -1, 0, 1 and width 2 gives -0.5, 0.5.
		/// </summary>
		[Tab(InspectorTab.Collision)][Inspect]
		void GenerateCollisionObjects()
		{
			
			if(transform.FindChild("CollisionObjects") == null)
			{
				
				var go = new GameObject("CollisionObjects");
				var t = go.transform;
				t.parent = transform;
				t.localPosition = Vector3.zero;
				t.localScale = Vector3.one;
				var centerOffset = (_collisionWidth + 1) / 2f;
				var centerOffsetX = centerOffset - _collisionWidth;
				var centerOffsetY = (_collisionLength + 1) / 2f;
				var centerOffsetYY = centerOffsetY - _collisionLength;
				for(int i = 0; i < _collisionWidth; i++)
				{
					
					for(int j = 0; j < _collisionLength; j++)
					{
						
						
						go = new GameObject("CollisionObject_" + i + "_" + j, typeof(CollisionPlaceHelper));
						go.transform.parent = t;
						go.transform.localPosition = new Vector3(i + centerOffsetX, 0, j + centerOffsetYY);
						go.transform.localScale = Vector3.one;
					}
					
				}


			}
		}


		protected virtual void OnStartDeathAnim()
		{
			
		}
	
		IEnumerator DestroyAnim()
		{
			
			AudioManager.Instance.PlayEffect(_destructionSound, _destructionSoundPitch.RandomBetween());
			if(_destructionParticlePrefab != null)
			{
				
				PoolManager.Pools["Particles"].Spawn(_destructionParticlePrefab, transform.position, _destructionParticlePrefab.transform.rotation).Play();
			
			}
			var logicalPosition = MapManager.Instance.CurveMap.GetLogicalPositionForStreetWorldPos(MapManager.GetMapPos(transform));
			// With fewer than two curve keys, or when the object is no more than three logical
			// rows above the camera's bottom row, it is removed at once instead of tumbling.
			if(_destructionY.keys.Length < 2 || logicalPosition - 3 <= CameraNotifier.Instance.CurrentBottomLogicalPosition)
			{
				
				DestroyObject();
				yield break;
			
			}
			OnStartDeathAnim();
			var lastKeyframe = _destructionY.keys.Last();
			var totalTime = lastKeyframe.time;
			var time = 0f;
			var startPos = transform.position;
			// The x and y components of this vector serve as the x and z drift per second.
			var sidewaysSpeed = UnityUtils.Map(Random.onUnitSphere, 0f, 1f, _destructionRandomSideways.min, _destructionRandomSideways.max);
			float rotationx = _destructionRandomRotation.RandomBetween();
			// Each axis spins by a random amount from the range in a random direction, added to
			// the current rotation over the animation length.
			if(Random.value < 0.5)
			{
				rotationx *= -1;
			
			}
			float rotationy = _destructionRandomRotation.RandomBetween();
			if(Random.value < 0.5)
			{
				rotationy *= -1;
			
			}
			float rotationz = _destructionRandomRotation.RandomBetween();
			if(Random.value < 0.5)
			{
				rotationz *= -1;
			
			}
			transform.DOLocalRotate(new Vector3(rotationx, rotationy, rotationz), totalTime, RotateMode.LocalAxisAdd);
			while(time < totalTime)
			{
				
				time = Mathf.MoveTowards(time, totalTime, Time.deltaTime);
				var pos = startPos;
				pos.y += _destructionY.Evaluate(time);
				// startPos x and z accumulate the drift, while y stays fixed, so the curve value
				// is always added to the original height.
				pos.x = startPos.x = startPos.x + sidewaysSpeed.x * Time.deltaTime;
				pos.z = startPos.z = startPos.z + sidewaysSpeed.y * Time.deltaTime;
				transform.position = pos;
				yield return null;
			}

			DestroyObject();

		}

		void Run()
		{
			
			// A hop in progress is never restarted.
			if(_jumpTime > 0)
			{
				
				return;
			
			}
			if(_rotateWithDirection)
			{
				
				// _rotationOffset changes only the facing; movement still uses Direction.
				_targetRotation = Quaternion.Euler(0f, Direction + _rotationOffset, 0f);
			
			}
			_tempDirection = null;
			DoJump();
		}

		protected void DoJump()
		{
			
			_jumpTime = _jumpTimeTotal;

			if(_doDrown)
			{

				_doDrown = false;

			}

			// When starting partway through the first hop, the position is kept; otherwise it
			// snaps to its map cell, so each hop starts on the grid.
			if(_startTimeOffset > 0)
			{
				
				_jumpTime -= _startTimeOffset;
				_startTimeOffset = 0;
			
			}
			else
			{
				
				transform.position = MapManager.GetMapPos(transform).AsVector3;
			
			}
			_startJump = transform.position;
			
		}

		public override bool CollisionObjectEntered(ICollisionObject other)
		{

			if(other.CollisionObjectType == CollisionObjectType.Water && DrownInWater)
			{

			}

			return base.CollisionObjectEntered(other);

		}

		public void RegisterCollisionHelper(CollisionPlaceHelper collisionPlaceHelper)
		{

			_collisionPlaceHelpers.Add(collisionPlaceHelper);
		
		}
		public void SetStartTimeOffset(float timeOffset)
		{
			
			_startTimeOffset = timeOffset;

			
		}

		public void SimulateTime(float timeOffset)
		{
			
			var dirxSin = Mathf.Sin(Mathf.Deg2Rad * (_tempDirection ?? Direction));
			var dirxCos = Mathf.Cos(Mathf.Deg2Rad * (_tempDirection ?? Direction));
			transform.position += new Vector3(dirxSin * SpeedMultiplier * timeOffset, 0, dirxCos * SpeedMultiplier * timeOffset);
			// Sets the remaining hop time from the tile fraction after moving: a fraction of 0.3
			// with a one-second hop leaves 0.3 seconds.
			_jumpTime = ((GetMovementFactor() % 1) * _jumpTimeTotal);
			
		}

		public void SetSectionDirection(SectionDirection sectionDirection)
		{
			
			_sectionDirection = sectionDirection;
		
		}

		#endregion Methods
		#region ICollisionDestroyable implementation

		/// <summary>
		/// These explicit interface members forward to the class's HurtPlayer, Weight and
		/// DestroyOtherSpawnCoin.
		/// </summary>
		bool ICollisionDestroyable.HurtPlayer
		{
			get 
			{
				
				return HurtPlayer;
			
			}
		}

		int ICollisionDestroyable.Weight
		{
			get 
			{
				
				return Weight;
			
			}
		}

		bool ICollisionDestroyable.DestroyOtherSpawnCoin
		{
			get 
			{

				return DestroyOtherSpawnCoin;

			}
		}

		#endregion
	}
}
