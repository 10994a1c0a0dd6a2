/*
 * Serves a fixed table of two level-up configuration rows, built in a private constructor and
 * shared through one instance held in a nested class's static field. Each row gets a name and two
 * comma-separated number lists as text, handed to GSLevelUpConfigRow. Lookups by rowIds or by name
 * become a list index, so rows must be added in the same order as the enum.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Google2u
{
	public sealed class GSLevelUpConfig : IGoogle2uDB
	{
		public string[] rowNames = new string[]{
			"ConfigAnimals",
			"ConfigPowerups",
		};
		
		public enum rowIds
		{
			ConfigAnimals,
			ConfigPowerups,
		}
		
		/// <summary>
		/// The index in this list equals the rowIds value: ConfigAnimals is 0 and ConfigPowerups is
		/// 1.
		/// </summary>
		public List<GSLevelUpConfigRow> Rows = new List<GSLevelUpConfigRow>();
		
		private GSLevelUpConfig() {
			
			Rows.Add( new GSLevelUpConfigRow(
		                                   "ConfigAnimals"
		                                    ,"1,5,10,20,30,50,75,100,250,500"
		                                    ,"500,1000,2000,4000,8000,15000,30000,60000,150000"
		                                   ) );
			
			Rows.Add( new GSLevelUpConfigRow(
		                                   "ConfigPowerups"
		                                    ,"1,5,25,100,300"
		                                    ,"1000,3000,20000,80000"
		                                   ) );
			
		}

		private class NestedGSLevelUpConfig {
			internal static readonly GSLevelUpConfig instance = new GSLevelUpConfig();
		}
		
		public static GSLevelUpConfig Instance {
			get {
				return NestedGSLevelUpConfig.instance;
			}
		}
		
		/// <summary>
		/// Enum.Parse is case-sensitive here and also accepts numeric text: "1" gives
		/// ConfigPowerups, while "7" parses but Rows[7] throws ArgumentOutOfRangeException, an
		/// ArgumentException, so it is logged and null is returned.
		/// </summary>
		public IGoogle2uRow GetGenRow( string in_RowString ) {
			IGoogle2uRow row = null;
			
			try{ 
				row = Rows[ (int) System.Enum.Parse( typeof(rowIds), in_RowString ) ];
			}
			catch( System.ArgumentException  ){ Debug.LogError( in_RowString + " is not a member of the rowIds enumeration." );  }
			
			return row;
		}
		
		public IGoogle2uRow GetGenRow( rowIds in_RowID ) {
			IGoogle2uRow row = null;
			
			try{ 
				row = Rows[ (int) in_RowID ];
			}
			catch( KeyNotFoundException e){ Debug.LogError( in_RowID + " not found: " + e.Message );  }
			
			return row;
		}
		
		public GSLevelUpConfigRow GetRow( rowIds in_RowID ) {
			GSLevelUpConfigRow row = null;
			
			try{ 
				row = Rows[ (int) in_RowID ];
			}
			catch( KeyNotFoundException e){ Debug.LogError( in_RowID + " not found: " + e.Message );  }
			
			return row;
		}
		
		public GSLevelUpConfigRow GetRow( string in_RowString ) {
			GSLevelUpConfigRow row = null;
			
			try{ 
				row = Rows[ (int) System.Enum.Parse( typeof(rowIds), in_RowString ) ];
			}
			catch( System.ArgumentException  ){ Debug.LogError( in_RowString + " is not a member of the rowIds enumeration." );  }
			
			return row;
		}
		
	}
	
	
	
	
}
