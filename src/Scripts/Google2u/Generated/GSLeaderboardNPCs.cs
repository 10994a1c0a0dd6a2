/*
 * Keeps the fixed leaderboard NPCs as rows of one lazily built instance; there is no lookup by ID,
 * so callers read Rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Google2u;

namespace Google2u
{
	public sealed class GSLeaderboardNPCs : IGoogle2uDB
	{
		private class NestedGSLeaderboardNPCs
		{
			/// <summary>
			/// The empty static constructor delays building the instance until the nested class is
			/// first used, which is the first Instance read.
			/// </summary>
			static NestedGSLeaderboardNPCs () { }
			internal static readonly GSLeaderboardNPCs instance = new GSLeaderboardNPCs ();
		}
		
		public List<GSLeaderboardNPCsRow> Rows = new List<GSLeaderboardNPCsRow>();
		
		private GSLeaderboardNPCs()
		{
			// Rows are added from the highest score, 1500, down to 50.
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
		
	}
}
