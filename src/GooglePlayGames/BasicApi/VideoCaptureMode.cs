/*
 * Video capture mode, where Unknown is -1 and the known modes start at zero.
 */
namespace GooglePlayGames.BasicApi
{
	public enum VideoCaptureMode
	{
		Unknown = -1,
		File = 0,
		Stream = 1
	}
}
