/// <summary>
/// Models hexagonal puzzle cells. A HexInfo keeps its line colors keyed by unrotated direction,
/// plus a current rotation that is one of six directions taken clockwise from Top.
/// GetRotatedDirection and GetOriginalDirection convert between on-screen and stored directions by
/// adding or subtracting the rotation's index modulo six. IsMatch compares a cell with a solution
/// cell, and LevelInfo pairs the start and solution cell lists.
/// </summary>
public class CellInfo
{
    public HexInfo hexInfo;
    public bool educationFake;

    /// <summary>
    /// Returns false when this cell has no hex; otherwise it defers to HexInfo.IsMatch, which
    /// returns false for a null hex on the other side.
    /// </summary>
    public bool IsMatchInfo(CellInfo other)
    {
        if (hexInfo == null)
        {
            return false;
        }
        return hexInfo.IsMatch(other.hexInfo);
    }
}

public class HexInfo
{
    public bool @fixed;
    public RotationType rotationType;
    public LineDirectionType currentRotation;

    public System.Collections.Generic.Dictionary<LineDirectionType, LineColorType> lineColors;

    /// <summary>
    /// A fixed clockwise order; every rotation calculation uses indexes into this list.
    /// </summary>
    private System.Collections.Generic.List<LineDirectionType> realValues = new System.Collections.Generic.List<LineDirectionType>()
    {
        LineDirectionType.Top,
        LineDirectionType.TopRight,
        LineDirectionType.BottomRight,
        LineDirectionType.Bottom,
        LineDirectionType.BottomLeft,
        LineDirectionType.TopLeft
    };
    public System.Collections.Generic.List<LineDirectionType> RealValues
    {
        get { return realValues; }
    }

    /// <summary>
    /// Returns the entry one past index, wrapping at six, so index 5 gives Top; callers add 5,
    /// which is -1 modulo six, to land on their target index.
    /// </summary>
    LineDirectionType GetRealValue(int index)
    {
        return realValues[(index + 1) % realValues.Count];
    }

    /// <summary>
    /// Looks up the opposite side, e.g. asking for Top reads the Bottom line, and goes through
    /// GetColor so the current rotation is applied.
    /// </summary>
    public LineColorType ColorFor(LineDirectionType direction)
    {
        switch (direction)
        {
            case LineDirectionType.Bottom: return GetColor(LineDirectionType.Top);
            case LineDirectionType.Top: return GetColor(LineDirectionType.Bottom);
            case LineDirectionType.TopRight: return GetColor(LineDirectionType.BottomLeft);
            case LineDirectionType.TopLeft: return GetColor(LineDirectionType.BottomRight);
            case LineDirectionType.BottomLeft: return GetColor(LineDirectionType.TopRight);
            case LineDirectionType.BottomRight: return GetColor(LineDirectionType.TopLeft);
            default: return LineColorType.NoColor;
        }
    }

    public LineColorType GetColor(LineDirectionType direction)
    {
        // Maps the on-screen direction back to its stored key before the lookup; a side with no
        // entry reports NoColor.
        LineDirectionType realType = GetOriginalDirection(direction);
        if (lineColors.ContainsKey(realType))
        {
            return lineColors[realType];
        }
        return LineColorType.NoColor;
    }

    public LineDirectionType GetRotatedDirection(LineDirectionType line)
    {
        // Example: line TopRight (1) with rotation Bottom (3) gives index 4, BottomLeft.
        return GetRealValue(realValues.IndexOf(line) + realValues.IndexOf(currentRotation) + 5);
    }

    public LineDirectionType GetOriginalDirection(LineDirectionType line)
    {
        // Top is rotation index 0, so the direction is returned unchanged; other rotations
        // subtract, e.g. BottomLeft (4) with rotation Bottom (3) gives TopRight (1).
        if (currentRotation == LineDirectionType.Top)
        {
            return line;
        }

        return GetRealValue(realValues.IndexOf(line) - realValues.IndexOf(currentRotation) + 5);
    }

    public float GetRotationAngle()
    {
        return GetRotationAngle(currentRotation);
    }

    public float GetRotationAngle(LineDirectionType line)
    {
        // Each clockwise step is -60 degrees, i.e. the RealValues index times -60; Top and
        // unlisted values give 0.
        switch (line)
        {
            case LineDirectionType.TopRight:
                return -60;
            case LineDirectionType.TopLeft:
                return -300;
            case LineDirectionType.Bottom:
                return -180;
            case LineDirectionType.BottomRight:
                return -120;
            case LineDirectionType.BottomLeft:
                return -240;
            default:
                return 0;
        }
    }

    public void RotateNext()
    {
        // Advances one clockwise step, wrapping from TopLeft back to Top.
        currentRotation = GetRealValue(realValues.IndexOf(currentRotation));
    }

    public bool IsMatch(HexInfo hi)
    {
        if (hi == null)
        {
            return false;
        }

        // A solution cell without a line map matches only a cell that has no lines.
        if (hi.lineColors == null)
        {
            return lineColors == null || lineColors.Count == 0;
        }

        // Likewise a cell without lines matches only a solution cell that has none.
        if (lineColors == null)
        {
            return hi.lineColors.Count == 0;
        }

        // currentRotation is never compared; only the rotation type and the stored, unrotated
        // color maps are.
        if (hi.rotationType != rotationType)
        {
            return false;
        }

        // Each of the six directions must be present in both maps with the same color, or in
        // neither.
        foreach (LineDirectionType vector in hi.RealValues)
        {
            if (lineColors.ContainsKey(vector))
            {
                if (!hi.lineColors.ContainsKey(vector))
                {
                    return false;
                }

                if (lineColors[vector] != hi.lineColors[vector])
                {
                    return false;
                }
                continue;
            }

            if (hi.lineColors.ContainsKey(vector))
            {
                return false;
            }
        }

        // Catches keys outside the six listed directions, which the loop above does not visit.
        if (hi.lineColors.Count != lineColors.Count)
        {
            return false;
        }

        return true;
    }

    public int CurrentRotationNum()
    {
        // Uses the same numbering as the RealValues index; an unlisted value falls back to 0.
        switch (currentRotation)
        {
            case LineDirectionType.Top:
                return 0;
            case LineDirectionType.TopRight:
                return 1;
            case LineDirectionType.BottomRight:
                return 2;
            case LineDirectionType.Bottom:
                return 3;
            case LineDirectionType.BottomLeft:
                return 4;
            case LineDirectionType.TopLeft:
                return 5;
        }

        return 0;
    }
}

public class LevelInfo
{
    public string fileName;
    public int side;
    public int rotation;

    public System.Collections.Generic.List<CellInfo> startCellsInfo;
    public System.Collections.Generic.List<CellInfo> solutionCellsInfo;
}
