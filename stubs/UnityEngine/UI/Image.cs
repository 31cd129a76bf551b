// Stands in for part of the Unity engine: UnityEngine.UI.Image, a sprite drawn in the UI.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		// Kept in [0, 1], as in Unity.
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}
}
