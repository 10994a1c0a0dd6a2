// Stand-in for CloudOnce's DataManager: the game's cloud variables by key, kept in the cloud save.
using System.Collections.Generic;
using System.Text.Json;
using Trollpants.CloudOnce.CloudSync;
using UnityEngine;

namespace Trollpants.CloudOnce.Internal
{
	public static class DataManager
	{
		static Dictionary<string, JsonElement> values;

		// A fresh engine reads the cloud save of its own data folder.
		static DataManager()
		{
			Host.EngineReset += () => values = null;
		}

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
				{
					values = CloudSave.Load();
				}
				return values;
			}
		}

		public static T GetValue<T>(string key, T defaultValue)
		{
			return Values.TryGetValue(key, out JsonElement value) ? value.Deserialize<T>() : defaultValue;
		}

		public static void SetValue<T>(string key, T value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
		}

		public static void SaveToDisk()
		{
			CloudSave.Save(Values);
		}

		internal static void LoadFromDisk()
		{
			values = CloudSave.Load();
		}
	}
}
