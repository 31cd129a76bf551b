/*
 * Bridges the mesh-based Shadow API to a list-based hook. ModifyMesh copies the mesh into a pooled
 * vertex list and lets subclasses change it through ModifyVertices. It then rebuilds the mesh from
 * the result and returns the list to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

public class ModifiedShadow : Shadow
{
  public override void ModifyMesh(VertexHelper vh)
  {
    if (!IsActive())
      return;

    List<UIVertex> verts = ListPool<UIVertex>.Get();
    vh.GetUIVertexStream(verts);

    ModifyVertices(verts);

    // The helper is cleared before the edited stream is added, so the result replaces the original
    // triangles instead of adding to them.
    vh.Clear();
    vh.AddUIVertexTriangleStream(verts);

    ListPool<UIVertex>.Release(verts);
  }

  public virtual void ModifyVertices(List<UIVertex> verts) {}
}
