/*
 * Each frame, snaps the object to either its starting rotation or that rotation turned 90 degrees
 * less around Y, depending on the camera's current curve direction.
 */
using _WildCity;
using THUtils;
using UnityEngine;

public class FixedRotation : MonoBehaviour
{
	private Quaternion _startRotationRight;
	private Quaternion _startRotationLeft;

	private void Start()
	{
		_startRotationRight = transform.rotation;
		// Computed once from the start pose, so repeated updates never accumulate.
		_startRotationLeft = Quaternion.Euler(_startRotationRight.eulerAngles.x, _startRotationRight.eulerAngles.y - 90, _startRotationRight.eulerAngles.z);
	}
	
	private void Update()
	{
		transform.rotation = CameraController.Instance.CurrentCurve.IsRightDirection ? _startRotationRight : _startRotationLeft;
	}
}
