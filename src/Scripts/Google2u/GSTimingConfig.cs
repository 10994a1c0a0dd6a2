/*
 * Holds a fixed table of four named timing rows, filled with string values when the single shared
 * instance is first built, and looks rows up by enum or by name. Each lookup turns the enum or
 * name into its ordinal and uses it as an index into Rows, so rowIds, rowNames and the order of
 * the Add calls must stay aligned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Google2u
{
	public sealed class GSTimingConfig : IGoogle2uDB
	{
		public enum rowIds {
			FreeBoxTime,
			PowerupBoxTime,
			SlotmachineAdTime,
			FreeLifesTime,
		};

		public string[] rowNames = new string[] {
			"FreeBoxTime",
			"PowerupBoxTime",
			"SlotmachineAdTime",
			"FreeLifesTime",
		};

		public List<GSTimingConfigRow> Rows = new List<GSTimingConfigRow>();

		private GSTimingConfig()
		{
			 Rows.Add(new GSTimingConfigRow("FreeBoxTime", "300"));
			 Rows.Add(new GSTimingConfigRow("PowerupBoxTime", "0"));
			 Rows.Add(new GSTimingConfigRow("SlotmachineAdTime", "0"));
			 Rows.Add(new GSTimingConfigRow("FreeLifesTime", "480"));
		}
		
		public static GSTimingConfig Instance
		{
			get {
				return NestedGSTimingConfig.instance;
			}
		}
		
		/// <summary>
		/// The empty static constructor keeps the runtime from running the field initializer early,
		/// so the shared instance is built on the first read of Instance.
		/// </summary>
		private class NestedGSTimingConfig
		{
			static NestedGSTimingConfig()
			{
			}			
			internal static readonly GSTimingConfig instance = new GSTimingConfig();
		}
		
		public IGoogle2uRow GetGenRow(string in_RowString) 
		{
			IGoogle2uRow row = null;
			try
			{
				// Enum.Parse here is case-sensitive; an unknown name such as "freeboxtime" throws
				// ArgumentException, which is logged, and null is returned.
				row = Rows[(int)Enum.Parse(typeof(GSTimingConfig.rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return row;
		}

		public IGoogle2uRow GetGenRow(GSTimingConfig.rowIds in_RowID)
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

		public GSTimingConfigRow GetRow(GSTimingConfig.rowIds in_RowID)
		{
			GSTimingConfigRow row = null;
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

		public GSTimingConfigRow GetRow(string in_RowString)
		{
			GSTimingConfigRow row = null;
			try
			{
				row = Rows[(int)Enum.Parse(typeof(GSTimingConfig.rowIds), in_RowString)];
			}
			catch (ArgumentException)
			{
				Debug.LogError(in_RowString + " is not a member of the rowIds enumeration.");
			}
			return row;
		}
	}
}
