/*
 * Shows its first child while the selected animal's stamina cooldown runs. It checks once a second
 * in a coroutine that restarts on enable, on inventory load and on a selected-animal change.
 */
using System;
using System.Collections;
using UnityEngine;

public class MainMenuStaminaDisplay : MonoBehaviour
{
    private GameObject _cooldownDisplay;

    private void Awake()
    {
        _cooldownDisplay = transform.GetChild(0).gameObject;
        PlayerInventory.SelectedanimalChanged += OnEnable;

        if (!PlayerInventory.HasLoaded)
        {
            PlayerInventory.Loaded += OnEnable;
        }
    }

    private void OnEnable()
    {
        // Stopping first keeps a single loop. Starting is skipped while inactive, because Unity
        // cannot start a coroutine then.
        StopAllCoroutines();

        if (isActiveAndEnabled)
        {
            StartCoroutine(CheckStamina());
        }
    }

    private IEnumerator CheckStamina()
    {
        while (true)
        {
            if (PlayerInventory.HasLoaded)
            {
                _cooldownDisplay.SetActive(PlayerInventory.SelectedAnimalInfo.StaminaCooldownFinishTime > DateTime.Now);
            }
            yield return new WaitForSeconds(1f);
        }
    }

    public void OnDestroy()
    {
        PlayerInventory.Loaded -= OnEnable;
        PlayerInventory.SelectedanimalChanged -= OnEnable;
    }
}
