using UnityEngine;
using System;
using System.Collections.Generic;
using Google2u;

namespace Google2u
{
	public sealed class GSDistanceConfig : IGoogle2uDB
	{
		public enum rowIds
		{
			Distance1,
			Distance2,
			Distance3,
			Distance4,
			Distance5,
		}
		private class NestedGSDistanceConfig
		{
			static NestedGSDistanceConfig () { }
			internal static readonly GSDistanceConfig instance = new GSDistanceConfig ();
		}
		
		public string[] rowNames = {
			"Distance1",
			"Distance2",
			"Distance3",
			"Distance4",
			"Distance5",
		};
		
		public List<GSDistanceConfigRow> Rows = new List<GSDistanceConfigRow>();
		
		private GSDistanceConfig()
		{
			Rows.Add ( new GSDistanceConfigRow("Distance1", "150", "60", "Small" ) );
			Rows.Add ( new GSDistanceConfigRow("Distance2", "200", "0", "Normal" ) );
			Rows.Add ( new GSDistanceConfigRow("Distance3", "250", "0", "Small" ) );
			Rows.Add ( new GSDistanceConfigRow("Distance4", "300", "0", "Normal" ) );
			Rows.Add ( new GSDistanceConfigRow("Distance5", "400", "0", "Big" ) );
		}

		public static GSDistanceConfig Instance
		{
			get
			{
				return NestedGSDistanceConfig.instance;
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
		
		public GSDistanceConfigRow GetRow ( rowIds in_RowID )
		{
			GSDistanceConfigRow retVal = null;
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
		
		public GSDistanceConfigRow GetRow ( string in_RowString )
		{
			GSDistanceConfigRow retVal = null;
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
