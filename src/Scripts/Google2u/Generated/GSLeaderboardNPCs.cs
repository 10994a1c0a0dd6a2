using UnityEngine;
using System;
using System.Collections.Generic;
using Google2u;

namespace Google2u
{
	public sealed class GSLeaderboardNPCs : IGoogle2uDB
	{
		public enum rowIds
		{
			NPC1,
			NPC2,
			NPC3,
			NPC4,
			NPC5,
			NPC6,
			NPC7,
			NPC8,
			NPC9,
		}
		private class NestedGSLeaderboardNPCs
		{
			static NestedGSLeaderboardNPCs () { }
			internal static readonly GSLeaderboardNPCs instance = new GSLeaderboardNPCs ();
		}
		
		public string[] rowNames = {
			"NPC1",
			"NPC2",
			"NPC3",
			"NPC4",
			"NPC5",
			"NPC6",
			"NPC7",
			"NPC8",
			"NPC9",
		};
		
		public List<GSLeaderboardNPCsRow> Rows = new List<GSLeaderboardNPCsRow>();
		
		private GSLeaderboardNPCs()
		{
			Rows.Add ( new GSLeaderboardNPCsRow("NPC1", "Zookeeper Joe", "1500" ) );
			Rows.Add ( new GSLeaderboardNPCsRow("NPC2", "Lisa", "1200" ) );
			Rows.Add ( new GSLeaderboardNPCsRow("NPC3", "Max", "950" ) );
			Rows.Add ( new GSLeaderboardNPCsRow("NPC4", "Anna", "800" ) );
			Rows.Add ( new GSLeaderboardNPCsRow("NPC5", "Tom", "600" ) );
			Rows.Add ( new GSLeaderboardNPCsRow("NPC6", "Mia", "450" ) );
			Rows.Add ( new GSLeaderboardNPCsRow("NPC7", "Ben", "300" ) );
			Rows.Add ( new GSLeaderboardNPCsRow("NPC8", "Emma", "150" ) );
			Rows.Add ( new GSLeaderboardNPCsRow("NPC9", "Paul", "50" ) );
		}

		public static GSLeaderboardNPCs Instance
		{
			get
			{
				return NestedGSLeaderboardNPCs.instance;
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
		
		public GSLeaderboardNPCsRow GetRow ( rowIds in_RowID )
		{
			GSLeaderboardNPCsRow retVal = null;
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
		
		public GSLeaderboardNPCsRow GetRow ( string in_RowString )
		{
			GSLeaderboardNPCsRow retVal = null;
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
