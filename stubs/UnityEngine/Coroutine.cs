// Stand-in for UnityEngine.Coroutine and the yield instructions (WaitForSeconds, WaitForEndOfFrame):
// iterators stepped by the engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		internal MonoBehaviour owner;
		internal string methodName;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		int waitFrame;
		float waitUntil;

		Coroutine()
		{
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			// A null routine just gives null here, while Unity's StartCoroutine throws a
			// NullReferenceException for it.
			if (routine == null)
				return null;
			Coroutine c = new Coroutine { owner = owner, methodName = methodName };
			c.stack.Push(routine);
			running.Add(c);
			c.Step();
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in running.ToArray())
				if (ReferenceEquals(c.owner, owner) && !c.done && match(c))
					c.Finish();
		}

		void Finish()
		{
			done = true;
			running.Remove(this);
		}

		void Step()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish();
					return;
				}
				if (done)
					return;
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Finish();
						return;
					}
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator sub)
				{
					stack.Push(sub);
					continue;
				}
				wait = cur;
				waitFrame = Time.frameCount;
				if (cur is WaitForSeconds w)
					waitUntil = Time.time + w.seconds;
				return;
			}
		}

		bool Ready(bool endOfFrame)
		{
			// End-of-frame waits resume in the pass run right after LateUpdate, because this loop
			// renders nothing; Unity resumes them only after the frame's cameras and GUI have
			// rendered.
			if (wait is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame || Time.frameCount <= waitFrame)
				return false;
			if (wait is WaitForSeconds)
				return Time.time >= waitUntil;
			if (wait is WWW www)
				return www.WaitDone();
			if (wait is Coroutine c)
				return c.done;
			return true;
		}

		/// Resumes, in start order, every coroutine whose wait is over (the end-of-frame ones when asked).
		internal static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done)
					continue;
				if (c.owner.destroyed || c.owner.gameObject == null || !c.owner.gameObject.activeInHierarchy)
					c.Finish();
				else if (c.Ready(endOfFrame))
					c.Step();
			}
		}
	}
}
