/*
 * Turns one row of the level-up config sheet into int lists: the CardsRequired and Cost cells are
 * comma-separated strings, each item parsed with the invariant culture, and ToString joins the
 * lists back for logging.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using System;

namespace Google2u
{
	[System.Serializable]
	public class GSLevelUpConfigRow : IGoogle2uRow
	{
		public List<int> _CardsRequired = new List<int>();
		public List<int> _Cost = new List<int>();
		
		public GSLevelUpConfigRow (		
 string __LevelUp
,
 string __CardsRequired
,
 string __Cost
		) {
			int TempParsedInt = 0;	

			// RemoveEmptyEntries drops blank items, so "5,,10" gives [5, 10] and an empty cell
			// gives an empty list.
			string[] tempArray = __CardsRequired.Split( ",".ToCharArray() , StringSplitOptions.RemoveEmptyEntries );
			for( int i = 0; i < tempArray.Length; i++ ) {
				if( int.TryParse(tempArray[i],  NumberStyles.Any, CultureInfo.InvariantCulture, out TempParsedInt ) ) {
					_CardsRequired.Add( TempParsedInt );
				}
				else
				{
					// A failed item still adds 0, so later entries keep their index: "5,x,10"
					// gives [5, 0, 10].
					_CardsRequired.Add( 0 );
					Debug.LogError( "Failed To Convert _CardsRequired string: " + tempArray[i] + " to int" );
				}
			}

			tempArray = __Cost.Split( ",".ToCharArray() , StringSplitOptions.RemoveEmptyEntries );
			for( int i = 0; i < tempArray.Length; i++ ) {
				if( int.TryParse(tempArray[i],  NumberStyles.Any, CultureInfo.InvariantCulture, out TempParsedInt ) ) {
					_Cost.Add( TempParsedInt );
				}
				else
				{
					_Cost.Add( 0 );
					Debug.LogError( "Failed To Convert _Cost string: " + tempArray[i] + " to int" );
				}
			}
		}

		public override string ToString() {
			string returnString = string.Empty;
			returnString += "{CardsRequired : " + string.Join(",", _CardsRequired) + "} ";
			returnString += "{Cost : " + string.Join(",", _Cost) + "} ";
			return returnString;
		}
	}
}
