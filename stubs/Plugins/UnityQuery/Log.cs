// Stand-in for UnityQuery's Log: stamps a log message with the time since start.
using UnityEngine;

namespace UnityQuery
{
	public static class Log
	{
		public static string WithTimestamp(string message)
		{
			return "[" + Time.realtimeSinceStartup.ToString("F3") + "] " + message;
		}
	}
}
