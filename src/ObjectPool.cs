using System;
using System.Collections.Generic;

/// <summary>
/// Keeps released objects for reuse; the actions run on each object handed out and taken back.
/// </summary>
public class ObjectPool<T> where T : new()
{
	private readonly Stack<T> stack = new Stack<T>();
	private readonly Action<T> actionOnGet;
	private readonly Action<T> actionOnRelease;

	public ObjectPool(Action<T> actionOnGet, Action<T> actionOnRelease)
	{
		this.actionOnGet = actionOnGet;
		this.actionOnRelease = actionOnRelease;
	}

	public T Get()
	{
		T element = stack.Count > 0 ? stack.Pop() : new T();
		if (actionOnGet != null)
		{
			actionOnGet(element);
		}
		return element;
	}

	public void Release(T element)
	{
		if (actionOnRelease != null)
		{
			actionOnRelease(element);
		}
		stack.Push(element);
	}
}
