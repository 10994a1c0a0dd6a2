/*
 * Serializable row of box settings built from eleven strings. Eight are parsed as
 * invariant-culture integers and the last two are stored trimmed; the id argument is not kept. A
 * value that fails to parse is logged, its field stays at the default 0, and the row is still
 * created. ToString puts each field in braces for logging.
 */
using UnityEngine;
using System;
using System.Globalization;
using Google2u;

namespace Google2u
{
	[Serializable]
	public class GSBoxConfigRow : IGoogle2uRow
	{
		public int _OpenTimeSeconds;
		public int _CoinsMin;
		public int _CoinsMax;
		public int _LifesMin;
		public int _LifesMax;
		public int _ItemAmount;
		public int _ItemTotalCount;
		public int _MaxNewItems;
		public string _NameKey;
		public string _ForceRarity;
		public GSBoxConfigRow(
			string __ID,
			string __OpenTimeSeconds,
			string __CoinsMin,
			string __CoinsMax,
			string __LifesMin,
			string __LifesMax,
			string __ItemAmount,
			string __ItemTotalCount,
			string __MaxNewItems,
			string __NameKey,
			string __ForceRarity
		)
		{
			int _OpenTimeSecondsParser;
			// NumberStyles.Any with the invariant culture accepts " 1,200 " as 1200, "(5)" as -5
			// and "3.0" as 3, but rejects "3.5", because the fraction cannot be held by an int.
			if (Int32.TryParse(__OpenTimeSeconds, NumberStyles.Any, CultureInfo.InvariantCulture, out _OpenTimeSecondsParser))
			{
				this._OpenTimeSeconds = _OpenTimeSecondsParser;
			}
			else
			{
				// The error is only logged, so a row with a bad cell silently reads 0 here; the
				// log line shows the raw string that failed.
				Debug.LogError("Failed To Convert _OpenTimeSeconds string: " + __OpenTimeSeconds + " to int");
			}
			int _CoinsMinParser;
			if (Int32.TryParse(__CoinsMin, NumberStyles.Any, CultureInfo.InvariantCulture, out _CoinsMinParser))
			{
				this._CoinsMin = _CoinsMinParser;
			}
			else
			{
				Debug.LogError("Failed To Convert _CoinsMin string: " + __CoinsMin + " to int");
			}
			int _CoinsMaxParser;
			if (Int32.TryParse(__CoinsMax, NumberStyles.Any, CultureInfo.InvariantCulture, out _CoinsMaxParser))
			{
				this._CoinsMax = _CoinsMaxParser;
			}
			else
			{
				Debug.LogError("Failed To Convert _CoinsMax string: " + __CoinsMax + " to int");
			}
			int _LifesMinParser;
			if (Int32.TryParse(__LifesMin, NumberStyles.Any, CultureInfo.InvariantCulture, out _LifesMinParser))
			{
				this._LifesMin = _LifesMinParser;
			}
			else
			{
				Debug.LogError("Failed To Convert _LifesMin string: " + __LifesMin + " to int");
			}
			int _LifesMaxParser;
			if (Int32.TryParse(__LifesMax, NumberStyles.Any, CultureInfo.InvariantCulture, out _LifesMaxParser))
			{
				this._LifesMax = _LifesMaxParser;
			}
			else
			{
				Debug.LogError("Failed To Convert _LifesMax string: " + __LifesMax + " to int");
			}
			int _ItemAmountParser;
			if (Int32.TryParse(__ItemAmount, NumberStyles.Any, CultureInfo.InvariantCulture, out _ItemAmountParser))
			{
				this._ItemAmount = _ItemAmountParser;
			}
			else
			{
				Debug.LogError("Failed To Convert _ItemAmount string: " + __ItemAmount + " to int");
			}
			int _ItemTotalCountParser;
			if (Int32.TryParse(__ItemTotalCount, NumberStyles.Any, CultureInfo.InvariantCulture, out _ItemTotalCountParser))
			{
				this._ItemTotalCount = _ItemTotalCountParser;
			}
			else
			{
				Debug.LogError("Failed To Convert _ItemTotalCount string: " + __ItemTotalCount + " to int");
			}
			int _MaxNewItemsParser;
			if (Int32.TryParse(__MaxNewItems, NumberStyles.Any, CultureInfo.InvariantCulture, out _MaxNewItemsParser))
			{
				this._MaxNewItems = _MaxNewItemsParser;
			}
			else
			{
				Debug.LogError("Failed To Convert _MaxNewItems string: " + __MaxNewItems + " to int");
			}
			// The text columns are trimmed without a null check, so a null argument throws
			// NullReferenceException here, while a bad integer column only logs.
			this._NameKey = __NameKey.Trim();
			this._ForceRarity = __ForceRarity.Trim();
		}

		public override string ToString ()
		{
			string retVal = string.Empty;
			// Each field becomes a "{Name : value} " block, for example "{CoinsMin : 10} ", and
			// the result ends with a trailing space.
			retVal += "{OpenTimeSeconds : " + _OpenTimeSeconds.ToString () + "} ";
			retVal += "{CoinsMin : " + _CoinsMin.ToString () + "} ";
			retVal += "{CoinsMax : " + _CoinsMax.ToString () + "} ";
			retVal += "{LifesMin : " + _LifesMin.ToString () + "} ";
			retVal += "{LifesMax : " + _LifesMax.ToString () + "} ";
			retVal += "{ItemAmount : " + _ItemAmount.ToString () + "} ";
			retVal += "{ItemTotalCount : " + _ItemTotalCount.ToString () + "} ";
			retVal += "{MaxNewItems : " + _MaxNewItems.ToString () + "} ";
			retVal += "{NameKey : " + _NameKey.ToString () + "} ";
			retVal += "{ForceRarity : " + _ForceRarity.ToString () + "} ";
			return retVal;
		}
	}
}
