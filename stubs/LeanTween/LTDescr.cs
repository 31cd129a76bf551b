// Stands in for the LeanTween tween library: one running tween and its settings.
using System;
using UnityEngine;

public class LTDescr
{
	internal GameObject target;     // null for a delayed call; a destroyed target ends the tween quietly
	internal bool hasTarget;
	internal float time;
	internal float delay;
	internal float passed;
	internal bool started;
	internal bool dead;
	internal bool reversed;
	internal int loopsLeft;         // 0: no loop; -1: forever; n: legs left
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action onStart;        // reads the start value, once the delay is over
	internal Action<float> apply;   // sets the value at an eased ratio
	internal Action onComplete;

	internal LTDescr(GameObject target, float time)
	{
		this.target = target;
		hasTarget = (object)target != null;
		this.time = time;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	/// <summary>Goes to the end value and back, forever.</summary>
	public LTDescr setLoopPingPong()
	{
		loopsLeft = -1;
		return this;
	}

	/// <summary>Goes to the end value and back, this many times, then completes at the start value.</summary>
	public LTDescr setLoopPingPong(int loops)
	{
		loopsLeft = loops > 0 ? loops * 2 : -1;
		return this;
	}

	/// <summary>Moves the tween on by dt seconds; true once it has finished.</summary>
	internal bool Advance(float dt)
	{
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f)
				return false;
			dt = -delay;
			delay = 0f;
		}
		if (!started)
		{
			started = true;
			if (onStart != null)
				onStart();
		}
		passed += dt;
		if (time > 0f && passed < time - 1e-4f)
		{
			float r = passed / time;
			Apply(Ease(ease, reversed ? 1f - r : r));
			return false;
		}
		Apply(reversed ? 0f : 1f);
		if (loopsLeft == 0 || (loopsLeft > 0 && --loopsLeft == 0))
			return true;
		reversed = !reversed;
		passed = 0f;
		return false;
	}

	void Apply(float value)
	{
		if (apply != null)
			apply(value);
	}

	internal static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
			case LeanTweenType.easeInQuad:
				return t * t;
			case LeanTweenType.easeInCubic:
				return t * t * t;
			case LeanTweenType.easeOutCubic:
				return 1f - (1f - t) * (1f - t) * (1f - t);
			case LeanTweenType.easeInOutCubic:
				return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2f - 2f * t, 3) / 2f;
			case LeanTweenType.easeInCirc:
				return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
			case LeanTweenType.easeOutCirc:
				return (float)Math.Sqrt(Math.Max(0f, 1f - (t - 1f) * (t - 1f)));
			default:
				return t;
		}
	}
}
