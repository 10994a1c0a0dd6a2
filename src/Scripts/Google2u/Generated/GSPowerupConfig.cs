/*
 * Defines a powerup configuration row type and a table of nine such rows built in code. Each row
 * constructor parses text fields into typed fields: a rarity name, a minimum level, a list of
 * per-level durations and a list of per-level values. Bad numbers are logged rather than thrown.
 * GSPowerupConfig builds its Rows once, in rowIds order, and is reached through Instance. Lookups
 * cast a rowIds value or a parsed name to a list index, and the string getters turn the parsed
 * fields back into text, joining lists with commas.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using System;

namespace Google2u
{
	[System.Serializable]
	public class GSPowerupConfigRow : IGoogle2uRow
	{
		/// <summary>
		/// Matches the four columns served by GetStringDataByIndex, indexes 0 to 3.
		/// </summary>
		public int Length { get { return 4; } }
		public string this[ int i ] { get { return GetStringDataByIndex( i ); } }
				
		private static Dictionary<string, int> FieldNameToRowIndexMapping;
		
		/// <summary>
		/// Any index outside 0 to 3 falls through the switch and returns an empty string rather
		/// than throwing.
		/// </summary>
		public string GetStringDataByIndex( int index ) 
		{ 
			string returnVal = string.Empty;
			
		    switch( index )
		    {
		    	case 0:
					returnVal = _Rarity.ToString();
					break;
		    	case 1:
					returnVal = _MinLevelReached.ToString();
					break;
		    	case 2:
					returnVal = string.Join(",", _DurationPerLevel);
					break;
		    	case 3:
					returnVal = string.Join(",", _LevelupValue1);
					break;
		    }
			
			return returnVal;
		}
			
		/// <summary>
		/// Column names must match exactly, case included; an unknown name returns an empty string.
		/// </summary>
		public string GetStringData( string colID ) 
		{ 
			string returnVal = string.Empty;
			
		    switch( colID )
		    {
		    	case "Rarity":
					returnVal = _Rarity.ToString();
					break;
		    	case "MinLevelReached":
					returnVal = _MinLevelReached.ToString();
					break;
		    	case "DurationPerLevel":
					returnVal = string.Join(",", _DurationPerLevel);
					break;
		    	case "LevelupValue1":
					returnVal = string.Join(",", _LevelupValue1);
					break;
		    }
			
			return returnVal;
		}

		public string _Rarity;
		public int _MinLevelReached;
		public List<float> _DurationPerLevel = new List<float>();
		public List<int> _LevelupValue1 = new List<int>();
		
		/// <summary>
		/// The first argument, the row's own name, is not stored; only the four columns after it
		/// become fields.
		/// </summary>
		public GSPowerupConfigRow (		
 string __Powerup
,
 string __Rarity
,
 string __MinLevelReached
,
 string __DurationPerLevel
,
 string __LevelupValue1
		) {
			_Rarity = __Rarity.Trim();

			int TempParsed = 0;	
			// NumberStyles.Any with the invariant culture accepts surrounding spaces and thousands
			// separators, so "1,000" would give 1000. On failure the field keeps its default 0 and
			// an error is logged.
			if( int.TryParse( __MinLevelReached,  NumberStyles.Any, CultureInfo.InvariantCulture, out TempParsed ) ) {
				_MinLevelReached = TempParsed;
			}
			else
			{
				Debug.LogError( "Failed To Convert _MinLevelReached string: " + __MinLevelReached + " to int" );
			}
		
			float TempParsedFloat = 0.0f;	

			// Empty entries are dropped, so "1,,2" yields two values, not three. Because commas
			// split the list, each entry must use '.' as its decimal point.
			string[] tempArray = __DurationPerLevel.Split( ",".ToCharArray() , StringSplitOptions.RemoveEmptyEntries );
			for( int i = 0; i < tempArray.Length; i++ ) {
				if( float.TryParse(tempArray[i],  NumberStyles.Any, CultureInfo.InvariantCulture, out TempParsedFloat ) ) {
					_DurationPerLevel.Add( TempParsedFloat );
				}
				else
				{
					// NaN holds the failed position so later entries stay at their level index.
					_DurationPerLevel.Add( float.NaN );
					Debug.LogError( "Failed To Convert _DurationPerLevel string: " + tempArray[i] + " to float" );
				}
			}
		
			int TempParsedInt = 0;	

			tempArray = __LevelupValue1.Split( ",".ToCharArray() , StringSplitOptions.RemoveEmptyEntries );
			for( int i = 0; i < tempArray.Length; i++ ) {
				if( int.TryParse(tempArray[i],  NumberStyles.Any, CultureInfo.InvariantCulture, out TempParsedInt ) ) {
					_LevelupValue1.Add( TempParsedInt );
				}
				else
				{
					// A failed entry becomes 0, which also keeps list positions aligned with
					// levels.
					_LevelupValue1.Add( 0 );
					Debug.LogError( "Failed To Convert _LevelupValue1 string: " + tempArray[i] + " to int" );
				}
			}
		}

		public override string ToString() {
			string returnString = string.Empty;
			returnString += "{Rarity : " + _Rarity.ToString() + "} ";
			returnString += "{MinLevelReached : " + _MinLevelReached.ToString() + "} ";
			returnString += "{DurationPerLevel : " + string.Join(",", _DurationPerLevel) + "} ";
			returnString += "{LevelupValue1 : " + string.Join(",", _LevelupValue1) + "} ";
			return returnString;
		}
	}
			
	public sealed class GSPowerupConfig : IGoogle2uDB
	{
		/// <summary>
		/// Kept in the same order as rowIds and the Rows added in the constructor.
		/// </summary>
		public string[] rowNames = new string[]{
			"Dash",
			"RescueRing",
			"Shield",
			"Invincibility",
			"CoinMagnet",
			"BirdCall",
			"PowerShot",
			"SlowMotion",
			"HordeCall",
		};
		
		public enum rowIds
		{
			Dash,
			RescueRing,
			Shield,
			Invincibility,
			CoinMagnet,
			BirdCall,
			PowerShot,
			SlowMotion,
			HordeCall,
		}
		
		public List<GSPowerupConfigRow> Rows = new List<GSPowerupConfigRow>();
		
		/// <summary>
		/// Row order defines the index lookups: Dash is 0 and HordeCall is 8. List lengths differ
		/// per row; RescueRing has five durations but a single LevelupValue1 entry of 0.
		/// </summary>
		private GSPowerupConfig() {
			
			Rows.Add( new GSPowerupConfigRow(
		                                   "Dash"
		                                    ,"Normal"
		                                    ,"0"
		                                    ,"1,1,1,1,1"
		                                    ,"2,3,4,5,6"
		                                   ) );
			
			Rows.Add( new GSPowerupConfigRow(
		                                   "RescueRing"
		                                    ,"Normal"
		                                    ,"0"
		                                    ,"3,4,5,6,7"
		                                    ,"0"
		                                   ) );
			
			Rows.Add( new GSPowerupConfigRow(
		                                   "Shield"
		                                    ,"Rare"
		                                    ,"0"
		                                    ,"2,3,4,5,6"
		                                    ,"0"
		                                   ) );
			
			Rows.Add( new GSPowerupConfigRow(
		                                   "Invincibility"
		                                    ,"Legendary"
		                                    ,"0"
		                                    ,"4,5,6,7,8"
		                                    ,"0"
		                                   ) );
			
			Rows.Add( new GSPowerupConfigRow(
		                                   "CoinMagnet"
		                                    ,"Normal"
		                                    ,"9"
		                                    ,"4,5,6,7,8"
		                                    ,"0"
		                                   ) );
			
			// Parses to MinLevelReached 14, DurationPerLevel [1,1,1,1,1] and LevelupValue1
			// [10,13,16,19,25].
			Rows.Add( new GSPowerupConfigRow(
		                                   "BirdCall"
		                                    ,"Rare"
		                                    ,"14"
		                                    ,"1,1,1,1,1"
		                                    ,"10,13,16,19,25"
		                                   ) );
			
			Rows.Add( new GSPowerupConfigRow(
		                                   "PowerShot"
		                                    ,"Rare"
		                                    ,"19"
		                                    ,"1,1,1,1,1"
		                                    ,"2,3,4,5,6"
		                                   ) );
			
			Rows.Add( new GSPowerupConfigRow(
		                                   "SlowMotion"
		                                    ,"Epic"
		                                    ,"24"
		                                    ,"4,5,6,7,8"
		                                    ,"0"
		                                   ) );
			
			Rows.Add( new GSPowerupConfigRow(
		                                   "HordeCall"
		                                    ,"Epic"
		                                    ,"29"
		                                    ,"1,1,1,1,1"
		                                    ,"2,3,4,5,6"
		                                   ) );
			
		}

		private class NestedGSPowerupConfig {
			internal static readonly GSPowerupConfig instance = new GSPowerupConfig();
		}
		
		public static GSPowerupConfig Instance {
			get {
				return NestedGSPowerupConfig.instance;
			}
		}
		
		/// <summary>
		/// For example, "Shield" parses to 2 and returns Rows[2], while "shield" fails the
		/// case-sensitive parse, is logged, and returns null.
		/// </summary>
		public IGoogle2uRow GetGenRow( string in_RowString ) {
			IGoogle2uRow row = null;
			
			try{ 
				row = Rows[ (int) System.Enum.Parse( typeof(rowIds), in_RowString ) ];
			}
			catch( System.ArgumentException  ){ Debug.LogError( in_RowString + " is not a member of the rowIds enumeration." );  }
			
			return row;
		}
		
		/// <summary>
		/// The enum value is used directly as the list index, so Invincibility (3) returns the
		/// fourth row added.
		/// </summary>
		public IGoogle2uRow GetGenRow( rowIds in_RowID ) {
			IGoogle2uRow row = null;
			
			try{ 
				row = Rows[ (int) in_RowID ];
			}
			catch( KeyNotFoundException e){ Debug.LogError( in_RowID + " not found: " + e.Message );  }
			
			return row;
		}
		
		public GSPowerupConfigRow GetRow( rowIds in_RowID ) {
			GSPowerupConfigRow row = null;
			
			try{ 
				row = Rows[ (int) in_RowID ];
			}
			catch( KeyNotFoundException e){ Debug.LogError( in_RowID + " not found: " + e.Message );  }
			
			return row;
		}
		
		public GSPowerupConfigRow GetRow( string in_RowString ) {
			GSPowerupConfigRow row = null;
			
			try{ 
				row = Rows[ (int) System.Enum.Parse( typeof(rowIds), in_RowString ) ];
			}
			catch( System.ArgumentException  ){ Debug.LogError( in_RowString + " is not a member of the rowIds enumeration." );  }
			
			return row;
		}
		
	}
	
	
	
	
}
