// Stands in for part of the Unity engine: UnityEngine.UI.BaseMeshEffect, a component
// that changes the mesh of the Graphic on its object.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
		protected Graphic graphic { get { return GetComponent<Graphic>(); } }

		public abstract void ModifyMesh(VertexHelper vh);
	}
}
