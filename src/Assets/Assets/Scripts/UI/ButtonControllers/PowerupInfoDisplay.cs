/*
 * Makes the attached button open the info popup for its set powerup, but only once the inventory
 * reports that powerup at level 1 or higher; LevelUpAvailable forwards to the inventory's level-up
 * amount check.
 */
using _WildCity.Data;
using _WildCity.Scripts.UI.ButtonControllers;
using UnityEngine;
using UnityEngine.UI;

public class PowerupInfoDisplay : MonoBehaviour
{
    [SerializeField]
    private PowerupType _powerup;

    public bool LevelUpAvailable
    {
        get { return PlayerInventory.CheckPowerupLevelUpAmountOnly(_powerup); }
    }

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (PlayerInventory.GetPowerupInfo(_powerup).Level < 1)
            return;
        PowerupInfoPopup.Instance.Show(_powerup, PlayerInventory.GetPowerupInfo(_powerup));
    }
}
