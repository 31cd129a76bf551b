// Stands in for part of the Unity engine: UnityEngine.UI.Graphic, base of the drawn UI components.
// No renderer: it keeps its values only.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		// Nothing is drawn here, so there is no mesh to rebuild.
		public virtual void SetVerticesDirty() {}
	}
}
