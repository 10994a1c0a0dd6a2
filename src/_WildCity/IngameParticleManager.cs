/*
 * Reuses one diamond-collect particle system: each call moves it to the given map point, converted
 * to a Vector3, and plays it.
 */
using THUtils;
using UnityEngine;

public class IngameParticleManager : Singleton<IngameParticleManager>
{
    [SerializeField]
    private ParticleSystem _diamondCollectParticle = null;


    public void SpawnDiamondParticle(_WildCity.Map.Point worldPosition)
    {
        _diamondCollectParticle.transform.position = (Vector3)worldPosition;
        _diamondCollectParticle.Play();
    }
}
