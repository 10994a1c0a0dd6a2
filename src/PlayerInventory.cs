/*
 * Keeps the player's animal and powerup cards with their levels, and reads coins and lives from
 * the DBManager funds "coins" and "lifes". The card state lives in _items, two type-keyed
 * dictionaries. Save writes _items as JSON wrapped in base64 into CloudVariables.ItemsInventory,
 * and Load reads it back or builds a starting set. Load should run before any member that indexes
 * _items. Level-up prices and card requirements come from GSLevelUpConfig rows, indexed by an
 * item's current level. Every change raises one of the static events, and ClearEvents drops all
 * their subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _WildCity.Data;
using _WildCity.Rewards;
using _WildCity.Scripts.UI.ButtonControllers;
using GameAnalyticsSDK;
using Google2u;
using SIS;
using THUtils;
using Trollpants.CloudOnce;
using UnityEngine;

using Color32 = UnityEngine.Color32;
using Random = UnityEngine.Random;
using Vector3 = UnityEngine.Vector3;

public static class PlayerInventory
{

	public const int AnimalsMaxLevel = 10;
	public const int PowerupsMaxLevel = 5;

	[Serializable]
	public class ItemLevelInfo
	{
		public int Level;
		public int Amount;
		public bool New = true;

		public virtual bool IsMaxLevel
		{
			get
			{
				// The base class compares against the powerup cap of 5, and AnimalLevelInfo
				// overrides this with the animal cap of 10.
				return Level==PowerupsMaxLevel;
			}
		}
	}

	[Serializable]
	public class AnimalLevelInfo : ItemLevelInfo
	{
		/// <summary>
		/// The cooldown is stored as a DateTime.ToBinary long because JsonUtility writes fields,
		/// not properties. StaminaCooldownFinishTime only converts to and from this value.
		/// </summary>
		public long StaminaCooldownFinishTimeInternal;
		public int Stamina;

		public DateTime StaminaCooldownFinishTime
		{
			get
			{
				return DateTime.FromBinary(StaminaCooldownFinishTimeInternal);
			}
			set
			{
				StaminaCooldownFinishTimeInternal = value.ToBinary();
			}
		}

		public void CheckResetStamina()
		{
			// Stamina is refilled only when it is used up and the cooldown has passed. The refill
			// reads the per-level table at Level - 1, so a level 1 animal gets element 0. The
			// result is saved at once.
			if (Stamina <= 0 && StaminaCooldownFinishTime <= DateTime.Now)
			{
				Stamina = GSPowerupSystemConfig.Instance.GetRow(GSPowerupSystemConfig.rowIds.Stamina)._PerLevel[Level - 1];
				PlayerInventory.Save();
			}
		}

		public override bool IsMaxLevel
		{
			get
			{
				return Level==AnimalsMaxLevel;
			}
		}
	}

	public static bool DebugStartWithoutMenu;

	public static event Action Loaded;
	public static bool HasLoaded { get; private set; }

	public static int Lifes { get { return DBManager.GetFunds("lifes"); } }
	/// <summary>
	/// Analytics always records these lives as coming from a box. The ingame flag has no effect
	/// here.
	/// </summary>
	public static void AddLifes(int amount, string itemID, bool ingame=false)
	{
		DBManager.IncreaseFunds("lifes", amount);
		OnLifeAmountChanged();
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "Lifes", amount, "Box", itemID);
	}

	public static void UseLifes(int amount = 1)
	{
		// No lower bound is checked. With 0 lives and amount 1, the stored value becomes -1.
		int current = DBManager.GetFunds("lifes");
		var newValue = current - amount;
		DBManager.SetFunds("lifes", newValue);
		OnLifeAmountChanged();
	}

	public static bool UseCoins(int amount, Action OnPurchased)
	{
		int current = DBManager.GetFunds("coins");
		// When coins are short, NoFundsPopup is shown with the missing purchase and the retry
		// callback, and the balance stays untouched. The caller gets false.
		if (current < amount)
		{
			Singleton<NoFundsPopup>.Instance.Show(amount, OnPurchased);
			return false;
		}
		int newValue = current - amount;
		DBManager.SetFunds("coins", newValue);
		OnCoinsAmountChanged();
		return true;
	}

	public static void UpdateCoins()
	{
		OnCoinsAmountChanged();
	}

	public static int Coins { get { return DBManager.GetFunds("coins"); } }
	public static void AddCoins(int amount, bool fromStore, string packName = "", bool fromBox=false)
	{
		DBManager.IncreaseFunds("coins", amount);
		string place = "Coins";
		OnCoinsAmountChanged();

		// Analytics gets an event only for store or box income. Other coin gains are only stored
		// and announced.
		if (fromStore)
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, place, amount, "IAP", packName);
		else if (fromBox)
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, place, amount, "Box", packName);
	}

	public static event Action CoinsAmountChanged;

	public static event Action LifeAmountChanged;

	public static event Action<AnimalType, int> AnimalLevelUp;
	public static event Action<PowerupType, int> PowerupLevelUp;

	/// <summary>
	/// Load replaces this whole object, so callers must not keep references to its entries across a
	/// Load.
	/// </summary>
	private static Items _items = new Items();

	public static AnimalLevelInfo SelectedAnimalInfo
	{
		get
		{
			// The dictionary indexer throws if the selected type has no entry.
			return _items.Animals[_selectedAnimalType];
		}
	}


	public static List<AnimalType> AllAnimalTypes
	{
		get
		{
			return Enum.GetValues(typeof(AnimalType)).Cast<AnimalType>().ToList();
		}
	}

	public static List<PowerupType> AllPowerupTypes
	{
		get
		{
			return Enum.GetValues(typeof(PowerupType)).Cast<PowerupType>().ToList();
		}
	}

	private static AnimalType _selectedAnimalType;

	public static AnimalType SelectedAnimalType
	{
		get
		{
			return _selectedAnimalType;
		}
		set
		{
			// The setter writes the choice to CloudVariables and saves through CloudManager before
			// raising SelectedanimalChanged.
			_selectedAnimalType = value;
			CloudVariables.SelectedPlayerAnimal = (int)_selectedAnimalType;
			Singleton<CloudManager>.Instance.Save();
			OnSelectedanimalChanged();
		}
	}

	/// <summary>
	/// The two tables are indexed differently. The cost to leave level L is _Cost[L - 1], while the
	/// cards needed are _CardsRequired[L]. At level 1, for example, the price is _Cost[0] and the
	/// cards are _CardsRequired[1]. Each getter builds a new array on every call.
	/// </summary>
	public static int[] LevelUpCostsAnimals
	{
		get
		{
			var configs = GSLevelUpConfig.Instance;
			var config = configs.GetRow(GSLevelUpConfig.rowIds.ConfigAnimals);
			return config._Cost.ToArray();
		}
	}

	public static int[] LevelUpCardsRequiredAnimals
	{
		get
		{
			var configs = GSLevelUpConfig.Instance;
			var config = configs.GetRow(GSLevelUpConfig.rowIds.ConfigAnimals);
			return config._CardsRequired.ToArray();
		}
	}

	public static int[] LevelUpCostsPowerups
	{
		get
		{
			var configs = GSLevelUpConfig.Instance;
			var config = configs.GetRow(GSLevelUpConfig.rowIds.ConfigPowerups);
			return config._Cost.ToArray();
		}
	}

	public static int[] LevelUpCardsRequiredPowerups
	{
		get
		{
			var configs = GSLevelUpConfig.Instance;
			var config = configs.GetRow(GSLevelUpConfig.rowIds.ConfigPowerups);
			return config._CardsRequired.ToArray();
		}
	}

	public static event Action AnimalItemsAdded;
	public static event Action PowerupItemsAdded;
	public static event Action SelectedanimalChanged;
	public static event Action NewItemAquired;

	public static void AddAnimal(AnimalType type, int count = 1)
	{
		// Load already creates a Level 0 entry for every animal type. For those types this branch
		// is skipped, so NewItemAquired and the unlock event do not fire here.
		if (!_items.Animals.ContainsKey(type))
		{
			_items.Animals.Add(type, new AnimalLevelInfo());
			OnNewItemAquired();

			GameAnalytics.NewDesignEvent("inventory:itemunlocked:" + type, 1);
		}

		_items.Animals[type].Amount += count;

		// Receiving any card lifts a Level 0 entry to Level 1, which is what counts as unlocked
		// elsewhere.
		if (_items.Animals[type].Level == 0)
		{
			_items.Animals[type].Level = 1;
		}

		OnAnimalItemsAdded();
		Save();

		GameAnalytics.NewDesignEvent("inventory:itemreceived:" + type, count);
	}

	public static void AddPowerup(PowerupType type, int count = 1)
	{
		if (!_items.Powerups.ContainsKey(type))
		{
			_items.Powerups.Add(type, new ItemLevelInfo());
			OnNewItemAquired();
			GameAnalytics.NewDesignEvent("inventory:itemunlocked:" + type, 1);
		}

		_items.Powerups[type].Amount += count;

		if (_items.Powerups[type].Level == 0)
		{
			_items.Powerups[type].Level = 1;
		}

		OnPowerupItemsAdded();
		Save();

		GameAnalytics.NewDesignEvent("inventory:itemreceived:" + type, count);
	}

	public static bool CheckAnimalLevelUpAmountOnly(AnimalType type)
	{
		var levelInfo = _items.Animals[type];
		// A maxed item is excluded early because _CardsRequired has no entry for the next level.
		if (levelInfo.Level == AnimalsMaxLevel)
			return false;

		return levelInfo.Amount >= LevelUpCardsRequiredAnimals[levelInfo.Level];
	}

	public static bool CheckPowerupLevelUpAmountOnly(PowerupType type)
	{
		var levelInfo = _items.Powerups[type];
		if (levelInfo.Level == PowerupsMaxLevel)
			return false;

		return levelInfo.Amount >= LevelUpCardsRequiredPowerups[levelInfo.Level];
	}

	public static bool AnimalLevelupAvailableAmountOnly
	{
		get
		{
			foreach (var keyValuePair in _items.Animals)
			{
				if (keyValuePair.Value.Level == AnimalsMaxLevel)
				{
					continue;
				}

				bool hasEnoughCards = keyValuePair.Value.Amount >= LevelUpCardsRequiredAnimals[keyValuePair.Value.Level];
				if(hasEnoughCards)
					return true;
			}
			return false;
		}
	}

	public static bool PowerupLevelupAvailableAmountOnly
	{
		get
		{
			foreach (var keyValuePair in _items.Powerups)
			{
				if (keyValuePair.Value.Level == PowerupsMaxLevel)
				{
					continue;
				}

				bool hasEnoughCards = keyValuePair.Value.Amount >= LevelUpCardsRequiredPowerups[keyValuePair.Value.Level];
				if(hasEnoughCards)
					return true;
			}
			return false;
		}
	}

	public static bool DoAnimalLevelUp(AnimalType type)
	{
		var itemInfo = _items.Animals[type];

		// The card count is not checked here, so callers check it first. LevelUpOnClick is handed
		// to the no-funds popup so the upgrade can be retried after buying coins.
		if (!UseCoins(LevelUpCostsAnimals[itemInfo.Level - 1], Singleton<AnimalInfoPopup>.Instance.LevelUpOnClick))
		{
			return false;
		}
		// The post-increment takes the cards for the old level, then raises the level. From level
		// 3, the animal pays _Cost[2], loses _CardsRequired[3] cards and ends at level 4.
		itemInfo.Amount -= LevelUpCardsRequiredAnimals[itemInfo.Level++];

		// A MinValue cooldown and 0 stamina make CheckResetStamina refill right away with the new
		// level's stamina, and it also saves.
		itemInfo.StaminaCooldownFinishTime = DateTime.MinValue;
		itemInfo.Stamina = 0;
		itemInfo.CheckResetStamina();

		OnAnimalLevelUp(type, itemInfo.Level);
		Save();

		// The level is already incremented, so Level - 2 points at the same cost that was just
		// paid.
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coins", LevelUpCostsAnimals[itemInfo.Level-2], "AnimalUpgrade", "Upgrade");

		return true;
	}

	public static bool DoPowerupLevelUp(PowerupType type)
	{
		var itemInfo = _items.Powerups[type];
		if (!UseCoins(LevelUpCostsPowerups[itemInfo.Level - 1], Singleton<PowerupInfoPopup>.Instance.LevelUpOnClick))
		{
			return false;
		}

		// The cards for the old level are subtracted, then the level is raised, in the same order
		// as the animal upgrade.
		itemInfo.Amount -= LevelUpCardsRequiredPowerups[itemInfo.Level++];

		OnPowerupLevelUp(type, itemInfo.Level);
		Save();

		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coins", LevelUpCostsPowerups[itemInfo.Level-2], "PowerupUpgrade", "Upgrade");

		return true;
	}

	public static AnimalLevelInfo GetAnimalInfo(AnimalType type)
	{
		// An unknown type gets a new default object that is not stored, so changes to it are lost.
		if (!_items.Animals.ContainsKey(type))
		{
			return new AnimalLevelInfo();
		}

		return _items.Animals[type];
	}

	public static ItemLevelInfo GetPowerupInfo(PowerupType type)
	{
		if (!_items.Powerups.ContainsKey(type))
		{
			return new ItemLevelInfo();
		}

		return _items.Powerups[type];
	}

	public static int UnlockedPowerupCount
	{
		// This count includes the Level 0 entries made by Load, not only unlocked powerups.
		get { return _items.Powerups.Count; }
	}

	public static int MenuCountCoins { get; set; }

	public static bool CanUpgradeAnimal
	{
		get
		{
			foreach (var keyValuePair in _items.Animals)
			{
				if (keyValuePair.Value.Level == AnimalsMaxLevel)
				{
					continue;
				}

				bool hasEnoughCards = keyValuePair.Value.Amount >= LevelUpCardsRequiredAnimals[keyValuePair.Value.Level];
				// Coins are compared only once the cards suffice, using the same _Cost[Level - 1]
				// price that DoAnimalLevelUp charges.
				bool hasEnoughCoins = hasEnoughCards && (Coins >= LevelUpCostsAnimals[keyValuePair.Value.Level - 1]);
				if (hasEnoughCards && hasEnoughCoins)
				{
					return true;
				}
			}


			return false;
		}
	}

	public static bool CanUpgradePowerup
	{
		get
		{
			foreach (var keyValuePair in _items.Powerups)
			{
				if (keyValuePair.Value.Level == PowerupsMaxLevel)
				{
					continue;
				}

				bool hasEnoughCards = keyValuePair.Value.Amount >= LevelUpCardsRequiredPowerups[keyValuePair.Value.Level];
				bool hasEnoughCoins = hasEnoughCards && (Coins >= LevelUpCostsPowerups[keyValuePair.Value.Level - 1]);
				if (hasEnoughCards && hasEnoughCoins)
				{
					return true;
				}
			}

			return false;
		}
	}

	private static List<PowerupType> _unlockedPowerupTypes;

	public static List<PowerupType> UnlockedPowerupTypes()
	{
		// The cached list is reused only when its length matches the dictionary. Level 0 entries
		// are left out of the list, so while any exist it is rebuilt on every call.
		if (_unlockedPowerupTypes != null && _unlockedPowerupTypes.Count == _items.Powerups.Count)
		{
			return _unlockedPowerupTypes;
		}

		_unlockedPowerupTypes = new List<PowerupType>();

		foreach (var powerupInventoryItem in _items.Powerups)
		{
			if (powerupInventoryItem.Value.Level < 1)
			{
				continue;
			}

			_unlockedPowerupTypes.Add(powerupInventoryItem.Key);
		}

		return _unlockedPowerupTypes;
	}

	public static void Load()
	{
		// A non-empty cloud string is decoded from base64 and then from JSON. Otherwise every enum
		// value gets a Level 0 entry, and one Tiger card lifts Tiger to Level 1. AddAnimal then
		// raises its events and saves before HasLoaded is set.
		if (!string.IsNullOrEmpty(CloudVariables.ItemsInventory))
		{
			_items = JsonUtility.FromJson<Items>(Trollpants.CloudOnce.Internal.Utils.CloudOnceUtils.FromBase64StringToString(CloudVariables.ItemsInventory));
		}
		else
		{
			_items = new Items();

			var animalTypes = Enum.GetValues(typeof(AnimalType));
			foreach (int animalType in animalTypes)
			{
				var animalTypeEnumValue = (AnimalType)animalType;
				_items.Animals.Add(animalTypeEnumValue, new AnimalLevelInfo());
			}

			var powerupTypes = Enum.GetValues(typeof(PowerupType));
			foreach (int powerupType in powerupTypes)
			{
				var powerupTypeEnumValue = (PowerupType)powerupType;
				_items.Powerups.Add(powerupTypeEnumValue, new ItemLevelInfo());
			}

			AddAnimal(AnimalType.Tiger, 1);
		}

		// The stored integer is cast to AnimalType without a range check.
		_selectedAnimalType = (AnimalType)CloudVariables.SelectedPlayerAnimal;
		HasLoaded = true;
		OnLoaded();
	}

	public static void Save()
	{
		CloudVariables.ItemsInventory = Trollpants.CloudOnce.Internal.Utils.CloudOnceUtils.ToBase64String(JsonUtility.ToJson(_items));
		// The cloud variable is always updated. The CloudManager save runs only when an instance
		// exists.
		if (Singleton<CloudManager>.Instance != null)
			Singleton<CloudManager>.Instance.Save();
	}

	public static void DebugClearAnimals()
	{
		_items.Animals.Clear();
	}

	public static void DebugClearPowerups()
	{
		_items.Powerups.Clear();
	}

	private static void OnAnimalLevelUp(AnimalType type, int level)
	{
		if (AnimalLevelUp != null)
		{
			AnimalLevelUp(type, level);
		}
	}

	private static void OnPowerupLevelUp(PowerupType type, int level)
	{
		if (PowerupLevelUp != null)
		{
			PowerupLevelUp(type, level);
		}
	}

	private static void OnLoaded()
	{
		if (Loaded != null)
		{
			Loaded();
		}
	}

	public static AnimalType? GetNextFreeAnimal()
	{
		// Picks the highest-level animal, other than the selected one, whose cooldown has
		// finished. On equal levels the first one found is kept.
		KeyValuePair<AnimalType, AnimalLevelInfo>? animal = null;
		foreach (var keyValuePair in _items.Animals)
		{
			if (keyValuePair.Value.StaminaCooldownFinishTime > DateTime.Now)
			{
				continue;
			}

			if (animal.HasValue && keyValuePair.Value.Level <= animal.Value.Value.Level)
			{
				continue;
			}

			if (keyValuePair.Key == SelectedAnimalType)
			{
				continue;
			}

			animal = keyValuePair;
		}

		if (animal == null)
			return null;

		// A Level 0 winner means no unlocked animal qualified, so null is returned.
		if (animal.Value.Value.Level < 1)
			return null;

		return animal.Value.Key;
	}

	private static void OnCoinsAmountChanged()
	{
		if (CoinsAmountChanged != null)
		{
			CoinsAmountChanged();
		}
	}

	private static void OnLifeAmountChanged()
	{
		if (LifeAmountChanged != null)
		{
			LifeAmountChanged();
		}
	}

	public static int GetLevelupsAvailable()
	{

		// Only the card count matters here, not coins. The result is the number of animals plus
		// powerups that have enough cards for their next level.
		int levelAnimals = 0;
		foreach (var keyValuePair in _items.Animals)
		{
			if (keyValuePair.Value.Level >= AnimalsMaxLevel)
			{
				continue;
			}

			bool hasEnoughCards = keyValuePair.Value.Amount >= LevelUpCardsRequiredAnimals[keyValuePair.Value.Level];
			if(hasEnoughCards)
				levelAnimals++;
		}

		int levelPowerups = 0;
		foreach (var keyValuePair in _items.Powerups)
		{
			if (keyValuePair.Value.Level >= PowerupsMaxLevel)
			{
				continue;
			}

			bool hasEnoughCards = keyValuePair.Value.Amount >= LevelUpCardsRequiredPowerups[keyValuePair.Value.Level];
			if(hasEnoughCards)
				levelPowerups++;
		}

		return levelAnimals + levelPowerups;
	}

	private static void OnAnimalItemsAdded()
	{
		if (AnimalItemsAdded != null)
		{
			AnimalItemsAdded();
		}
	}

	private static void OnPowerupItemsAdded()
	{
		if (PowerupItemsAdded != null)
		{
			PowerupItemsAdded();
		}
	}

	private static void OnSelectedanimalChanged()
	{
		if (SelectedanimalChanged != null)
		{
			SelectedanimalChanged();
		}
	}

	public static int GetNewAvailable()
	{
		// Counts unlocked items whose New flag is still set. Level 0 entries are ignored even
		// though New starts true.
		int newAnimal = _items.Animals.Count(o => o.Value.New && o.Value.Level >= 1);
		int newPower = _items.Powerups.Count(o => o.Value.New && o.Value.Level >= 1);

		return newAnimal + newPower;
	}

	private static void OnNewItemAquired()
	{
		var handler = NewItemAquired;
		if (handler != null) handler();
	}

	public static DateTime? GetAnimalsCooldownFirstFinished()
	{
		// If no animal is unlocked, this start value is returned as is.
		DateTime result = DateTime.MaxValue;

		foreach (var keyValuePair in _items.Animals)
		{
			if (keyValuePair.Value.Level == 0)
				continue;
			// One unlocked animal that is already off cooldown is enough to return null. Otherwise
			// the earliest finish time among unlocked animals is returned.
			if (keyValuePair.Value.StaminaCooldownFinishTime <= DateTime.Now)
			{
				return null;
			}

			if (keyValuePair.Value.StaminaCooldownFinishTime < result)
			{
				result = keyValuePair.Value.StaminaCooldownFinishTime;
			}
		}

		return result;
	}
	public static bool IsUnlockedItem(RewardBoxFactory.ItemHolder itemHolder)
	{
		// A type is unlocked only when it has an entry at Level 1 or higher.
		if (itemHolder.IsAnimal)
		{
			if (_items.Animals.ContainsKey(itemHolder.Animal))
				return _items.Animals[itemHolder.Animal].Level>=1;
			return false;
		}
		else
		{
			if (_items.Powerups.ContainsKey(itemHolder.Powerup))
				return _items.Powerups[itemHolder.Powerup].Level>=1;
			return false;
		}
	}

	public static Color32 GetRarityColor(string rarity)
	{
		switch (rarity)
		{
			case "Normal": return new Color32(255, 255, 255, 255);
			case "Rare": return new Color32(234, 255,   43, 255);
			case "Epic": return new Color32(255,  31,   31, 255);
			case "Legendary": return new Color32(181, 0, 187, 255);
		}
		// Any rarity string not listed above, including null, gets the same white as Normal.
		return new Color32(255, 255, 255, 255);
	}

	public static void ClearEvents()
	{
		// All subscribers are dropped, so listeners must subscribe again after this call.
		Loaded = null;
		CoinsAmountChanged = null;
		LifeAmountChanged = null;
		AnimalLevelUp = null;
		PowerupLevelUp = null;
		AnimalItemsAdded = null;
		PowerupItemsAdded = null;
		SelectedanimalChanged = null;
		NewItemAquired = null;
	}
}
