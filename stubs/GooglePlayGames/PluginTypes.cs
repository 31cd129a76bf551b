// Stands in for the Google Play Games plugin types that the plugin files in src/GooglePlayGames name
// without holding. Declarations only: nothing here is called.
namespace GooglePlayGames
{
	/// <summary>Fetches sign-in tokens (declaration only).</summary>
	public interface TokenClient
	{
		string GetEmail();
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
		SuccessCached = -1,
		Success = 0,
		SignInRequired = 4,
		NetworkError = 7,
		InternalError = 8,
		Timeout = 15
	}

	public enum ResponseStatus
	{
		Success = 1,
		SuccessWithStale = 2,
		LicenseCheckFailed = -1,
		InternalError = -2,
		NotAuthorized = -3,
		VersionUpdateRequired = -4,
		Timeout = -5
	}

	/// <summary>The player's statistics as the service reports them.</summary>
	public class PlayerStats
	{
		public int NumberOfPurchases;
		public float AvgSessionLength;
		public int DaysSinceLastPlayed;
		public int NumberOfSessions;
	}

	/// <summary>Settings of the client (declaration only).</summary>
	public class PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
	}
}

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent
	{
		string Id { get; }
		string Name { get; }
		ulong CurrentCount { get; }
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
		public string InvitationId;
	}

	public class TurnBasedMatch
	{
		public string MatchId;
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public interface ISavedGameMetadata
	{
		string Filename { get; }
	}
}

namespace GooglePlayGames.OurUtils
{
	/// <summary>Plugin helpers (declaration only).</summary>
	public static class Misc
	{
	}
}

namespace GooglePlayGames.Native.PInvoke
{
	/// <summary>Native platform settings built from a client configuration (declaration only).</summary>
	public class PlatformConfiguration
	{
	}
}
