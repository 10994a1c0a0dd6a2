/*
 * Holds a reward box's payout, timing and unlock state in a Unity-serializable form. The unlock
 * start is stored as a binary long behind the BeganOpening property, and TimeRemaining is derived
 * from it against the current UTC time. Item contents can be rolled lazily:
 * CheckGenerateBoxContent draws animals and powerups once from the box type's config row.
 * GetPossibleContent turns a config row into display strings for coin and life ranges, item count
 * and rarity.
 */
using System;
using System.Collections.Generic;
using Google2u;
using UnityEngine;
using _WildCity.Data;

namespace _WildCity.Rewards
{
	[Serializable]
	public class RewardBox
	{
		public class PossibleContent
		{
			public string Coins = "0";
			public string Lifes = "0";
			public string Items = "0";
			public string Rarity = string.Empty;

		}

		public string NameKey;
		public float TotalOpenTime;
		public int Level;
		public int Coins;
		public int Lives;
		public List<PowerupType> Powerups;
		public List<AnimalType> Animals;
		public bool IsUnlocking;
		public bool IsUnlocked;
		public bool IsTimeOverridden;
		public bool GenerateItemsOnOpen;
		public GSBoxConfig.rowIds BoxType;
		public bool IsEmptyBox = true;
		public bool New = true;
		public bool ObeyLevelRestrictions = true;

        public DateTime BeganOpening
        {
            // DateTime is kept as its ToBinary long because Unity does not serialize DateTime
            // fields.
            get { return DateTime.FromBinary(_beganOpeningTicks); }
            set { _beganOpeningTicks = value.ToBinary(); }
        }

        [SerializeField]
		private long _beganOpeningTicks;

		public float TimeRemaining
		{
			get
			{
				// Unlocked boxes report 0, and boxes not yet unlocking report float.MaxValue.
				if (IsUnlocked)
				{
					return 0;
				}

				if (!IsUnlocking)
				{
					return float.MaxValue;
				}

				// This goes negative once the time is up: 3600 s total, started 4000 s ago, gives
				// -400.
				return TotalOpenTime - (float)DateTime.UtcNow.Subtract(BeganOpening).TotalSeconds;
			}
		}

		public void CheckGenerateBoxContent()
		{
			if (GenerateItemsOnOpen)
			{
				// The flag is cleared first, so contents are rolled at most once per box.
				GenerateItemsOnOpen = false;
				List<AnimalType> animals;
				List<PowerupType> powerups;
				var boxConfig = GSBoxConfig.Instance.GetRow(BoxType);
				// Enum.Parse throws if the config string names no Rareness member.
				var forcedRareness = (Rareness)Enum.Parse(typeof(Rareness), boxConfig._ForceRarity);
				int maxNewItems = boxConfig._MaxNewItems;
				RewardBoxFactory.CalculateRandomItems(boxConfig._ItemAmount, boxConfig._ItemTotalCount, 
					forcedRareness, maxNewItems, ObeyLevelRestrictions, out powerups, out animals);
				Animals = animals;
				Powerups = powerups;
			}
		}

		public static RewardBox Empty
		{
			get
			{
				return new RewardBox();
			}
		}

		public RewardBox.PossibleContent GetPossibleContent()
		{
			return GetPossibleContent(BoxType);
		}

		public static RewardBox.PossibleContent GetPossibleContent(GSBoxConfig.rowIds boxType)
		{
			if (boxType == GSBoxConfig.rowIds.None)
			{
				return new PossibleContent();
			}

			var row = GSBoxConfig.Instance.GetRow(boxType);

			return new PossibleContent()
				{
					Coins = row._CoinsMin + (row._CoinsMin != row._CoinsMax ? "-" + row._CoinsMax : string.Empty),
					Lifes = Mathf.Max(row._LifesMin, 0) + (row._LifesMin != row._LifesMax ? "-" + row._LifesMax : string.Empty),
					Items = row._ItemTotalCount.ToString(),
					Rarity = row._ForceRarity
				};
		}

		public override string ToString()
		{
			if (IsEmptyBox)
			{
				return "Empty";
			}

			return
				string.Format(
					"TotalOpenTime: {0}, Level: {1}, Coins: {2}, Lives: {3}, Powerups: {4}, Animals: {5}, BeganOpening: {6}",
					TotalOpenTime, Level, Coins, Lives, Powerups, Animals, BeganOpening);
		}
	}
}
