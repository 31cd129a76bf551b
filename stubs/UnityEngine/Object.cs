// Stand-in for UnityEngine.Object: the base of every engine object (naming, Destroy, Instantiate,
// FindObjectOfType), with Unity's rule that a destroyed object compares equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal int instanceId;
		[NonSerialized] string objectName;
		static int nextId;

		public Object()
		{
			instanceId = ++nextId;
		}

		public string name
		{
			get { return this is Component c && c.gameObject is not null ? c.gameObject.name : objectName; }
			set { if (this is Component c && c.gameObject is not null) c.gameObject.name = value; else objectName = value; }
		}

		internal Object ShallowCopy()
		{
			Object o = (Object)MemberwiseClone();
			o.instanceId = ++nextId;
			return o;
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return (destroyed ? "null" : name) + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			if (other == null)
				return destroyed;
			return other is Object o && this == o;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			EngineRuntime.ScheduleDestroy(obj, Time.time + Math.Max(0f, t));
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			EngineRuntime.DestroyNow(obj);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T), false);
		}

		public static Object FindObjectOfType(Type type, bool includeInactive)
		{
			foreach (Object o in EngineRuntime.Find(type, includeInactive))
				return o;
			return null;
		}

		/// The live objects of a type that are active in the scene, in the order they were made.
		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(EngineRuntime.Find(type, false)).ToArray();
		}
	}
}
