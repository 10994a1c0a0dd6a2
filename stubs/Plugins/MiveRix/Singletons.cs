// Stand-in for MiveRix, the older name of the THUtils library: its singleton bases are the THUtils ones, so both names share one instance per type.
namespace MiveRix
{
	public class Singleton<T> : THUtils.Singleton<T> where T : THUtils.Singleton<T>
	{
	}

	public class ScriptableSingleton<T> : THUtils.ScriptableSingleton<T> where T : THUtils.ScriptableSingleton<T>
	{
	}

	public class SingletonAutoInstance<T> : THUtils.SingletonAutoInstance<T> where T : THUtils.SingletonAutoInstance<T>
	{
	}
}
