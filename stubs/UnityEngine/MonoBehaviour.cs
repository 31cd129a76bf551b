// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: parts of a GameObject, the
// enabled switch, and script coroutines.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject
		{
			get { return go; }
			internal set { go = value; }
		}

		public Transform transform
		{
			get { return go?.transform; }
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && go != null && go.activeInHierarchy)
				{
					if (value)
						EngineRuntime.Activate(mb);
					else
						EngineRuntime.Deactivate(mb);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && !destroyed && go != null && go.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, live, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Coroutine.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineRuntime.FindMethod(GetType(), methodName, value == null ? -1 : 1);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			// On an inactive object this stub looks the method up, never calls it, and passes no
			// routine to Coroutine.Start; Unity instead logs an error that the object is inactive
			// and starts nothing.
			if (go == null || !go.activeInHierarchy)
				return Coroutine.Start(this, null, methodName);
			IEnumerator e;
			try
			{
				e = m.Invoke(this, args) as IEnumerator;
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException ?? ex);
				return null;
			}
			return Coroutine.Start(this, e, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Coroutine.Stop(this, c => c.methodName == methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				Coroutine.Stop(this, c => c == routine);
		}

		public void StopAllCoroutines()
		{
			Coroutine.Stop(this, c => true);
		}
	}
}
