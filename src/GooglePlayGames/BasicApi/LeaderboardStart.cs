/*
 * Chooses whether a leaderboard starts at the top scores or centres on the player.
 */
namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart
	{
		TopScores = 1,
		PlayerCentered = 2
	}
}
