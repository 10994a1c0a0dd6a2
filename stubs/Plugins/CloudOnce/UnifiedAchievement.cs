// Stand-in for CloudOnce's UnifiedAchievement: the game listens for unlocks; without a signed-in game service none is reported.
using System;

namespace Trollpants.CloudOnce
{
	public class UnifiedAchievement
	{
		public static event Action<string> AchievmentUnlocked;
	}
}
