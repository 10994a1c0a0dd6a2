/*
 * Keeps a 3D model of the player's selected animal under this object for menu display, rebuilding
 * it only when the selection changes. OnEnable doubles as the handler for the inventory-loaded and
 * selection-changed events.
 */
using THUtils;
using UnityEngine;

public class PlayerAnimalMenuModelLoader : MonoBehaviour
{
    [SerializeField]
    private Material _animalMaterial;

    private GameObject _spawnedAnimal;
    private _WildCity.Data.AnimalType _spawnedAnimalType;
       
    void Awake()
    {
        if (!PlayerInventory.HasLoaded)
        {
            PlayerInventory.Loaded += OnEnable;
        }
        PlayerInventory.SelectedanimalChanged += OnEnable;
    }

    public void OnDestroy()
    {
        PlayerInventory.Loaded -= OnEnable;
        PlayerInventory.SelectedanimalChanged -= OnEnable;
    }

    public void OnEnable()
    {
        // Respawns only when no model exists or the type has changed, so re-enabling with the same
        // animal reuses the existing model.
        if (_spawnedAnimal == null || _spawnedAnimalType != PlayerInventory.SelectedAnimalType)
        {
            _spawnedAnimalType = PlayerInventory.SelectedAnimalType;
            if (_spawnedAnimal != null)
            {
                Destroy(_spawnedAnimal);
            }
            var animal = AnimalPrefabSettings.Instance.InstantiateAnimal(_spawnedAnimalType);
            var menuAdjustment = AnimalPrefabSettings.Instance.GetMenuAdjustment(_spawnedAnimalType);
            animal.gameObject.SetLayer("Player", true);

            // The scale is read before parenting and reassigned after, multiplied by the menu
            // factor; for example, a scale of 1 with factor 1.5 becomes 1.5.
            var animalLocalScale = animal.localScale;
            animalLocalScale *= menuAdjustment.MenuScaleFactor;
            animal.SetParent(transform);
            animal.localScale = animalLocalScale;
            animal.localPosition = menuAdjustment.MenuOffset;
            animal.localRotation = Quaternion.identity;

            animal.GetComponentInChildren<SkinnedMeshRenderer>().material = _animalMaterial;
            _spawnedAnimal = animal.gameObject;
        }
    }
}
