/*
 * Draws an outline as rings of shadow copies of a UI graphic. ModifiedShadow supplies the vertex
 * list, and ModifyVertices appends one offset copy of the whole mesh per sample point. Ring i sits
 * at i / circleCount of effectDistance, so the outermost ring reaches the full distance. Each ring
 * has sampleIncrement more points than the ring inside it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CircleOutline : ModifiedShadow
{
  [SerializeField]
  private int m_circleCount = 2;

  [SerializeField]
  private int m_firstSample = 4;

  [SerializeField]
  private int m_sampleIncrement = 2;
  
  public int circleCount
  {
    get { return m_circleCount; }
    set
    {
      m_circleCount = Mathf.Max(value, 1);
      if (graphic != null)
        graphic.SetVerticesDirty();
    }
  }

  public int firstSample
	{
	  get { return m_firstSample; }
	  set
	  {
	    m_firstSample = Mathf.Max(value, 2);
	    if (graphic != null)
	      graphic.SetVerticesDirty();
	  }
	}

  public int sampleIncrement
	{
	  get { return m_sampleIncrement; }
	  set
	  {
	    m_sampleIncrement = Mathf.Max(value, 1);
	    if (graphic != null)
	      graphic.SetVerticesDirty();
	  }
	}

  public override void ModifyVertices(List<UIVertex> verts)
  {
    if (!IsActive())
      return;

    // This is the total sample count over all rings, an arithmetic series. With firstSample 4,
    // increment 2 and two circles it is (8 + 2) * 2 / 2 = 10.
    var sample = (m_firstSample * 2 + m_sampleIncrement * (m_circleCount-1)) * m_circleCount / 2; // Gause sum
    // The list needs room for the original vertices plus one full copy per sample.
    var neededCpacity = verts.Count * (sample + 1);
    if (verts.Capacity < neededCpacity)
      verts.Capacity = neededCpacity;

    int start = verts.Count;
    int end = 0;

    int currentSample = m_firstSample;
    var xcirc = effectDistance.x / circleCount;
    var ycirc = effectDistance.y / circleCount;

    for (int i = 1; i <= m_circleCount; ++i)
    {
      float xDist = xcirc * i;
      float yDist = ycirc * i;
      float du = 2 * Mathf.PI/currentSample;

      // Odd rings start half a step around, so their points fall between the points of even rings.
      float delta = i % 2 * du * 0.5f;
      for (int j = 0; j < currentSample; ++j)
      {
        // Each pass works on the next block of start vertices, the original mesh size.
        int count = end + start;
        ApplyShadow(verts, effectColor, end, count, xDist * Mathf.Cos(delta), yDist * Mathf.Sin(delta));
        end = count;
        delta = delta + du;
      }

      currentSample += m_sampleIncrement;
    }
  }
}
