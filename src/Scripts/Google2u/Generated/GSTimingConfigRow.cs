/*
 * Stores one timing row: a minutes value parsed from text once at construction, read back as a
 * string by column position or column name.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using System;

namespace Google2u
{
	[System.Serializable]
	public class GSTimingConfigRow : IGoogle2uRow
	{
		/// <summary>
		/// Only column index 0 is answered below.
		/// </summary>
		public int Length { get { return 1; } }
		public string this[ int i ] { get { return GetStringDataByIndex( i ); } }
				
		private static Dictionary<string, int> FieldNameToRowIndexMapping;
		
		public string GetStringDataByIndex( int index ) 
		{ 
			string returnVal = string.Empty;
			
		    switch( index )
		    {
		    	case 0:
					returnVal = _TimeInMinutes.ToString();
					break;
		    }
			
			return returnVal;
		}
			
		public string GetStringData( string colID ) 
		{ 
			string returnVal = string.Empty;
			
		    // Case-sensitive match; unknown names, like unknown indexes, give an empty string.
		    switch( colID )
		    {
		    	case "TimeInMinutes":
					returnVal = _TimeInMinutes.ToString();
					break;
		    }
			
			return returnVal;
		}

		public int _TimeInMinutes;
		
		public GSTimingConfigRow (		
 string __ID
,
 string __TimeInMinutes
		) {

			int TempParsed = 0;	
			// Invariant culture with NumberStyles.Any means " 1,000 " parses to 1000 whatever the
			// device locale.
			if( int.TryParse( __TimeInMinutes,  NumberStyles.Any, CultureInfo.InvariantCulture, out TempParsed ) ) {
				_TimeInMinutes = TempParsed;
			}
			else
			{
				// On failure the field stays 0 and construction still completes.
				Debug.LogError( "Failed To Convert _TimeInMinutes string: " + __TimeInMinutes + " to int" );
			}
		}

		public override string ToString() {
			string returnString = string.Empty;
			returnString += "{TimeInMinutes : " + _TimeInMinutes.ToString() + "} ";
			return returnString;
		}
	}
}
