/*
 * Polls the player's logical position every 0.1 seconds and turns on distance indicators in
 * proportion to level progress, playing a sound for each newly lit one.
 */
using UnityEngine;
using System.Collections;

public class ProgressBar : MonoBehaviour
{
	[SerializeField]
	private GameObject[] _distanceIndicators;

	[SerializeField]
	private AudioClip _soundEffect;

	private void Start()
	{
		StartCoroutine(DoUpdate());
	}

	private IEnumerator DoUpdate()
	{
		// Starting at -1 makes the first poll redraw the bar unless the position is also -1.
		float lastlogicalPosition = -1f;

		while (true)
		{
			float logicalPosition = THUtils.Singleton<_WildCity.Player>.Instance.LogicalPosition;

			if (!THUtils.MonoBehaviourExtensions.Nearly(lastlogicalPosition, logicalPosition, float.Epsilon))
			{
				// The 0.05 lead lights segments early: with four indicators and the player at 0.45
				// of the level length, 0.5 reaches (1+1)/4, so indicators 0 and 1 turn on.
				float reachedPart = ((logicalPosition / THUtils.Singleton<_WildCity.Map.MapManager>.Instance.LevelLength) + 0.05f);

				float segments = _distanceIndicators.Length;

				for (int i = 0; i < segments; i++)
				{
					bool newValue = reachedPart >= ((i + 1) / segments);

					if (newValue && !_distanceIndicators[i].activeSelf && _soundEffect != null)
					{
						THUtils.Singleton<AudioManager>.Instance.PlayEffect(_soundEffect);
					}

					_distanceIndicators[i].SetActive(newValue);
				}
			}

			lastlogicalPosition = logicalPosition;

			yield return new WaitForSeconds(0.1f);
		}
	}
}
