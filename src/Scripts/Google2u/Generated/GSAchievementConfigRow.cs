using UnityEngine;
using System;
using System.Globalization;
using Google2u;

namespace Google2u
{
	[Serializable]
	public class GSAchievementConfigRow : IGoogle2uRow
	{
		public int _GoldForAchivemente;
		public GSAchievementConfigRow(
			string __ID,
			string __GoldForAchivemente
		)
		{
			int _GoldForAchivementeParser;
			if (Int32.TryParse(__GoldForAchivemente, NumberStyles.Any, CultureInfo.InvariantCulture, out _GoldForAchivementeParser))
			{
				this._GoldForAchivemente = _GoldForAchivementeParser;
			}
			else
			{
				Debug.LogError("Failed To Convert _GoldForAchivemente string: " + __GoldForAchivemente + " to int");
			}
		}

		public int Length { get { return 1; } }

		public string this[int i] { get { return GetStringDataByIndex ( i ); } }

		public string GetStringDataByIndex( int index)
		{
			string retVal = string.Empty;
			switch ( index )
			{
				case 0:
					retVal = _GoldForAchivemente.ToString();
					break;
			}
			return retVal;
		}

		public string GetStringData(string colID)
		{
			string retVal = string.Empty;
			switch ( colID )
			{
				case "GoldForAchivemente":
					retVal = _GoldForAchivemente.ToString();
					break;
			}
			return retVal;
		}

		public override string ToString ()
		{
			string retVal = string.Empty;
			retVal += "{GoldForAchivemente : " + _GoldForAchivemente.ToString () + "} ";
			return retVal;
		}
	}
}
