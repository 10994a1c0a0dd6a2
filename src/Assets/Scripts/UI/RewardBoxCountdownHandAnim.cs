/*
 * Spins the object about Z, its speed ramping by 2200 per second back and forth between about 90
 * and 3000.
 */
using UnityEngine;

public class RewardBoxCountdownHandAnim : MonoBehaviour {

    float _speed = 90f;
    float _sign = 1f;

	void Update ()
	{

	    this.transform.Rotate(Vector3.forward, -_speed*Time.deltaTime);
	    _speed += _sign*2200f*Time.deltaTime;

	    if (_speed > 3000 || _speed < 90)

	        _sign *= -1;
	}
}
