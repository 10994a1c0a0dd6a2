/*
 * Holds a fixed table of four tutorial reward boxes, built in code from string cells, and serves
 * its rows by enum value or by name. Each row's constructor parses the numeric cells as
 * invariant-culture integers and splits the list cells on "|". The database is a lazily created
 * singleton. Its rows must stay in rowIds order, because every lookup turns an id into a list
 * index through its enum value.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Google2u
{
	[Serializable]
	public class GSTutorialBoxConfigRow : IGoogle2uRow
	{

		
		public int _UnlockAfterLevel;
		public int _OpenTimeSeconds;
		public int _Coins;
		public int _Lifes;
		public List<string> _Powerups = new List<string>();
		public List<string> _Animals = new List<string>();
		 
		public GSTutorialBoxConfigRow(string __ID,
			string __UnlockAfterLevel, 
			string __OpenTimeSeconds, 
			string __Coins, 
			string __Lifes, 
			string __Powerups, 
			string __Animals)
		{
			

			int tmp__UnlockAfterLevel;
			// NumberStyles.Any allows signs, whitespace, thousands separators and currency
			// symbols. A cell that still fails to parse leaves the field at 0 and only logs, so
			// construction never stops on a bad number.
			if (Int32.TryParse(__UnlockAfterLevel, NumberStyles.Any, CultureInfo.InvariantCulture, out tmp__UnlockAfterLevel)) 
			{ 
				_UnlockAfterLevel = tmp__UnlockAfterLevel; 
			} 
			else 
			{ 
				Debug.LogError("Failed To Convert _UnlockAfterLevel string: " + __UnlockAfterLevel + " to int");        
			}
				
			

			int tmp__OpenTimeSeconds;
			if (Int32.TryParse(__OpenTimeSeconds, NumberStyles.Any, CultureInfo.InvariantCulture, out tmp__OpenTimeSeconds)) 
			{ 
				_OpenTimeSeconds = tmp__OpenTimeSeconds; 
			} 
			else 
			{ 
				Debug.LogError("Failed To Convert _OpenTimeSeconds string: " + __OpenTimeSeconds + " to int");        
			}
				
			

			int tmp__Coins;
			if (Int32.TryParse(__Coins, NumberStyles.Any, CultureInfo.InvariantCulture, out tmp__Coins)) 
			{ 
				_Coins = tmp__Coins; 
			} 
			else 
			{ 
				Debug.LogError("Failed To Convert _Coins string: " + __Coins + " to int");        
			}
				
			

			int tmp__Lifes;
			if (Int32.TryParse(__Lifes, NumberStyles.Any, CultureInfo.InvariantCulture, out tmp__Lifes)) 
			{ 
				_Lifes = tmp__Lifes; 
			} 
			else 
			{ 
				Debug.LogError("Failed To Convert _Lifes string: " + __Lifes + " to int");        
			}
				
			
			

			// Empty pieces are dropped and each piece is trimmed. So "Dash|Dash" gives two "Dash"
			// entries, with duplicates kept, and an empty cell gives an empty list.
			string[] Powerupsstrings = __Powerups.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < Powerupsstrings.Length; i++)
			{
				_Powerups.Add(Powerupsstrings[i].Trim());
			}
			

			string[] Animalsstrings = __Animals.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < Animalsstrings.Length; i++)
			{
				_Animals.Add(Animalsstrings[i].Trim());
			}
			
		}

		/// <summary>
		/// Six columns, matching indices 0 to 5 of GetStringDataByIndex; the ID is not among them.
		/// </summary>
		public int Length {
			get {
				return 6;
			}
		}

		public string this [int i] {
			get {
				return GetStringDataByIndex (i);
			}
		}

		/// <summary>
		/// An index outside 0 to 5 returns the empty string rather than throwing. List columns are
		/// joined back with commas instead of "|", so "Panda|Tiger" reads back as "Panda,Tiger".
		/// </summary>
		public string GetStringDataByIndex(int index){
			var returnval = string.Empty;
			switch(index){
			case 0:
				returnval = _UnlockAfterLevel.ToString();
				break;
			case 1:
				returnval = _OpenTimeSeconds.ToString();
				break;
			case 2:
				returnval = _Coins.ToString();
				break;
			case 3:
				returnval = _Lifes.ToString();
				break;
			case 4:
				returnval = string.Join(",", _Powerups);
				break;
			case 5:
				returnval = string.Join(",", _Animals);
				break;
			}
			return returnval;
		}

		/// <summary>
		/// Column names are matched exactly and are case-sensitive; an unknown name returns the
		/// empty string.
		/// </summary>
		public string GetStringData(string colID){
			var returnval = string.Empty;
			switch(colID){
			case "UnlockAfterLevel":
				returnval = _UnlockAfterLevel.ToString();
				break;
			case "OpenTimeSeconds":
				returnval = _OpenTimeSeconds.ToString();
				break;
			case "Coins":
				returnval = _Coins.ToString();
				break;
			case "Lifes":
				returnval = _Lifes.ToString();
				break;
			case "Powerups":
				returnval = string.Join(",", _Powerups);
				break;
			case "Animals":
				returnval = string.Join(",", _Animals);
				break;
			}
			return returnval;
		}
		
		public override string ToString() {
			string returnVal = string.Empty;
			returnVal += "{UnlockAfterLevel : " + _UnlockAfterLevel.ToString() + "} ";
			returnVal += "{OpenTimeSeconds : " + _OpenTimeSeconds.ToString() + "} ";
			returnVal += "{Coins : " + _Coins.ToString() + "} ";
			returnVal += "{Lifes : " + _Lifes.ToString() + "} ";
			returnVal += "{Powerups : " + string.Join(",", _Powerups) + "} ";
			returnVal += "{Animals : " + string.Join(",", _Animals) + "} ";
			return returnVal;
		}
	}
	
	public sealed class GSTutorialBoxConfig : IGoogle2uDB
	{
		public enum rowIds {
			Box1,
			Box2,
			Box3,
			Box4,
		};

		/// <summary>
		/// Kept in the same order as rowIds, so a name's position equals its enum value.
		/// </summary>
		public string[] rowNames = new string[] {
			"Box1",
			"Box2",
			"Box3",
			"Box4",
		};

		public List<GSTutorialBoxConfigRow> Rows = new List<GSTutorialBoxConfigRow>();

		private GSTutorialBoxConfig()
		{
			 // The order matters: Box1 must sit at index 0 and Box4 at index 3, because every
			 // lookup indexes Rows by the rowIds value.
			 Rows.Add(new GSTutorialBoxConfigRow("Box1", "0", "2", "100", "5", "Dash|Dash", "Tiger"));
			 Rows.Add(new GSTutorialBoxConfigRow("Box2", "1", "3", "20", "3", "RescueRing", "Panda|Tiger"));
			 Rows.Add(new GSTutorialBoxConfigRow("Box3", "2", "4", "500", "2", "Shield", "Tiger|Tiger|Tiger"));
			 Rows.Add(new GSTutorialBoxConfigRow("Box4", "3", "5", "1000", "1", "Dash|Dash|Dash", "Penguin"));
		}
		
		public static GSTutorialBoxConfig Instance
		{
			get {
				return NestedGSTutorialBoxConfig.instance;
			}
		}
		
		/// <summary>
		/// The empty static constructor keeps this type from being marked beforefieldinit. As a
		/// result, the instance is created only when Instance is first read, and the runtime
		/// creates it exactly once.
		/// </summary>
		private class NestedGSTutorialBoxConfig
		{
			static NestedGSTutorialBoxConfig()
			{
			}			
			internal static readonly GSTutorialBoxConfig instance = new GSTutorialBoxConfig();
		}
		
		/// <summary>
		/// Enum.Parse is case-sensitive here. A null or unknown name raises ArgumentException,
		/// which is logged and returned as null. A numeric string such as "2" also parses, as enum
		/// value 2.
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString) 
		{
			IGoogle2uRow row = null;
			try
			{
				row = Rows[(int)Enum.Parse(typeof(GSTutorialBoxConfig.rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return row;
		}

		/// <summary>
		/// Same lookup with a typed id; the enum value is used directly as the list index.
		/// </summary>
		public IGoogle2uRow GetGenRow(GSTutorialBoxConfig.rowIds in_RowID)
		{
			IGoogle2uRow row = null;
			try
			{
				row = Rows[(int)(in_RowID)];
			}
			catch (System.Collections.Generic.KeyNotFoundException _Ex)
			{
				Debug.LogError(in_RowID + " not found: " + _Ex.Message);
			}
			return row;
		}

		/// <summary>
		/// These return the concrete row type, so callers can read fields such as _Coins without
		/// casting from IGoogle2uRow.
		/// </summary>
		public GSTutorialBoxConfigRow GetRow(GSTutorialBoxConfig.rowIds in_RowID)
		{
			GSTutorialBoxConfigRow row = null;
			try
			{
				row = Rows[(int)(in_RowID)];
			}
			catch (System.Collections.Generic.KeyNotFoundException _Ex)
			{
				Debug.LogError(in_RowID + " not found: " + _Ex.Message);
			}
			return row;
		}

		public GSTutorialBoxConfigRow GetRow(string in_RowString)
		{
			GSTutorialBoxConfigRow row = null;
			try
			{
				row = Rows[(int)Enum.Parse(typeof(GSTutorialBoxConfig.rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return row;
		}
	}
}
