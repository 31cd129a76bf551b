using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// A TextEqualer that waits until every text of its group is flagged ready, then equals them.
/// A flagged text that is not in the group joins it.
/// </summary>
public class TextEqualerWithFlags : TextEqualer
{
	private readonly HashSet<Text> ready = new HashSet<Text>();

	public void ReadyToUpdateFlag(Text text)
	{
		if (!Texts.Contains(text))
		{
			Texts.Add(text);
		}
		ready.Add(text);
		if (Texts.TrueForAll(t => t == null || ready.Contains(t)))
		{
			EqualTexts();
			ready.Clear();
		}
	}
}
