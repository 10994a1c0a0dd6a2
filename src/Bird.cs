/*
 * Brings a bird in from behind and above the player, glues it to the player's position and
 * rotation every frame, then sends it away on EndFlight. _fixToPlayer is the switch between the
 * two phases: the approach tween's OnComplete sets it, and EndFlight clears it.
 */
using DG.Tweening;
using THUtils;
using UnityEngine;

public class Bird : Singleton<Bird>
{
	private bool _fixToPlayer;
	private Tweener _endTween;
	private Tweener _approachTween;

	public void StartFlight()
	{
		// A running exit tween is finished first, so it stops moving the transform before the
		// placement below takes over.
		if(_endTween != null && _endTween.IsActive()){
			_endTween.Complete ();
		}
		// The bird starts 7 units back along the player's DistanceAxis and 7 units above the
		// player.
		transform.position = THUtils.Singleton<_WildCity.Player>.Instance.transform.position - THUtils.Singleton<_WildCity.Player>.Instance.DistanceAxis * 7 + new Vector3(0, 7, 0);
		transform.rotation = THUtils.Singleton<_WildCity.Player>.Instance.transform.rotation;

		this.DelayExec(0f, () =>
		{
			// With SetSpeedBased, 10 is a speed in units per second, not a duration.
			_approachTween = transform.DOMove(THUtils.Singleton<_WildCity.Player>.Instance.transform.position, 10)
                    .SetSpeedBased()
                    .SetEase(Ease.Linear)
					.OnComplete(() =>{
						_fixToPlayer = true; 
					});
		});
	}

	void Update(){
		if (_fixToPlayer) {
			transform.position = THUtils.Singleton<_WildCity.Player>.Instance.transform.position;
			transform.rotation = THUtils.Singleton<_WildCity.Player>.Instance.transform.rotation;
		}
	}

	public void EndFlight()
	{
		// still on its way to the player: it turns away from where it is
		if (_approachTween != null && _approachTween.IsActive()) {
			_approachTween.Kill();
			_fixToPlayer = true;
		}
		if (_fixToPlayer) {
			_fixToPlayer = false;

			// The exit point is 30 units along DistanceAxis and 20 units up from where the bird
			// currently is.
			Vector3 endPosition = transform.position + THUtils.Singleton<_WildCity.Player>.Instance.DistanceAxis * 30;
			endPosition.y += 20;

			_endTween = transform.DOMove(endPosition, 10)
                                .SetSpeedBased()
                                .SetEase(Ease.Linear);
                
		}
	}
}
