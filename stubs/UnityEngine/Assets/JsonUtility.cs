// Stand-in for UnityEngine.JsonUtility: JSON of an object's saved fields (public or [SerializeField]; no properties, no dictionaries), over Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityContractResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
		};

		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return string.Empty;
			}
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		}

		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				return null;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			}
			return JsonConvert.DeserializeObject(json, type, settings);
		}

		// Objects as their saved fields, with the serialization callbacks; engine object references as instance ids.
		sealed class UnityContractResolver : DefaultContractResolver
		{
			protected override JsonContract CreateContract(Type objectType)
			{
				// Primitives, enums, strings, arrays, lists and System types get Newtonsoft's own
				// contract, so a top-level array or plain value is written as a JSON array or
				// value, whereas Unity's JsonUtility handles only an object at the top level.
				if (objectType.IsPrimitive || objectType.IsEnum || objectType == typeof(string) || objectType.IsArray || SerializedFields.IsList(objectType)
					|| (objectType.Namespace != null && objectType.Namespace.StartsWith("System", StringComparison.Ordinal)))
				{
					return base.CreateContract(objectType);
				}
				JsonObjectContract contract = CreateObjectContract(objectType);
				contract.DefaultCreator = () => SerializedFields.CreateInstance(objectType);
				contract.DefaultCreatorNonPublic = false;
				if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
				{
					contract.OnSerializingCallbacks.Add((o, context) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
					contract.OnDeserializedCallbacks.Add((o, context) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
				}
				return contract;
			}

			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
			{
				List<JsonProperty> properties = new List<JsonProperty>();
				FieldInfo[] fields = SerializedFields.Of(type);
				foreach (FieldInfo field in fields)
				{
					JsonProperty property = CreateProperty(field, memberSerialization);
					property.PropertyName = field.Name;
					property.Readable = true;
					property.Writable = true;
					property.Ignored = false;
					if (typeof(Object).IsAssignableFrom(field.FieldType))
					{
						property.Converter = ObjectReferenceConverter.Instance;
					}
					else if ((field.FieldType.IsArray || SerializedFields.IsList(field.FieldType)) && typeof(Object).IsAssignableFrom(SerializedFields.ElementType(field.FieldType)))
					{
						property.ItemConverter = ObjectReferenceConverter.Instance;
					}
					properties.Add(property);
				}
				return properties;
			}
		}

		// An engine object in JSON is {"instanceID": id}; read back, it is not resolved.
		sealed class ObjectReferenceConverter : JsonConverter
		{
			internal static readonly ObjectReferenceConverter Instance = new ObjectReferenceConverter();

			public override bool CanConvert(Type objectType)
			{
				return typeof(Object).IsAssignableFrom(objectType);
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				Object obj = value as Object;
				writer.WriteStartObject();
				writer.WritePropertyName("instanceID");
				writer.WriteValue(obj == null ? 0 : obj.GetInstanceID());
				writer.WriteEndObject();
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				reader.Skip();
				return null;
			}
		}
	}
}
