/*
 * Singleton table of four area box rows, built from fixed strings the first time Instance is read;
 * each row is parsed by its row class.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Google2u;

namespace Google2u
{
	public sealed class GSAreaBoxConfig : IGoogle2uDB
	{
		private class NestedGSAreaBoxConfig
		{
			static NestedGSAreaBoxConfig () { }
			/// <summary>
			/// The empty static constructor on the nested class delays building the rows until the
			/// first access.
			/// </summary>
			internal static readonly GSAreaBoxConfig instance = new GSAreaBoxConfig ();
		}
		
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
		
	}
}
