/*
 * One NPC row: the name is kept trimmed and the score is parsed as an int, while the ID argument
 * is dropped.
 */
using UnityEngine;
using System;
using System.Globalization;
using Google2u;

namespace Google2u
{
	[Serializable]
	public class GSLeaderboardNPCsRow : IGoogle2uRow
	{
		public string _Name;
		public int _Score;
		public GSLeaderboardNPCsRow(
			string __ID,
			string __Name,
			string __Score
		)
		{
			// A null name throws here, because Trim is called on it.
			this._Name = __Name.Trim();
			int _ScoreParser;
			// A score that fails to parse is only logged, leaving _Score at 0.
			if (Int32.TryParse(__Score, NumberStyles.Any, CultureInfo.InvariantCulture, out _ScoreParser))
			{
				this._Score = _ScoreParser;
			}
			else
			{
				Debug.LogError("Failed To Convert _Score string: " + __Score + " to int");
			}
		}

		public override string ToString ()
		{
			string retVal = string.Empty;
			retVal += "{Name : " + _Name.ToString () + "} ";
			retVal += "{Score : " + _Score.ToString () + "} ";
			return retVal;
		}
	}
}
