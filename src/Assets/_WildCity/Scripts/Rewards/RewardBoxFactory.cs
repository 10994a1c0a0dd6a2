/*
 * Builds reward boxes from config rows and picks random animal and powerup cards for them.
 * CreateGenericRewardBox rolls coins and lives within a row's range and leaves the cards for
 * later, and CreateTutorialBox copies fixed contents from a tutorial row. CalculateRandomItems
 * chooses distinct cards, each with a rarity roll against GSRarityConfig thresholds, from an
 * ItemDatabase of cards not yet at max level, then fills the remaining count with extra copies of
 * those picks. ItemDatabase limits how many never-unlocked cards may appear, and ItemHolder with
 * its comparer lets picks be matched by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _WildCity.Data;
using ProceduralToolkit;
using UnityEngine;
using Random = UnityEngine.Random;

namespace _WildCity.Rewards
{
    public class RewardBoxFactory
    {
        /// <summary>
        /// An unknown boxType logs errors and falls back to the first config row and its name. An
        /// overrideUnlockTime above zero replaces the row's open time and sets IsTimeOverridden;
        /// onlyMinValue collapses each range to its minimum. Animals and powerups are not picked
        /// here: GenerateItemsOnOpen is set instead.
        /// </summary>
        public static RewardBox CreateGenericRewardBox(string boxType, int overrideUnlockTime = 0, bool obeyLevelRestrictions = true, bool onlyMinValue = false)
        {
            var boxDefenition = Google2u.GSBoxConfig.Instance.GetRow(boxType);
            if (boxDefenition == null)
            {
                Debug.LogError("Could not find a box configuration called " + boxType);
                Debug.LogError("returning first box instead");
                boxDefenition = Google2u.GSBoxConfig.Instance.Rows[0];
                boxType = Google2u.GSBoxConfig.Instance.rowNames[0];
            }

            // With onlyMinValue the range becomes min to min, so the amount is the minimum, raised
            // to 0 if negative.
            var lifes = CalculateAmount(boxDefenition._LifesMin, onlyMinValue ? boxDefenition._LifesMin : boxDefenition._LifesMax);
            var coins = CalculateAmount(boxDefenition._CoinsMin, onlyMinValue ? boxDefenition._CoinsMin : boxDefenition._CoinsMax);
            var openTime = boxDefenition._OpenTimeSeconds;
            if (overrideUnlockTime > 0)
                openTime = overrideUnlockTime;

            // Enum.Parse throws if the row name is not a member of rowIds.
            var boxRowType = (Google2u.GSBoxConfig.rowIds) Enum.Parse(typeof (Google2u.GSBoxConfig.rowIds), boxType);
            return new RewardBox
            {
                IsEmptyBox = false,
                Coins = coins,
                Lives = lifes,
                TotalOpenTime = openTime,
                BoxType = boxRowType,
                IsTimeOverridden = overrideUnlockTime > 0,
                GenerateItemsOnOpen = true,
                NameKey = boxDefenition._NameKey,
                ObeyLevelRestrictions = obeyLevelRestrictions
            };
        }

        /// <summary>
        /// An unknown name falls back to the first tutorial row. Contents are fixed by the row
        /// rather than rolled, and its open time cannot be overridden.
        /// </summary>
        public static RewardBox CreateTutorialBox(string boxName)
        {
            var boxDefenition = Google2u.GSTutorialBoxConfig.Instance.GetRow(boxName);
            if (boxDefenition == null)
            {
                Debug.LogError("Could not find a box configuration called " + boxName);
                Debug.LogError("returning first box instead");
                boxDefenition = Google2u.GSTutorialBoxConfig.Instance.Rows[0];
            }

            var lifes = boxDefenition._Lifes;
            var coins = boxDefenition._Coins;
            var openTime = boxDefenition._OpenTimeSeconds;

            var animals = new List<AnimalType>();
            var powerups = new List<PowerupType>();

            // Names that are not AnimalType members are skipped without error; a name listed twice
            // gives two cards.
            foreach (var animalName in boxDefenition._Animals)
            {
                if (Enum.IsDefined(typeof (AnimalType), animalName))
                    animals.Add((AnimalType) Enum.Parse(typeof (AnimalType), animalName));
            }
            foreach (var powerupName in boxDefenition._Powerups)
            {
                if (Enum.IsDefined(typeof (PowerupType), powerupName))
                    powerups.Add((PowerupType) Enum.Parse(typeof (PowerupType), powerupName));
            }

            return new RewardBox
            {
                IsEmptyBox = false,
                Lives = lifes,
                Coins = coins,
                Animals = animals,
                Powerups = powerups,
                TotalOpenTime = openTime,
                BoxType = Google2u.GSBoxConfig.rowIds.Tutorial,
                NameKey = Google2u.GSBoxConfig.Instance.GetRow("Tutorial")._NameKey
            };
        }

        /// <summary>
        /// itemAmount is the number of distinct picks and itemTotalCount the total number of cards.
        /// forceRare applies only to the first pick, and maxNewItems caps how many not-yet-unlocked
        /// cards may be picked. Both out lists stay empty when no item is left to offer.
        /// </summary>
        public static void CalculateRandomItems(int itemAmount, int itemTotalCount, Rareness forceRare, int maxNewItems, bool obeyLevelRestrictions, out List<PowerupType> powerups, out List<AnimalType> animals)
        {
            powerups = new List<PowerupType>();
            animals = new List<AnimalType>();

            var items = new ItemDatabase(maxNewItems, obeyLevelRestrictions);
            if( items.IsEmpty) return;
            var selectedItems = new List<ItemHolder>(itemAmount);

            var rarenessConfig = Google2u.GSRarityConfig.Instance.Rows;

            for (int i = 0; i < itemAmount; i++)
            {
                var r = Random.value;
                Debug.Log("XXX Rareness 1: " + r);
                // For the first pick a forced rarity replaces the roll with a value just below
                // that rarity's threshold.
                if (i == 0 && forceRare != Rareness.Normal)
                {

                    switch (forceRare)
                    {
                        case Rareness.Rare:
                            r = rarenessConfig[1]._Probability - .01f;
                            break;
                        case Rareness.Epic:
                            r = rarenessConfig[2]._Probability - .01f;
                            break;
                        case Rareness.Legendary:
                            r = rarenessConfig[3]._Probability - .01f;
                            break;
                    }

                }
                var rareness = Rareness.Normal;

                // Later checks override earlier ones, so r lands at the rarest tier whose
                // threshold it does not exceed: with thresholds 1, 0.3, 0.1, 0.02, r = 0.05 gives
                // Epic, and r above the first threshold stays Normal.
                if (r <= rarenessConfig[0]._Probability) rareness = Rareness.Normal;
                if (r <= rarenessConfig[1]._Probability) rareness = Rareness.Rare;
                if (r <= rarenessConfig[2]._Probability) rareness = Rareness.Epic;
                if (r <= rarenessConfig[3]._Probability) rareness = Rareness.Legendary;


                Debug.Log("XXX Rareness 2: " + r +  " -> " + rareness);
                // Passing the earlier picks keeps each distinct pick different by type when
                // possible.
                var selectedItem = items.GetItem(rareness, selectedItems);
                selectedItems.Add(selectedItem);

                if (selectedItem.IsAnimal)
                    animals.Add(selectedItem.Animal);
                else
                    powerups.Add(selectedItem.Powerup);
            }

            // A new card may reach at most one less than the cards needed at index 1 of
            // CardsRequired: with 4 required, at most 3 copies.
            var maxAnimalCards = Google2u.GSLevelUpConfig.Instance.GetRow(Google2u.GSLevelUpConfig.rowIds.ConfigAnimals)._CardsRequired[1] - 1;
            var maxPowerupCards = Google2u.GSLevelUpConfig.Instance.GetRow(Google2u.GSLevelUpConfig.rowIds.ConfigPowerups)._CardsRequired[1] - 1;

            // The distinct picks already count as cards; only the rest are filled with copies.
            itemTotalCount -= selectedItems.Count;
            // Each extra card copies a random earlier pick, and the loop ends early once no pick
            // may take more.
            for (int i = 0; i < itemTotalCount && selectedItems.Count > 0; i++)
            {
                var itemTypeHolder = ProceduralToolkit.RandomE.GetRandom(selectedItems);
                if (itemTypeHolder.IsAnimal)
                {
                    animals.Add(itemTypeHolder.Animal);
                    // The count includes the first copy, so with a cap of 3 a new animal leaves
                    // the pool when its third card is added.
                    if (itemTypeHolder.IsNew && animals.Count(o => o == itemTypeHolder.Animal) == maxAnimalCards)
                        selectedItems.Remove(itemTypeHolder);
                }
                else
                {
                    powerups.Add(itemTypeHolder.Powerup);
                    if (itemTypeHolder.IsNew && powerups.Count(o => o == itemTypeHolder.Powerup) == maxPowerupCards)
                        selectedItems.Remove(itemTypeHolder);
                }


            }
        }



        /// <summary>
        /// Lerps between min and max by a random fraction, clamps at 0 and rounds: min 10, max 20
        /// and a roll of 0.3 give 13.
        /// </summary>
        static int CalculateAmount(int min, int max)
        {

            return Mathf.RoundToInt(Mathf.Max(0f, Mathf.Lerp(min, max, Random.value)));
        }

        // Helper classes

        private class ItemDatabase
        {
            /// <summary>
            /// Candidates grouped by rarity; animals appear twice in each list.
            /// </summary>
            private Dictionary<Rareness, List<ItemHolder>> _items;
            /// <summary>
            /// Every candidate regardless of rarity, used when a rarity list has nothing to offer.
            /// </summary>
            private List<ItemHolder> _allItems;
            /// <summary>
            /// Counts down as not-yet-unlocked cards are handed out; at zero only unlocked cards
            /// are offered.
            /// </summary>
            private int _maxNewItems;
            public ItemDatabase(int maxNewItems, bool obeyLevelRestrictions)
            {
                _maxNewItems = maxNewItems;
                _items = new Dictionary<Rareness, List<ItemHolder>>(3);
                _items[Rareness.Normal] = new List<ItemHolder>();
                _items[Rareness.Rare] = new List<ItemHolder>();
                _items[Rareness.Epic] = new List<ItemHolder>();
                _items[Rareness.Legendary] = new List<ItemHolder>();
                _allItems = new List<ItemHolder>();


                // Powerups are skipped entirely once every powerup type is at max level.
                if (PlayerInventory.AllPowerupTypes.Select(t => PlayerInventory.GetPowerupInfo(t).Level).Any(l => l < PlayerInventory.PowerupsMaxLevel))
                {
                    for (int i = 0; i < Google2u.GSPowerupConfig.Instance.Rows.Count; i++)
                    {
                        // With level restrictions, rows needing a higher level than LevelReached
                        // are left out.
                        if (obeyLevelRestrictions && Trollpants.CloudOnce.CloudVariables.LevelReached < Google2u.GSPowerupConfig.Instance.Rows[i]._MinLevelReached) continue;
                        var rarity = Google2u.GSPowerupConfig.Instance.Rows[i]._Rarity;
                        var itemName = Google2u.GSPowerupConfig.Instance.rowNames[i];
                        // Config rows whose names are not PowerupType members are ignored.
                        if (!Enum.IsDefined(typeof(PowerupType), itemName)) continue;
                        var powerupType = (PowerupType)Enum.Parse(typeof(PowerupType), itemName);
                        var inv = PlayerInventory.GetPowerupInfo(powerupType);
                        // Powerups already at max level are never offered.
                        if (inv.Level == PlayerInventory.PowerupsMaxLevel) continue;

                        // A rarity string outside these four cases still reaches _allItems, but no
                        // rarity list.
                        switch (rarity)
                        {
                            case "Normal":
                                _items[Rareness.Normal].Add(new ItemHolder(powerupType));
                                break;
                            case "Rare":
                                _items[Rareness.Rare].Add(new ItemHolder(powerupType));
                                break;
                            case "Epic":
                                _items[Rareness.Epic].Add(new ItemHolder(powerupType));
                                break;
                            case "Legendary":
                                _items[Rareness.Legendary].Add(new ItemHolder(powerupType));
                                break;
                        }

                        _allItems.Add(new ItemHolder(powerupType));

                    }
                }


                if (PlayerInventory.AllAnimalTypes.Select(t => PlayerInventory.GetAnimalInfo(t).Level).Any(l => l < PlayerInventory.AnimalsMaxLevel))
                {


                    for (int i = 0; i < Google2u.GSAnimalConfig.Instance.Rows.Count; i++)
                    {
                        if (obeyLevelRestrictions && Trollpants.CloudOnce.CloudVariables.LevelReached < Google2u.GSAnimalConfig.Instance.Rows[i]._MinLevelReached) continue;
                        var rarity = Google2u.GSAnimalConfig.Instance.Rows[i]._Rarity;
                        var itemName = Google2u.GSAnimalConfig.Instance.rowNames[i];

                        if (!Enum.IsDefined(typeof (AnimalType), itemName)) continue;
                        var animalType = (AnimalType) Enum.Parse(typeof (AnimalType), itemName);

                        var inv = PlayerInventory.GetAnimalInfo(animalType);
                        if( inv.Level == PlayerInventory.AnimalsMaxLevel ) continue;

                        // Each animal is added twice, so it is twice as likely to be drawn as a
                        // powerup of the same rarity.
                        switch (rarity)
                        {
                            case "Normal":
                                _items[Rareness.Normal].Add(new ItemHolder(animalType));
                                _items[Rareness.Normal].Add(new ItemHolder(animalType)); // x2
                                break;
                            case "Rare":
                                _items[Rareness.Rare].Add(new ItemHolder(animalType));
                                _items[Rareness.Rare].Add(new ItemHolder(animalType)); // x2
                                break;
                            case "Epic":
                                _items[Rareness.Epic].Add(new ItemHolder(animalType));
                                _items[Rareness.Epic].Add(new ItemHolder(animalType)); // x2
                                break;
                            case "Legendary":
                                _items[Rareness.Legendary].Add(new ItemHolder(animalType));
                                _items[Rareness.Legendary].Add(new ItemHolder(animalType)); // x2
                                break;
                        }

                        _allItems.Add(new ItemHolder(animalType));
                        _allItems.Add(new ItemHolder(animalType)); // x2
                    }
                }
            }

            /// <summary>
            /// Draws one card of the requested rarity that differs from earlier picks; if none is
            /// left, it draws from all items, and if every item is excluded, it draws from the
            /// whole list, repeats and locked cards included.
            /// </summary>
            public ItemHolder GetItem(Rareness rareness, List<ItemHolder> alreadySelectedItems)
            {
                // Exclude already selected Items
                var candidates = _items[rareness].Where(s => !alreadySelectedItems.Contains(s, ItemHolder.AnimalPowerupComparer));
                // No new items left: only unlocked items
                if (_maxNewItems == 0) candidates = candidates.Where(PlayerInventory.IsUnlockedItem);

                // A null result means nothing of this rarity qualifies and triggers the fallback
                // below.
                var selectedItem = candidates.ToList().GetRandomOrNull();

                if (selectedItem == null)
                {
                    // Check all Items;
                    candidates = _allItems.Where(s => !alreadySelectedItems.Contains(s, ItemHolder.AnimalPowerupComparer));
                    if (_maxNewItems == 0) candidates = candidates.Where(PlayerInventory.IsUnlockedItem);

                    var candidateList = candidates.ToList();
                    // When every item is excluded, the whole list is used so a card is still
                    // returned.
                    if (candidateList.Count == 0) candidateList = new List<ItemHolder>(_allItems);
                    selectedItem = candidateList.GetRandom();
                }

                // A card the player has not unlocked is flagged IsNew and uses up one of the
                // allowed new items.
                if (!PlayerInventory.IsUnlockedItem(selectedItem))
                {
                    _maxNewItems--;
                    selectedItem.IsNew = true;
                }

                return selectedItem;
            }


            /// <summary>
            /// True when nothing at all could be offered, for example when every card is at max
            /// level.
            /// </summary>
            public bool IsEmpty
            {
                get { return _allItems.Count == 0; }
            }
        }
        /// <summary>
        /// Holds either an animal or a powerup, chosen by the constructor; the unused field keeps
        /// its default value.
        /// </summary>
        public class ItemHolder
        {
            public bool IsAnimal;
            public readonly AnimalType Animal;
            public readonly PowerupType Powerup;
            public bool IsNew;


            public ItemHolder(AnimalType animalType)
            {
                IsAnimal = true;
                Animal = animalType;
            }

            public ItemHolder(PowerupType powerupType)
            {
                IsAnimal = false;
                Powerup = powerupType;
            }

            /// <summary>
            /// One shared comparer instance, exposed through AnimalPowerupComparer.
            /// </summary>
            private static readonly IEqualityComparer<ItemHolder> AnimalPowerupComparerInstance = new AnimalPowerupEqualityComparer();

            public override string ToString()
            {
                return IsAnimal ? Animal.ToString() : Powerup.ToString();
            }

            public static IEqualityComparer<ItemHolder> AnimalPowerupComparer
            {
                get { return AnimalPowerupComparerInstance; }
            }

            private sealed class AnimalPowerupEqualityComparer : IEqualityComparer<ItemHolder>
            {
                public bool Equals(ItemHolder x, ItemHolder y)
                {
                    if (ReferenceEquals(x, y)) return true;
                    if (ReferenceEquals(x, null)) return false;
                    if (ReferenceEquals(y, null)) return false;
                    // Objects of a different runtime type never match, even with the same fields.
                    if (x.GetType() != y.GetType()) return false;
                    return x.IsAnimal == y.IsAnimal && x.Animal == y.Animal && x.Powerup == y.Powerup;
                }

                public int GetHashCode(ItemHolder obj)
                {
                    unchecked
                    {
                        // Both fields are combined, and the unused one is always the default, so
                        // equal items get equal hashes.
                        return ((int) obj.Animal*397) ^ (int) obj.Powerup;
                    }
                }
            }
            protected bool Equals(ItemHolder other)
            {
                return IsAnimal == other.IsAnimal && Animal == other.Animal && Powerup == other.Powerup;
            }

            /// <summary>
            /// Value equality by type, so List.Remove removes the first holder of the same animal
            /// or powerup.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                if (obj.GetType() != GetType()) return false;
                return Equals((ItemHolder) obj);
            }

            public override int GetHashCode()
            {

                unchecked
                {
                    return ((int) Animal*397) ^ (int) Powerup;
                }
            }
        }
    }
}
