/*
 * Shows a popup for the inventory's selected animal type and lets the player level it up. Show
 * turns the display on and makes the background catch raycasts, and Hide undoes both. A successful
 * level-up calls Show again, then plays a sound and particles.
 */
using THUtils;
using UnityEngine;
using UnityEngine.UI;

namespace _WildCity.Scripts.UI.ButtonControllers
{
    public class AnimalInfoPopup : Singleton<AnimalInfoPopup>
    {

        [SerializeField]
        private GameObject _displayParent;

        [SerializeField]
        private Graphic _bgImage;

        [SerializeField]
        private Button _levelUpButton;

        [SerializeField]
        private AudioSource _upgradeSound;

        [SerializeField]
        private ParticleSystem _upgradeParticles;

        protected override void Awake()
        {
            base.Awake();
            _levelUpButton.onClick.AddListener(LevelUpOnClick);
        }

        public void Hide()
        {
            _bgImage.raycastTarget = false;
            _displayParent.SetActive(false);
        }

        public void Show()
        {
            _displayParent.SetActive(true);
            _bgImage.raycastTarget = true;
            // The button is enabled only while the inventory's check passes for the selected type.
            _levelUpButton.interactable = PlayerInventory.CheckAnimalLevelUpAmountOnly(PlayerInventory.SelectedAnimalType);
        }

        public void LevelUpOnClick()
        {
            if (PlayerInventory.DoAnimalLevelUp(PlayerInventory.SelectedAnimalType))
            {
                // Calling Show again re-checks whether the button should stay enabled after this
                // level-up.
                Show();
                _upgradeSound.Play();
                // Stopping first makes the effect restart even if it is still playing.
                _upgradeParticles.Stop(withChildren: true);
                _upgradeParticles.Play(withChildren: true);
            }
        }

    }
}
