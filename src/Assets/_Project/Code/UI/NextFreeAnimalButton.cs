/*
 * Offers a switch to another animal while the selected one is on stamina cooldown. The refresh
 * shows a highlight and button when PlayerInventory names a next free animal other than the
 * selected one. Clicking selects that animal and hides the button. OnEnable serves both as Unity's
 * enable message and as the handler for load, selection change and animal level-up.
 */
using System;
using _WildCity.Data;
using THUtils;
using UnityEngine;
using UnityEngine.UI;

public class NextFreeAnimalButton : MonoBehaviour
{
    [SerializeField]
    private GameObject _highlight;
    [SerializeField]
    private Button _button;

    private AnimalType? _nextFreeAnimal;

    protected void Awake()
    {
        _button.onClick.AddListener(OnClick);
        if (!PlayerInventory.HasLoaded)
        {
            PlayerInventory.Loaded += OnEnable;
        }

        PlayerInventory.SelectedanimalChanged += OnEnable;
        PlayerInventory.AnimalLevelUp += PlayerInventoryOnAnimalLevelUp;
    }

    void PlayerInventoryOnAnimalLevelUp(AnimalType animalType, int i)
    {
        OnEnable();
    }

    public void OnDestroy()
    {
        PlayerInventory.Loaded -= OnEnable;
        PlayerInventory.SelectedanimalChanged -= OnEnable;
        PlayerInventory.AnimalLevelUp -= PlayerInventoryOnAnimalLevelUp;
    }

    private void OnClick()
    {
        _highlight.SetActive(false);
        PlayerInventory.SelectedAnimalType = _nextFreeAnimal.Value;
        _button.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // Before loading, visibility is left as it is; the Loaded subscription refreshes it later.
        if (!PlayerInventory.HasLoaded)
            return;

        var animalInfo = PlayerInventory.GetAnimalInfo(PlayerInventory.SelectedAnimalType);
        if (animalInfo.StaminaCooldownFinishTime > DateTime.Now)
        {
            _nextFreeAnimal = PlayerInventory.GetNextFreeAnimal();
            if (_nextFreeAnimal != null)
            {
                if (_nextFreeAnimal != PlayerInventory.SelectedAnimalType)
                {
                    _highlight.SetActive(true);
                    _button.gameObject.SetActive(true);
                    _button.interactable = true;

                    // The button stays clickable until the selected animal's cooldown ends, then
                    // turns non-interactable. For example, 42.5 s left schedules the switch-off
                    // 42.5 s from now. The switch-off is scheduled only while this component is
                    // active and enabled.
                    if (isActiveAndEnabled)
                    {
                        this.DelayExec(
                            (float) (animalInfo.StaminaCooldownFinishTime.Subtract(DateTime.Now).TotalSeconds),
                            () => { _button.interactable = false; }, autoStop: true);
                    }
                }
                else
                {
                    _button.gameObject.SetActive(false);
                }
            }
            else
            {
                _button.gameObject.SetActive(false);
            }
        }
        else
        {
            // With no cooldown left there is nothing to offer, so the button is hidden.
            _button.gameObject.SetActive(false);
        }
    }
}
