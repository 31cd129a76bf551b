using Com.Google.Android.Gms.Games.Multiplayer;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	/**
	 * <summary>A delegate that is called to report the result of a turn-based match
	 * creation.</summary>
	 *
	 * <param name="match">The match that was created.</param>
	 */
	public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
