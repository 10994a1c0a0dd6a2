/*
 * A badge summing new items and available level-ups from PlayerInventory. It is shown only when
 * the sum is above zero and the animal-unlock tutorial is done. Loading, new items, added animal
 * or powerup items, level-ups of either, and selecting tab 1 all lead to DoUpdate. OnDestroy drops
 * every subscription.
 */
using _WildCity.Data;
using THUtils;
using UnityEngine;
using UnityEngine.UI;

public class NewUpgradeAvailableCombinedDisplay : MonoBehaviour
{
    [SerializeField]
    private Text _text;

    private int _lastTab = -1;

    void Start()
    {
        // Replaces the serialized reference with the first child Text.
        _text = GetComponentInChildren<Text>();
        MainMenuController.Instance.SwitchToTab += InstanceOnSwitchToTab;

        PlayerInventory.AnimalLevelUp += PlayerInventoryOnAnimalLevelUp;
        PlayerInventory.PowerupLevelUp += PlayerInventoryOnPowerupLevelUp;

        PlayerInventory.AnimalItemsAdded += DoUpdate;
        PlayerInventory.PowerupItemsAdded += DoUpdate;

        if (PlayerInventory.HasLoaded)
        {
            DoUpdate();
        }
        else
        {
            PlayerInventory.Loaded += DoUpdate;
        }

        PlayerInventory.NewItemAquired += PlayerInventoryOnNewItemAquired;
    }

    void PlayerInventoryOnNewItemAquired()
    {
        DoUpdate();
    }
    
    public void OnDestroy()
    {
        if (MainMenuController.Instance != null)
            MainMenuController.Instance.SwitchToTab -= InstanceOnSwitchToTab;
        PlayerInventory.Loaded -= DoUpdate;
        PlayerInventory.NewItemAquired -= PlayerInventoryOnNewItemAquired;
        PlayerInventory.AnimalLevelUp -= PlayerInventoryOnAnimalLevelUp;
        PlayerInventory.PowerupLevelUp -= PlayerInventoryOnPowerupLevelUp;

        PlayerInventory.AnimalItemsAdded -= DoUpdate;
        PlayerInventory.PowerupItemsAdded -= DoUpdate;
    }

    private void InstanceOnSwitchToTab(int index)
    {
        if (index == 1)
        {
            // Tab 1 is the one logged as the inventory opening; the count is refreshed 0.3 s after
            // it is chosen.
            this.DelayExec(0.3f, () => DoUpdate());
        }
    }

    void PlayerInventoryOnPowerupLevelUp(PowerupType powerupType, int i)
    {
        DoUpdate();
    }

    void PlayerInventoryOnAnimalLevelUp(AnimalType animalType, int i)
    {
        DoUpdate();
    }

    void DoUpdate()
    {
        var newAvailable = PlayerInventory.GetNewAvailable();
        var levelupsAvailable = PlayerInventory.GetLevelupsAvailable();

        // For example, 2 new items and 3 level-ups show 5, while 0 and 0 hide the badge.
        var combinedVal = newAvailable + levelupsAvailable;
        _text.text = combinedVal.ToString();
        // Hiding the object leaves its subscriptions in place, so a later event can show it again.
        gameObject.SetActive(combinedVal > 0 && TutorialManager.Instance.IsDone(TutorialManager.TutorialType.AnimalsUnlockComplete));
    }
}
