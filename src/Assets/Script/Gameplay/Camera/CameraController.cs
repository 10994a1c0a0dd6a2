/*
 * Keeps the camera following the player along the map's curves. It scrolls forward along the
 * current curve, shifts sideways, and turns between two yaw angles. Every LateUpdate advances
 * _currentState. During a turn it also advances _lastState, and the camera position blends from
 * the last state to the current one by a tweened factor while the yaw is tweened. The settings are
 * picked on every access by screen aspect: landscape when the width exceeds the height, mobile
 * otherwise. Start reads Player.Instance and the first curve of MapManager.Instance, so both must
 * exist by then.
 */
using System;
using System.Linq;
using AdvancedInspector;
using UnityEngine;
using DG.Tweening;
using _WildCity.Procedual;
using THUtils;
using _WildCity.Map;


namespace _WildCity
{
	public class CameraController : Singleton<CameraController>
	{
	    /// <summary>
	    /// Tracking state for one curve. VerticalPosition is the camera's logical position along
	    /// Curve, ScrollPosition is the world point derived from it, and HorizontalPosition is the
	    /// sideways offset.
	    /// </summary>
	    private struct CameraScrollState
	    {
	        public float HorizontalPosition;

	        public Vector3 ScrollPosition;

	        public float VerticalPosition;

	        public Curve Curve;
	    }

		[Serializable]
		private class CameraControllerSettings
		{
			[Inspect, Group("Camera Rotation"), SerializeField]
			public float AngelLeftUp = 10f;

			[SerializeField, Inspect, Group("Camera Rotation")]
			public float AngelRightUp = 80f;

			[SerializeField, Inspect, Group("Camera Rotation")]
			public float RotLerp = 0.8f;

			[Inspect, Group("Camera Rotation"), SerializeField]
			public AnimationCurve RotationEasingCurve;

		    [Inspect, Group("Horizontal Movement"), SerializeField]
		    public float HorizontalOffset = 2;

		    [Inspect, Group("Horizontal Movement"), SerializeField]
		    public float HorizontalScrollWeight = 0.5f;

		    [Inspect, Group("Horizontal Movement"), SerializeField]
		    public AnimationCurve HorizontalScrollSpeedCurve;

		    [Inspect, Group("Vertical Movement"), SerializeField]
			public float MinimumSpeed = 0.5f;

			[Inspect, Group("Vertical Movement"), SerializeField]
			public float ScrollPositionOffset = 3;

			[Inspect, Group("Vertical Movement"), SerializeField]
			public AnimationCurve ScrollSpeedCurve;

			/// <summary>
			/// Filled in Start from MinimumSpeed and restored by StopCamera(false) after
			/// StopCamera(true) has set MinimumSpeed to zero.
			/// </summary>
			public float OriginialMinimumSpeed;

            [SerializeField]
            public float CamDistance = 21;
		}

		private Transform _player;

		private Player _playerScript;

		private Vector3 _playerStartPos;

		private bool _doMove;

		private CameraScrollState _currentState;

		private CameraScrollState _lastState;

		/// <summary>
		/// 0 selects AngelLeftUp and 1 selects AngelRightUp; Turn tweens between them.
		/// </summary>
		private float _rotationNormalized = 1f;

		/// <summary>
		/// Blend weight from _lastState (0) to _currentState (1) in LateUpdate; Turn resets it to 0
		/// and tweens it back to 1.
		/// </summary>
		private float _turnCompletionFactor = 1f;

		[SerializeField]
		private float _verticalStartOffset = 1;

		[SerializeField]
		private CameraControllerSettings _mobileCameraSettings;

		[SerializeField]
		private CameraControllerSettings _landscapeCameraSettings;

		/// <summary>
		/// With the defaults 10 and 80, a normalized value of 0.5 gives a yaw of 45 degrees.
		/// </summary>
		private float Rotation => Mathf.Lerp(SelectedCameraSettings.AngelLeftUp, SelectedCameraSettings.AngelRightUp, _rotationNormalized);

		#region Properties

		public Curve CurrentCurve => _currentState.Curve;

		public bool CameraStopped => SelectedCameraSettings.MinimumSpeed <= 0;

		public bool IsTurning { get; private set; }

		/// <summary>
		/// Evaluated on each access, so a change in screen orientation switches settings mid-game.
		/// </summary>
		private CameraControllerSettings SelectedCameraSettings => Screen.width > Screen.height ? _landscapeCameraSettings : _mobileCameraSettings;

		#endregion

		#region Unity methods

		private void Start()
		{
			_player = Player.Instance.transform;
			_playerScript = Player.Instance;
			_playerStartPos = Player.StartingPosition;
			_currentState = new CameraScrollState
			{
				Curve = MapManager.Instance.CurveMap.Curves.First()
			};

			_lastState = _currentState;
			// The starting yaw is set directly from the first curve's direction, with no tween.
			_rotationNormalized = _currentState.Curve.IsRightDirection ? 1f : 0f;
			_mobileCameraSettings.OriginialMinimumSpeed = _mobileCameraSettings.MinimumSpeed;
			_landscapeCameraSettings.OriginialMinimumSpeed = _landscapeCameraSettings.MinimumSpeed;
			// Both calls jump straight to their targets, so the first frame does not ease in from
			// zero.
			CalculateHorizontalOffset(ref _currentState, true);
			CalculateVerticalMovement(ref _currentState, true);
			// With the default offset of 1, the camera starts one logical unit behind the player
			// on the curve.
			_currentState.VerticalPosition -= _verticalStartOffset;
			// Forward scrolling stays off until LateUpdate sees the player leave _playerStartPos.
			_doMove = false;
		}

		public void DebugToggleStopCamera()
		{
			StopCamera(!CameraStopped);
		}

		public void StopCamera(bool stop)
		{
			// Both settings are zeroed, so the camera stays stopped even if the orientation
			// changes.
			_mobileCameraSettings.MinimumSpeed = stop ? 0 : _mobileCameraSettings.OriginialMinimumSpeed;
			_landscapeCameraSettings.MinimumSpeed = stop ? 0 : _landscapeCameraSettings.OriginialMinimumSpeed;
		}

		private void DoRotation()
		{
			// Keeps the current pitch, sets the yaw from the tweened Rotation, and zeroes the
			// roll.
			transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, Rotation, 0f));
		}

		public void StopUntilPlayerMoves()
		{
			_doMove = false;
			// Re-captures the player's position, so the next movement notifies MapManager again
			// and re-enables scrolling.
			_playerStartPos = Player.Instance.transform.position;
		}

		private void LateUpdate()
		{
			// Skipped while the time scale is near zero, so the camera freezes during a pause.
			if (Time.timeScale.Nearly(0))
			{
				return;
			}

			if (!_doMove && _player.transform.position != _playerStartPos)
			{
				MapManager.Instance.PlayerStartedMoving();
				_doMove = true;
			}

			// After the player dies, the camera holds its last pose.
			if (_playerScript.IsDead)
			{
				return;
			}

		    CalculateVerticalMovement(ref _currentState);
		    CalculateHorizontalOffset(ref _currentState);

            // _lastState only matters while the blend factor is below 1, which happens during a
            // turn.
            if (IsTurning)
		    {
		        CalculateVerticalMovement(ref _lastState);
		        CalculateHorizontalOffset(ref _lastState);
		    }

		    var scrollPosition = Vector3.Lerp(_lastState.ScrollPosition, _currentState.ScrollPosition, _turnCompletionFactor);
		    var horizontalPosition = Mathf.Lerp(_lastState.HorizontalPosition, _currentState.HorizontalPosition, _turnCompletionFactor);
            
			DoRotation();
			// The order matters. Translate moves in local space after DoRotation, so the camera
			// backs off CamDistance along its view axis and then shifts sideways along its own
			// right.
			transform.position = scrollPosition;
            transform.Translate(Vector3.back * SelectedCameraSettings.CamDistance);
			transform.Translate(Vector3.right * horizontalPosition);
		}

        private void CalculateHorizontalOffset(ref CameraScrollState state, bool jumpToTarget = false)
	    {
	        // Target = base offset + (curve's horizontal offset for the player × weight), mirrored
	        // for right-direction curves. For example, 2 + 1 × 0.5 = 2.5, which becomes −2.5 on a
	        // right curve.
	        var offset = SelectedCameraSettings.HorizontalOffset + state.Curve.GetHorizontalOffset(_player.transform.position) * SelectedCameraSettings.HorizontalScrollWeight;
	        offset *= state.Curve.IsRightDirection ? -1 : 1;

	        // The speed curve is evaluated on the distance still to cover, so a large gap can give
	        // a faster approach.
	        var factor = SelectedCameraSettings.HorizontalScrollSpeedCurve.Evaluate(Mathf.Abs(offset - state.HorizontalPosition));

	        // Start and Turn use this to snap to the target instead of easing.
	        if (jumpToTarget)
	        {
	            state.HorizontalPosition = offset;
	            return;
	        }
            state.HorizontalPosition = Mathf.Lerp(state.HorizontalPosition, offset, factor * Time.deltaTime);
        }

	    private void CalculateVerticalMovement(ref CameraScrollState state, bool reset = false)
	    {
	        var position = state.Curve.GetLogicalPositionFloat(_player.position);
	        var diff = position - state.VerticalPosition;
	        // The speed comes from ScrollSpeedCurve at the gap between the player's logical
	        // position and the camera's.
	        var speed = SelectedCameraSettings.ScrollSpeedCurve.Evaluate(diff);
	        if (_doMove)
	        {
	            // Once the player has moved, the camera advances at least MinimumSpeed ×
	            // timeScale, even if the player stands still. It stays at zero speed while
	            // stopped.
	            speed = Mathf.Max(speed, SelectedCameraSettings.MinimumSpeed * Time.timeScale);
	        }

	        if (reset)
	        {
	            state.VerticalPosition = position;
	        }
	        else
	        {
	            // For example, with speed 2, deltaTime 0.01 and timeScale 0.5, the position
	            // advances 2 × 0.01 / 0.5 = 0.04. The divisor never drops below 0.05.
	            state.VerticalPosition += speed * Time.deltaTime / Mathf.Max(.05f, Time.timeScale);
	        }

	        // The world scroll point sits ScrollPositionOffset logical units ahead of
	        // VerticalPosition on the curve.
	        state.ScrollPosition = state.Curve.GetWorldPosition(state.VerticalPosition + SelectedCameraSettings.ScrollPositionOffset);
        }

        public void Turn(Curve curve)
		{
		    // A curve with the same direction leaves the camera on its old curve, so CurrentCurve
		    // changes only when the direction flips.
		    if (_currentState.Curve.IsRightDirection == curve.IsRightDirection)
		    {
		        return;
		    }

            // Snapshot of the old state, which LateUpdate blends away from during the turn.
            _lastState = _currentState;
		    _currentState.Curve = curve;
            CalculateHorizontalOffset(ref _currentState, true);
		    CalculateVerticalMovement(ref _currentState, true);

            IsTurning = true;
			_turnCompletionFactor = 0f;
			var endValue = curve.IsRightDirection ? 1 : 0;
			// Two one-second tweens with the same easing drive the yaw and the position blend.
			// IsTurning is cleared only when the yaw tween completes.
			DOTween.To(() => _rotationNormalized, delegate(float value)
			{
				_rotationNormalized = value;
			}, endValue, 1f).SetEase(SelectedCameraSettings.RotationEasingCurve).OnComplete(delegate
			{
				IsTurning = false;
			});
			DOTween.To(() => _turnCompletionFactor, delegate(float value)
			{
				_turnCompletionFactor = value;
			}, 1f, 1f).SetEase(SelectedCameraSettings.RotationEasingCurve);
		}

		/// <summary>
		/// Projects a viewport corner onto the y = 0 plane and returns its logical position on the
		/// curve. The top corner is (1,1) for right curves and (0,1) otherwise; the bottom corner
		/// is (0,0) or (1,0). It returns 0 if the ray misses the plane.
		/// </summary>
		public float GetLogicalPositionForCurve(Curve curve, bool topPosition)
		{
			Vector2 screenPointPosition;
            if (topPosition)
			{
				screenPointPosition = curve.IsRightDirection ? Vector2.one : Vector2.up;
			}
			else
			{
				screenPointPosition = curve.IsRightDirection ? Vector2.zero : Vector2.right;
			}

			Plane zeroPlane = new Plane(Vector3.up, Vector3.zero);
			// Uses Camera.main, not necessarily this object's transform.
			Ray ray = Camera.main.ViewportPointToRay((Vector3) screenPointPosition);
			float enter = 0f;
			if (zeroPlane.Raycast(ray, out enter))
			{
				Vector3 point = ray.GetPoint(enter);
				return curve.GetLogicalPositionFloat(point);
			}
			return 0f;
		}

		#endregion
	}
}
