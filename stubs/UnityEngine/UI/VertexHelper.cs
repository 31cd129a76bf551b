// Stands in for part of the Unity engine: UnityEngine.UI.VertexHelper, the vertices and triangle
// indices of a UI mesh being built, held in lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class VertexHelper : IDisposable
	{
		readonly List<UIVertex> m_Verts = new List<UIVertex>();
		readonly List<int> m_Indices = new List<int>();

		public void Clear()
		{
			m_Verts.Clear();
			m_Indices.Clear();
		}

		public void Dispose() { Clear(); }

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			m_Indices.Add(idx0);
			m_Indices.Add(idx1);
			m_Indices.Add(idx2);
		}

		// Every triangle's three vertices in turn, shared vertices repeated.
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in m_Indices)
				stream.Add(m_Verts[i]);
		}

		// Each three vertices of the stream make a triangle.
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			if (verts == null)
				return;
			int start = m_Verts.Count;
			m_Verts.AddRange(verts);
			for (int i = 0; i + 2 < verts.Count; i += 3)
				AddTriangle(start + i, start + i + 1, start + i + 2);
		}
	}
}
