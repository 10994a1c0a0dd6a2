using System;
using System.IO;
using UnityEngine;
using WildCity.Play;
using Xunit;

// The engine is one per process: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WildCity.Tests
{
	/// <summary>
	/// Each test starts on a fresh engine, a fresh data folder (WILDCITY_DATA) and a fixed Random seed.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string DataPath;

		protected GameTest()
		{
			DataPath = Path.Combine(Path.GetTempPath(), "wildcity-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataPath);
			Environment.SetEnvironmentVariable("WILDCITY_DATA", DataPath);
			Host.Reset();
			UnityEngine.Random.InitState(1234);
		}

		/// <summary>Starts the game as play/ does: the scenes registered, "Start" loaded and settled.</summary>
		protected void StartGame()
		{
			Program.RegisterScenes();
			Host.LoadFirstScene("Start");
			Host.Wait(Commands.StartSeconds);
		}

		/// <summary>Runs a command of play/ (tap, swipe left, wait 2, click NAME ...).</summary>
		protected static void Run(string command)
		{
			string message;
			Commands.Run(command, out message);
		}

		public void Dispose()
		{
			Host.Reset();
			try
			{
				Directory.Delete(DataPath, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
