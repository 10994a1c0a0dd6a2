/*
 * Holds a fixed table of box configuration rows, built once in the private constructor and shared
 * through a lazily created singleton. Callers look up a row by a rowIds value or by its name, and
 * both paths turn the enum into a list index. The position of each Rows.Add must therefore match
 * the order of the rowIds members. The string overloads log an error and return null when the name
 * does not parse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Google2u;

namespace Google2u
{
	public sealed class GSBoxConfig : IGoogle2uDB
	{
		public enum rowIds
		{
			Tutorial,
			Small,
			Normal,
			Big,
			Giant,
			Ultra,
			Diamond,
			Free,
			Slotmachine_1,
			Slotmachine_2,
			Slotmachine_3,
			Slotmachine_4,
			Slotmachine_5,
			None,
		}
		/// <summary>
		/// The explicit static constructor keeps the runtime from initializing instance early, so
		/// the table is built on the first read of Instance.
		/// </summary>
		private class NestedGSBoxConfig
		{
			static NestedGSBoxConfig () { }
			internal static readonly GSBoxConfig instance = new GSBoxConfig ();
		}
		
		/// <summary>
		/// Lists the rowIds names in the same order, without None.
		/// </summary>
		public string[] rowNames = {
			"Tutorial",
			"Small",
			"Normal",
			"Big",
			"Giant",
			"Ultra",
			"Diamond",
			"Free",
			"Slotmachine_1",
			"Slotmachine_2",
			"Slotmachine_3",
			"Slotmachine_4",
			"Slotmachine_5",
		};
		
		public List<GSBoxConfigRow> Rows = new List<GSBoxConfigRow>();
		
		private GSBoxConfig()
		{
			// Each row's first argument repeats its rowIds name, and its position in the list is
			// its enum value; for example, "Big" is the fourth Add, so it sits at index 3,
			// matching rowIds.Big.
			Rows.Add ( new GSBoxConfigRow("Tutorial", "0", "0", "0", "0", "0", "0", "0", "1", "Menu.Label.Chest.Tutorial", "Normal" ) );
			Rows.Add ( new GSBoxConfigRow("Small", "10800", "100", "200", "-2", "1", "2", "3", "1", "Menu.Label.Chest.Small", "Normal" ) );
			Rows.Add ( new GSBoxConfigRow("Normal", "21600", "200", "300", "0", "1", "3", "8", "1", "Menu.Label.Chest.Normal", "Normal" ) );
			Rows.Add ( new GSBoxConfigRow("Big", "43200", "300", "400", "1", "1", "4", "35", "2", "Menu.Label.Chest.Big", "Rare" ) );
			Rows.Add ( new GSBoxConfigRow("Giant", "64800", "800", "1200", "5", "5", "7", "150", "2", "Menu.Label.Chest.Giant", "Epic" ) );
			Rows.Add ( new GSBoxConfigRow("Ultra", "0", "1700", "2300", "10", "10", "14", "750", "3", "Menu.Label.Chest.Ultra", "Legendary" ) );
			Rows.Add ( new GSBoxConfigRow("Diamond", "0", "100", "200", "1", "2", "2", "8", "1", string.Empty, "Normal" ) );
			Rows.Add ( new GSBoxConfigRow("Free", "0", "50", "100", "-2", "1", "1", "1", "1", string.Empty, "Normal" ) );
			Rows.Add ( new GSBoxConfigRow("Slotmachine_1", "0", "5", "5", "0", "0", "0", "0", "0", string.Empty, "Normal" ) );
			Rows.Add ( new GSBoxConfigRow("Slotmachine_2", "0", "120", "100", "0", "0", "0", "0", "0", string.Empty, "Normal" ) );
			Rows.Add ( new GSBoxConfigRow("Slotmachine_3", "0", "250", "250", "0", "0", "0", "0", "0", string.Empty, "Normal" ) );
			Rows.Add ( new GSBoxConfigRow("Slotmachine_4", "0", "1000", "1000", "0", "0", "0", "0", "0", string.Empty, "Normal" ) );
			Rows.Add ( new GSBoxConfigRow("Slotmachine_5", "0", "100000", "100000", "0", "0", "0", "0", "0", string.Empty, "Normal" ) );
		}

		public static GSBoxConfig Instance
		{
			get
			{
				return NestedGSBoxConfig.instance;
			}
		}
		
		public IGoogle2uRow GetGenRow ( string in_RowString )
		{
			IGoogle2uRow retVal = null;
			try
			{
				retVal = Rows[ (int)Enum.Parse(typeof(rowIds), in_RowString) ];
			}
			catch ( ArgumentException e)
			{
				retVal = null;
				Debug.LogError (in_RowString + " is not a member of the rowIds enumeration.");
			}
			
			return retVal;
		}
		
		public IGoogle2uRow GetGenRow ( rowIds in_RowID )
		{
			IGoogle2uRow retVal = null;
			try
			{
				retVal = Rows[ (int)in_RowID ];
			}
			catch ( KeyNotFoundException e )
			{
				Debug.LogError(in_RowID + " not found: " + e.Message);
			}
			
			return retVal;
		}
		
		/// <summary>
		/// Casts the enum straight to an index into Rows, so the result is the row added at that
		/// position.
		/// </summary>
		public GSBoxConfigRow GetRow ( rowIds in_RowID )
		{
			GSBoxConfigRow retVal = null;
			try
			{
				retVal = Rows[ (int)in_RowID ];
			}
			catch ( KeyNotFoundException e )
			{
				Debug.LogError(in_RowID + " not found: " + e.Message);
			}
			
			return retVal;
		}
		
		/// <summary>
		/// Enum.Parse here is case-sensitive, so "Big" resolves to rowIds.Big and Rows[3]. "big" or
		/// an unknown name is caught as an ArgumentException, logged, and yields null.
		/// </summary>
		public GSBoxConfigRow GetRow ( string in_RowString )
		{
			GSBoxConfigRow retVal = null;
			try
			{
				retVal = Rows[ (int)Enum.Parse(typeof(rowIds), in_RowString) ];
			}
			catch ( ArgumentException e)
			{
				retVal = null;
				Debug.LogError (in_RowString + " is not a member of the rowIds enumeration.");
			}
			
			return retVal;
		}
		
	}
}
