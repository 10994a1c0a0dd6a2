/*
 * One achievement row: the ID argument is dropped, and only the gold amount, parsed from text, is
 * kept.
 */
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
			// NumberStyles.Any with the invariant culture also accepts separators and signs, so
			// "1,000" gives 1000. On failure only an error is logged, and the field stays 0.
			if (Int32.TryParse(__GoldForAchivemente, NumberStyles.Any, CultureInfo.InvariantCulture, out _GoldForAchivementeParser))
			{
				this._GoldForAchivemente = _GoldForAchivementeParser;
			}
			else
			{
				Debug.LogError("Failed To Convert _GoldForAchivemente string: " + __GoldForAchivemente + " to int");
			}
		}

		public override string ToString ()
		{
			string retVal = string.Empty;
			retVal += "{GoldForAchivemente : " + _GoldForAchivemente.ToString () + "} ";
			return retVal;
		}
	}
}
