/*
 * Defines a one-column row holding a list of floats parsed from comma-separated text, and a table
 * with a single row named Setting. GSSlotmachineConfig builds that row once and shares it through
 * Instance. GetRow(rowIds.Setting) and GetRow("Setting") both resolve to index 0.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using System;

namespace Google2u
{
	[System.Serializable]
	public class GSSlotmachineConfigRow : IGoogle2uRow
	{
		public int Length { get { return 1; } }
		public string this[ int i ] { get { return GetStringDataByIndex( i ); } }
				
		private static Dictionary<string, int> FieldNameToRowIndexMapping;
		
		/// <summary>
		/// Only index 0 exists. It rejoins the parsed floats with commas, so the text can differ
		/// from the source; 70.7250 comes back without its trailing zero.
		/// </summary>
		public string GetStringDataByIndex( int index ) 
		{ 
			string returnVal = string.Empty;
			
		    switch( index )
		    {
		    	case 0:
					returnVal = string.Join(",", _Probabilities);
					break;
		    }
			
			return returnVal;
		}
			
		public string GetStringData( string colID ) 
		{ 
			string returnVal = string.Empty;
			
		    switch( colID )
		    {
		    	case "Probabilities":
					returnVal = string.Join(",", _Probabilities);
					break;
		    }
			
			return returnVal;
		}

		public List<float> _Probabilities = new List<float>();
		
		public GSSlotmachineConfigRow (		
 string __ID
,
 string __Probabilities
		) {

			float TempParsedFloat = 0.0f;	

			// Empty entries are dropped before parsing. With the invariant culture '.' is the
			// decimal point, so "70.7250" reads as 70.725.
			string[] tempArray = __Probabilities.Split( ",".ToCharArray() , StringSplitOptions.RemoveEmptyEntries );
			for( int i = 0; i < tempArray.Length; i++ ) {
				if( float.TryParse(tempArray[i],  NumberStyles.Any, CultureInfo.InvariantCulture, out TempParsedFloat ) ) {
					_Probabilities.Add( TempParsedFloat );
				}
				else
				{
					// NaN fills the failed slot so the remaining values keep their positions.
					_Probabilities.Add( float.NaN );
					Debug.LogError( "Failed To Convert _Probabilities string: " + tempArray[i] + " to float" );
				}
			}
		}

		public override string ToString() {
			string returnString = string.Empty;
			returnString += "{Probabilities : " + string.Join(",", _Probabilities) + "} ";
			return returnString;
		}
	}
			
	public sealed class GSSlotmachineConfig : IGoogle2uDB
	{
		public string[] rowNames = new string[]{
			"Setting",
		};
		
		public enum rowIds
		{
			Setting,
		}
		
		public List<GSSlotmachineConfigRow> Rows = new List<GSSlotmachineConfigRow>();
		
		/// <summary>
		/// The five values 70.725, 19.5, 9, 0.75 and 0.025 add up to 100.
		/// </summary>
		private GSSlotmachineConfig() {
			
			Rows.Add( new GSSlotmachineConfigRow(
		                                   "Setting"
		                                    ,"70.7250,19.5,9,0.75,0.025"
		                                   ) );
			
		}

		private class NestedGSSlotmachineConfig {
			internal static readonly GSSlotmachineConfig instance = new GSSlotmachineConfig();
		}
		
		public static GSSlotmachineConfig Instance {
			get {
				return NestedGSSlotmachineConfig.instance;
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
		
		public GSSlotmachineConfigRow GetRow( rowIds in_RowID ) {
			GSSlotmachineConfigRow row = null;
			
			try{ 
				row = Rows[ (int) in_RowID ];
			}
			catch( KeyNotFoundException e){ Debug.LogError( in_RowID + " not found: " + e.Message );  }
			
			return row;
		}
		
		public GSSlotmachineConfigRow GetRow( string in_RowString ) {
			GSSlotmachineConfigRow row = null;
			
			try{ 
				row = Rows[ (int) System.Enum.Parse( typeof(rowIds), in_RowString ) ];
			}
			catch( System.ArgumentException  ){ Debug.LogError( in_RowString + " is not a member of the rowIds enumeration." );  }
			
			return row;
		}
		
	}
	
	
	
	
}
