/*
 * Turns one row of string cells into a typed record holding a trimmed rarity text and an integer
 * minimum level. It then returns both values as strings, either by position or by column name,
 * through the IGoogle2uRow members.
 */
using UnityEngine;
using System;
using System.Globalization;
using Google2u;

namespace Google2u
{
	[Serializable]
	public class GSAnimalConfigRow : IGoogle2uRow
	{
		public string _Rarity;
		public int _MinLevelReached;
		public GSAnimalConfigRow(
			string __Animal,
			string __Rarity,
			string __MinLevelReached
		)
		{
			this._Rarity = __Rarity.Trim();
			int _MinLevelReachedParser;
			// Parsing uses the invariant culture with NumberStyles.Any, so "12.0" yields 12, while
			// "12.5" or an empty cell fails; on failure _MinLevelReached keeps its default 0 and
			// an error is logged instead of thrown.
			if (Int32.TryParse(__MinLevelReached, NumberStyles.Any, CultureInfo.InvariantCulture, out _MinLevelReachedParser))
			{
				this._MinLevelReached = _MinLevelReachedParser;
			}
			else
			{
				Debug.LogError("Failed To Convert _MinLevelReached string: " + __MinLevelReached + " to int");
			}
		}

		public int Length { get { return 2; } }

		public string this[int i] { get { return GetStringDataByIndex ( i ); } }

		public string GetStringDataByIndex( int index)
		{
			string retVal = string.Empty;
			// Index 0 is the rarity and 1 is the level; any other index returns an empty string.
			switch ( index )
			{
				case 0:
					retVal = _Rarity.ToString();
					break;
				case 1:
					retVal = _MinLevelReached.ToString();
					break;
			}
			return retVal;
		}

		public string GetStringData(string colID)
		{
			string retVal = string.Empty;
			switch ( colID )
			{
				case "Rarity":
					retVal = _Rarity.ToString();
					break;
				case "MinLevelReached":
					retVal = _MinLevelReached.ToString();
					break;
			}
			return retVal;
		}

		public override string ToString ()
		{
			string retVal = string.Empty;
			retVal += "{Rarity : " + _Rarity.ToString () + "} ";
			retVal += "{MinLevelReached : " + _MinLevelReached.ToString () + "} ";
			return retVal;
		}
	}
}
