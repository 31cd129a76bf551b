// Stands in for the LeanTween tween library: tweens of alpha, position, scale, rotation and values,
// stepped by a hidden engine object once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
	public static int EVENTS_MAX = 10;

	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTweenRunner runner;

	static LeanTween()
	{
		EngineRuntime.OnReset += () =>
		{
			tweens.Clear();
			runner = null;
		};
	}

	/// <summary>Makes the hidden object whose Update steps the tweens, if it is not there.</summary>
	public static void init()
	{
		if (runner == null)
		{
			GameObject go = new GameObject("~LeanTween");
			runner = go.AddComponent<LeanTweenRunner>();
		}
	}

	internal static void Update(float dt)
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (d.dead)
				continue;
			if (d.hasTarget && d.target == null)
			{
				d.dead = true;
				tweens.Remove(d);
				continue;
			}
			if (d.Advance(dt))
			{
				d.dead = true;
				tweens.Remove(d);
				if (d.onComplete != null)
					d.onComplete();
			}
		}
	}

	static LTDescr Add(GameObject target, float time)
	{
		init();
		LTDescr d = new LTDescr(target, time);
		tweens.Add(d);
		return d;
	}

	public static void cancelAll()
	{
		foreach (LTDescr d in tweens)
			d.dead = true;
		tweens.Clear();
	}

	public static bool isTweening(GameObject gameObject)
	{
		foreach (LTDescr d in tweens)
			if (d.hasTarget && !d.dead && d.target != null && d.target == gameObject)
				return true;
		return false;
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return Add(null, delayTime).setOnComplete(callback);
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		LTDescr d = Add(gameObject, time);
		d.apply = r => callOnUpdate(Lerp(from, to, r));
		return d;
	}

	/// <summary>Fades the object's canvas group if it has one, else its image's or text's colour.</summary>
	public static LTDescr alpha(RectTransform rectTrans, float to, float time)
	{
		LTDescr d = Add(rectTrans.gameObject, time);
		CanvasGroup group = rectTrans.GetComponent<CanvasGroup>();
		Graphic graphic = group == null ? rectTrans.GetComponent<Graphic>() : null;
		float from = 1f;
		d.onStart = () =>
		{
			if (group != null)
				from = group.alpha;
			else if (graphic != null)
				from = graphic.color.a;
		};
		d.apply = r =>
		{
			float a = Lerp(from, to, r);
			if (group != null)
				group.alpha = a;
			else if (graphic != null)
			{
				Color c = graphic.color;
				c.a = a;
				graphic.color = c;
			}
		};
		return d;
	}

	/// <summary>A RectTransform moves by its anchored position.</summary>
	public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
	{
		LTDescr d = Add(rectTrans.gameObject, time);
		Vector2 from = Vector2.zero;
		d.onStart = () => from = rectTrans.anchoredPosition;
		d.apply = r => rectTrans.anchoredPosition = new Vector2(Lerp(from.x, to.x, r), Lerp(from.y, to.y, r));
		return d;
	}

	/// <summary>Moves the object's world position along the path.</summary>
	public static LTDescr move(GameObject gameObject, LTBezierPath path, float time)
	{
		LTDescr d = Add(gameObject, time);
		d.apply = r => gameObject.transform.position = path.point(r);
		return d;
	}

	public static LTDescr moveY(RectTransform rectTrans, float to, float time)
	{
		LTDescr d = Add(rectTrans.gameObject, time);
		float from = 0f;
		d.onStart = () => from = rectTrans.anchoredPosition.y;
		d.apply = r => rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, Lerp(from, to, r));
		return d;
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		LTDescr d = Add(gameObject, time);
		Vector3 from = Vector3.zero;
		d.onStart = () => from = gameObject.transform.localPosition;
		d.apply = r => gameObject.transform.localPosition = Lerp(from, to, r);
		return d;
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		LTDescr d = Add(gameObject, time);
		float from = 0f;
		d.onStart = () => from = gameObject.transform.localPosition.x;
		d.apply = r =>
		{
			Vector3 p = gameObject.transform.localPosition;
			p.x = Lerp(from, to, r);
			gameObject.transform.localPosition = p;
		};
		return d;
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Scale(gameObject.transform, to, time);
	}

	public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
	{
		return Scale(rectTrans, to, time);
	}

	static LTDescr Scale(Transform trans, Vector3 to, float time)
	{
		LTDescr d = Add(trans.gameObject, time);
		Vector3 from = Vector3.one;
		d.onStart = () => from = trans.localScale;
		d.apply = r => trans.localScale = Lerp(from, to, r);
		return d;
	}

	/// <summary>Turns the object to these world Euler angles, each the short way round.</summary>
	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
	{
		LTDescr d = Add(gameObject, time);
		Transform trans = gameObject.transform;
		Vector3 from = Vector3.zero;
		Vector3 end = to;
		d.onStart = () =>
		{
			from = trans.rotation.eulerAngles;
			end = new Vector3(ClosestAngle(from.x, to.x), ClosestAngle(from.y, to.y), ClosestAngle(from.z, to.z));
		};
		d.apply = r => trans.rotation = Quaternion.Euler(Lerp(from, end, r));
		return d;
	}

	/// <summary>Turns the object's local Z angle to this one, the short way round.</summary>
	public static LTDescr rotateZ(GameObject gameObject, float to, float time)
	{
		LTDescr d = Add(gameObject, time);
		Transform trans = gameObject.transform;
		float from = 0f;
		float end = to;
		d.onStart = () =>
		{
			from = trans.localEulerAngles.z;
			end = ClosestAngle(from, to);
		};
		d.apply = r =>
		{
			Vector3 e = trans.localEulerAngles;
			e.z = Lerp(from, end, r);
			trans.localEulerAngles = e;
		};
		return d;
	}

	/// <summary>Exact at both ends, so a finished tween leaves exactly its end value.</summary>
	static float Lerp(float from, float to, float r)
	{
		return r == 0f ? from : r == 1f ? to : from + (to - from) * r;
	}

	static Vector3 Lerp(Vector3 from, Vector3 to, float r)
	{
		return new Vector3(Lerp(from.x, to.x, r), Lerp(from.y, to.y, r), Lerp(from.z, to.z, r));
	}

	/// <summary>The angle equal to "to" (mod 360) that lies within 180 degrees of "from".</summary>
	static float ClosestAngle(float from, float to)
	{
		float diff = (to - from) % 360f;
		if (diff > 180f)
			diff -= 360f;
		else if (diff < -180f)
			diff += 360f;
		return from + diff;
	}
}

/// <summary>The hidden engine object's behaviour: steps every tween by the frame's time.</summary>
internal class LeanTweenRunner : MonoBehaviour
{
	void Update()
	{
		LeanTween.Update(Time.deltaTime);
	}
}
