/*
 * Lazily created singleton table of three animal rows, looked up by name through the rowIds enum.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Google2u;

namespace Google2u
{
	public sealed class GSAnimalConfig : IGoogle2uDB
	{
		public enum rowIds
		{
			Tiger,
			Panda,
			Penguin,
		}
		private class NestedGSAnimalConfig
		{
			/// <summary>
			/// An explicit static constructor makes sure the instance is built only when Instance
			/// is first read.
			/// </summary>
			static NestedGSAnimalConfig () { }
			internal static readonly GSAnimalConfig instance = new GSAnimalConfig ();
		}
		
		public string[] rowNames = {
			"Tiger",
			"Panda",
			"Penguin",
		};
		
		public List<GSAnimalConfigRow> Rows = new List<GSAnimalConfigRow>();
		
		private GSAnimalConfig()
		{
			Rows.Add ( new GSAnimalConfigRow("Tiger", "Normal", "0" ) );
			Rows.Add ( new GSAnimalConfigRow("Panda", "Rare", "1" ) );
			Rows.Add ( new GSAnimalConfigRow("Penguin", "Epic", "3" ) );
		}

		public static GSAnimalConfig Instance
		{
			get
			{
				return NestedGSAnimalConfig.instance;
			}
		}
		
		public GSAnimalConfigRow GetRow ( string in_RowString )
		{
			GSAnimalConfigRow retVal = null;
			try
			{
				// The parsed enum value is used as the list index, so rowIds must keep the same
				// order as the rows added in the constructor. An unknown name throws
				// ArgumentException, which is logged and turned into null.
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
