using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Outline8 will draw a 8 way outline of the visible graphic it is attached to.
/// </summary>
public class Outline8 : ModifiedShadow
{
  public override void ModifyVertices(List<UIVertex> verts)
  {
    if (!IsActive())
      return;

    // Eight offset copies plus the original make nine mesh lengths.
    var neededCpacity = verts.Count * 9;
    if (verts.Capacity < neededCpacity)
      verts.Capacity = neededCpacity;

    var start = verts.Count;
    var end = 0;

    for (int y = -1; y <= 1; ++y)
    {
      for (int x = -1; x <= 1; ++x)
      {
        // An offset of (0,0) would duplicate the original with no shift.
        if (y == 0 && x == 0)
          continue;

        // Each copy works on the next window of start vertices, as in CircleOutline.
        var count = end + start;
        ApplyShadow(verts, effectColor, end, count, effectDistance.x * x, effectDistance.y * y);
        end = count;
      }
    }
  }
}
