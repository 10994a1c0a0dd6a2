/*
 * Converts one row of string cells into a record with an integer unlock level and a trimmed box
 * type text. It reads them back as strings by position (0 is the level, 1 is the type) or by
 * exact, case-sensitive column name.
 */
using UnityEngine;
using System;
using System.Globalization;
using Google2u;

namespace Google2u
{
	[Serializable]
	public class GSAreaBoxConfigRow : IGoogle2uRow
	{
		public int _UnlockAfterLevel;
		public string _BoxType;
		public GSAreaBoxConfigRow(
			string __ID,
			string __UnlockAfterLevel,
			string __BoxType
		)
		{
			int _UnlockAfterLevelParser;
			// TryParse with NumberStyles.Any and the invariant culture accepts separators, so
			// "1,000" gives 1000; a cell that fails leaves _UnlockAfterLevel at 0 and logs an
			// error rather than throwing.
			if (Int32.TryParse(__UnlockAfterLevel, NumberStyles.Any, CultureInfo.InvariantCulture, out _UnlockAfterLevelParser))
			{
				this._UnlockAfterLevel = _UnlockAfterLevelParser;
			}
			else
			{
				Debug.LogError("Failed To Convert _UnlockAfterLevel string: " + __UnlockAfterLevel + " to int");
			}
			// __BoxType must not be null, because Trim is called on it directly.
			this._BoxType = __BoxType.Trim();
		}

		public int Length { get { return 2; } }

		public string this[int i] { get { return GetStringDataByIndex ( i ); } }

		public string GetStringDataByIndex( int index)
		{
			string retVal = string.Empty;
			switch ( index )
			{
				case 0:
					retVal = _UnlockAfterLevel.ToString();
					break;
				case 1:
					retVal = _BoxType.ToString();
					break;
			}
			return retVal;
		}

		public string GetStringData(string colID)
		{
			string retVal = string.Empty;
			switch ( colID )
			{
				case "UnlockAfterLevel":
					retVal = _UnlockAfterLevel.ToString();
					break;
				case "BoxType":
					retVal = _BoxType.ToString();
					break;
			}
			return retVal;
		}

		public override string ToString ()
		{
			string retVal = string.Empty;
			retVal += "{UnlockAfterLevel : " + _UnlockAfterLevel.ToString () + "} ";
			retVal += "{BoxType : " + _BoxType.ToString () + "} ";
			return retVal;
		}
	}
}
