/*
 * Runs a character that hops between map tiles. Touch input becomes taps and swipes, each accepted
 * move becomes a timed jump along two animation curves, and reaching a tile center updates score,
 * stamina, the win check and tutorial hints. Update handles bird-call flight, the invincibility
 * countdown, input and the off-screen death, while FixedUpdate moves the body along the current
 * jump, swaps the collision tile and runs any jump or turn queued mid-air. Input methods write
 * _jumpTime, _tempDirection, _targetRotation and the queued _doJumpAgain/_doTurnAgain, and
 * FixedUpdate consumes them. Die checks in order whether invincibility, a shield or a rescue ring
 * absorbs the hit before it kills, and Revive later puts the character back on a free tile.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using DG.Tweening;
using SmartLocalization;
using THUtils;
using UnityEngine;
using UnityEngine.EventSystems;
using _WildCity.Data;
using _WildCity.Enemies;
using _WildCity.Map;
using _WildCity.Menu;
using _WildCity.PowerUp;
using _WildCity.Procedual;
using _WildCity.Procedual.GraphicsSections;
using _WildCity.Procedual.Sections;
using _WildCity.UI;
using Object = UnityEngine.Object;

namespace _WildCity
{
	/// <summary>
	/// Each fixed step passes itself to MapManager.CheckReachedCenter as the object to notify, and
	/// it takes part in tile collisions with the type Player.
	/// </summary>
	public class Player : Singleton<Player>, ICenterReachedNotify, ICollisionObject
	{
		/// <summary>
		/// The argument is how many logical rows Revive moved the character: the position after
		/// reviving minus the position at death. It can be zero.
		/// </summary>
		public event Action<int> Revived;
		public event Action Died;
		public event Action WonLevel;

		/// <summary>
		/// A threshold in centimetres. Touch travel in pixels is divided by
		/// DisplayDevice.DotsPerCentimeter before the comparison, so with 60 dots per cm and 0.5 a
		/// finger must move more than 30 pixels to count as a swipe.
		/// </summary>
		[SerializeField]
		private float _movementDetectDistance = 0.5f;

		/// <summary>
		/// A tap or swipe made during a jump is queued only once more than this many seconds of the
		/// jump have passed. Input that comes earlier is dropped.
		/// </summary>
		[SerializeField]
		private float _ignoreNextTapTime = 0.15f;

		[SerializeField]
		private bool _restartLevelOnDie = true;

		/// <summary>
		/// Height added to _startY at each moment of the jump. Awake checks that it ends at the
		/// same time as _forwardCurve.
		/// </summary>
		[SerializeField]
		private AnimationCurve _upCurve;

		/// <summary>
		/// Gives the lerp factor from _startJump to _endJump over time. The time of its last key
		/// sets the length of a jump.
		/// </summary>
		[SerializeField]
		private AnimationCurve _forwardCurve;

		[SerializeField]
		private Transform _animalParent;

		[SerializeField]
		private AudioClip _jumpSound;

		[SerializeField]
		private AudioClip _dieSound;

		[SerializeField]
		private Animator _generalCharacterAnimator;

		[SerializeField]
		private Transform _powerupModelParent;

		/// <summary>
		/// Moved to the character and played when the camera kills it. Revive hides it again.
		/// </summary>
		[SerializeField]
		private Animator _camDeathHeli;

		[ReadOnly]
		public bool LastInputWasSwipe;

		[ReadOnly]
		public Vector2 TouchEndPoint;

		[ReadOnly]
		public Vector2 TouchStartPoint;

		private enum SwipeDirection
		{
			Up,
			Down,
			Left,
			Right
		}

		/// <summary>
		/// Yaw of travel in degrees. It is not kept in range, so readers go through
		/// NormalizedDirection.
		/// </summary>
		protected float _direction;
		protected bool _isDead;

		private Vector2 _touchMovement;
		/// <summary>
		/// When true, DoJump zeroes the horizontal step and the jump lands on the same tile.
		/// JumpCompletedReset clears it.
		/// </summary>
		private bool _upOnly;
		private Transform _transform;
		private float _jumpTime;
		private float _jumpTimeTotal;
		/// <summary>
		/// Added to every target yaw so the model's facing tracks _direction.
		/// </summary>
		private float _rotationOffset;
		private float _startY;
		/// <summary>
		/// A unit vector on the XZ plane for _direction, equal to (sin, 0, cos). For example, 90°
		/// gives (1, 0, 0).
		/// </summary>
		private Vector3 _distanceAxis;

		/// <summary>
		/// A queued sideways turn in quarter-turns relative to facing: -1 left, 1 right, -2 back. A
		/// value of 0 means none is queued.
		/// </summary>
		private float _doTurnAgain;
		private bool _doJumpAgain;
		/// <summary>
		/// Yaw of a sideways jump. Null means jump along NormalizedDirection. FixedUpdate clears it
		/// whenever no jump is running.
		/// </summary>
		private float? _tempDirection;

		/// <summary>
		/// -1 while no finger is tracked. Only one finger is followed at a time.
		/// </summary>
		private int _currentTouchId = -1;
		private Quaternion _targetRotation;

		private Vector3 _startJump;
		private Vector3 _endJump;
		private Vector3 _jumpAxis;
		/// <summary>
		/// Seconds of invincibility left, counted down in Update. _invincibilityType decides what
		/// that invincibility does in Die.
		/// </summary>
		private float _invincible;
		private MovingPlatform _onMovingPlatform;
		/// <summary>
		/// Still holds the platform after it is left, so SamePlatform can compare against the last
		/// one entered.
		/// </summary>
		private MovingPlatform _lastMovingPlatform;
		/// <summary>
		/// Non-null while a bird-call flight runs. Update then steers toward the first entry, and
		/// FixedUpdate does nothing.
		/// </summary>
		private List<BirdCallMoves> _birdCallMoveTo;
		private float _birdcallCountdown;
		private float _birdcallVelocity;
		private bool _waitForBird;
		private bool _rescueRingActive;

		public static readonly Vector3 StartingPosition = new Vector3(-1, 0, 0);

		/// <summary>
		/// int.MinValue acts as a sentinel, so the first real tile always counts as a change.
		/// </summary>
		private Point _lastCenterPoint = new Point(int.MinValue, int.MinValue);
		private Point _lastPosition = new Point(int.MinValue, int.MinValue);

		private Animator _animator;
		private bool _nextJumpIsDash;
		private int _dashLength;
		private float _afterDashInvincibility;
		private InvincibilityType _invincibilityType;
		/// <summary>
		/// The highest logical row reached. It starts at -1 so that reaching row 0 already counts
		/// as progress.
		/// </summary>
		private int _furthestLogicalPosition = -1;
		private Transform _animal;
		private Transform _animalTemp;

		/// <summary>
		/// The last result of MapManager.CheckReachedCenter, passed back in on the next call.
		/// </summary>
		private Point _lastCheckCenterPos = new Point(int.MinValue, int.MinValue);
		/// <summary>
		/// The curve already scored while the camera turns, so one turn is scored once per curve.
		/// </summary>
		private Curve _currentCurve;
		private int _deathCount;
		/// <summary>
		/// Set when a dash starts and cleared by DoDash's completion callback. While set, Update
		/// skips input.
		/// </summary>
		private bool _blockInput;

		/// <summary>
		/// Sums the offsets applied through MoveOffset. It is reset when a moving platform
		/// overrides a jump target.
		/// </summary>
		private Vector3 _totalDebugOffset = Vector3.zero;

		public CollisionObjectType CollisionObjectType { get { return CollisionObjectType.Player; } }

		public Vector3 DistanceAxis
		{
			get { return _distanceAxis; }
		}

		public bool IsDead
		{
			get { return _isDead; }
			set { _isDead = value; }
		}

		public bool IsInvincible
		{
			get { return _invincible > 0; }
		}

		public bool IsJumping
		{
			get { return _jumpTime > 0; }
		}

		public int LogicalPosition
		{
			// Rounds the world position to a grid Point, then asks the camera's current curve
			// which row that is.
			get { return CameraController.Instance.CurrentCurve.GetLogicalPosition((Point)transform.position); }
		}

		public float LogicalPositionFloat
		{
			get { return CameraController.Instance.CurrentCurve.GetLogicalPositionFloat((Vector3)(Point)transform.position); }
		}

		public float NormalizedDirection
		{
			get
			{
				// Brings any yaw into the 0–360 range. For example, 450 gives 90 and -90 gives -90
				// + 360 = 270.
				if (_direction >= 0)
				{
					return _direction % 360;
				}

				return (_direction % 360) + 360;
			}
		}

		public Plane PlayerPlane
		{
			// A plane through the character with the travel axis as its normal, so points ahead of
			// the character have positive distance.
			get { return new Plane(_distanceAxis, transform.position); }
		}

		//debug stuff to allow easy changing of the initial start direction.
		[Inspect]
		[RangeValue(0, 360)]
		[Angle(90)]
		float InspectorDirection
		{
			get { return transform.eulerAngles.y; }
			// Setting the angle in the inspector goes through SetStartDirection, which updates
			// both _direction and the transform.
			set { SetStartDirection(value); }
		}

		public float LastJumpDirection { get; private set; }

		public float MovementDetectDistance
		{
			get { return _movementDetectDistance; }
			set { _movementDetectDistance = value; }
		}

		public int DeathCount
		{
			get { return _deathCount; }
		}

		public Transform PowerupModelParent
		{
			get { return _powerupModelParent; }
		}

		protected override void Awake()
		{
			// Parents the selected animal model under _animalParent. The prefab's localScale is
			// saved and put back because SetParent keeps world scale by default.
			base.Awake();

			PlayerInventory.SelectedAnimalInfo.CheckResetStamina();
			_animal = AnimalPrefabSettings.Instance.InstantiateAnimal(PlayerInventory.SelectedAnimalType);

			var animalScale = _animal.localScale;
			_animal.SetParent(_animalParent);
			_animal.localPosition = Vector3.zero;
			_animal.localRotation = Quaternion.identity;
			_animal.localScale = animalScale;

			_animator = _animal.GetComponent<Animator>();

			_direction = transform.eulerAngles.y;
			_transform = GetComponent<Transform>();

			//Get the total amount of time we will be jumping
			_jumpTimeTotal = _forwardCurve.keys[_forwardCurve.keys.Length - 1].time;

			// Computed once. The yaw of every later _targetRotation includes it.
			_rotationOffset = transform.rotation.eulerAngles.y - _direction;

			_startY = transform.position.y;

			// With a start yaw of 0 this gives (0, 0, 1), so travel starts along +Z.
			_distanceAxis = new Vector3(Mathf.Sin(Mathf.Deg2Rad * _direction), 0, Mathf.Cos(Mathf.Deg2Rad * _direction));

			// Different curve lengths are only logged. Jump length always comes from
			// _forwardCurve, so the tail of the longer _upCurve would be cut off or held.
			if (Math.Abs(_forwardCurve.keys[_forwardCurve.keys.Length - 1].time - _upCurve.keys[_upCurve.keys.Length - 1].time) > Mathf.Epsilon)
			{
				Debug.LogError("Curves are not the same length!", gameObject);
			}
		}

		private void Update()
		{
			if (_birdCallMoveTo != null)
			{
				// While the countdown is positive, a frame only decrements it.
				if (_birdcallCountdown > 0)
				{
					_birdcallCountdown -= Time.deltaTime;

					return;
				}

				// While _waitForBird is set, the character stays put until the bird is within
				// about 0.22 units, since the squared distance is compared with 0.05.
				if (Vector3.SqrMagnitude(Bird.Instance.transform.position - transform.position) > 0.05 && _waitForBird)
				{
					return;
				}

				_waitForBird = false;

				// Once every stop is used, the bird's flight ends and the character sinks to y = 0
				// at (3 / y) × 10 units per second, so it falls faster near the ground. For
				// example, y = 1.5 gives 20 units/s. When it is nearly at 0, the list is cleared,
				// which gives control back to normal Update and FixedUpdate, and the powerup is
				// told the flight is finished.
				if (_birdCallMoveTo.Count == 0)
				{
					Bird.Instance.EndFlight();

					if (!transform.position.y.Nearly(0f))
					{
						transform.position = Vector3.MoveTowards(transform.position,
							new Vector3(transform.position.x, 0, transform.position.z), (3f / transform.position.y) * 10f * Time.deltaTime);
					}
					else
					{
						_birdCallMoveTo = null;
						BirdCallPowerup.Finished();

					}

					return;
				}
				// The first move goes straight at the target. The second adjusts only the height,
				// at up to 3 units per second.
				transform.position = Vector3.MoveTowards(transform.position,
					_birdCallMoveTo[0].Target,
					_birdcallVelocity * Time.deltaTime);

				transform.position = Vector3.MoveTowards(transform.position,
					new Vector3(transform.position.x, _birdCallMoveTo[0].Target.y, transform.position.z),
					3 * Time.deltaTime);

				// Speed starts at 1 from BirdCallMove and grows 1.5 times per frame: 1.5, 2.25,
				// 3.4, 5.1, 7.6, and then the cap of 10 on the sixth frame. Growth is per frame,
				// not per second.
				if (_birdcallVelocity < 10)
				{
					_birdcallVelocity *= 1.5f;
					if (_birdcallVelocity > 10)
						_birdcallVelocity = 10;
				}

				// A stop counts as reached within 0.05 units. If it carries a curve, the camera
				// turns and the model rotates toward the new heading over 0.5 s.
				if (Vector3.Distance(transform.position, _birdCallMoveTo[0].Target) < 0.05f)
				{
					Curve curve = _birdCallMoveTo[0].TurnCurveOnReached;
					_birdCallMoveTo.RemoveAt(0);

					if (curve != null)
					{
						Turn(curve);
						//set rotation before movement into curve
						transform.DORotateQuaternion(_targetRotation, 0.5f);
					}
				}
				// A new touch during the flight replaces the whole route with the nearest stop
				// found by BirdCallPowerup.
				CheckBirdCallInput();
				return;
			}

			if (_invincible > 0)
			{
				_invincible -= Time.deltaTime;
				//disable invincible, check for colliders standing on top
				if (_invincible <= 0)
				{
					// When invincibility runs out, the character leaves and re-enters its own
					// tile, so whatever is standing there gets a collision check again. It
					// re-enters only if CollisionManualLeave returns true.
					Point p = MapManager.GetMapPos(transform);
					if (MapManager.Instance.CollisionManualLeave(this, p))
					{
						MapManager.Instance.CollisionManualEnter(this, p);
					}
				}
			}

			//did we die?
			if (_isDead || _blockInput) return;

			if (MapManager.Instance == null || !MapManager.Instance.LoadingScreenClosed)
			{
				return;
			}


			ProcessInput();

			//check if we are off screen and are not currently turning
			if (Camera.main.WorldToScreenPoint(transform.position).y < 0)
			{
				// A screen y below 0 means the character has dropped below the bottom edge of the
				// camera view.
				Die(KillReason.Camera, DeathAnims.Generic);
			}
		}

		public void FakeWin()
		{
			// Scores the rest of the level and charges the same amount of stamina. For example,
			// LevelLength 100 with ScoreLevel 70 adds 30 points and takes 30 stamina.
			int remainingScore = MapManager.Instance.LevelLength - ScoreManager.Instance.ScoreLevel;
			PlayerInventory.SelectedAnimalInfo.Stamina -= remainingScore;
			ScoreManager.Instance.AddScore(remainingScore);
			Won();
		}

		public void DebugToggleInvul()
		{
			_invincibilityType = InvincibilityType.Powerup;
			// Switches between no invincibility and float.MaxValue seconds of powerup
			// invincibility, which the countdown in Update does not use up in practice.
			_invincible = _invincible > 0 ? 0 : float.MaxValue;
		}

		//Fixed update is like update, except it will update every fixed amount of time. If your frame rate is 60fps, update
		//and fixedupdate will be called the same amount of times. if you frame rate is low, however (like mobile)
		//fixedupdate will be run more to compensate. This allows smoothness in ground movement.
		private void FixedUpdate()
		{
			// During bird-call flight, Update alone moves the character.
			if (_birdCallMoveTo != null) return;

			// When the tile changes, the old tile is left before the new one is entered. On the
			// first step the old point is the int.MinValue sentinel.
			Point currentPosition = MapManager.GetMapPos(transform);
			if (currentPosition != _lastPosition)
			{
				MapManager.Instance.CollisionManualLeave(this, _lastPosition);
				MapManager.Instance.CollisionManualEnter(this, currentPosition);
			}
			_lastPosition = currentPosition;
			// Dividing by timeScale makes the rotation run at 900° per real second. Slower time
			// means fewer fixed steps, and each step rotates by a larger angle.
			_transform.rotation = Quaternion.RotateTowards(_transform.rotation, _targetRotation, 900f * Time.deltaTime / Time.timeScale);

			//are we not jumping? the nothing really happens!
			if (_jumpTime <= 0)
			{
				// Between jumps the sideways heading is dropped, so the next jump defaults to
				// forward.
				_tempDirection = null;
				return;
			}

			//else we are jumping! progress the time we are jumping with the max time remaining for one jump
			_jumpTime = Mathf.MoveTowards(_jumpTime, 0.0f, Time.deltaTime / Mathf.Max(0.05f, Time.timeScale));

			//calculate the time going forwards from the jump
			float currentTime = (_jumpTimeTotal - _jumpTime);

			//set the target position
			Vector3 targetPosition = _startJump;

			//Lerp forward based off the forwards curve at the current time of the jump, will always result in the end target position
			//of the jump
			targetPosition = Vector3.Lerp(_startJump, _endJump, _forwardCurve.Evaluate(currentTime));

			//set the height based on the time of the jump
			targetPosition.y = _startY + _upCurve.Evaluate(currentTime);

			//Finally set our position
			_transform.position = targetPosition;

			// Queued actions run only while alive, in this order: the queued forward jump, then
			// the queued turn, then landing. They run on the first fixed step after being queued,
			// not at landing.
			if (!_isDead)
			{
				//if we alerady swiped once before and then swipe again while jumping
				if (_doJumpAgain)
				{
					//cancel the new direction and jump forwards if possible!
					_tempDirection = null;
					// The forward jump starts from the current mid-air spot. DoJump picks its
					// target tile from the map cell of that spot on the next fixed step.
					_targetRotation = Quaternion.Euler(0, NormalizedDirection + _rotationOffset, 0);
					JumpCompletedScoreCheck();
					Vector2 forwardsVector = new Vector2(Mathf.Sin(NormalizedDirection * Mathf.Deg2Rad), Mathf.Cos(NormalizedDirection * Mathf.Deg2Rad));
					if (_doJumpAgain && CheckJump(forwardsVector, 0))
					{
						this.DelayExecNextFixedUpdate(() => DoJump());
					}
					JumpCompletedReset();
				}

				//do we have a valid swipe to turn while jumping?
				if (Math.Abs(_doTurnAgain) > Mathf.Epsilon)
				{
					JumpCompletedScoreCheck();
					// DoSwipe sets _tempDirection and the facing. If the side is blocked,
					// CheckJump only turns the model and no jump is scheduled.
					if (DoSwipe(_doTurnAgain))
					{
						this.DelayExecNextFixedUpdate(() => DoJump());
					}
					JumpCompletedReset();
				}

				//are we done jumping? score check
				if (_jumpTime <= 0)
				{
					// Landing clears every queued action and _upOnly.
					JumpCompletedScoreCheck();
					JumpCompletedReset();
				}
			}

			// Runs only while a jump is in progress, because an idle step returns earlier. It
			// checks along the axis of the current jump.
			_lastCheckCenterPos = MapManager.Instance.CheckReachedCenter(transform.position, _lastCheckCenterPos, _jumpAxis, this);
		}

		public bool SamePlatform(MovingPlatform platform)
		{
			// Compares against the last platform entered, even after it was left.
			return _lastMovingPlatform == platform;
		}

		public void EnteredMovingPlatform(MovingPlatform platform)
		{
			_onMovingPlatform = platform;
			_lastMovingPlatform = platform;
		}

		public void LeftMovingPlatform(MovingPlatform platform)
		{
			// A leave from a platform other than the current one is ignored. If a new platform was
			// entered before the old one reported leaving, the new one stays.
			if (_onMovingPlatform == platform)
			{
				_onMovingPlatform = null;
			}
		}

		public void SetStartDirection(float value)
		{
			_direction = value;
			// Keeps the pitch and roll of the transform and changes only the yaw.
			transform.rotation = Quaternion.Euler(transform.eulerAngles.x, value, transform.eulerAngles.z);
		}

		/// <summary>
		/// Returns false when the hit is absorbed and true when it counts. Respawn invincibility
		/// also returns true, but without killing. The checks run in a fixed order: invincibility,
		/// already dead, shield, rescue ring ready for use, active rescue ring, and then real
		/// death.
		/// </summary>
		public bool Die(KillReason killReason, DeathAnims deathAnim = DeathAnims.Generic)
		{
			string deathAnimName = "DummyDeath";

			// The name of the animator trigger is the enum name, except for Generic, which uses
			// DummyDeath.
			if (deathAnim != DeathAnims.Generic)
				deathAnimName = deathAnim.ToString();

			if (_invincible > 0)
			{
				// Powerup invincibility absorbs the hit and may leave a coin. Respawn
				// invincibility reports the hit as counted while the character stays alive.
				if (_invincibilityType == InvincibilityType.Powerup)
				{
					CheckSpawnCoin(killReason);
				}
				return _invincibilityType == InvincibilityType.Respawn;
			}

			if (_isDead)
			{
				//just to be sure!
				return true;
			}

			// A shield that is ready is the next powerup, has no steps left before use, and
			// nothing else is active. Shields do not help against water, turtle, alligator, sewer,
			// out-of-map water or camera deaths.
			bool hasShield = PowerupManager.Instance.NextPowerup == PowerupType.Shield &&
				PowerupManager.Instance.StepsToNextPowerup <= 0 &&
				PowerupManager.Instance.ActivePowerup == null;
			bool alreadyHasShield = PowerupManager.Instance.ActivePowerup is ShieldPowerup;

			if ((hasShield || alreadyHasShield) &&
				killReason != KillReason.Water && killReason != KillReason.TurtleTimed &&
				killReason != KillReason.Aligator && killReason != KillReason.Sewer &&
				killReason != KillReason.WaterOutOfMap && killReason != KillReason.Camera)
			{
				//Stop death if shield is available
				if (!alreadyHasShield)
				{
					// The cast below relies on ForceUsePowerUp having made this shield the active
					// powerup.
					PowerupUI.Instance.ForceUsePowerUp();
				}
				CheckSpawnCoin(killReason);

				((ShieldPowerup)PowerupManager.Instance.ActivePowerup).TakeHit();
				return false; // don't really die!
			}

			// A rescue ring that is ready saves from Water, TurtleTimed and Sewer by being used
			// right away. Non-water reasons also get the splash particles.
			if ((killReason == KillReason.Water || killReason == KillReason.TurtleTimed || killReason == KillReason.Sewer) &&
				PowerupManager.Instance.NextPowerup == PowerupType.RescueRing &&
				PowerupManager.Instance.StepsToNextPowerup <= 0 &&
				PowerupManager.Instance.ActivePowerup == null)
			{
				PowerupUI.Instance.ForceUsePowerUp();
				if (killReason != KillReason.Water)
				{
					RescueRingMarker.Instance.WaterSplashParticles.Play();
				}
				return false;
			}

			PowerupBase oldPowerup = PowerupManager.Instance.ActivePowerup;

			RescueRingPowerup ring = PowerupManager.Instance.ActivePowerup as RescueRingPowerup;
			// A ring that is already active absorbs any reason that gets this far and explodes.
			if (ring != null)
			{
				CheckSpawnCoin(killReason);
				ring.Explode();

				return false;
			}

			if (oldPowerup != null)
			{
				// Any other active powerup is cancelled once the death is final.
				oldPowerup.Cancel();
			}

			_isDead = true;
			_onMovingPlatform = null;

			//show water splash
			if (killReason == KillReason.Water || killReason == KillReason.TurtleTimed || killReason == KillReason.Aligator || killReason == KillReason.Sewer || killReason == KillReason.TimedSewer)
			{
				RescueRingMarker.Instance.WaterSplashParticles.Play();
			}
			if (killReason == KillReason.Water || killReason == KillReason.Aligator || killReason == KillReason.Sewer || killReason == KillReason.TurtleTimed)
			{
				AudioManager.Instance.PlayEffect(RescueRingMarker.Instance.WaterSplashSound, -1f);
			}
			if (killReason != KillReason.Camera)
			{
				TriggerAnimation(deathAnimName);
			}


			AudioManager.Instance.PlayEffect(_dieSound, -1f);
			MapManager.Instance.StopLevel();
			_deathCount++;

			// A camera death shows the helicopter and waits 1.5 s before the continue menu.
			// DelayExec is called with autoAdapt false.
			if (killReason == KillReason.Camera)
			{
				PowerupUI.Instance.HideUI();
				_camDeathHeli.transform.position = transform.position;
				_camDeathHeli.gameObject.SetActive(true);
				_camDeathHeli.SetTrigger("start");
				this.DelayExec(1.5f, delegate { HandleDie(killReason); }, autoAdapt: false);
			}
			else
			{
				HandleDie(killReason);
			}

			return true;
		}

		private void HandleDie(KillReason killReason)
		{
			// The first camera death shows a tutorial popup, and the continue menu opens when it
			// closes. Died fires at once either way, without waiting for the popup.
			if (!TutorialManager.Instance.IsDone(TutorialManager.TutorialType.CameraLooseCondition) && killReason == KillReason.Camera)
			{
				PopupManager.Instance.DoPopupWindow(LanguageManager.Instance.GetTextValue("Tutorial.CameraLooseCondition"), null, () =>
				{
					ContinueMenu.Instance.Show(ScoreManager.Instance.CoinCount, 0);
					TutorialManager.Instance.SetDone(TutorialManager.TutorialType.CameraLooseCondition);
				});
			}
			else
			{
				ContinueMenu.Instance.Show(ScoreManager.Instance.CoinCount, 0);
			}
			OnDied();
		}

		private void CheckSpawnCoin(KillReason killReason)
		{
			// Only deaths caused by the listed animals, cars, bananas and snakes leave a coin
			// where the character stands.
			if (killReason == KillReason.Aperoller ||
				killReason == KillReason.Banana ||
				killReason == KillReason.Camel ||
				killReason == KillReason.Car ||
				killReason == KillReason.Elephant ||
				killReason == KillReason.Gorilla ||
				killReason == KillReason.Ostrich ||
				killReason == KillReason.Rino ||
				killReason == KillReason.Zebra ||
				killReason == KillReason.Snake)
				CoinSpawner.Instance.SpawnCoin(transform.position);
		}

		public void Revive()
		{
			// fallbackLP records the row at death, so Revived can report how far the character was
			// moved.
			var currentSection = MapManager.Instance.SectionMap.GetSectionForLogicalPosition(LogicalPosition);

			var fallbackSection = currentSection;
			int fallbackLP = LogicalPosition;

			if (currentSection is AfterCurveSection)
			{
				// After a curve, the columns just outside the street are tried, left before right,
				// one row further each time, until a free tile is found. For example, street
				// columns 3 to 5 give candidates 2 and 6.
				var streetPos = currentSection.GetStreetXPositions();
				//check to the left and right of the sections for a spawn pos
				var left = streetPos[0] - 1;
				var right = streetPos[streetPos.Count - 1] + 1;

				var sectionLogicalPos = LogicalPosition - currentSection.LogicalStartPosition;

				Point newRelPosition;
				//gradually increase our Z position until we find a free spot
				while (true)
				{
					var worldPosL = currentSection.GetWorldPosition(left, sectionLogicalPos);
					if (MapManager.Instance.IsFree(worldPosL))
					{
						newRelPosition = new Point(left, sectionLogicalPos);
						break;
					}
					var worldPosR = currentSection.GetWorldPosition(right, sectionLogicalPos);
					if (MapManager.Instance.IsFree(worldPosR))
					{
						newRelPosition = new Point(right, sectionLogicalPos);
						break;
					}

					sectionLogicalPos++;
				}
				transform.position = (Vector3)currentSection.GetWorldPosition(newRelPosition);
			}
			else
			{
				//find the nearest "end" or "blocker"-type section that is far enough in front of the camera (not directly under it)
				while ((!(fallbackSection is BlockerFillSection) &&
					   !(fallbackSection is EndSection) &&
					   !(fallbackSection is WaterBlockerFillSection) &&
					   !(fallbackSection is ChillSection)) ||
					   fallbackSection.LogicalStartPosition - CameraNotifier.Instance.CurrentBottomLogicalPosition < 5)
				{
					fallbackSection = MapManager.Instance.SectionMap.GetNextSection(fallbackSection);
				}

				transform.position = (Vector3)fallbackSection.GetWorldPosition(fallbackSection.GetFreePlayerPath()[0]);
			}

			//stop once more in front so that no camera shadow meets us
			CameraController.Instance.StopUntilPlayerMoves();

			// If the new spot lies on a different curve than the camera follows, the camera is
			// turned to it.
			var wantedCurve = CurveMap.Instance.GetCurveForWorldPosition((Point)transform.position);
			if (CameraController.Instance.CurrentCurve != wantedCurve)
			{
				Turn(wantedCurve);
			}

			_animator.SetTrigger("Revive");

			_isDead = false;

			_camDeathHeli.gameObject.SetActive(false);
			RotateToFront();

			OnRevived(LogicalPosition - fallbackLP);

			// Called directly so scoring, the win check and the current tile are set up for the
			// new spot without a jump.
			ObjectCenterReached(MapManager.GetMapPos(transform));
		}

		public void Turn(Curve curve)
		{
			CameraController.Instance.Turn(curve);
			// A left curve means yaw 0. Any other direction means yaw 90.
			var targetRot = curve.Direction == SectionDirection.Left ? 0 : 90;

			if (curve.OnBecomesActive != null) curve.OnBecomesActive.Invoke();

			//skip this because our next turn is the same as our current rotation.
			//we should probably calculate the shortest rotation to turn instead,
			//or tell the lerping to just get there sneakily on a non-used axis
			if (Math.Abs(targetRot - _direction) < Mathf.Epsilon)
			{
				return;
			}

			_targetRotation = Quaternion.Euler(0f, targetRot, 0f);

			_direction = targetRot;
			_distanceAxis = new Vector3(Mathf.Sin(Mathf.Deg2Rad * _direction), 0, Mathf.Cos(Mathf.Deg2Rad * _direction));

			// Left curves use the row before the curve start, and other curves use the row at the
			// start. Every walkable tile on that row becomes a city sidewalk blocker that is
			// registered at logicalPos.
			int logicalPos = curve.LogicalStartPosition - 1;

			List<Point> line;
			if (curve.Direction == SectionDirection.Left)
			{
				line = MapManager.Instance.GetLine(logicalPos);
			}
			else
			{
				line = MapManager.Instance.GetLine(logicalPos + 1);
			}

			for (int i = 0; i < line.Count; i++)
			{
				if (MapManager.Instance.IsWalkable(line[i]))
					MapManager.Instance.AddElement(new MapElementBlocker(biomeType: BiomeType.City, isSidewalk: true), line[i], logicalPos);
			}
		}

		public bool CollisionObjectEntered(ICollisionObject other)
		{
			// Accepts every collision. The other collision callbacks here have no effect.
			return true;
		}

		public void CollisionObjectLeft(ICollisionObject other)
		{
		}

		public void CollisionObjectReachedCenter(ICollisionObject other)
		{
		}

		public void CollisionObjectTryLeft(ICollisionObject other)
		{
		}

		/// <summary>
		/// Called when the player reaches the center of any tile.
		/// </summary>
		public void ObjectCenterReached(Point point)
		{
			// Runs once for each new tile, so repeated reports of the same point only update
			// _lastCenterPoint.
			if (point != _lastCenterPoint)
			{
				_animator.ResetTrigger("Jump");

				int logicalPosition = LogicalPosition;
				// Reaching the last row wins, and scoring below still runs for this tile.
				if (logicalPosition >= MapManager.Instance.LevelLength - 1)
				{
					Won();
				}

				Curve curve = MapManager.Instance.CurveMap.GetCurveForLogicalPosition(logicalPosition);

				// True while the row is at or before the curve start plus its width.
				bool isOnStraight = logicalPosition <= curve.LogicalStartPosition + curve.Width;
				int gainedPoints = 0;

				//when are we turning?
				if (CameraController.Instance.IsTurning && _currentCurve != curve)
				{
					_currentCurve = curve;
					//we jumped over a corner but score is reset since few turns ago (did a wm)
					//count length of curve as score
					gainedPoints = curve.Width + 1; //we get here twice because of a corner sometimes so + 1
				}

				// Progress past the straight part scores the new rows and replaces any turn award.
				// For example, with a furthest row of 10, reaching row 12 scores 2.
				if (!isOnStraight && logicalPosition > _furthestLogicalPosition)
				{
					gainedPoints = logicalPosition - _furthestLogicalPosition;
				}

				if (gainedPoints > 0)
				{
					ScoreManager.Instance.AddScore(gainedPoints);
				}

				//Spend stamina
				PlayerInventory.SelectedAnimalInfo.Stamina -= gainedPoints;

				if (logicalPosition > _furthestLogicalPosition)
				{
					_furthestLogicalPosition = logicalPosition;
				}

				TutorialManager.Instance.PlayerJumped();

				if (!TutorialManager.Instance.IsDone(TutorialManager.TutorialType.Swipe))
				{
					// The tutorial looks one tile ahead along the curve, +X on right-facing curves
					// and +Y otherwise, for a blocker.
					var blockerCheckPoint = point;
					if (curve.IsRightDirection)
						blockerCheckPoint.X += 1;
					else
						blockerCheckPoint.Y += 1;
					var mapElement = MapManager.Instance.GetMapElementAt(blockerCheckPoint);

					if (mapElement != null && mapElement.TopMost is MapElementBlocker)
						TutorialManager.Instance.PlayerInfrontOfBlocker();
				}
			}

			_lastCenterPoint = point;
		}
		/// <summary>
		/// The player has won the level.
		/// </summary>
		public void Won()
		{
			// Sharing _isDead with death makes winning happen once and stops input. It also means
			// a dead character cannot win.
			if (_isDead)
			{
				return;
			}

			_isDead = true;
			RotateToFront();

			// Moves on to the next level before the events and the results menu run.
			LevelSelectionMenu.LevelNumber++;
			_animator.SetTrigger("Escape");
			_generalCharacterAnimator.SetTrigger("Escape");
			MapManager.Instance.StopLevel();

			OnWonLevel();

			ResultsMenu.Instance.Show(true, ScoreManager.Instance.CoinCount,
				ScoreManager.Instance.DiamondCount);
		}

		public void FrontEnteredNewTile(Point point)
		{
		}

		public void TriggerAnimation(string playerDeathAnimTrigger)
		{
			_animator.SetTrigger(playerDeathAnimTrigger);
		}

		public void MoveOffset(Vector3 offset)
		{
			_totalDebugOffset += offset;
			// While a jump runs, only the jump endpoints move, because FixedUpdate rebuilds the
			// position from them on each step.
			if (_jumpTime <= 0)
			{
				transform.position = transform.position + offset;
			}

			_startJump += offset;
			_endJump += offset;
			_lastCheckCenterPos = MapManager.Instance.CheckReachedCenter(transform.position, _lastCheckCenterPos, offset.normalized, this);
		}
		/// <summary>
		/// Overrides jump end pos. Use in Update or  in a IEnumerator with a a yield!
		/// </summary>
		/// <param name="overrideTargetPoint"></param>
		public void OverrideJumpEndPos(Vector3 overrideTargetPoint)
		{
			// Only x and z affect the path, because FixedUpdate overwrites the height with the up
			// curve.
			_endJump = overrideTargetPoint;
		}

		public void BirdCallMove(List<BirdCallMoves> target)
		{
			// Stops any jump, faces forward and leaves the tile's collisions. Update then follows
			// the route once the bird arrives, starting at speed 1.
			_jumpTime = 0f;
			RotateToFront();
			MapManager.Instance.CollisionManualLeave(this, MapManager.GetMapPos(transform));
			_birdCallMoveTo = target;
			_birdcallVelocity = 1f;
			Bird.Instance.StartFlight();
			_waitForBird = true;
		}

		public void SetRescueRingActive(bool active)
		{
			_rescueRingActive = active;
		}

		/// <summary>
		/// Do the jump in _tempDirection direction.
		/// </summary>
		protected void DoJump()
		{
			AudioManager.Instance.PlayEffect(_jumpSound);
			// The direction comes from _tempDirection when set, and otherwise from the current
			// facing.
			LastJumpDirection = _tempDirection ?? NormalizedDirection;
			#region AnimatorCall
			_animator.SetTrigger("Jump");

			#endregion

			Point mapPos = MapManager.GetMapPos(transform);

			float moveX = Mathf.Sin((_tempDirection ?? NormalizedDirection) * Mathf.Deg2Rad);
			float moveZ = Mathf.Cos((_tempDirection ?? NormalizedDirection) * Mathf.Deg2Rad);
			_jumpAxis = new Vector3(moveX, 0, moveZ);
			if (_upOnly)
			{
				moveX = 0f;
				moveZ = 0f;
			}
			// Rounding sin and cos gives a one-tile step. For example, 90° gives (1, 0), 0° gives
			// (0, 1) and 270° gives (-1, 0).
			Point move = new Point(Mathf.RoundToInt(moveX), Mathf.RoundToInt(moveZ));
			if (_nextJumpIsDash)
			{
				// A dash stretches the step by _dashLength. It also blocks input and grants
				// powerup invincibility for one jump plus _afterDashInvincibility seconds.
				_blockInput = true;
				move *= _dashLength;
				_nextJumpIsDash = false;
				_invincible = _jumpTimeTotal + _afterDashInvincibility;
				_invincibilityType = InvincibilityType.Powerup;
			}

			var newPos = mapPos + move;
			var targetPos = newPos.AsVector3;

			var onMovingPlatform = _onMovingPlatform;
			if (onMovingPlatform != null)
			{
				//get moving platform to change jump custom target
				var overridenJumpTarget = onMovingPlatform.CheckOverrideJumpTarget(transform.position, move.AsVector3);
				if (overridenJumpTarget != null)
				{
					_totalDebugOffset = Vector3.zero;
					targetPos = overridenJumpTarget.Value;
				}
			}
			else
			{
				//check for moving platform in front
				var mapElement = MapManager.Instance.GetMapElementAt(newPos.X, newPos.Y);
				//check at new position for collisionobject of type "moving platform" and let it override player's jump
				foreach (var collisionObject in mapElement.CollisionObjectsOnMe)
				{
					var mover = collisionObject as MovingPlatform;
					if (mover != null)
					{
						var overridenJumpTarget = mover.CheckOverrideJumpTarget(transform.position, move.AsVector3);
						if (overridenJumpTarget != null)
						{
							_totalDebugOffset = Vector3.zero;
							targetPos = overridenJumpTarget.Value;
						}
						break;
					}
				}
			}

			// The old tile is left right away, and FixedUpdate enters the new one when the map
			// position changes.
			if (mapPos != newPos)
			{
				MapManager.Instance.CollisionManualLeave(this, mapPos);
			}

			_jumpTime = _jumpTimeTotal;
			_startJump = transform.position;

			// Only x and z are set. The height comes from the up curve.
			_endJump.x = targetPos.x;
			_endJump.z = targetPos.z;
		}

		private void CheckBirdCallInput()
		{
			bool hasInput = false;
			// Only new touches count. A touch that was already down when the flight began does not
			// reroute.
			for (int i = 0; i < Input.touches.Length; i++)
			{
				var touch = Input.touches[i];
				if (touch.phase == TouchPhase.Began)
				{
					hasInput = true;
				}
			}

			if (!hasInput)
			{
				return;
			}

			_birdCallMoveTo = BirdCallPowerup.FindNearestStop();
		}

		/// <summary>
		/// Process jumping or changing side input.
		/// </summary>
		private void ProcessInput()
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				//process consequent TUG movements
				Touch touch = Input.GetTouch(i);

				if (touch.phase == TouchPhase.Began)
				{
					// Only the first finger that is not over UI is tracked. Later touches are
					// ignored until it lifts.
					if (_currentTouchId == -1 && !EventSystem.current.IsPointerOverGameObject(touch.fingerId))
					{
						_currentTouchId = touch.fingerId;
						_touchMovement = Vector2.zero;
						TouchStartPoint = touch.position;
						TouchEndPoint = touch.position;
						TouchStart();
					}
				}
				else if (touch.phase == TouchPhase.Moved && touch.fingerId == _currentTouchId)
				{
					// While the finger is down, the model turns to preview the swipe. Below the
					// threshold it faces forward.
					_touchMovement = touch.position - TouchStartPoint;
					float absoluteX = Mathf.Abs(_touchMovement.x);
					float absoluteY = Mathf.Abs(_touchMovement.y);

					if (absoluteX > absoluteY)
					{
						if (absoluteX / DisplayDevice.DotsPerCentimeter > _movementDetectDistance)
						{
							SwipeWhileFingerDownRotate(_touchMovement.x > 0 ? SwipeDirection.Right : SwipeDirection.Left);
						}
						else
							SwipeWhileFingerDownRotate(SwipeDirection.Up);
					}
					else
					{
						if (absoluteY / DisplayDevice.DotsPerCentimeter > _movementDetectDistance)
						{
							SwipeWhileFingerDownRotate(_touchMovement.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
						}
						else
							SwipeWhileFingerDownRotate(SwipeDirection.Up);
					}
				}
				else if (touch.phase == TouchPhase.Ended && touch.fingerId == _currentTouchId)
				{
					_animator.ResetTrigger("PreJump");

					TouchEndPoint = touch.position;
					// Tracking ends here even when the finger lifts over UI. A release over UI is
					// not used as input.
					_currentTouchId = -1;

					_touchMovement = TouchEndPoint - TouchStartPoint;
					float absoluteX = Mathf.Abs(_touchMovement.x);
					float absoluteY = Mathf.Abs(_touchMovement.y);
					bool swipeDetected = false;

					if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId))
					{
						if (absoluteX > absoluteY)
						{
							if (absoluteX / DisplayDevice.DotsPerCentimeter > _movementDetectDistance)
							{
								swipeDetected = true;
								SwipeDetected(_touchMovement.x > 0 ? SwipeDirection.Right : SwipeDirection.Left);
								LastInputWasSwipe = true;
							}
						}
						else
						{
							if (absoluteY / DisplayDevice.DotsPerCentimeter > _movementDetectDistance)
							{
								swipeDetected = true;
								SwipeDetected(_touchMovement.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
								LastInputWasSwipe = true;
							}
						}

						// Movement under the threshold in both axes counts as a tap, which means a
						// forward jump.
						if (!swipeDetected)
						{
							TouchEndedJump();
							LastInputWasSwipe = false;
						}
					}
				}
			}
		}

		private void TouchStart()
		{
			_animator.SetTrigger("PreJump");
		}

		private void TouchEndedJump()
		{
			// When the character is mid-jump or dead, a forward jump is queued after the ignore
			// window, and it replaces any queued turn. FixedUpdate acts on it only while the
			// character is alive.
			if (_jumpTime > 0 || _isDead)
			{
				//queue up a jump if we pressed towards end of jump
				//if its too close to the end it would bug out, because it wouldn't actually jump in fixedupdate anymore
				if (_jumpTimeTotal - _jumpTime > _ignoreNextTapTime)
				{
					_doJumpAgain = true;
					_doTurnAgain = 0;
				}
				return;
			}

			Vector2 direction = new Vector2(Mathf.Sin(NormalizedDirection * Mathf.Deg2Rad), Mathf.Cos(NormalizedDirection * Mathf.Deg2Rad));
			// A blocked forward tile has CheckJump turn the model and trigger NoJump, and no jump
			// is made.
			if (!CheckJump(direction, 0))
			{
				//can't jump forward!
				return;
			}

			_targetRotation = Quaternion.Euler(0, NormalizedDirection + _rotationOffset, 0);
			_tempDirection = null;
			DoJump();
		}

		private void SwipeDetected(SwipeDirection swipeDirection)
		{
			switch (swipeDirection)
			{
				// A swipe up does nothing here. Forward jumps come only from taps.
				case SwipeDirection.Up:
					break;
				case SwipeDirection.Down:
					ProcessFlickMovement(new Vector2(0, -1));
					break;
				case SwipeDirection.Left:
					ProcessFlickMovement(new Vector2(-1, 0));
					break;
				case SwipeDirection.Right:
					ProcessFlickMovement(new Vector2(1, 0));
					break;
			}
		}

		private void SwipeWhileFingerDownRotate(SwipeDirection swipeDirection)
		{
			Vector2 screenFlickVector = Vector2.zero;
			switch (swipeDirection)
			{
				case SwipeDirection.Up:
					// An upward preview keeps the current facing and skips the turn maths.
					_targetRotation = Quaternion.Euler(0, NormalizedDirection + _rotationOffset, 0);
					return;
				case SwipeDirection.Down:
					screenFlickVector = new Vector2(0, -1);
					break;
				case SwipeDirection.Left:
					screenFlickVector = new Vector2(-1, 0);
					break;
				case SwipeDirection.Right:
					screenFlickVector = new Vector2(1, 0);
					break;
			}
			// Mathf.Sign returns 1 for zero, so Down would give 1. It is replaced by -2, a half
			// turn of -180°. Left gives -90° and right gives +90°.
			float dir = Mathf.Sign(screenFlickVector.x);

			if (Mathf.Abs(screenFlickVector.y) > Mathf.Abs(screenFlickVector.x) && screenFlickVector.y < 0)
			{
				dir = -2;
			}

			_targetRotation = Quaternion.Euler(0, NormalizedDirection + 90 * dir + _rotationOffset, 0);
		}

		private void ProcessFlickMovement(Vector2 screenFlickVector)
		{
			float dir = Mathf.Sign(screenFlickVector.x);

			if (Mathf.Abs(screenFlickVector.y) > Mathf.Abs(screenFlickVector.x) && screenFlickVector.y < 0)
			{
				dir = -2;
			}

			//jump while midair this way
			if (_jumpTime > 0)
			{
				//queue up a new swipe if we pressed towards end of jump
				//if its too close to the end it would bug out, because it wouldn't actually jump in fixedupdate anymore
				if (_jumpTimeTotal - _jumpTime > _ignoreNextTapTime)
				{
					_doTurnAgain = dir;
					_doJumpAgain = false;
				}
				return;
			}

			//or swipe while on ground
			//x and y next to NormalizedDirection rotation means forward swipe
			//so we want to do forward when dir =0
			if (DoSwipe(dir))
			{
				DoJump();
			}
		}

		private bool DoSwipe(float dir)
		{
			// dir is relative to the current facing. For example, when facing 90°, dir -1 aims at
			// 0°, and dir -2 aims at -90°, which NormalizedDirection later reads as 270°.
			Vector2 direction = new Vector2(Mathf.Sin((NormalizedDirection + 90 * dir) * Mathf.Deg2Rad),
				Mathf.Cos((NormalizedDirection + 90 * dir) * Mathf.Deg2Rad));
			if (!CheckJump(direction, dir))
			{
				//can't jump to the side!
				return false;
			}

			_tempDirection = NormalizedDirection + 90 * dir;
			_targetRotation = Quaternion.Euler(0, _tempDirection.Value + _rotationOffset, 0);
			return true;
		}

		private void JumpCompletedScoreCheck()
		{
			if (!_isDead)
			{
			}
		}

		private void JumpCompletedReset()
		{
			_doTurnAgain = 0;
			_doJumpAgain = false;
			_upOnly = false;
		}

		private bool CheckJump(Vector2 direction, float dir)
		{
			Point mapPos = MapManager.GetMapPos(transform);

			// Adds the direction to the current cell, truncating each component to a whole number.
			int x = mapPos.X + (int)direction.x;
			int y = mapPos.Y + (int)direction.y;

			//make map display compare jumping path
			CameraTurnTrigger.CurrentPlayerJumpDirection = direction;

			// Tells the map the character is trying to leave before the walkability check.
			MapManager.Instance.CollisionManualTryLeave(this, mapPos);

			//are we actually allowed to jump to our target direction?
			if (!MapManager.Instance.IsWalkable(x, y, invincible: IsInvincible && _invincibilityType == InvincibilityType.Powerup, fromPosition: mapPos))
			{
				//fake that we tried to jump by doing a 180 degree turn (but start a variable at a differnet position in the rotation)
				_targetRotation = Quaternion.Euler(0, NormalizedDirection + 90 * dir + _rotationOffset, 0);
				_animator.SetTrigger("NoJump");
				//can't jump to the side!
				TutorialManager.Instance.PlayerJumpAgainstBlocker();

				return false;
			}

			// With the rescue ring active, the objects on the target tile are scanned. A water
			// object allows the jump at once without an explosion, even if an enemy came earlier
			// in the list. Coins and triggers are skipped.
			if (_rescueRingActive)
			{
				MapElement targetElement = MapManager.Instance.GetMapElementAt(x, y);
				if (targetElement.CollisionObjectsOnMe.Count > 0)
				{
					MovingEnemyBase threat = null;
					MapElementPlayerKillTimed timedKiller = null;
					for (int i = 0; i < targetElement.CollisionObjectsOnMe.Count; i++)
					{
						ICollisionObject collisionObject = targetElement.CollisionObjectsOnMe[i];
						if (collisionObject.CollisionObjectType == CollisionObjectType.Water)
						{
							//tried to jump into water without a threat - don't explode
							return true;
						}

						// a coin or a trigger is no threat, but another object on the tile may be
						if (collisionObject.CollisionObjectType == CollisionObjectType.Coin ||
						    collisionObject.CollisionObjectType == CollisionObjectType.Trigger)
						{
							continue;
						}

						if (threat == null)
						{
							threat = collisionObject as MovingEnemyBase;
						}

						if (timedKiller == null)
						{
							timedKiller = collisionObject as MapElementPlayerKillTimed;
						}

					}

					var ring = PowerupManager.Instance.ActivePowerup as RescueRingPowerup;
					// The first moving enemy found is destroyed and the ring explodes, but the
					// jump still goes ahead.
					if (threat != null)
					{
						threat.SetDestroyed();
						ring.Explode();
						return true;
					}
					if (timedKiller != null && !timedKiller.Dangerous)
					{
						return true;
					}
				}
			}
			return true;
		}

		public void DoDash(int distance, float afterDashInvincibility, Action onFinished)
		{
			// A dash that would reach or pass the level end is skipped, and onFinished runs after
			// 0.1 s.
			if (LogicalPosition + distance >= MapManager.Instance.LevelLength)
			{
				this.DelayExec(0.1f, onFinished, false);
				return;
			}
			_nextJumpIsDash = true;
			_dashLength = distance;
			_afterDashInvincibility = afterDashInvincibility;
			_invincibilityType = InvincibilityType.Powerup;

			// While jumping, the dash is queued as a forward jump, which FixedUpdate runs on its
			// next step.
			if (IsJumping)
			{
				_doJumpAgain = true;
			}
			else
			{
				var direction = new Vector2(Mathf.Sin(NormalizedDirection * Mathf.Deg2Rad), Mathf.Cos(NormalizedDirection * Mathf.Deg2Rad));
				//set it to current direction
				_targetRotation = Quaternion.Euler(0, NormalizedDirection + _rotationOffset, 0);
				_tempDirection = null;
				DoJump();
			}

			// The callback and the release of input wait until the dash jump has been used and has
			// landed.
			this.DelayUntil(() => !_nextJumpIsDash && !IsJumping, () =>
			{
				onFinished.Invoke();
				_blockInput = false;
			});
		}

		public void SetInvincibility(float duration, InvincibilityType type)
		{
			// Overwrites any remaining duration and type rather than adding to them.
			_invincible = duration;
			_invincibilityType = type;
		}

		/// <summary>
		/// A non-null prefab shows a temporary model, hides the main one after the delay and sends
		/// animation calls to the temporary animator. A null prefab destroys the temporary model
		/// and restores the main one, so it assumes an earlier call with a prefab.
		/// </summary>
		public void TemporarySwitchAnimal(Transform animalPrefab, string initAnimTrigger, float hidePlayerAfterDelay)
		{
			if (animalPrefab != null)
			{
				_animalTemp = Object.Instantiate(animalPrefab);
				this.DelayExec(hidePlayerAfterDelay, () => _animal.gameObject.SetActive(false), false);
				var animalScale = _animalTemp.localScale;
				_animalTemp.SetParent(_animalParent);
				_animalTemp.localPosition = Vector3.zero;
				_animalTemp.localRotation = Quaternion.identity;
				_animalTemp.localScale = animalScale;
				_animator = _animalTemp.GetComponent<Animator>();
				_animator.SetTrigger(initAnimTrigger);
			}
			else
			{
				Destroy(_animalTemp.gameObject);
				_animal.gameObject.SetActive(true);
				_animator = _animal.GetComponent<Animator>();
			}
		}

		public void RotateToFront()
		{
			transform.rotation = Quaternion.Euler(0, NormalizedDirection + _rotationOffset, 0);
			// Sets the target as well as the actual rotation, so FixedUpdate does not turn the
			// model back.
			_targetRotation = transform.rotation;
		}

		protected virtual void OnRevived(int teleportedLogicalPosition)
		{
			// The handler is copied to a local first, so a listener removed between the null check
			// and the call cannot cause a null call.
			Action<int> handler = Revived;
			if (handler != null)
				handler(teleportedLogicalPosition);
		}

		protected virtual void OnDied()
		{
			Action handler = Died;
			if (handler != null)
				handler();
		}

		protected virtual void OnWonLevel()
		{
			Action handler = WonLevel;
			if (handler != null)
				handler();
		}
	}
}
