// Stands in for the LeanTween tween library: a path of cubic bezier curves, walked at an even speed.
using System.Collections.Generic;
using UnityEngine;

public class LTBezierPath
{
	const int SAMPLES = 24;
	readonly List<Vector3> samples = new List<Vector3>();
	readonly List<float> lengths = new List<float>();

	/// <summary>
	/// Points come in fours, one curve each: start, end control, start control, end (the library's
	/// documented order).
	/// </summary>
	public LTBezierPath(Vector3[] pts)
	{
		float total = 0f;
		for (int c = 0; c + 3 < pts.Length; c += 4)
		{
			for (int i = (c == 0 ? 0 : 1); i <= SAMPLES; i++)
			{
				Vector3 p = Bezier(pts[c], pts[c + 2], pts[c + 1], pts[c + 3], (float)i / SAMPLES);
				if (samples.Count > 0)
					total += (p - samples[samples.Count - 1]).magnitude;
				samples.Add(p);
				lengths.Add(total);
			}
		}
	}

	static Vector3 Bezier(Vector3 a, Vector3 c1, Vector3 c2, Vector3 b, float t)
	{
		float u = 1f - t;
		return a * (u * u * u) + c1 * (3f * u * u * t) + c2 * (3f * u * t * t) + b * (t * t * t);
	}

	/// <summary>The point at this share (0 to 1) of the path's length.</summary>
	internal Vector3 point(float ratio)
	{
		if (samples.Count == 0)
			return Vector3.zero;
		float total = lengths[lengths.Count - 1];
		if (ratio <= 0f || total <= 0f)
			return samples[0];
		if (ratio >= 1f)
			return samples[samples.Count - 1];
		float d = ratio * total;
		int i = 1;
		while (i < lengths.Count - 1 && lengths[i] < d)
			i++;
		float seg = lengths[i] - lengths[i - 1];
		float f = seg > 0f ? (d - lengths[i - 1]) / seg : 0f;
		return samples[i - 1] + (samples[i] - samples[i - 1]) * f;
	}
}
