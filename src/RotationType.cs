/// <summary>
/// Rotation modes: none, rotate in place, or rotate and move.
/// </summary>
public enum RotationType
{
  NoRotate = 0,
  RotateNoMove = 1,
  RotateAndMove = 2
}
