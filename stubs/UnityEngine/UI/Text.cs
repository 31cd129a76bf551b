// Stands in for part of the Unity engine: UnityEngine.UI.Text, a label in the UI.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize = 14;

		// Setting null stores "", as in Unity.
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
	}
}
