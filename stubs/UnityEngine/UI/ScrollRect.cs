// Stands in for part of the Unity engine: UnityEngine.UI.ScrollRect, a scrolled view of a content rectangle.
// A normalized position of 1 shows the top of the content, 0 its bottom; with a content set, the
// content (anchored and pivoted at the top, as a scroll view's content is) is moved to match.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		Vector2 m_Normalized = new Vector2(0f, 1f);

		public float verticalNormalizedPosition
		{
			get { return m_Normalized.y; }
			set
			{
				m_Normalized.y = Mathf.Clamp01(value);
				Vector2 hidden = Hidden();
				if (m_Content != null)
					m_Content.anchoredPosition = new Vector2(m_Content.anchoredPosition.x, (1f - m_Normalized.y) * hidden.y);
			}
		}

		// How much of the content lies outside the view, on each axis.
		Vector2 Hidden()
		{
			RectTransform view = m_Viewport != null ? m_Viewport : transform as RectTransform;
			if (m_Content == null || view == null)
				return Vector2.zero;
			Rect c = m_Content.rect, v = view.rect;
			return new Vector2(Mathf.Max(0f, c.width - v.width), Mathf.Max(0f, c.height - v.height));
		}
	}
}
