/*
 * Defines a shop row with two integer columns and a table of fourteen rows built in code, each
 * parsed from text in the row constructor. GSShopConfig adds the rows once in rowIds order and
 * shares them through Instance. Every lookup turns an enum value or a row name into a list index.
 * Parse failures are logged and leave the affected column at 0 instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using System;

namespace Google2u
{
	[System.Serializable]
	public class GSShopConfigRow : IGoogle2uRow
	{
		public int Length { get { return 2; } }
		public string this[ int i ] { get { return GetStringDataByIndex( i ); } }
				
		private static Dictionary<string, int> FieldNameToRowIndexMapping;
		
		/// <summary>
		/// Index 0 is _Amount and 1 is _PriceInCoins; other indexes give an empty string.
		/// </summary>
		public string GetStringDataByIndex( int index ) 
		{ 
			string returnVal = string.Empty;
			
		    switch( index )
		    {
		    	case 0:
					returnVal = _Amount.ToString();
					break;
		    	case 1:
					returnVal = _PriceInCoins.ToString();
					break;
		    }
			
			return returnVal;
		}
			
		/// <summary>
		/// Names are compared exactly, so "amount" in lower case returns an empty string.
		/// </summary>
		public string GetStringData( string colID ) 
		{ 
			string returnVal = string.Empty;
			
		    switch( colID )
		    {
		    	case "Amount":
					returnVal = _Amount.ToString();
					break;
		    	case "PriceInCoins":
					returnVal = _PriceInCoins.ToString();
					break;
		    }
			
			return returnVal;
		}

		public int _Amount;
		public int _PriceInCoins;
		
		/// <summary>
		/// The identifier argument is not stored; a row is known only by its position in Rows.
		/// </summary>
		public GSShopConfigRow (		
 string __ID
,
 string __Amount
,
 string __PriceInCoins
		) {

			int TempParsed = 0;	
			// With NumberStyles.Any and the invariant culture, "1,500,000" would also parse to
			// 1500000, and surrounding spaces are allowed.
			if( int.TryParse( __Amount,  NumberStyles.Any, CultureInfo.InvariantCulture, out TempParsed ) ) {
				_Amount = TempParsed;
			}
			else
			{
				Debug.LogError( "Failed To Convert _Amount string: " + __Amount + " to int" );
			}
		
			// TempParsed is reset before reuse. TryParse also writes 0 on failure, so
			// _PriceInCoins stays 0 when the text is bad.
			TempParsed = 0;	
			if( int.TryParse( __PriceInCoins,  NumberStyles.Any, CultureInfo.InvariantCulture, out TempParsed ) ) {
				_PriceInCoins = TempParsed;
			}
			else
			{
				Debug.LogError( "Failed To Convert _PriceInCoins string: " + __PriceInCoins + " to int" );
			}
		}

		public override string ToString() {
			string returnString = string.Empty;
			returnString += "{Amount : " + _Amount.ToString() + "} ";
			returnString += "{PriceInCoins : " + _PriceInCoins.ToString() + "} ";
			return returnString;
		}
	}
			
	public sealed class GSShopConfig : IGoogle2uDB
	{
		/// <summary>
		/// Kept in the same order as rowIds and the constructor's Rows.Add calls.
		/// </summary>
		public string[] rowNames = new string[]{
			"coinpack_small",
			"coinpack_medium",
			"coinpack_huge",
			"coinpack_mega",
			"coinpack_supermega",
			"coinpack_extreme",
			"miniLifePack",
			"verySmallLifePack",
			"smallLifePack",
			"mediumLifePack",
			"hugeLifePack",
			"bigRewardBox",
			"giantRewardBox",
			"ultraRewardBox",
		};
		
		public enum rowIds
		{
			coinpack_small,
			coinpack_medium,
			coinpack_huge,
			coinpack_mega,
			coinpack_supermega,
			coinpack_extreme,
			miniLifePack,
			verySmallLifePack,
			smallLifePack,
			mediumLifePack,
			hugeLifePack,
			bigRewardBox,
			giantRewardBox,
			ultraRewardBox,
		}
		
		public List<GSShopConfigRow> Rows = new List<GSShopConfigRow>();
		
		/// <summary>
		/// The first six rows carry an amount with price 0, the next five carry both amount and
		/// price, and the last three carry a price with amount 0. For example, mediumLifePack
		/// parses to _Amount 75 and _PriceInCoins 80000 at index 9.
		/// </summary>
		private GSShopConfig() {
			
			Rows.Add( new GSShopConfigRow(
		                                   "coinpack_small"
		                                    ,"8000"
		                                    ,"0"
		                                   ) );
			
			Rows.Add( new GSShopConfigRow(
		                                   "coinpack_medium"
		                                    ,"45000"
		                                    ,"0"
		                                   ) );
			
			Rows.Add( new GSShopConfigRow(
		                                   "coinpack_huge"
		                                    ,"100000"
		                                    ,"0"
		                                   ) );
			
			Rows.Add( new GSShopConfigRow(
		                                   "coinpack_mega"
		                                    ,"300000"
		                                    ,"0"
		                                   ) );
			
			Rows.Add( new GSShopConfigRow(
		                                   "coinpack_supermega"
		                                    ,"600000"
		                                    ,"0"
		                                   ) );
			
			Rows.Add( new GSShopConfigRow(
		                                   "coinpack_extreme"
		                                    ,"1500000"
		                                    ,"0"
		                                   ) );
			
			Rows.Add( new GSShopConfigRow(
		                                   "miniLifePack"
		                                    ,"5"
		                                    ,"7000"
		                                   ) );
			
			Rows.Add( new GSShopConfigRow(
		                                   "verySmallLifePack"
		                                    ,"10"
		                                    ,"14000"
		                                   ) );
			
			Rows.Add( new GSShopConfigRow(
		                                   "smallLifePack"
		                                    ,"25"
		                                    ,"30000"
		                                   ) );
			
			Rows.Add( new GSShopConfigRow(
		                                   "mediumLifePack"
		                                    ,"75"
		                                    ,"80000"
		                                   ) );
			
			Rows.Add( new GSShopConfigRow(
		                                   "hugeLifePack"
		                                    ,"200"
		                                    ,"190000"
		                                   ) );
			
			Rows.Add( new GSShopConfigRow(
		                                   "bigRewardBox"
		                                    ,"0"
		                                    ,"5000"
		                                   ) );
			
			Rows.Add( new GSShopConfigRow(
		                                   "giantRewardBox"
		                                    ,"0"
		                                    ,"20000"
		                                   ) );
			
			Rows.Add( new GSShopConfigRow(
		                                   "ultraRewardBox"
		                                    ,"0"
		                                    ,"80000"
		                                   ) );
			
		}

		private class NestedGSShopConfig {
			internal static readonly GSShopConfig instance = new GSShopConfig();
		}
		
		public static GSShopConfig Instance {
			get {
				return NestedGSShopConfig.instance;
			}
		}
		
		/// <summary>
		/// "giantRewardBox" parses to 12 and returns that row; a misspelled or differently cased
		/// name is logged and gives null.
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
		
		/// <summary>
		/// The enum value is the list index, so ultraRewardBox (13) returns the last row.
		/// </summary>
		public GSShopConfigRow GetRow( rowIds in_RowID ) {
			GSShopConfigRow row = null;
			
			try{ 
				row = Rows[ (int) in_RowID ];
			}
			catch( KeyNotFoundException e){ Debug.LogError( in_RowID + " not found: " + e.Message );  }
			
			return row;
		}
		
		public GSShopConfigRow GetRow( string in_RowString ) {
			GSShopConfigRow row = null;
			
			try{ 
				row = Rows[ (int) System.Enum.Parse( typeof(rowIds), in_RowString ) ];
			}
			catch( System.ArgumentException  ){ Debug.LogError( in_RowString + " is not a member of the rowIds enumeration." );  }
			
			return row;
		}
		
	}
	
	
	
	
}
