// Stand-in for Simple IAP System's DBManager: the player's virtual funds (coins, lifes) by currency, kept in PlayerPrefs.
using UnityEngine;

namespace SIS
{
	public static class DBManager
	{
		public static int GetFunds(string currency)
		{
			return PlayerPrefs.GetInt("SIS.funds." + currency, 0);
		}

		public static void SetFunds(string currency, int amount)
		{
			PlayerPrefs.SetInt("SIS.funds." + currency, amount);
			PlayerPrefs.Save();
		}

		public static void IncreaseFunds(string currency, int amount)
		{
			SetFunds(currency, GetFunds(currency) + amount);
		}
	}
}
