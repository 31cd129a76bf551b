// The engine's own loop, which Unity runs inside the player: object registry, messages by name
// (Awake, OnEnable, Start, Update …), frames, deferred destroys. Driven by the host and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineRuntime
	{
		static readonly List<Object> objects = new List<Object>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		public static event Action OnReset;
		public static event Action Quit;
		public static bool QuitRequested { get; set; }

		internal static void RaiseQuit()
		{
			Quit?.Invoke();
		}

		public static IEnumerable<Object> AllObjects
		{
			get { return objects.FindAll(o => !o.destroyed); }
		}

		public static void Reset()
		{
			foreach (Object o in objects)
				o.destroyed = true;
			objects.Clear();
			pendingDestroy.Clear();
			Coroutine.running.Clear();
			Time.Reset();
			Input.Reset();
			Screen.SetSize(1080, 1920);
			Application.Reset();
			QuitRequested = false;
			OnReset?.Invoke();
		}

		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			foreach (Object o in objects.ToArray())
				if (o is MonoBehaviour mb && !mb.started && mb.isActiveAndEnabled)
				{
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator e)
						mb.StartCoroutine(e);
				}
			// Only Start, Update and LateUpdate are sent each frame, with no FixedUpdate steps and
			// no rendering between them, unlike Unity's player loop.
			Send("Update");
			Coroutine.Resume(false);
			Send("LateUpdate");
			Coroutine.Resume(true);
			Input.EndFrame();
			foreach (KeyValuePair<Object, float> p in pendingDestroy.ToArray())
				if (p.Value <= Time.time)
				{
					pendingDestroy.Remove(p);
					DestroyNow(p.Key);
				}
		}

		static void Send(string message)
		{
			foreach (Object o in objects.ToArray())
				if (o is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled)
					Call(mb, message);
		}

		public static void Broadcast(string message, params object[] args)
		{
			args = args ?? new object[0];
			foreach (Object o in objects.ToArray())
				if (o is MonoBehaviour mb && mb.isActiveAndEnabled && FindMethod(mb.GetType(), message, args.Length) != null)
					Call(mb, message, args);
		}

		internal static void Register(Object o)
		{
			objects.Add(o);
		}

		internal static IEnumerable<Object> Find(Type type, bool includeInactive)
		{
			for (int i = 0; i < objects.Count; i++)
			{
				Object o = objects[i];
				if (o.destroyed || !type.IsInstanceOfType(o))
					continue;
				GameObject g = o as GameObject ?? (o as Component)?.gameObject;
				if (includeInactive || (g != null && g.activeInHierarchy))
					yield return o;
			}
		}

		/// The method of that name (private ones too, base classes included) taking count
		/// parameters (any count when count is negative), or null.
		internal static MethodInfo FindMethod(Type type, string name, int count)
		{
			if (methods.TryGetValue((type, name, count), out MethodInfo found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && (count < 0 || m.GetParameters().Length == count) && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
			methods[(type, name, count)] = found;
			return found;
		}

		/// Calls a message by name; an exception it throws is printed and the caller goes on.
		internal static object Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
			if (m == null)
				return null;
			try
			{
				return m.Invoke(mb, args.Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		/// Awake (once), then OnEnable when the behaviour is enabled and its object active.
		internal static void Activate(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.live = true;
				Call(mb, "OnEnable");
			}
		}

		internal static void Deactivate(MonoBehaviour mb)
		{
			if (!mb.live)
				return;
			mb.live = false;
			Call(mb, "OnDisable");
		}

		internal static void ActivationChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now)
				return;
			if (now)
				ActivateTree(go);
			else
				DeactivateTree(go);
		}

		internal static void ActivateTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy)
					return;
				if (c is MonoBehaviour mb && !mb.destroyed)
					Activate(mb);
			}
			foreach (Transform ch in go.transform.children.ToArray())
				if (go.activeInHierarchy && ch.gameObject.activeSelf)
					ActivateTree(ch.gameObject);
		}

		static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					Deactivate(mb);
				}
			foreach (Transform ch in go.transform.children.ToArray())
				if (ch.gameObject.activeSelf)
					DeactivateTree(ch.gameObject);
		}

		internal static void ScheduleDestroy(Object obj, float time)
		{
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, time));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject g)
			{
				if (g.activeInHierarchy)
					DeactivateTree(g);
				Transform t = g.transform;
				t.parentT?.children.Remove(t);
				t.parentT = null;
				MarkDestroyed(g);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					Deactivate(mb);
					if (mb.awoken)
						Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
				obj.destroyed = true;
			objects.RemoveAll(o => o.destroyed);
		}

		static void MarkDestroyed(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (mb.awoken)
						Call(mb, "OnDestroy");
				}
				c.destroyed = true;
			}
			foreach (Transform ch in g.transform.children.ToArray())
				MarkDestroyed(ch.gameObject);
		}
	}

	/// Instantiate's copying: the whole hierarchy, serialized fields, references inside remapped.
	static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays = false)
		{
			if (original is null || original.destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(src, null, map, pairs);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs)
				CopyFields(p.Key, p.Value, map);
			if (parent is not null)
				root.transform.SetParent(parent, worldPositionStays);
			if (root.activeInHierarchy)
				EngineRuntime.ActivateTree(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject g = new GameObject(s.name, s.transform is RectTransform);
			g.active = s.active;
			g.transform.CopyFrom(s.transform);
			map[s] = g;
			map[s.transform] = g.transform;
			if (parent is not null)
			{
				g.transform.parentT = parent;
				parent.children.Add(g.transform);
			}
			for (int i = 1; i < s.components.Count; i++)
			{
				Component sc = s.components[i];
				if (sc.destroyed)
					continue;
				Component c = (Component)Activator.CreateInstance(sc.GetType(), true);
				c.gameObject = g;
				g.components.Add(c);
				EngineRuntime.Register(c);
				map[sc] = c;
				pairs.Add(new KeyValuePair<Component, Component>(sc, c));
			}
			foreach (Transform ch in s.transform.children)
				CloneTree(ch.gameObject, g.transform, map, pairs);
			return g;
		}

		/// Copies what Unity serializes: public or [SerializeField] fields (every field of the
		/// engine stand-in's own types) of primitive, string, enum, struct, engine-object, array
		/// and List types; the rest keep the values a fresh object starts with.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool engine = t.Namespace == "UnityEngine" || (t.Namespace ?? "").StartsWith("UnityEngine.");
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Copyable(f.FieldType))
						continue;
					if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
						continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static bool Copyable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Copyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type e = t.GetGenericArguments()[0];
				return !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && Copyable(e);
			}
			// Classes other than string, List, arrays and engine objects are never copied, so a
			// [Serializable] class field keeps the clone's own initial instance, whereas Unity
			// deep-copies such a field into the clone.
			return t.IsValueType && !t.IsPointer;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o)
				return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList list)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list)
					n.Add(CopyValue(item, map));
				return n;
			}
			// A null array or list field stays null in the clone, whereas Unity's serialization
			// hands the clone an empty one.
			return v;
		}
	}
}
