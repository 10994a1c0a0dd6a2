// Stand-in for Unity's asset database: ScriptableObjects and prefabs read from JSON, art as blank placeholders, each cached by path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	internal static class AssetLoader
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		static string Normalize(string path)
		{
			return path.Replace('\\', '/').Trim('/');
		}

		static string LastPart(string path)
		{
			int slash = path.LastIndexOf('/');
			return slash < 0 ? path : path.Substring(slash + 1);
		}

		/// <summary>The asset at the path as the type asked for (a prefab's component when a component type is asked), or null.</summary>
		internal static Object Load(string path, Type type)
		{
			path = Normalize(path);
			Object asset;
			if (!cache.TryGetValue(path, out asset))
			{
				string file = Path.Combine(Root, path + ".json");
				// A path with no JSON file gives a blank placeholder here (a bare GameObject, or a
				// new instance of another concrete type), where Unity's Resources.Load returns
				// null for a path that holds no asset; only requests for a component,
				// ScriptableObject, abstract type or Object still come back null.
				asset = File.Exists(file) ? LoadFile(path, file, type) : Placeholder(path, type);
				if ((object)asset == null)
				{
					return null;
				}
			}
			return As(asset, type);
		}

		static Object As(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset))
			{
				return asset;
			}
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
			{
				return go.GetComponent(type);
			}
			return null;
		}

		/// <summary>The asset paths (without extension) under a folder, in order.</summary>
		internal static List<string> PathsIn(string folder)
		{
			List<string> result = new List<string>();
			string dir = Path.Combine(Root, Normalize(folder));
			if (!Directory.Exists(dir))
			{
				return result;
			}
			string[] files = Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				string relative = Path.GetRelativePath(Root, file).Replace('\\', '/');
				result.Add(relative.Substring(0, relative.Length - ".json".Length));
			}
			return result;
		}

		// Art and models have no file: a blank object of the type asked for (a model: a bare GameObject), named after the path.
		static Object Placeholder(string path, Type type)
		{
			Object asset;
			if (type == typeof(GameObject) || type == typeof(Transform))
			{
				EngineLoop.dormantDepth++;
				try
				{
					asset = new GameObject(LastPart(path));
				}
				finally
				{
					EngineLoop.dormantDepth--;
				}
			}
			else if (type.IsAbstract || typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
			{
				return null;
			}
			else
			{
				asset = (Object)SerializedFields.CreateInstance(type);
				asset.name = LastPart(path);
			}
			cache[path] = asset;
			return asset;
		}

		static Object LoadFile(string path, string file, Type type)
		{
			JObject json = JObject.Parse(File.ReadAllText(file));
			if (json["components"] != null || json["children"] != null || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				return LoadPrefab(path, json);
			}
			Type assetType = type;
			string typeName = (string)json["type"];
			if (typeName != null)
			{
				assetType = FindType(typeName);
				if (assetType == null || !typeof(Object).IsAssignableFrom(assetType))
				{
					Debug.LogError("Resources/" + path + ".json: unknown asset type '" + typeName + "'.");
					return null;
				}
			}
			// Unity takes an asset's class from the asset itself; here it comes from the JSON's
			// "type" key, or else from the type asked for, so loading as Object, ScriptableObject
			// or an abstract base without that key logs an error and gives null.
			if (assetType.IsAbstract || assetType == typeof(Object) || assetType == typeof(ScriptableObject))
			{
				Debug.LogError("Resources/" + path + ".json: the asset needs a \"type\" to be loaded as " + type.Name + ".");
				return null;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(assetType))
			{
				ScriptableObject so = ScriptableObject.CreateDormant(assetType);
				so.name = LastPart(path);
				cache[path] = so;
				Fill(so, json, null);
				so.Wake();
				return so;
			}
			Object asset = (Object)SerializedFields.CreateInstance(assetType);
			asset.name = LastPart(path);
			cache[path] = asset;
			Fill(asset, json, null);
			return asset;
		}

		static GameObject LoadPrefab(string path, JObject json)
		{
			List<KeyValuePair<object, JObject>> fills = new List<KeyValuePair<object, JObject>>();
			GameObject root;
			EngineLoop.dormantDepth++;
			try
			{
				root = BuildNode(json, null, LastPart(path), fills);
				cache[path] = root;
				foreach (KeyValuePair<object, JObject> fill in fills)
				{
					Fill(fill.Key, fill.Value, root);
				}
			}
			finally
			{
				EngineLoop.dormantDepth--;
			}
			return root;
		}

		static GameObject BuildNode(JObject node, Transform parent, string defaultName, List<KeyValuePair<object, JObject>> fills)
		{
			GameObject go = new GameObject((string)node["name"] ?? defaultName);
			if (node["active"] != null)
			{
				go.activeFlag = (bool)node["active"];
			}
			if (node["tag"] != null)
			{
				go.tag = (string)node["tag"];
			}
			if (node["layer"] != null)
			{
				go.layer = (int)node["layer"];
			}
			if (node["components"] is JArray components)
			{
				foreach (JObject data in components)
				{
					string typeName = (string)data["type"];
					Type type = FindType(typeName);
					if (type == null || !typeof(Component).IsAssignableFrom(type))
					{
						Debug.LogError("Prefab " + go.name + ": unknown component type '" + typeName + "'.");
						continue;
					}
					Component component;
					if (typeof(Transform).IsAssignableFrom(type))
					{
						component = go.ReplaceTransform(type);
					}
					else
					{
						component = go.AddComponentRaw(type);
						if (data["enabled"] != null && component is Behaviour b)
						{
							b.enabledFlag = (bool)data["enabled"];
						}
					}
					fills.Add(new KeyValuePair<object, JObject>(component, data));
				}
			}
			Transform t = go.transform;
			if (node["position"] is JObject position)
			{
				t.m_LocalPosition = (Vector3)ReadValue(position, typeof(Vector3), null, null);
			}
			if (node["rotation"] is JObject rotation)
			{
				t.m_LocalRotation = Quaternion.Euler((Vector3)ReadValue(rotation, typeof(Vector3), null, null));
			}
			if (node["scale"] is JObject scale)
			{
				t.m_LocalScale = (Vector3)ReadValue(scale, typeof(Vector3), Vector3.one, null);
			}
			if ((object)parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			if (node["children"] is JArray children)
			{
				foreach (JObject child in children)
				{
					BuildNode(child, t, "GameObject", fills);
				}
			}
			return go;
		}

		/// <summary>
		/// Sets an object's saved fields (and, for the engine's own types, settable properties) from JSON keys of the same names;
		/// the key "type" always names the object's class.
		/// </summary>
		static void Fill(object target, JObject data, GameObject prefabRoot)
		{
			Type type = target.GetType();
			HashSet<string> done = new HashSet<string> { "type" };
			foreach (FieldInfo field in SerializedFields.Of(type))
			{
				foreach (string key in SerializedFields.NamesOf(field))
				{
					JToken token;
					if (!done.Contains(key) && data.TryGetValue(key, out token))
					{
						field.SetValue(target, ReadValue(token, field.FieldType, field.GetValue(target), prefabRoot));
						done.Add(key);
						break;
					}
				}
			}
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				if (t.Assembly != typeof(Object).Assembly)
				{
					continue;
				}
				foreach (PropertyInfo property in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					JToken token;
					if (property.CanWrite && property.GetIndexParameters().Length == 0 && !done.Contains(property.Name) && data.TryGetValue(property.Name, out token))
					{
						property.SetValue(target, ReadValue(token, property.PropertyType, property.CanRead ? property.GetValue(target) : null, prefabRoot));
						done.Add(property.Name);
					}
				}
			}
			SerializedFields.FillNulls(target, 0);
			if (target is ISerializationCallbackReceiver receiver)
			{
				receiver.OnAfterDeserialize();
			}
		}

		/// <summary>A field value from JSON; a struct or [Serializable] object is filled over the existing value when there is one.</summary>
		static object ReadValue(JToken token, Type type, object existing, GameObject prefabRoot)
		{
			if (token.Type == JTokenType.Null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				string reference = (string)token;
				if (reference.StartsWith("#", StringComparison.Ordinal))
				{
					return InPrefab(reference.Substring(1), type, prefabRoot);
				}
				return Load(reference, type);
			}
			if (type == typeof(string))
			{
				return (string)token;
			}
			if (type.IsEnum)
			{
				return token.Type == JTokenType.String ? Enum.Parse(type, (string)token, true) : Enum.ToObject(type, (long)token);
			}
			if (type.IsPrimitive)
			{
				return token.ToObject(type);
			}
			if (type == typeof(AnimationCurve))
			{
				return ReadCurve((JObject)token);
			}
			if (type.IsArray || SerializedFields.IsList(type))
			{
				Type element = SerializedFields.ElementType(type);
				JArray items = (JArray)token;
				if (type.IsArray)
				{
					Array array = Array.CreateInstance(element, items.Count);
					for (int i = 0; i < items.Count; i++)
					{
						array.SetValue(ReadValue(items[i], element, null, prefabRoot), i);
					}
					return array;
				}
				System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
				foreach (JToken item in items)
				{
					list.Add(ReadValue(item, element, null, prefabRoot));
				}
				return list;
			}
			JObject data = (JObject)token;
			Type actual = type;
			if (data["type"] != null && data["type"].Type == JTokenType.String)
			{
				actual = FindType((string)data["type"]) ?? type;
			}
			object value = existing != null && actual == existing.GetType() ? existing : SerializedFields.CreateInstance(actual);
			Fill(value, data, prefabRoot);
			return value;
		}

		static AnimationCurve ReadCurve(JObject data)
		{
			List<Keyframe> keys = new List<Keyframe>();
			if (data["keys"] is JArray items)
			{
				foreach (JObject key in items)
				{
					keys.Add(new Keyframe(
						(float?)key["time"] ?? 0f,
						(float?)key["value"] ?? 0f,
						(float?)key["inTangent"] ?? 0f,
						(float?)key["outTangent"] ?? 0f));
				}
			}
			AnimationCurve curve = new AnimationCurve(keys.ToArray());
			if (data["preWrapMode"] != null)
			{
				curve.preWrapMode = (WrapMode)ReadValue(data["preWrapMode"], typeof(WrapMode), null, null);
			}
			if (data["postWrapMode"] != null)
			{
				curve.postWrapMode = (WrapMode)ReadValue(data["postWrapMode"], typeof(WrapMode), null, null);
			}
			return curve;
		}

		// "#" is the prefab's root, "#A/B" the object at that path below it; a component type gets that object's component.
		static Object InPrefab(string path, Type type, GameObject prefabRoot)
		{
			if ((object)prefabRoot == null)
			{
				Debug.LogError("Reference '#" + path + "' outside a prefab.");
				return null;
			}
			Transform t = path.Length == 0 ? prefabRoot.transform : prefabRoot.transform.Find(path);
			if ((object)t == null)
			{
				Debug.LogError("Prefab " + prefabRoot.name + ": no object at '" + path + "'.");
				return null;
			}
			return As(t.gameObject, type);
		}

		/// <summary>A type by name or full name, from the loaded assemblies; engine objects win over other types of the same name.</summary>
		internal static Type FindType(string name)
		{
			Type found;
			if (typesByName.TryGetValue(name, out found))
			{
				return found;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t == null || (t.FullName != name && t.Name != name))
					{
						continue;
					}
					if (found == null || t.FullName == name || (typeof(Object).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(found)))
					{
						found = t;
					}
				}
			}
			if (found != null)
			{
				typesByName[name] = found;
			}
			return found;
		}

		/// <summary>Forgets the loaded assets; objects still holding them see them as destroyed.</summary>
		internal static void Reset()
		{
			foreach (Object asset in cache.Values)
			{
				if (asset is GameObject go)
				{
					foreach (GameObject part in go.transform.Subtree())
					{
						foreach (Component c in part.components)
						{
							c.isDestroyed = true;
						}
						part.isDestroyed = true;
					}
				}
				else
				{
					asset.isDestroyed = true;
				}
			}
			cache.Clear();
		}
	}
}
