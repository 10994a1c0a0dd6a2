/*
 * Shows the number of available animal or powerup level-ups in a child Text, and hides the object
 * when there are none or the AnimalsUnlockComplete tutorial is not done. Start finds the Text and
 * subscribes to the inventory's level-up and item-added events. It refreshes at once if the
 * inventory has loaded, or else on its Loaded event, and OnDestroy removes all these handlers.
 */
using System;
using THUtils;
using UnityEngine;
using UnityEngine.UI;
using _WildCity.Data;

public class LevelupAvailableDisplay : MonoBehaviour {

    [SerializeField] private Text _text;

    private void Start() {
        // Replaces the serialized reference with the first Text found in the children.
        _text = GetComponentInChildren<Text>();
        PlayerInventory.AnimalLevelUp += PlayerInventoryOnAnimalLevelUp;
        PlayerInventory.PowerupLevelUp += PlayerInventoryOnPowerupLevelUp;
        PlayerInventory.AnimalItemsAdded += DoUpdate;
        PlayerInventory.PowerupItemsAdded += DoUpdate;

        if (PlayerInventory.HasLoaded) {
            DoUpdate();
        } else {
            PlayerInventory.Loaded += DoUpdate;
        }
    }

    public void OnDestroy() {
        PlayerInventory.Loaded -= DoUpdate;
        PlayerInventory.AnimalLevelUp -= PlayerInventoryOnAnimalLevelUp;
        PlayerInventory.PowerupLevelUp -= PlayerInventoryOnPowerupLevelUp;
        PlayerInventory.AnimalItemsAdded -= DoUpdate;
        PlayerInventory.PowerupItemsAdded -= DoUpdate;
    }

    private void PlayerInventoryOnPowerupLevelUp(PowerupType powerupType, int level) {
        DoUpdate();
    }

    private void PlayerInventoryOnAnimalLevelUp(AnimalType animalType, int level) {
        DoUpdate();
    }

    /// <summary>
    /// The subscriptions stay in place while the object is inactive, so a later event can switch it
    /// back on.
    /// </summary>
    private void DoUpdate() {
        Int32 levelupsAvailable = PlayerInventory.GetLevelupsAvailable();
        _text.text = levelupsAvailable.ToString();
        gameObject.SetActive(levelupsAvailable > 0 
            && Singleton<TutorialManager>.Instance.IsDone(TutorialManager.TutorialType.AnimalsUnlockComplete));
    }

}
