/*
 * Defines a two-column rarity row and a table of four rows, each pairing a rarity name with a
 * probability parsed from invariant-culture text. GSRarityConfig builds the rows once in its
 * private constructor and exposes them through Instance. Lookups by rowIds or by row name map to
 * list indexes in the order the rows were added.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using System;

namespace Google2u
{
	[System.Serializable]
	public class GSRarityConfigRow : IGoogle2uRow
	{
		public int Length { get { return 2; } }
		public string this[ int i ] { get { return GetStringDataByIndex( i ); } }
				
		private static Dictionary<string, int> FieldNameToRowIndexMapping;
		
		/// <summary>
		/// Index 0 gives the rarity name and 1 the probability; any other index returns an empty
		/// string.
		/// </summary>
		public string GetStringDataByIndex( int index ) 
		{ 
			string returnVal = string.Empty;
			
		    switch( index )
		    {
		    	case 0:
					returnVal = _Rarerity.ToString();
					break;
		    	case 1:
					returnVal = _Probability.ToString();
					break;
		    }
			
			return returnVal;
		}
			
		public string GetStringData( string colID ) 
		{ 
			string returnVal = string.Empty;
			
		    switch( colID )
		    {
		    	case "Rarerity":
					returnVal = _Rarerity.ToString();
					break;
		    	case "Probability":
					returnVal = _Probability.ToString();
					break;
		    }
			
			return returnVal;
		}

		public string _Rarerity;
		public float _Probability;
		
		/// <summary>
		/// The first argument, the row identifier, is not kept, and the rarity name is trimmed of
		/// surrounding whitespace.
		/// </summary>
		public GSRarityConfigRow (		
 string __ID
,
 string __Rarerity
,
 string __Probability
		) {
			_Rarerity = __Rarerity.Trim();

			float TempParsed = 0.0f;	
			// The invariant culture means "0.055" reads the same whatever the device locale. Text
			// that fails to parse leaves _Probability at 0 and logs an error.
			if( float.TryParse( __Probability,  NumberStyles.Any, CultureInfo.InvariantCulture, out TempParsed ) ) {
				_Probability = TempParsed;
			}
			else
			{
				Debug.LogError( "Failed To Convert _Probability string: " + __Probability + " to float" );
			}
		}

		public override string ToString() {
			string returnString = string.Empty;
			returnString += "{Rarerity : " + _Rarerity.ToString() + "} ";
			returnString += "{Probability : " + _Probability.ToString() + "} ";
			return returnString;
		}
	}
			
	public sealed class GSRarityConfig : IGoogle2uDB
	{
		public string[] rowNames = new string[]{
			"Rarity1",
			"Rarity2",
			"Rarity3",
			"Rarity4",
		};
		
		public enum rowIds
		{
			Rarity1,
			Rarity2,
			Rarity3,
			Rarity4,
		}
		
		public List<GSRarityConfigRow> Rows = new List<GSRarityConfigRow>();
		
		/// <summary>
		/// The four probabilities 0.74, 0.20, 0.055 and 0.005 add up to 1.0, up to float rounding.
		/// Rows go in rowIds order, so Rarity3 is index 2, the Epic row.
		/// </summary>
		private GSRarityConfig() {
			
			Rows.Add( new GSRarityConfigRow(
		                                   "Rarity1"
		                                    ,"Normal"
		                                    ,"0.74"
		                                   ) );
			
			Rows.Add( new GSRarityConfigRow(
		                                   "Rarity2"
		                                    ,"Rare"
		                                    ,"0.20"
		                                   ) );
			
			Rows.Add( new GSRarityConfigRow(
		                                   "Rarity3"
		                                    ,"Epic"
		                                    ,"0.055"
		                                   ) );
			
			Rows.Add( new GSRarityConfigRow(
		                                   "Rarity4"
		                                    ,"Legendary"
		                                    ,"0.005"
		                                   ) );
			
		}

		private class NestedGSRarityConfig {
			internal static readonly GSRarityConfig instance = new GSRarityConfig();
		}
		
		public static GSRarityConfig Instance {
			get {
				return NestedGSRarityConfig.instance;
			}
		}
		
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
		
		public GSRarityConfigRow GetRow( rowIds in_RowID ) {
			GSRarityConfigRow row = null;
			
			try{ 
				row = Rows[ (int) in_RowID ];
			}
			catch( KeyNotFoundException e){ Debug.LogError( in_RowID + " not found: " + e.Message );  }
			
			return row;
		}
		
		/// <summary>
		/// "Rarity4" parses to 3 and returns the Legendary row. Names outside rowIds, including
		/// rarity names such as "Epic", fail to parse and return null after logging.
		/// </summary>
		public GSRarityConfigRow GetRow( string in_RowString ) {
			GSRarityConfigRow row = null;
			
			try{ 
				row = Rows[ (int) System.Enum.Parse( typeof(rowIds), in_RowString ) ];
			}
			catch( System.ArgumentException  ){ Debug.LogError( in_RowString + " is not a member of the rowIds enumeration." );  }
			
			return row;
		}
		
	}
	
	
	
	
}
