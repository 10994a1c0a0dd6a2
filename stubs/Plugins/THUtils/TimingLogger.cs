// Stand-in for THUtils' TimingLogger: measures how long the steps of a piece of work take and logs them as one line.
using System.Collections.Generic;
using System.Diagnostics;

namespace THUtils
{
	public class TimingLogger
	{
		private readonly string _name;
		private readonly Stopwatch _watch = Stopwatch.StartNew();
		private readonly List<string> _steps = new List<string>();
		private double _lastMilliseconds;

		public TimingLogger(string name)
		{
			_name = name;
		}

		public void LogTime(string step)
		{
			double now = _watch.Elapsed.TotalMilliseconds;
			_steps.Add(step + " " + (now - _lastMilliseconds).ToString("F1") + " ms");
			_lastMilliseconds = now;
		}

		public void LogToConsole()
		{
			string total = _watch.Elapsed.TotalMilliseconds.ToString("F1");
			UnityEngine.Debug.Log(_name + ": " + string.Join(", ", _steps) + " (total " + total + " ms)");
		}
	}
}
