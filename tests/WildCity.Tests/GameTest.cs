using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using WildCity.Play;
using Xunit;

// The engine is one per process: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WildCity.Tests
{
	/// <summary>
	/// Each test starts on a fresh engine, a fresh data folder (WILDCITY_DATA) and a fixed Random seed,
	/// with the game's static state as a new process has it.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string DataPath;

		// The game's static fields as they are before it runs (the section atlas, the loaded saves, caches ...).
		static readonly List<KeyValuePair<FieldInfo, object>> FreshStatics = typeof(PlayerInventory).Assembly.GetTypes()
			.Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral)
			.Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)))
			.Where(f => !f.Key.IsInitOnly || (f.Value is IDictionary && ((IDictionary)f.Value).Count == 0))
			.ToList();

		protected GameTest()
		{
			// A new folder for each test, so saves never carry over from one test to the next.
			DataPath = Path.Combine(Path.GetTempPath(), "wildcity-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataPath);
			// Set before NewProcess and for the whole process; this is one reason the tests cannot
			// run in parallel.
			Environment.SetEnvironmentVariable("WILDCITY_DATA", DataPath);
			NewProcess();
		}

		/// <summary>A fresh engine and the game's statics as a new process has them (the data folder stays).</summary>
		protected static void NewProcess()
		{
			Host.Reset();
			foreach (var fresh in FreshStatics)
			{
				if (fresh.Key.IsInitOnly)
				{
					// a dictionary the game keeps in a readonly field starts empty again
					((IDictionary)fresh.Value).Clear();
					continue;
				}
				// a field that starts as a new object gets a new one again
				object value = fresh.Value;
				// GetConstructor finds only a public parameterless constructor. Without one, the
				// same object is put back with whatever the last test left in it. A new object
				// starts empty, even where the initializer had filled the original.
				if (value != null && !(value is string) && !value.GetType().IsValueType && value.GetType().GetConstructor(Type.EmptyTypes) != null)
				{
					value = Activator.CreateInstance(value.GetType());
				}
				fresh.Key.SetValue(null, value);
			}
			// Seeded after the reset, so each run of a test draws the same numbers.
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

		/// <summary>Plays these steps and returns the lines that the game logged meanwhile.</summary>
		protected static string Logged(Action play)
		{
			// Only what is written to Console.Out is captured.
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				play();
			}
			finally
			{
				// Restored in finally, so a step that throws does not leave the console
				// redirected.
				Console.SetOut(console);
			}
			return log.ToString();
		}

		public void Dispose()
		{
			Host.Reset();
			try
			{
				// A file still held open leaves the folder behind instead of failing the test.
				// WILDCITY_DATA keeps pointing here until the next test sets it.
				Directory.Delete(DataPath, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
