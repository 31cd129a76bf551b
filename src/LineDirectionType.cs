/// <summary>
/// Line directions, with NoDirection as zero, six directions and a BaseSum value.
/// </summary>
public enum LineDirectionType
{
  NoDirection = 0,
  TopLeft = 1,
  Top = 2,
  TopRight = 3,
  BottomLeft = 4,
  Bottom = 5,
  BottomRight = 6,
  BaseSum = 7
}
