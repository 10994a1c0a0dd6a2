/*
 * A badge showing how many new items PlayerInventory reports. It is visible only when the count is
 * above zero and the animal-unlock tutorial is done. It refreshes on inventory load, on each new
 * item, and 0.3 s after tab 1 is selected.
 */
using THUtils;
using UnityEngine;
using UnityEngine.UI;

public class NewAvailableDisplay : MonoBehaviour
{
    [SerializeField]
    private Text _text;

    void Start()
    {
        // Overwrites the serialized reference with the first child Text.
        _text = GetComponentInChildren<Text>();
        MainMenuController.Instance.SwitchToTab += InstanceOnSwitchToTab;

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
    }

    private void InstanceOnSwitchToTab(int index)
    {
        if (index == 1)
        {
            this.DelayExec(0.3f, () => DoUpdate());
        }
    }

    void DoUpdate()
    {
        var newAvailable = PlayerInventory.GetNewAvailable();
        _text.text = newAvailable.ToString();
        // Deactivating itself keeps the event subscriptions, so a later refresh can show the badge
        // again.
        gameObject.SetActive(newAvailable > 0 && TutorialManager.Instance.IsDone(TutorialManager.TutorialType.AnimalsUnlockComplete ));
    }
}
