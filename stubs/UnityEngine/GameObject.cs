// Stand-in for UnityEngine.GameObject: a named, activatable holder of components with a Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true;

		public GameObject(string name) : this(name, true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool rect, bool register = true)
		{
			this.name = name;
			Transform t = rect ? new RectTransform() : new Transform();
			t.gameObject = this;
			components.Add(t);
			if (register)
				EngineRuntime.Register(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !active)
					return false;
				Transform p = transform.parent;
				return p is null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (destroyed || active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			EngineRuntime.ActivationChanged(this, was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(transform is RectTransform))
					MakeRect();
				return transform;
			}
			if (type.Namespace != null && type.Namespace.StartsWith("UnityEngine.UI"))
				MakeRect();
			// [RequireComponent] is not honoured here, and only UnityEngine.UI types get a
			// RectTransform first; Unity adds every component that such an attribute names.
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			EngineRuntime.Register(c);
			if (activeInHierarchy && c is MonoBehaviour mb)
				EngineRuntime.Activate(mb);
			return c;
		}

		/// Swaps the plain Transform for a RectTransform holding the same place in the hierarchy.
		internal void MakeRect()
		{
			Transform old = transform;
			if (old is RectTransform)
				return;
			RectTransform r = new RectTransform();
			r.gameObject = this;
			r.CopyFrom(old);
			r.parentT = old.parentT;
			r.children.AddRange(old.children);
			foreach (Transform ch in r.children)
				ch.parentT = r;
			if (r.parentT is not null)
				r.parentT.children[r.parentT.children.IndexOf(old)] = r;
			components[0] = r;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed)
					return t;
			return default;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed)
					list.Add(t);
			return list.ToArray();
		}
	}
}
