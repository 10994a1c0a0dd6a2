// Stand-in for Unity's Instantiate: deep copies of GameObject hierarchies (fields copied, internal references re-pointed) and of assets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Clones a GameObject, or a component's object, by building a matching tree while
	/// EngineLoop.dormantDepth is raised. It then copies each component's saved fields, pointing
	/// references into the tree at their copies. The root is named, placed, and joins the world
	/// unless its parent is outside it. Other objects are copied alone as assets.
	/// </summary>
	internal static class Instantiator
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if ((object)source == null && original is Component component)
			{
				source = component.gameObject;
			}
			if ((object)source == null)
			{
				return CopyAsset(original);
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			EngineLoop.dormantDepth++;
			try
			{
				root = CopyTree(source, null, map);
			}
			finally
			{
				EngineLoop.dormantDepth--;
			}
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component)
				{
					SerializedFields.CopyInto(pair.Key, pair.Value, map);
				}
			}

			root.name = source.name + "(Clone)";
			Transform t = root.transform;
			Transform sourceTransform = source.transform;
			if ((object)parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
				if (position.HasValue)
				{
					t.position = position.Value;
					t.rotation = rotation.Value;
				}
				else if (worldPositionStays)
				{
					t.position = sourceTransform.position;
					t.rotation = sourceTransform.rotation;
					Vector3 world = sourceTransform.lossyScale;
					Vector3 parentScale = parent.lossyScale;
					t.m_LocalScale = new Vector3(world.x / parentScale.x, world.y / parentScale.y, world.z / parentScale.z);
				}
			}
			else if (position.HasValue)
			{
				t.m_LocalPosition = position.Value;
				t.m_LocalRotation = rotation.Value;
				t.m_LocalScale = sourceTransform.lossyScale;
			}
			else
			{
				t.m_LocalPosition = sourceTransform.position;
				t.m_LocalRotation = sourceTransform.rotation;
				t.m_LocalScale = sourceTransform.lossyScale;
			}

			if ((object)parent == null || parent.m_GameObject.inWorld)
			{
				EngineLoop.JoinWorld(root);
			}
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, source.transform.GetType());
			go.activeFlag = source.activeFlag;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;

			Transform from = source.transform;
			Transform to = go.transform;
			map[from] = to;
			to.m_LocalPosition = from.m_LocalPosition;
			to.m_LocalRotation = from.m_LocalRotation;
			to.m_LocalScale = from.m_LocalScale;
			if ((object)parent != null)
			{
				to.m_Parent = parent;
				parent.m_Children.Add(to);
			}

			foreach (Component c in source.components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component copy = go.AddComponentRaw(c.GetType());
				if (c is Behaviour b)
				{
					((Behaviour)copy).enabledFlag = b.enabledFlag;
				}
				map[c] = copy;
			}
			foreach (Transform child in from.m_Children)
			{
				CopyTree(child.m_GameObject, to, map);
			}
			return go;
		}

		// A copy of a ScriptableObject or another asset (Awake and OnEnable for a ScriptableObject copy).
		static Object CopyAsset(Object original)
		{
			Type type = original.GetType();
			Object copy = original is ScriptableObject ? ScriptableObject.CreateDormant(type) : (Object)SerializedFields.CreateInstance(type);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			map[original] = copy;
			SerializedFields.CopyInto(original, copy, map);
			copy.name = original.name + "(Clone)";
			if (copy is ScriptableObject so)
			{
				so.Wake();
			}
			return copy;
		}
	}
}
