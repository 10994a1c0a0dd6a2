/*
 * Shows whether an animal's powerup is available or on stamina cooldown, with a live countdown
 * while the cooldown lasts. With _selectedAnimal set, it follows the player's selected animal
 * through inventory events; otherwise its owner must call SetAnimal.
 */
using System;
using System.Collections;
using _WildCity.Scripts.UI.ButtonControllers;
using THUtils;
using Trollpants.CloudOnce;
using UnityEngine;
using UnityEngine.UI;

namespace _WildCity.Scripts.UI.ButtonControllers
{
    public class PowerupDisplay : MonoBehaviour
    {
        /// <summary>
        /// When true, the display binds to the selected animal; when false, it only changes through
        /// SetAnimal.
        /// </summary>
        [SerializeField]
        private bool _selectedAnimal;

        [SerializeField]
        private Transform _powerupParent;

        [SerializeField]
        private Text _countdownText;

        [SerializeField]
        private Text _powerupAndCooldownText;

        private PlayerInventory.AnimalLevelInfo _animalInfo;

        /// <summary>
        /// Stops any earlier countdown before starting another, so switching animals never leaves
        /// two loops writing the text. The countdown starts only while the component is active,
        /// because Unity cannot start coroutines on an inactive object.
        /// </summary>
        public void SetAnimal(_WildCity.Data.AnimalType animal)
        {
            _animalInfo = PlayerInventory.GetAnimalInfo(animal);
            _countdownText.text = string.Empty;
            _powerupParent.gameObject.SetActive(false);
            StopAllCoroutines();
            if (_animalInfo.StaminaCooldownFinishTime > DateTime.Now)
            {
                if (_powerupAndCooldownText != null)
                {
                    _powerupAndCooldownText.text = "Cooldown";
                }
                if (isActiveAndEnabled)
                {
                    StartCoroutine(ShowCountdown());
                }
            }
            else
            {
                if (_powerupAndCooldownText != null)
                {
                    _powerupAndCooldownText.text = "Power Up";
                }
                _countdownText.text = "Available!";
            }
        }

        private IEnumerator ShowCountdown()
        {
            TimeSpan timeToCooldown;
            // Updates once a second while time remains, then clears the text rather than writing
            // the available message.
            while ((timeToCooldown = _animalInfo.StaminaCooldownFinishTime.Subtract(DateTime.Now)).TotalSeconds >= 0)
            {
                _countdownText.text = timeToCooldown.ToReadable(true, true);
                yield return new WaitForSeconds(1);
            }

            _countdownText.text = string.Empty;
        }

        void Awake()
        {
            if (_selectedAnimal)
            {
                PlayerInventory.Loaded += PlayerInventoryOnLoaded;
                PlayerInventory.SelectedanimalChanged += PlayerInventoryOnSelectedanimalChanged;
            }
        }

        public void OnDestroy()
        {
            PlayerInventory.Loaded -= PlayerInventoryOnLoaded;
            PlayerInventory.SelectedanimalChanged -= PlayerInventoryOnSelectedanimalChanged;
        }

        
        /// <summary>
        /// Ignored while inactive; OnEnable picks up the current selection when the display is
        /// re-enabled.
        /// </summary>
        private void PlayerInventoryOnSelectedanimalChanged()
        {
            if (isActiveAndEnabled)
            {
                SetAnimal(PlayerInventory.SelectedAnimalType);
            }
        }

        /// <summary>
        /// Unsubscribes itself so this initial setup runs only once.
        /// </summary>
        private void PlayerInventoryOnLoaded()
        {
            PlayerInventory.Loaded -= PlayerInventoryOnLoaded;
            SetAnimal(PlayerInventory.SelectedAnimalType);
        }

        void OnEnable()
        {
            if (_selectedAnimal && PlayerInventory.HasLoaded)
            {
                SetAnimal(PlayerInventory.SelectedAnimalType);
            }
        }
    }
}
