// Stands in for part of the Unity engine: UnityEngine.UIVertex, one vertex of a UI mesh.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Color32 color;
		public Vector2 uv0;

		public static UIVertex simpleVert
		{
			get
			{
				UIVertex v = new UIVertex();
				v.normal = Vector3.back;
				v.color = new Color32(255, 255, 255, 255);
				return v;
			}
		}
	}
}
