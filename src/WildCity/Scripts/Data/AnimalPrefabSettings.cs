/*
 * Stores, for each animal type, its prefab together with the sprites and menu placement values
 * used to show it. Each getter reads the entry for the given type and returns one field.
 * InstantiateAnimal is the only member that creates an object, and it copies the prefab's local
 * scale onto the new instance.
 */
using _WildCity.Data;
using System;
using THUtils;
using UnityEngine;

/**
 * \addtogroup WildCity
 * @{
 * \addtogroup terrain
 * @{
 * \addtogroup graphics
 * @{
 */

/// <summary>
///     Black sheep of SettingsScriptableObjects
/// </summary>
public class AnimalPrefabSettings : ScriptableSingleton<AnimalPrefabSettings>
{
	[SerializeField] private AnimalObjectDictionary _animals = new AnimalObjectDictionary ();

	[Serializable]
	private class AnimalObjectDictionary : AdvancedInspector.UDictionary<AnimalType, AnimalPrefabHolder>
	{
	}

    [Serializable]
    public class AnimalPrefabHolder
    {
        public Transform Prefab;
        public Sprite RewardboxSprite;
        public Sprite MenuSprite;
        public Sprite MenuSpriteSilhouette;
        [AdvancedInspector.DisplayAsParent]
        public MenuAdjustment MenuAdjustment;
        public Vector3 PowerupModelOffset;
    }

    [Serializable]
    public class MenuAdjustment
    {
        /// <summary>
        /// A factor of 1 and a zero offset are the values an adjustment starts with when none are
        /// set in the inspector.
        /// </summary>
        public float MenuScaleFactor = 1;
        public Vector3 MenuOffset = Vector3.zero;
    }

    /// <summary>
    /// Each call creates a new instance outside any pool; the caller owns it and must destroy it.
    /// </summary>
    public Transform InstantiateAnimal(AnimalType animal)
    {
        var animalTransform = Instantiate(_animals[animal].Prefab);
        animalTransform.localScale = _animals [animal].Prefab.localScale;
        return animalTransform;
    }

    /// <summary>
    /// This and the getters below all index the same dictionary by type, so an animal with no entry
    /// behaves the same way in every one of them.
    /// </summary>
    public Sprite GetRewardboxSprite(AnimalType animal)
    {
        return _animals[animal].RewardboxSprite;
    }

    public Sprite GetMenuSprite(AnimalType animal)
    {
        return _animals[animal].MenuSprite;
    }

    public Sprite GetMenuSpriteSilhouette(AnimalType animal)
    {
        return _animals[animal].MenuSpriteSilhouette;
    }

    public MenuAdjustment GetMenuAdjustment(AnimalType animal)
    {
        return _animals[animal].MenuAdjustment;
    }

    public Vector3 GetPowerupModelOffset(AnimalType animal)
    {
        return _animals[animal].PowerupModelOffset;
    }
}

/**
 * @}
 * @}
 * @}
 */
