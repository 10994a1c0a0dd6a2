// Stand-in for UnityEngine.Debug: each log is one line on standard output; warnings and errors are marked.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string mark, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(mark + text.Replace("\r", string.Empty).Replace("\n", " | "));
		}

		public static void Log(object message)
		{
			Write(string.Empty, message);
		}

		public static void Log(object message, Object context)
		{
			// The context is ignored here, while Unity uses it to highlight the object in the
			// Editor.
			Write(string.Empty, message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Write(string.Empty, string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		public static void LogError(object message, Object context)
		{
			Write("Error: ", message);
		}

		public static void LogException(Exception exception)
		{
			LogException(exception, null);
		}

		/// <summary>The exception's type and message, with the place it was thrown.</summary>
		public static void LogException(Exception exception, Object context)
		{
			string where = string.Empty;
			if (exception.StackTrace != null)
			{
				// Only the first stack-trace line is kept, while Unity logs the whole trace.
				string first = exception.StackTrace.Split('\n')[0].Trim();
				where = " (" + first + ")";
			}
			Write("Error: ", exception.GetType().FullName + ": " + exception.Message + where);
		}
	}
}
