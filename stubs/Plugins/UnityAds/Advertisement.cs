// Stand-in for Unity Ads' Advertisement: an ad is always ready, and an ad that is shown plays to its end.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool IsReady()
		{
			return true;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			showOptions.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
