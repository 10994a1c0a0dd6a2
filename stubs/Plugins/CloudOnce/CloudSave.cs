// Stand-in for CloudOnce's cloud save: one JSON file, CloudOnce.json, in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Trollpants.CloudOnce.CloudSync
{
	public static class CloudSave
	{
		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "CloudOnce.json"); }
		}

		public static Dictionary<string, JsonElement> Load()
		{
			if (!File.Exists(FilePath))
			{
				return new Dictionary<string, JsonElement>();
			}
			return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath));
		}

		public static void Save(Dictionary<string, JsonElement> values)
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
