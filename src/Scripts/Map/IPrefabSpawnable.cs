/*
 * Takes the prefab, collection sound and section direction to spawn with.
 */
using _WildCity.Procedual;
using UnityEngine;

namespace _WildCity.Map
{
    public interface IPrefabSpawnable
    {
        void SetPrefab(GameObject prefab, AudioClip collectionSound, SectionDirection direction);
    }
}
