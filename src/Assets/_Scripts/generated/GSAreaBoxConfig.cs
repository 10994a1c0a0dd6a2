using UnityEngine;
using System;
using System.Collections.Generic;
using Google2u;

namespace Google2u
{
	public sealed class GSAreaBoxConfig : IGoogle2uDB
	{
		public enum rowIds
		{
			Area1,
			Area2,
			Area3,
			Area4,
		}
		private class NestedGSAreaBoxConfig
		{
			static NestedGSAreaBoxConfig () { }
			internal static readonly GSAreaBoxConfig instance = new GSAreaBoxConfig ();
		}
		
		public string[] rowNames = {
			"Area1",
			"Area2",
			"Area3",
			"Area4",
		};
		
		public List<GSAreaBoxConfigRow> Rows = new List<GSAreaBoxConfigRow>();
		
		private GSAreaBoxConfig()
		{
			Rows.Add ( new GSAreaBoxConfigRow("Area1", "5", "Big" ) );
			Rows.Add ( new GSAreaBoxConfigRow("Area2", "10", "Giant" ) );
			Rows.Add ( new GSAreaBoxConfigRow("Area3", "15", "Big" ) );
			Rows.Add ( new GSAreaBoxConfigRow("Area4", "20", "Ultra" ) );
		}

		public static GSAreaBoxConfig Instance
		{
			get
			{
				return NestedGSAreaBoxConfig.instance;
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
		
		public GSAreaBoxConfigRow GetRow ( rowIds in_RowID )
		{
			GSAreaBoxConfigRow retVal = null;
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
		
		public GSAreaBoxConfigRow GetRow ( string in_RowString )
		{
			GSAreaBoxConfigRow retVal = null;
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
