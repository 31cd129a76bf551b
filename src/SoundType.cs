/// <summary>
/// Sound effect identifiers, with explicit values from 0 to 10.
/// </summary>
public enum SoundType
{
  ButtonClick = 0,
  HexDrag = 1,
  HexDrop = 2,
	HintUse = 3,
  LevelCompleted1 = 4,
  	LevelCompleted2 = 5,
  ChainUnlock = 6,
	Popup = 7,
  	Success = 8,
 	Fail = 9,
  GetCrown = 10
}
