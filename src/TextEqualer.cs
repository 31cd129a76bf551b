using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives a group of texts one common font size, the smallest among them.
/// </summary>
public class TextEqualer : MonoBehaviour
{
	public List<Text> Texts = new List<Text>();

	public void EqualTexts()
	{
		int size = int.MaxValue;
		foreach (Text text in Texts)
		{
			if (text != null && text.fontSize < size)
			{
				size = text.fontSize;
			}
		}
		if (size == int.MaxValue)
		{
			return;
		}
		foreach (Text text in Texts)
		{
			if (text != null)
			{
				text.fontSize = size;
			}
		}
	}
}
