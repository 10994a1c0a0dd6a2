/*
 * A popup that describes one powerup: localized name, icon, level, rarity, description, and the
 * effect at the current and next level, with a button to buy the next level. Localization keys are
 * built by joining fixed prefixes with the powerup's enum name. A successful level-up re-runs Show
 * with the stored powerup to refresh the texts, then plays a sound and particles. getLevelInfo
 * supplies the stat lines by picking a per-level config array by powerup type.
 */
using Google2u;
using SmartLocalization;
using THUtils;
using UnityEngine;
using UnityEngine.UI;

namespace _WildCity.Scripts.UI.ButtonControllers
{
    public class PowerupInfoPopup : Singleton<PowerupInfoPopup>
    {

        [SerializeField]
        private GameObject _displayParent;

        [SerializeField]
        private Text _title;

        [SerializeField]
        private Image _powerupImage;

        [SerializeField]
        private Text _level;

        [SerializeField]
        private Text _rarity;

        [SerializeField]
        private Text _description;

        [SerializeField]
        private Graphic _bgImage;

        [SerializeField]
        private Button _levelUpButton;

        [SerializeField]
        private Text _levelUpCostText;

        [SerializeField]
        private AudioSource _upgradeSound;

        [SerializeField]
        private ParticleSystem _upgradeParticles;

        [SerializeField]
        private Text _currentLevelInfo;

        [SerializeField]
        private Text _currentSecsInfo;

        [SerializeField]
        private Text _nextLevelInfo;

        [SerializeField]
        private Text _nextSecsInfo;

        [SerializeField]
        private GameObject _nextLevelPanel;

        /// <summary>
        /// Kept from the last Show call so LevelUpOnClick knows which powerup to upgrade.
        /// </summary>
        private _WildCity.Data.PowerupType _powerup;
        private PlayerInventory.ItemLevelInfo _powerupInfo;
        private Animator _animator;

        protected override void Awake()
        {
            base.Awake();
            _levelUpButton.onClick.AddListener(LevelUpOnClick);
            _animator = _displayParent.GetComponent<Animator>();
        }

        /// <summary>
        /// Turning off the background raycast also marks the popup as closed, which Show uses to
        /// decide whether to replay its animation.
        /// </summary>
        public void Hide()
        {
            _bgImage.raycastTarget = false;
            _displayParent.SetActive(false);
        }

        public void Show(_WildCity.Data.PowerupType powerup, PlayerInventory.ItemLevelInfo powerupInfo)
        {
            _powerup = powerup;
            _powerupInfo = powerupInfo;
            _displayParent.SetActive(true);
            // The show animation plays only when opening from closed. A refresh after levelling up
            // leaves it alone because the raycast flag is still on.
            if (!_bgImage.raycastTarget)
            {
                _animator.SetTrigger("show");
            }
            _bgImage.raycastTarget = true;

            _title.text = LanguageManager.Instance.GetTextValue("Powerup.Name." + powerup).ToUpper();
            _powerupImage.sprite = PowerupSettings.Instance.GetSprite(powerup);

            var powerupConfig = GSPowerupConfig.Instance.GetRow(powerup.ToString());

            _level.text = powerupInfo.Level.ToString();
            _rarity.text = LanguageManager.Instance.GetTextValue("Menu.Label." + powerupConfig._Rarity);
            _rarity.color = PlayerInventory.GetRarityColor(powerupConfig._Rarity);
            _description.text = LanguageManager.Instance.GetTextValue("Description.Powerups." + powerup + ".Xtend") 
                + "\n" + LanguageManager.Instance.GetTextValue("Info.Powerups." + powerup + ".upgrade");

            var currentLevel = powerupInfo.Level;
            var nextLevel = powerupInfo.Level + 1;

            
            _currentLevelInfo.text = LanguageManager.Instance.GetTextValue("Menu.Label.Level") + " " + currentLevel;
            // Levels start at 1 while config arrays start at 0, so level 3 reads index 2.
            _currentSecsInfo.text = getLevelInfo(currentLevel-1, powerup, powerupInfo, powerupConfig);

            // At PowerupsMaxLevel the next-level panel and level-up button are hidden, so the cost
            // lookup below only runs for levels that can still be upgraded.
            if (powerupInfo.Level < PlayerInventory.PowerupsMaxLevel)
            {
                _nextLevelPanel.gameObject.SetActive(true);
                _levelUpButton.gameObject.SetActive(true);
                _nextLevelInfo.text = LanguageManager.Instance.GetTextValue("Menu.Label.Level") + " " + nextLevel;
                _nextSecsInfo.text =  getLevelInfo(nextLevel-1, powerup, powerupInfo, powerupConfig);
                

                // The cost of going up from level n is entry n-1, so level 1 shows the first cost.
                // The button is enabled only when CheckPowerupLevelUpAmountOnly returns true.
                _levelUpCostText.text = PlayerInventory.LevelUpCostsPowerups[powerupInfo.Level - 1].ToString();
                _levelUpButton.interactable = PlayerInventory.CheckPowerupLevelUpAmountOnly(powerup);
            }
            else
            {
                _nextLevelPanel.gameObject.SetActive(false);
                _levelUpButton.gameObject.SetActive(false);
            }
            
        }

        public void LevelUpOnClick()
        {
            if (PlayerInventory.DoPowerupLevelUp(_powerup))
            {
                Show(_powerup, _powerupInfo);
                _upgradeSound.Play();
                // Stopping first restarts the particle effect from its beginning, even if the
                // previous burst is still playing.
                _upgradeParticles.Stop(withChildren: true);
                _upgradeParticles.Play(withChildren: true);
            }
        }

        /// <summary>
        /// Duration powerups show a seconds label with _DurationPerLevel. BirdCall and Dash show
        /// steps, HordeCall shows rhinos and PowerShot shows hits, all from _LevelupValue1. Any
        /// other type gives an empty string.
        /// </summary>
        private string getLevelInfo(int level, _WildCity.Data.PowerupType powerup, PlayerInventory.ItemLevelInfo powerupInfo, GSPowerupConfigRow powerupConfig)
        {
            switch (powerup)
            {
                case _WildCity.Data.PowerupType.SlowMotion:
                case _WildCity.Data.PowerupType.CoinMagnet:
                case _WildCity.Data.PowerupType.RescueRing:
                case _WildCity.Data.PowerupType.Shield:
                case _WildCity.Data.PowerupType.Invincibility:
                    return LanguageManager.Instance.GetTextValue("Menu.Label.Seconds") + " " + powerupConfig._DurationPerLevel[level];
                case _WildCity.Data.PowerupType.BirdCall:
                case _WildCity.Data.PowerupType.Dash:
                    return LanguageManager.Instance.GetTextValue("Menu.Label.Steps") + " " + powerupConfig._LevelupValue1[level];
                case _WildCity.Data.PowerupType.HordeCall:
                    return LanguageManager.Instance.GetTextValue("Menu.Label.Rhinos") + " " + powerupConfig._LevelupValue1[level];
                case _WildCity.Data.PowerupType.PowerShot:
                    return LanguageManager.Instance.GetTextValue("Menu.Label.Hits") + " " + powerupConfig._LevelupValue1[level];
            }

            return string.Empty;
        }

    }
}
