// Stand-in for the GameAnalytics SDK: takes the game's events and custom id and sends them nowhere.
namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus
	{
		Complete,
		Fail
	}

	public enum GAResourceFlowType
	{
		Source,
		Sink
	}

	public static class GameAnalytics
	{
		public static void SetCustomId(string customId)
		{
		}

		public static void NewDesignEvent(string eventName)
		{
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
		{
		}
	}
}
