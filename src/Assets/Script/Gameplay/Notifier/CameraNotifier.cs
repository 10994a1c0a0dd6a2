/*
 * Each fixed step turns the camera's visible area into integer logical rows and broadcasts them.
 * The top edge is measured on the current curve, or on the next curve once that curve's origin
 * lies below the last top position. It is reported, then rows up to three past it are offered
 * through TrySpawnRow. Each row is offered once, because _logicalSpawnPosition only ever rises.
 * The bottom edge is skipped while CameraController is turning and is otherwise reported on the
 * current curve.
 */
using System;
using THUtils;
using _WildCity.Procedual;
using UnityEngine;
using _WildCity.Map;
using System.Collections.Generic;
using System.Linq;

namespace _WildCity
{
	public class CameraNotifier : SingletonAutoInstance<CameraNotifier>
	{
		/// <summary>
		/// Start value for the spawn cursor: with a top of 5, the first step offers rows −19
		/// through 8.
		/// </summary>
		private int _logicalSpawnPosition = -20;

		private int _logicalUnspawnPosition = -20;

		private float lastSpawnPosition;

		public Action<int, Curve> CameraTopPositionChanged;

		public Action<int, Curve> CameraBottomPositionChanged;

		public Action<int, Curve> TrySpawnRow;

		private Curve _spawnCurve;

		private Curve _unspawnCurve;

		private int _currentBottomLogicalPosition = 0;

	    private int _currentTopLogicalPosition = 0;

		private static Plane _zeroPlane = new Plane(Vector3.up, 0f);

		public int CurrentBottomLogicalPosition => _currentBottomLogicalPosition;

	    public int CurrentTopLogicalPosition => _currentTopLogicalPosition;

        #region Unity methods

        private Curve GetCurrentCurve()
		{
            List<Curve> curves = MapManager.Instance.CurveMap.Curves;
            int currentCurveIndex = curves.IndexOf(CameraController.Instance.CurrentCurve);
            if (currentCurveIndex >= curves.Count - 1)
            {
                return curves.Last();
            }

            var currentCurve = CameraController.Instance.CurrentCurve;
            var nextCurve = curves[currentCurveIndex + 1];
		    // Switches to the next curve once its origin, measured on the current curve, falls
		    // below the top reached on the previous step.
		    if (currentCurve.GetLogicalPosition(nextCurve.Origin) < lastSpawnPosition)
		    {
		        return nextCurve;
		    }
            return CameraController.Instance.CurrentCurve;
        }

		private void FixedUpdate()
		{
			// Row spawning also runs only when a top-position listener exists.
			if (CameraTopPositionChanged != null)
			{
				float cameraTopPosition = CameraController.Instance.GetLogicalPositionForCurve(GetCurrentCurve(), true);
                _currentTopLogicalPosition = Mathf.CeilToInt(cameraTopPosition);
				CameraTopPositionChanged(_currentTopLogicalPosition, GetCurrentCurve());
				SpawnRows(_currentTopLogicalPosition, GetCurrentCurve());
                lastSpawnPosition = cameraTopPosition;
			}

            if (CameraController.Instance.IsTurning)
			{
				return;
			}

			if (CameraBottomPositionChanged != null)
			{
				float currentCameraPosition = CameraController.Instance.GetLogicalPositionForCurve(CameraController.Instance.CurrentCurve, false);
                // Floors after subtracting one, so a bottom of 4.3 reports row 3.
                _currentBottomLogicalPosition = Mathf.FloorToInt(currentCameraPosition - 1);
				CameraBottomPositionChanged(_currentBottomLogicalPosition, CameraController.Instance.CurrentCurve);
			}
		}

		#endregion

		private void SpawnRows(int newSpawnPosition, Curve curve)
		{
			_spawnCurve = curve;
			while (_logicalSpawnPosition < newSpawnPosition + 3)
			{
				_logicalSpawnPosition++;
				if (TrySpawnRow != null)
				{
					TrySpawnRow(_logicalSpawnPosition, curve);
				}
			}
		}
	}
}
