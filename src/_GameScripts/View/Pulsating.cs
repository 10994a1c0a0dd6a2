/*
 * Scales the object by an animation curve relative to its scale at Awake. It loops over the
 * curve's last key time and uses unscaled time, so it keeps pulsing while timeScale is 0.
 */
using UnityEngine;
using System.Linq;

public class Pulsating : MonoBehaviour
{
	[SerializeField]
	private AnimationCurve _scaleMultiplier;

	private float _time;
	private Vector3 _originalScale;
	private float _animLength;

	private void Awake()
	{
		_originalScale = transform.localScale;
		_animLength = _scaleMultiplier.keys.Last().time;
	}

	private void Update()
	{
		transform.localScale = _originalScale * _scaleMultiplier.Evaluate(_time);
		_time += Time.unscaledDeltaTime;

		if (_time >= _animLength)
		{
			_time -= _animLength;
		}
	}
}
