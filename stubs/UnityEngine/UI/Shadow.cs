// Stands in for part of the Unity engine: UnityEngine.UI.Shadow, which adds an offset, recoloured copy
// of the mesh behind it.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField] bool m_UseGraphicAlpha = true;

		public Color effectColor
		{
			get { return m_EffectColor; }
			set { m_EffectColor = value; Dirty(); }
		}

		public Vector2 effectDistance
		{
			get { return m_EffectDistance; }
			set { m_EffectDistance = value; Dirty(); }
		}

		void Dirty()
		{
			Graphic g = graphic;
			if (g != null)
				g.SetVerticesDirty();
		}

		// Vertices [start, end) become the shadow: moved by (x, y) and given the colour (its alpha
		// scaled by each vertex's own when useGraphicAlpha); the unchanged originals are appended, so
		// they come after the shadow and are drawn over it.
		protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			for (int i = start; i < end; i++)
			{
				UIVertex v = verts[i];
				verts.Add(v);
				v.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
				Color32 c = color;
				if (m_UseGraphicAlpha)
					c.a = (byte)(c.a * verts[i].color.a / 255);
				v.color = c;
				verts[i] = v;
			}
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;
			List<UIVertex> verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			ApplyShadow(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}
}
