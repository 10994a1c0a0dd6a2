// Stand-in for UnityEngine.QualitySettings: the chosen quality level.
namespace UnityEngine
{
	public static class QualitySettings
	{
		private static int s_Level;

		public static void SetQualityLevel(int index)
		{
			s_Level = index;
		}
	}
}
