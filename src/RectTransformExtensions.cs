using UnityEngine;

/// <summary>
/// Size helpers for RectTransform: the size is the transform's rect.
/// </summary>
public static class RectTransformExtensions
{
	public static Vector2 GetSize(this RectTransform rt)
	{
		return new Vector2(rt.rect.width, rt.rect.height);
	}

	public static float GetWidth(this RectTransform rt)
	{
		return rt.rect.width;
	}

	public static float GetHeight(this RectTransform rt)
	{
		return rt.rect.height;
	}

	public static void SetHeight(this RectTransform rt, float height)
	{
		rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
	}
}
