// Stand-in for Unity's player loop: the live objects, their lifecycle (Awake, OnEnable, Start, Update...), coroutines and destruction, frame by frame.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class EngineLoop
	{
		/// <summary>Every GameObject in the scenes (and kept across scene loads), in creation order.</summary>
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, double>> timedDestroys = new List<KeyValuePair<Object, double>>();

		/// <summary>While above zero, new GameObjects stay out of the world (assets being loaded, copies being made).</summary>
		internal static int dormantDepth;

		internal static void Created(GameObject go)
		{
			if (dormantDepth > 0)
			{
				return;
			}
			go.inWorld = true;
			objects.Add(go);
		}

		internal static void ComponentAdded(Component component)
		{
			Behaviour behaviour = component as Behaviour;
			if ((object)behaviour == null)
			{
				return;
			}
			behaviour.messages = ScriptMessages.Bind(behaviour);
			if (component.m_GameObject.inWorld)
			{
				behaviours.Add(behaviour);
				Refresh(behaviour);
			}
		}

		/// <summary>Brings a dormant hierarchy (a fresh copy) into the world: Awake and OnEnable where it is active.</summary>
		internal static void JoinWorld(GameObject root)
		{
			List<GameObject> tree = root.transform.Subtree();
			foreach (GameObject go in tree)
			{
				go.inWorld = true;
				objects.Add(go);
				foreach (Component c in go.components)
				{
					if (c is Behaviour b)
					{
						behaviours.Add(b);
					}
				}
			}
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components.ToArray())
				{
					if (c is Behaviour b)
					{
						Refresh(b);
					}
				}
			}
		}

		internal static void RefreshTree(GameObject root)
		{
			if (!root.inWorld)
			{
				return;
			}
			foreach (GameObject go in root.transform.Subtree())
			{
				foreach (Component c in go.components.ToArray())
				{
					if (c is Behaviour b)
					{
						Refresh(b);
					}
				}
			}
		}

		/// <summary>Brings a behaviour's state in line with its object: Awake when first active, then OnEnable or OnDisable as needed.</summary>
		internal static void Refresh(Behaviour b)
		{
			GameObject go = b.m_GameObject;
			if (b.isDestroyed || (object)go == null || !go.inWorld || go.isDestroyed)
			{
				return;
			}
			if (!go.activeInHierarchy)
			{
				if (b.live)
				{
					b.live = false;
					Call(b.messages.OnDisable, b);
				}
				if (b is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
				}
				return;
			}
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b.messages.Awake, b);
				if (b.isDestroyed || !go.activeInHierarchy)
				{
					return;
				}
			}
			if (b.enabledFlag && !b.live)
			{
				b.live = true;
				Call(b.messages.OnEnable, b);
			}
			else if (!b.enabledFlag && b.live)
			{
				b.live = false;
				Call(b.messages.OnDisable, b);
			}
		}

		internal static void Call(Action action, Object context)
		{
			if (action == null)
			{
				return;
			}
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e, context);
			}
		}

		/// <summary>One frame: scene load, Start, FixedUpdate steps, Update, coroutines, LateUpdate, end of frame, destruction, input, time.</summary>
		internal static void RunFrame()
		{
			Time.BeginFrame();
			SceneManager.LoadPending(true);
			StartPhase();
			FixedPhase();
			ForLive(b => b.messages.Update);
			Resume(Coroutine.Wait.NextFrame);
			ForLive(b => b.messages.LateUpdate);
			// Nothing is drawn before end-of-frame coroutines resume, while Unity resumes them
			// after the frame is rendered.
			Resume(Coroutine.Wait.EndOfFrame);
			DestroyPhase();
			SceneManager.LoadPending(false);
			Input.EndFrame();
			Time.EndFrame();
			Compact();
		}

		static void StartPhase()
		{
			for (int i = 0; i < behaviours.Count; i++)
			{
				Behaviour b = behaviours[i];
				if (b.started || !b.live || b.isDestroyed)
				{
					continue;
				}
				b.started = true;
				if (b.messages.Start != null)
				{
					Call(b.messages.Start, b);
				}
				else if (b.messages.StartRoutine != null && b is MonoBehaviour mb)
				{
					try
					{
						mb.StartCoroutine(b.messages.StartRoutine());
					}
					catch (Exception e)
					{
						Debug.LogException(e, b);
					}
				}
			}
		}

		static void FixedPhase()
		{
			Time.fixedAccumulator += Time.frameDelta;
			// Every owed fixed step runs in this frame with no cap like Unity's
			// Time.maximumDeltaTime, so a large timeScale or a small fixedDeltaTime runs many
			// steps at once.
			while (Time.fixedAccumulator + 1E-07 >= Time.fixedDeltaTime)
			{
				float step = Time.fixedDeltaTime;
				Time.fixedAccumulator -= step;
				Time.fixedClock += step;
				Time.inFixedStep = true;
				try
				{
					ForLive(b => b.messages.FixedUpdate);
					Resume(Coroutine.Wait.FixedUpdate);
				}
				finally
				{
					Time.inFixedStep = false;
				}
			}
		}

		static void ForLive(Func<Behaviour, Action> message)
		{
			int count = behaviours.Count;
			for (int i = 0; i < count; i++)
			{
				Behaviour b = behaviours[i];
				if (b.live && b.started && !b.isDestroyed)
				{
					Call(message(b), b);
				}
			}
		}

		static void Resume(Coroutine.Wait phase)
		{
			int count = coroutines.Count;
			for (int i = 0; i < count; i++)
			{
				Coroutine c = coroutines[i];
				if (c.Ready(phase))
				{
					c.Step();
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (delay > 0f)
			{
				timedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.scaledClock + delay));
			}
			else if (!destroyQueue.Contains(obj))
			{
				destroyQueue.Add(obj);
			}
		}

		static void DestroyPhase()
		{
			for (int i = 0; i < timedDestroys.Count; i++)
			{
				if (Time.scaledClock + 1E-07 >= timedDestroys[i].Value)
				{
					destroyQueue.Add(timedDestroys[i].Key);
					timedDestroys.RemoveAt(i);
					i--;
				}
			}
			while (destroyQueue.Count > 0)
			{
				Object[] due = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object obj in due)
				{
					DestroyNow(obj);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.isDestroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				DestroyGameObject(go);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (obj is Component component)
			{
				DestroyComponent(component);
			}
			else if (obj is ScriptableObject so && so.messages != null)
			{
				so.isDestroyed = true;
				Call(so.messages.OnDisable, so);
				Call(so.messages.OnDestroy, so);
			}
			else
			{
				obj.isDestroyed = true;
			}
		}

		static void DestroyGameObject(GameObject root)
		{
			List<GameObject> tree = root.transform.Subtree();
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components.ToArray())
				{
					if (c is Behaviour b)
					{
						Disable(b);
					}
				}
			}
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components.ToArray())
				{
					if (c is Behaviour b && b.awoken && !b.isDestroyed)
					{
						Call(b.messages.OnDestroy, b);
					}
				}
			}
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components)
				{
					c.isDestroyed = true;
				}
				go.isDestroyed = true;
			}
			Transform t = root.transform;
			if ((object)t.m_Parent != null)
			{
				t.m_Parent.m_Children.Remove(t);
			}
		}

		static void DestroyComponent(Component component)
		{
			if (component is Behaviour b)
			{
				Disable(b);
				if (b.awoken)
				{
					Call(b.messages.OnDestroy, b);
				}
			}
			component.isDestroyed = true;
			component.m_GameObject.components.Remove(component);
		}

		static void Disable(Behaviour b)
		{
			if (b.live)
			{
				b.live = false;
				Call(b.messages.OnDisable, b);
			}
			if (b is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
			}
		}

		/// <summary>Destroys the live root objects that the predicate picks, with their children, at once.</summary>
		internal static void DestroyRoots(Func<GameObject, bool> pick)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.isDestroyed && (object)go.transform.m_Parent == null && pick(go))
				{
					DestroyNow(go);
				}
			}
		}

		/// <summary>Components (or GameObjects) of a type on active live objects.</summary>
		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.isDestroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					yield return go;
					continue;
				}
				foreach (Component c in go.components)
				{
					if (!c.isDestroyed && type.IsInstanceOfType(c))
					{
						yield return c;
					}
				}
			}
		}

		static void Compact()
		{
			objects.RemoveAll(go => go.isDestroyed);
			behaviours.RemoveAll(b => b.isDestroyed);
			coroutines.RemoveAll(c => c.done);
			timedDestroys.RemoveAll(pair => pair.Key.isDestroyed);
		}

		/// <summary>Tears every live object down and forgets all pending work.</summary>
		internal static void Reset()
		{
			DestroyRoots(go => true);
			destroyQueue.Clear();
			timedDestroys.Clear();
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			dormantDepth = 0;
		}
	}
}
