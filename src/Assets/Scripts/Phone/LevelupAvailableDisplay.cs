using System;
using THUtils;
using UnityEngine;
using UnityEngine.UI;
using _WildCity.Data;

public class LevelupAvailableDisplay : MonoBehaviour {

    [SerializeField] private Text _text;

    private void Start() {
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

    private void PlayerInventoryOnPowerupLevelUp(PowerupType powerupType, int i) {
        DoUpdate();
    }

    private void PlayerInventoryOnAnimalLevelUp(AnimalType animalType, int i) {
        DoUpdate();
    }

    private void DoUpdate() {
        Int32 num = PlayerInventory.GetLevelupsAvailable();
        _text.text = num.ToString();
        gameObject.SetActive(num > 0 
            && Singleton<TutorialManager>.Instance.IsDone(TutorialManager.TutorialType.AnimalsUnlockComplete));
    }

}
