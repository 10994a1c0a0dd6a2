/*
 * Parses one row of string cells into a record with an integer distance threshold, an integer
 * override time and a trimmed box type. It returns the three values as strings, by position or by
 * column name, through the IGoogle2uRow members. The two integer fields are parsed independently,
 * so one bad cell does not stop the other from being set.
 */
using UnityEngine;
using System;
using System.Globalization;
using Google2u;

namespace Google2u
{
	[Serializable]
	public class GSDistanceConfigRow : IGoogle2uRow
	{
		public int _UnlockAfterDistance;
		public int _OverrideUnlockTime;
		public string _BoxType;
		public GSDistanceConfigRow(
			string __ID,
			string __UnlockAfterDistance,
			string __OverrideUnlockTime,
			string __BoxType
		)
		{
			int _UnlockAfterDistanceParser;
			// NumberStyles.Any with the invariant culture accepts forms such as " -5 " or "2,500"
			// (giving 2500) but rejects "2.5"; on failure the field stays 0 and an error is
			// logged.
			if (Int32.TryParse(__UnlockAfterDistance, NumberStyles.Any, CultureInfo.InvariantCulture, out _UnlockAfterDistanceParser))
			{
				this._UnlockAfterDistance = _UnlockAfterDistanceParser;
			}
			else
			{
				Debug.LogError("Failed To Convert _UnlockAfterDistance string: " + __UnlockAfterDistance + " to int");
			}
			int _OverrideUnlockTimeParser;
			if (Int32.TryParse(__OverrideUnlockTime, NumberStyles.Any, CultureInfo.InvariantCulture, out _OverrideUnlockTimeParser))
			{
				this._OverrideUnlockTime = _OverrideUnlockTimeParser;
			}
			else
			{
				Debug.LogError("Failed To Convert _OverrideUnlockTime string: " + __OverrideUnlockTime + " to int");
			}
			this._BoxType = __BoxType.Trim();
		}

		public int Length { get { return 3; } }

		public string this[int i] { get { return GetStringDataByIndex ( i ); } }

		/// <summary>
		/// Indices 0, 1 and 2 follow the constructor's value order; any other index, including a
		/// negative one, returns an empty string.
		/// </summary>
		public string GetStringDataByIndex( int index)
		{
			string retVal = string.Empty;
			switch ( index )
			{
				case 0:
					retVal = _UnlockAfterDistance.ToString();
					break;
				case 1:
					retVal = _OverrideUnlockTime.ToString();
					break;
				case 2:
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
				case "UnlockAfterDistance":
					retVal = _UnlockAfterDistance.ToString();
					break;
				case "OverrideUnlockTime":
					retVal = _OverrideUnlockTime.ToString();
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
			retVal += "{UnlockAfterDistance : " + _UnlockAfterDistance.ToString () + "} ";
			retVal += "{OverrideUnlockTime : " + _OverrideUnlockTime.ToString () + "} ";
			retVal += "{BoxType : " + _BoxType.ToString () + "} ";
			return retVal;
		}
	}
}
