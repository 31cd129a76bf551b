// Stands in for part of the Unity engine: UnityEngine.UIVertex, one vertex of a UI mesh.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}
}
