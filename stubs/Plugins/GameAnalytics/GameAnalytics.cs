// Stand-in for the GameAnalytics SDK: keeps every event it is given, in order, so that it can be read back.
using System.Collections.Generic;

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

	// Category: "design", "resource" or "progression"; EventId: the event's parts joined by ':'.
	public sealed record GAEvent(string Category, string EventId, float? Value);

	public static class GameAnalytics
	{
		static readonly List<GAEvent> events = new List<GAEvent>();

		public static IReadOnlyList<GAEvent> Events
		{
			get { return events; }
		}

		public static string CustomId { get; private set; }

		public static void SetCustomId(string customId)
		{
			CustomId = customId;
		}

		public static void NewDesignEvent(string eventName)
		{
			events.Add(new GAEvent("design", eventName, null));
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			events.Add(new GAEvent("design", eventName, eventValue));
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			events.Add(new GAEvent("resource", flowType + ":" + currency + ":" + itemType + ":" + itemId, amount));
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
		{
			events.Add(new GAEvent("progression", progressionStatus + ":" + progression01 + ":" + progression02, score));
		}
	}
}
