/*
 * Displays the time left on the selected animal's stamina cooldown, restarting the countdown on
 * each enable. It waits for the inventory to load, refreshes every second, and shows zero and
 * stops once the finish time has passed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StaminaCountdownStandalone : MonoBehaviour
{
    [SerializeField] private Text _text;

    public void OnEnable()
    {
        if (isActiveAndEnabled)
        {
            StartCoroutine(UpdateCountdown());
        }
    }

    private IEnumerator UpdateCountdown()
    {
        while (true)
        {
            while(!PlayerInventory.HasLoaded) { yield return null;}
            PlayerInventory.AnimalLevelInfo animalInfo = PlayerInventory.SelectedAnimalInfo;
            if (animalInfo.StaminaCooldownFinishTime > DateTime.Now)
            {
                _text.text = THUtils.UnityUtils.ToReadable(animalInfo.StaminaCooldownFinishTime.Subtract(DateTime.Now), true, true);
            }
            else
            {
                _text.text = THUtils.UnityUtils.ToReadable(TimeSpan.FromSeconds(0), false, true);
                yield break;
            }
            // Scaled-time wait, so updates stop while Time.timeScale is 0.
            yield return new WaitForSeconds(1);
        }
    }
}
