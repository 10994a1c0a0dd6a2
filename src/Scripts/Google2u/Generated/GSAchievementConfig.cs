/*
 * Keeps the achievement rows in one lazily built instance; GetRow looks a row up by its rowIds
 * value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Google2u;

namespace Google2u
{
	public sealed class GSAchievementConfig : IGoogle2uDB
	{
		public enum rowIds
		{
			EscapeTheZoo,
			ReachTheCity,
			ReachThePark,
		}
		private class NestedGSAchievementConfig
		{
			/// <summary>
			/// The empty static constructor keeps the instance from being built before the nested
			/// class is first touched, which is the first Instance read.
			/// </summary>
			static NestedGSAchievementConfig () { }
			internal static readonly GSAchievementConfig instance = new GSAchievementConfig ();
		}
		
		public List<GSAchievementConfigRow> Rows = new List<GSAchievementConfigRow>();
		
		private GSAchievementConfig()
		{
			// Add order must follow rowIds, because GetRow uses the enum value as the list index:
			// ReachTheCity (1) gives Rows[1].
			Rows.Add ( new GSAchievementConfigRow("EscapeTheZoo", "100" ) );
			Rows.Add ( new GSAchievementConfigRow("ReachTheCity", "250" ) );
			Rows.Add ( new GSAchievementConfigRow("ReachThePark", "500" ) );
		}

		public static GSAchievementConfig Instance
		{
			get
			{
				return NestedGSAchievementConfig.instance;
			}
		}
		
		public GSAchievementConfigRow GetRow ( rowIds in_RowID )
		{
			GSAchievementConfigRow retVal = null;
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
		
	}
}
