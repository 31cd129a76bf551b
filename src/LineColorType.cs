/// <summary>
/// Line colours, with NoColor as zero and explicit values up to Transparent.
/// </summary>
public enum LineColorType
{
  NoColor = 0,
  Red = 1,
  Green = 2,
	Yellow = 3,
  Blue = 4,
  Orange = 5,
  	Purpur = 6,
  Black = 7,
  Transparent = 8 
}
