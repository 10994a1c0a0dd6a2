using UnityEngine;

/**
 * \addtogroup WildCity
 * @{
 * \addtogroup terrain
 * @{
 * \addtogroup graphics
 * @{
 */

public class PlayAudioEffect : MonoBehaviour
{
	public void PlayEffect ( AudioClip clip )
	{
        AudioManager.Instance.PlayEffect(clip);
	}
}

/**
 * @}
 * @}
 * @}
 */
