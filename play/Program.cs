using System;
using UnityEngine;

namespace WildCity.Play
{
	/// <summary>
	/// The start: does the host engine's part. It registers the game's scenes, loads "Start" and then reads typed
	/// commands from standard input, one a line, printing a state line after each.
	/// </summary>
	public static class Program
	{
		/// <summary>Registers a builder for each scene the game loads.</summary>
		public static void RegisterScenes()
		{
			Host.RegisterScene("Start", StartScene.Build);
			Host.RegisterScene("Ingame", IngameScene.Build);
			Host.RegisterScene("Loading", LoadingScene.Build);
			Host.RegisterScene("Menu", MenuScene.Build);
		}

		public static void Main()
		{
			RegisterScenes();
			Host.LoadFirstScene("Start");
			Host.Wait(Commands.StartSeconds);
			Console.WriteLine(Commands.State());

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string message;
				bool goOn = Commands.Run(line, out message);
				if (message != null)
				{
					Console.WriteLine(message);
				}
				if (!goOn)
				{
					break;
				}
				Console.WriteLine(Commands.State());
			}
			if (line == null)
			{
				// the input has ended: the app is closed
				Commands.Close();
			}
		}
	}
}
