// Stand-in for Unity's serialization rules: which fields an object saves (public or [SerializeField], of serializable types) and deep copies of their values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Serialization;

namespace UnityEngine
{
	internal static class SerializedFields
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> serializableCache = new Dictionary<Type, bool>();

		/// <summary>
		/// The fields Unity saves for this type, base class first: public or [SerializeField] instance fields of serializable types, not readonly,
		/// not [NonSerialized]. The engine's own component and asset classes save all their state (their native side does in Unity).
		/// </summary>
		internal static FieldInfo[] Of(Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields))
			{
				return fields;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
			{
				int insertAt = 0;
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo field in t.GetFields(flags))
				{
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
					{
						continue;
					}
					if (!engine && !field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
					{
						continue;
					}
					if (IsSerializable(field.FieldType))
					{
						list.Insert(insertAt++, field);
					}
				}
			}
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		static bool IsCoreType(Type t)
		{
			return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject);
		}

		/// <summary>The names a field's data may be saved under: its own, then its former names.</summary>
		internal static IEnumerable<string> NamesOf(FieldInfo field)
		{
			yield return field.Name;
			foreach (FormerlySerializedAsAttribute former in field.GetCustomAttributes(typeof(FormerlySerializedAsAttribute), false))
			{
				yield return former.oldName;
			}
		}

		internal static bool IsSerializable(Type t)
		{
			bool result;
			if (serializableCache.TryGetValue(t, out result))
			{
				return result;
			}
			result = Decide(t);
			serializableCache[t] = result;
			return result;
		}

		internal static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		internal static Type ElementType(Type t)
		{
			return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
		}

		static bool Decide(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
			{
				return true;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray || IsList(t))
			{
				if (t.IsArray && t.GetArrayRank() != 1)
				{
					return false;
				}
				Type element = ElementType(t);
				return !element.IsArray && !IsList(element) && IsSerializable(element);
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer || t.ContainsGenericParameters)
			{
				return false;
			}
			if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)))
			{
				return false;
			}
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType)
			{
				return true;
			}
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		internal static object CreateInstance(Type t)
		{
			if (t.IsValueType)
			{
				return Activator.CreateInstance(t);
			}
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
		}

		/// <summary>Copies the saved fields of one object into another of the same type, as Unity's serializer does for Instantiate.</summary>
		internal static void CopyInto(object source, object target, IDictionary<Object, Object> remap)
		{
			if (source is ISerializationCallbackReceiver before)
			{
				before.OnBeforeSerialize();
			}
			foreach (FieldInfo field in Of(source.GetType()))
			{
				field.SetValue(target, CopyValue(field.GetValue(source), remap, 0) ?? DefaultFor(field.FieldType, 0));
			}
			if (target is ISerializationCallbackReceiver after)
			{
				after.OnAfterDeserialize();
			}
		}

		/// <summary>What a saved field holds after loading when its data is null: Unity's serializer never leaves strings, lists or [Serializable] objects null.</summary>
		internal static object DefaultFor(Type type, int depth)
		{
			if (type == typeof(string))
			{
				return string.Empty;
			}
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (IsList(type))
			{
				return Activator.CreateInstance(type);
			}
			if (type == typeof(AnimationCurve))
			{
				return new AnimationCurve();
			}
			if (type.IsValueType || typeof(Object).IsAssignableFrom(type) || depth > 7)
			{
				return null;
			}
			object value = CreateInstance(type);
			FillNulls(value, depth + 1);
			return value;
		}

		/// <summary>Gives the saved fields that are null (here and in nested [Serializable] objects) their loaded default.</summary>
		internal static void FillNulls(object target, int depth)
		{
			foreach (FieldInfo field in Of(target.GetType()))
			{
				object value = field.GetValue(target);
				if (value == null)
				{
					field.SetValue(target, DefaultFor(field.FieldType, depth));
				}
				else if (depth < 7 && !field.FieldType.IsPrimitive && !field.FieldType.IsEnum && !(value is string) && !(value is Object)
					&& !(value is AnimationCurve) && !(value is Array) && !IsList(field.FieldType))
				{
					FillNulls(value, depth + 1);
					if (field.FieldType.IsValueType)
					{
						field.SetValue(target, value);
					}
				}
			}
		}

		/// <summary>
		/// A deep copy of a saved value: lists, arrays, curves and [Serializable] classes and structs copied, references to
		/// engine objects pointed at their copies when the remap has them, otherwise kept.
		/// </summary>
		internal static object CopyValue(object value, IDictionary<Object, Object> remap, int depth)
		{
			if (value == null)
			{
				return null;
			}
			if (value is Object obj)
			{
				Object copy;
				return remap != null && remap.TryGetValue(obj, out copy) ? copy : obj;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string)
			{
				return value;
			}
			if (depth > 10)
			{
				return null;
			}
			if (value is AnimationCurve curve)
			{
				AnimationCurve copy = new AnimationCurve(curve.keys);
				copy.preWrapMode = curve.preWrapMode;
				copy.postWrapMode = curve.postWrapMode;
				return copy;
			}
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), remap, depth + 1), i);
				}
				return copy;
			}
			if (IsList(t))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, remap, depth + 1));
				}
				return copy;
			}
			if (!IsSerializable(t))
			{
				return null;
			}
			object result = CreateInstance(t);
			CopyInto(value, result, remap);
			return result;
		}
	}
}
