/*
 * Shows the contents of a reward box one entry at a time on a singleton overlay, with a 3D box
 * model shown through a dedicated box camera. ShowContent spawns the box model, then flattens the
 * box into a list of entries: gold, then lives, then one entry per distinct animal and one per
 * distinct powerup, with duplicates merged into a count. The DoUpdate coroutine takes entries from
 * the front, resets the panels, fills them and plays a DOTween sequence that starts with
 * DoBoxOpenAnimation. A key press during the sequence completes it, and a further press moves to
 * the next entry. When the list is empty, CloseClick hides the overlay, invokes the callback and
 * destroys the model; _particlesActivated, reset per box, limits the open sound and particles to
 * the first entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _WildCity.Data;
using _WildCity.Rewards;
using DG.Tweening;
using Google2u;
using SmartLocalization;
using THUtils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityQuery;
using Animator = UnityEngine.Animator;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class RewardBoxOpenDisplay : Singleton<RewardBoxOpenDisplay>
{
    /// <summary>
    /// Callback passed to ShowContent; CloseClick invokes it after the last entry has been shown.
    /// </summary>
    private Action _onClose;
    /// <summary>
    /// Pending entries built by ShowContent; DoUpdate removes index 0 each round, so entries are
    /// shown in the order they were added.
    /// </summary>
    private List<ItemHolder> _items;
    [SerializeField] private Text _itemsRemainingText;
    [SerializeField] private Text _nameText;
    [SerializeField] private Text _amountText;
    [SerializeField] private GameObject _goldParent;
    [SerializeField] private GameObject _lifeParent;
    [SerializeField] private GameObject _itemParent;
    [SerializeField] private Text _totalGoldText;
    [SerializeField] private Text _totalLifesText;
    [SerializeField] private Text _rarityText;
    [SerializeField] private Text _itemLevelText;
    [SerializeField] private Text _itemCurrentTotalAmountText;
    [SerializeField] private Slider _itemUpgradeSlider;
    [SerializeField] private CanvasGroup _rightSideCanvasGroup;
    [SerializeField] private CanvasGroup _unlockCanvasGroup;
    [SerializeField] private CanvasGroup _unlockText;
    [SerializeField] private Text _unlockInfoText;
    [SerializeField] private GameObject _powerupUnlockedGameObject;
    [SerializeField] private Text _powerupUnlockedNameText;
    [SerializeField] private CanvasGroup _upgradeAvailableText;
    [SerializeField] private CanvasGroup _upgradeAvailableCanvasGroup;
    [SerializeField] private Text _upgradeInfoText;
    [SerializeField] private Transform _boxModelParent;
    [SerializeField] private GameObject _boxCamera;
    [SerializeField] private RuntimeAnimatorController _boxAnimatorController;
    [SerializeField] private GameObject _boxParticles;
    [SerializeField] private Animator _itemAppearAnimator;
    [SerializeField] private GameObject _goldImageParent;
    [SerializeField] private GameObject _livesImageParent;
    [SerializeField] private GameObject _animalsImageParent;
    [SerializeField] private GameObject _powerupsImageParent;
    [SerializeField] private Image _animalsImage;
    [SerializeField] private Image _powerupsImage;
    [SerializeField] private CanvasGroup _itemImageGroup;
    [SerializeField] private GameObject[] _upgradeObjects;
    [SerializeField] private AudioClip _boxOpenSound;
    [SerializeField] private AudioClip _boxNextItemSound;
    /// <summary>
    /// Seconds between the first open trigger and enabling the particles; the same delay is padded
    /// into the first sequence so the item reveal waits for it.
    /// </summary>
    [SerializeField] private float _boxParticleActivationDelay = 0.7f;

    private Transform _spawnedChestModel;
    private Transform _boxModelInstance;
    private Animator _boxAnimator;
    /// <summary>
    /// Reset to false in ShowContent and set by the first DoBoxOpenAnimation call, so only the
    /// first entry of each box plays the open sound and schedules particles.
    /// </summary>
    private bool _particlesActivated;

    private BoxModelSettings _boxModelSettings;
    private AudioManager _audioManager;

    protected override void Awake()
    {
        base.Awake();
        _boxModelSettings = ScriptableSingleton<BoxModelSettings>.Instance;
        _audioManager = Singleton<AudioManager>.Instance;
        // The content child is switched on and the root switched off, so the overlay stays hidden
        // until ShowContent activates the root, and then its content is visible at once.
        transform.GetChild(0).gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    public void ShowContent(RewardBox box, Action onClose)
    {
        NotificationsManager.Instance.Hide();

        _boxParticles.SetActive(false);
        _boxCamera.SetActive(true);
        // A new model is created for each box and destroyed in CloseClick; identity local
        // position, rotation and unit scale place it exactly at _boxModelParent.
        _boxModelInstance = _boxModelSettings.InstantiateModel(box.BoxType);
        _boxModelInstance.SetParent(_boxModelParent);
        _boxModelInstance.localScale = Vector3.one;
        _boxModelInstance.localPosition = Vector3.zero;
        _boxModelInstance.localRotation = Quaternion.identity;
        _boxAnimator = _boxModelInstance.GetComponent<Animator>();
        // The model's own controller is replaced so the "open" trigger used by DoBoxOpenAnimation
        // comes from _boxAnimatorController.
        _boxAnimator.runtimeAnimatorController = _boxAnimatorController;
        _boxModelInstance.gameObject.SetLayer("Reward_Box_Cam", true);

        _particlesActivated = false;

        _onClose = onClose;
        // The object must be active before StartCoroutine at the end of this method, since Unity
        // will not start a coroutine on an inactive object.
        gameObject.SetActive(true);

        _items = new List<ItemHolder>();
        // Zero or negative coins or lives produce no entry; gold always comes before lives when
        // both exist.
        if (box.Coins > 0)
        {
            _items.Add(new ItemHolder() { Type = ItemType.Gold, Amount = box.Coins });
        }
        if (box.Lives > 0)
        {
            _items.Add(new ItemHolder() { Type = ItemType.Lives, Amount = box.Lives });
        }

        // Duplicates are merged per type: an Animals list of [a, b, a] yields an entry for a with
        // Amount 2 followed by b with Amount 1, in first-seen order.
        var animalHolders = new Dictionary<AnimalType, ItemHolder>();
        var powerupHolders = new Dictionary<PowerupType, ItemHolder>();

        if (box.Animals.Count > 0)
        {
            foreach (var animal in box.Animals)
            {
                if (!animalHolders.ContainsKey(animal))
                {
                    var holder = new ItemHolder();
                    holder.Type = ItemType.Animal;
                    holder.AnimalType = animal;
                    holder.Icon = ScriptableSingleton<AnimalPrefabSettings>.Instance.GetRewardboxSprite(animal);
                    animalHolders.Add(animal, holder);
                    _items.Add(holder);
                }
                // Amount starts at the int default of 0, so this increment counts every
                // occurrence, including the first.
                animalHolders[animal].Amount++;
            }
        }

        if (box.Powerups.Count > 0)
        {
            foreach (var powerup in box.Powerups)
            {
                if (!powerupHolders.ContainsKey(powerup))
                {
                    var holder = new ItemHolder();
                    holder.Type = ItemType.Powerup;
                    holder.PowerupType = powerup;
                    holder.Icon = ScriptableSingleton<PowerupSettings>.Instance.GetSprite(powerup);
                    powerupHolders.Add(powerup, holder);
                    _items.Add(holder);
                }
                powerupHolders[powerup].Amount++;
            }
        }

        StartCoroutine(DoUpdate());
    }

    private IEnumerator DoUpdate()
    {
        // Each fade takes 0.2 s, the pauses between fades take 0.1 s, and the count-up tweens run
        // for 0.4 s.
        float fadeTime = 0.2f;
        float halfFadeTime = fadeTime * 0.5f;
        while (_items.Count > 0)
        {
            ItemHolder current = _items[0];
            // The entry is removed before the counter is set, so the counter shows how many are
            // still waiting: with three entries it shows 2, then 1, then 0, and at 0 its parent is
            // hidden.
            _items.RemoveAt(0);

            // Every panel, image group and fade group is reset so nothing from the previous entry
            // stays visible.
            _goldParent.SetActive(false);
            _lifeParent.SetActive(false);
            _itemParent.SetActive(false);

            _livesImageParent.SetActive(false);
            _goldImageParent.SetActive(false);
            _animalsImageParent.SetActive(false);
            _powerupsImageParent.SetActive(false);

            _rarityText.gameObject.SetActive(false);
            _itemsRemainingText.text = _items.Count.ToString();
            _itemsRemainingText.transform.parent.gameObject.SetActive(_items.Count > 0);

            _unlockCanvasGroup.alpha = 0.0f;
            _unlockText.alpha = 0.0f;
            _upgradeAvailableText.alpha = 0.0f;
            _upgradeAvailableCanvasGroup.alpha = 0.0f;
            
            switch (current.Type)
            {
                case ItemType.Gold:
                    _goldParent.SetActive(true);
                    _goldImageParent.SetActive(true);
                    _rightSideCanvasGroup.alpha = 0.0f;
                    _nameText.text = LanguageManager.Instance.GetTextValue("Menu.Label.Gold");
                    _amountText.text = "+" + current.Amount;
                    _amountText.color = _amountText.color.WithAlpha(0);
                    _itemImageGroup.alpha = 0.0f;
                    // The total shows the inventory value before the reward; the count-up tween
                    // below only changes the displayed number and leaves PlayerInventory alone.
                    _totalGoldText.text = PlayerInventory.Coins.ToString();

                    yield return null;

                    // Order: open animation (plus the particle delay on the first entry), appear
                    // trigger, image fade, pause, right side fade, pause, amount fade, pause,
                    // count-up; without the first-entry delay this is 0.2+0.1+0.2+0.1+0.2+0.1+0.4
                    // = 1.3 s.
                    var sequence = DOTween.Sequence();
                    DoBoxOpenAnimation(sequence);
                    sequence.Append(_itemImageGroup.DOFade(1.0f, fadeTime));
                    sequence.AppendInterval(halfFadeTime);
                    sequence.Append(_rightSideCanvasGroup.DOFade(1.0f, fadeTime));
                    sequence.AppendInterval(halfFadeTime);
                    sequence.Append(_amountText.DOFade(1.0f, fadeTime));
                    sequence.AppendInterval(halfFadeTime);
                    int addedCoins = 0;
                    sequence.Append(
                        DOTween.To(() => addedCoins, (x) =>
                        {
                            addedCoins = x;
                            _totalGoldText.text = (PlayerInventory.Coins + addedCoins).ToString();
                        }, current.Amount, fadeTime * 2.0f)
                    );

                    // A key press jumps every tween to its end value; the yield then moves to a
                    // new frame, so the same press is not seen by the wait loop below and a second
                    // press is needed to advance.
                    while (sequence.IsPlaying()) {
                        if(Input.anyKeyDown)
                            sequence.Complete();
                        yield return null;
                    }

                    while(!Input.anyKeyDown)
                        yield return null;

                    break;
                // Same timeline as gold, counting up the lives total instead.
                case ItemType.Lives:
                    _livesImageParent.SetActive(true);
                    _lifeParent.SetActive(true);
                    _rightSideCanvasGroup.alpha = 0.0f;
                    _nameText.text = LanguageManager.Instance.GetTextValue("Menu.Label.Lifes");
                    _amountText.text = "+" + current.Amount;
                    _amountText.color = _amountText.color.WithAlpha(0);
                    _itemImageGroup.alpha = 0.0f;
                    _totalLifesText.text = PlayerInventory.Lifes.ToString();

                    yield return null;

                    var livesSequence = DOTween.Sequence();
                    DoBoxOpenAnimation(livesSequence);
                    livesSequence.Append(_itemImageGroup.DOFade(1.0f, fadeTime));
                    livesSequence.AppendInterval(halfFadeTime);
                    livesSequence.Append(_rightSideCanvasGroup.DOFade(1.0f, fadeTime));
                    livesSequence.AppendInterval(halfFadeTime);
                    livesSequence.Append(_amountText.DOFade(1.0f, fadeTime));
                    livesSequence.AppendInterval(halfFadeTime);
                    int addedLives = 0;
                    livesSequence.Append(
                        DOTween.To(() => addedLives, (x) =>
                        {
                            addedLives = x;
                            _totalLifesText.text = (PlayerInventory.Lifes + addedLives).ToString();
                        }, current.Amount, fadeTime * 2.0f)
                    );

                    while (livesSequence.IsPlaying()) {
                        if(Input.anyKeyDown)
                            livesSequence.Complete();
                        yield return null;
                    }

                    while(!Input.anyKeyDown)
                        yield return null;

                    break;
                case ItemType.Animal:
                case ItemType.Powerup:
                    _itemParent.SetActive(true);
                    _rightSideCanvasGroup.alpha = 0.0f;
                    _nameText.text = current.Type == ItemType.Animal
                        ? LanguageManager.Instance.GetTextValue("Animal.Name." + current.AnimalType)
                        : LanguageManager.Instance.GetTextValue("Powerup.Name." + current.PowerupType);
                    _amountText.text = current.Amount + "x";
                    _amountText.color = _amountText.color.WithAlpha(0);
                    _itemImageGroup.alpha = 0.0f;
                    var info = current.Type == ItemType.Animal
                        ? PlayerInventory.GetAnimalInfo(current.AnimalType)
                        : PlayerInventory.GetPowerupInfo(current.PowerupType);
                    // An item not owned yet (level 0) uses the requirement for level 1, as the
                    // requirement arrays are indexed by level; for example Level 0 reads index 1.
                    var level = info.Level;
                    if (level == 0)
                        level = 1;
                    int requiredAmount = current.Type == ItemType.Animal ? PlayerInventory.LevelUpCardsRequiredAnimals[level] : PlayerInventory.LevelUpCardsRequiredPowerups[level];
                    _itemCurrentTotalAmountText.text = info.Amount + " / " + requiredAmount;
                    _itemUpgradeSlider.maxValue = requiredAmount;
                    // The slider is capped at the requirement, while the text shows the full
                    // count, so 12 owned with 10 required reads "12 / 10" on a full bar.
                    _itemUpgradeSlider.value = Mathf.Min(info.Amount, requiredAmount);
                    _itemLevelText.text = level.ToString();
                    EnableUpgradeObjects(info.Amount >= requiredAmount);
                    // Cleared for every item; only powerups set new unlock text below, so animals
                    // show none.
                    _unlockInfoText.text = string.Empty;

                    string rarity;
                    if (current.Type == ItemType.Powerup)
                    {
                        _powerupsImageParent.SetActive(true);
                        _powerupsImage.sprite = current.Icon;
                        // Rarity is read from the config row keyed by the enum name and drives
                        // both the localized label key and the colour.
                        rarity = GSPowerupConfig.Instance.GetRow(current.PowerupType.ToString())._Rarity;

                        _powerupUnlockedNameText.text = LanguageManager.Instance.GetTextValue("Powerup.Name." + current.PowerupType) + " " + LanguageManager.Instance.GetTextValue("Menu.Label.Powerup");
                        _unlockInfoText.text = LanguageManager.Instance.GetTextValue("Description.Powerups." + current.PowerupType + ".Xtend");
                    } else {
                        _animalsImageParent.SetActive(true);
                        _animalsImage.sprite = current.Icon;
                        rarity = GSAnimalConfig.Instance.GetRow(current.AnimalType.ToString())._Rarity;
                    }

                    _rarityText.text = LanguageManager.Instance.GetTextValue("Menu.Label." + rarity);
                    _rarityText.color = PlayerInventory.GetRarityColor(rarity);
                    _rarityText.gameObject.SetActive(true);

                    yield return null;

                    var itemSequence = DOTween.Sequence();
                    DoBoxOpenAnimation(itemSequence);
                    itemSequence.Append(_itemImageGroup.DOFade(1.0f, fadeTime));

                    // True when not at max level and current plus reward reach the requirement: 8
                    // owned, 3 received, 10 required gives true; it is also true if the count
                    // already met the requirement.
                    var upgradeBecomesAvailable = !info.IsMaxLevel && info.Amount + current.Amount >= requiredAmount;
                    // A first-time item (no cards, level 0) shows the unlock text from time 0,
                    // alongside the open animation, and takes precedence over the upgrade notice.
                    if (info.Amount == 0 && info.Level == 0)
                    {
                        itemSequence.Insert(0, _unlockText.DOFade(1.0f, fadeTime));
                    } else if (upgradeBecomesAvailable)
                    {
                        _upgradeInfoText.text = current.Type == ItemType.Animal ? LanguageManager.Instance.GetTextValue("Tutorial.AnimalUpgrade") : LanguageManager.Instance.GetTextValue("Tutorial.PowerupUpgrade");
                        itemSequence.Insert(0, _upgradeAvailableText.DOFade(1.0f, fadeTime));
                    }
                    itemSequence.AppendInterval(halfFadeTime);
                    itemSequence.Append(_rightSideCanvasGroup.DOFade(1.0f, fadeTime));
                    itemSequence.AppendInterval(halfFadeTime);
                    itemSequence.Append(_amountText.DOFade(1.0f, fadeTime));
                    itemSequence.AppendInterval(halfFadeTime);
                    // Tweened as a float and cast to int for display, so with 8 owned, halfway
                    // through a reward of 3 (1.5 added) the text reads "9 / 10"; the upgrade
                    // objects switch on once the total reaches the requirement.
                    float addedAmount = 0;
                    itemSequence.Append(
                        DOTween.To(() => addedAmount, (x) =>
                        {
                            addedAmount = x;
                            float totalAmount = info.Amount + addedAmount;
                            _itemCurrentTotalAmountText.text = (int)totalAmount + " / " + requiredAmount;
                            _itemUpgradeSlider.value = Mathf.Min(totalAmount, requiredAmount);
                            EnableUpgradeObjects(totalAmount >= requiredAmount);
                        }, current.Amount, fadeTime * 2.0f)
                    );

                    // After the count-up, either the unlock panel (with the powerup-specific part
                    // shown only for powerups) or the upgrade panel fades in, using the same
                    // choice as above.
                    if (info.Amount == 0 && info.Level == 0)
                    {
                        itemSequence.AppendInterval(halfFadeTime);
                        _powerupUnlockedGameObject.SetActive(current.Type == ItemType.Powerup);
                        itemSequence.Append(_unlockCanvasGroup.DOFade(1.0f, fadeTime));
                    } else if (upgradeBecomesAvailable)
                    {
                        itemSequence.AppendInterval(halfFadeTime);
                        itemSequence.Append(_upgradeAvailableCanvasGroup.DOFade(1.0f, fadeTime));
                    }

                    while (itemSequence.IsPlaying()) {
                        if(Input.anyKeyDown)
                            itemSequence.Complete();
                        yield return null;
                    }

                    while(!Input.anyKeyDown)
                        yield return null;

                    break;
                default:
                    break;
            }
        }

        // The touch input module is enabled before closing, whatever state it had while the box
        // was shown.
        CustomTouchInputModule.Instance.enabled = true;
        CloseClick();
    }

    /// <summary>
    /// Chooses which panel and timeline DoUpdate uses for an entry.
    /// </summary>
    private enum ItemType
    {
        Gold,
        Lives,
        Animal,
        Powerup
    }

    /// <summary>
    /// Sets every upgrade indicator to the same state; it runs on every update of the item
    /// count-up, so the indicators follow the animated total.
    /// </summary>
    public void EnableUpgradeObjects(bool enable)
    {
        for (int i = 0; i < _upgradeObjects.Length; i++)
        {
            _upgradeObjects[i].SetActive(enable);
        }
    }

    /// <summary>
    /// Fires the box "open" trigger for every entry. The first call per box plays the open sound,
    /// schedules the particles after the delay and pads the sequence by that same delay so the
    /// appear trigger lines up with them; later calls only play the next-item sound. The appear
    /// trigger runs as a sequence callback, so it fires when playback reaches it rather than at
    /// once.
    /// </summary>
    private void DoBoxOpenAnimation(Sequence sequence)
    {
        _boxAnimator.SetTrigger("open");
        if (!_particlesActivated)
        {
            _audioManager.PlayEffect(_boxOpenSound);
            _particlesActivated = true;
            this.DelayExec(_boxParticleActivationDelay, () => _boxParticles.SetActive(true));
            sequence.AppendInterval(_boxParticleActivationDelay);
        }
        else
        {
            _audioManager.PlayEffect(_boxNextItemSound);
        }
        sequence.AppendCallback(() => _itemAppearAnimator.SetTrigger("appear"));
    }

    /// <summary>
    /// Runs once the list is empty: hides the overlay, invokes the caller's callback, turns off the
    /// box camera and destroys the model that ShowContent created.
    /// </summary>
    private void CloseClick()
    {
        gameObject.SetActive(false);
        _onClose.Invoke();
        _boxCamera.SetActive(false);
        Destroy(_boxModelInstance.gameObject);
    }

    /// <summary>
    /// One display entry; only the fields matching Type are filled, and Icon is left null for gold
    /// and lives.
    /// </summary>
    private class ItemHolder
    {
        public int Amount;
        public AnimalType AnimalType;
        public Sprite Icon;
        public PowerupType PowerupType;
        public ItemType Type;
    }
}
