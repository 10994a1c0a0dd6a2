/*
 * Singleton table of five distance rows, each built from four strings that the row class parses,
 * created once when Instance is first read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Google2u;

namespace Google2u
{
	public sealed class GSDistanceConfig : IGoogle2uDB
	{
		private class NestedGSDistanceConfig
		{
			static NestedGSDistanceConfig () { }
			internal static readonly GSDistanceConfig instance = new GSDistanceConfig ();
		}
		
		/// <summary>
		/// Rows keeps the order of the Add calls in the constructor, so index 0 is the first row.
		/// </summary>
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
		
	}
}
