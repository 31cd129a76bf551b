// Stands in for the Google Play Games plugin types that the plugin files in src/GooglePlayGames name
// without holding. Declarations only: nothing here is called.
namespace GooglePlayGames
{
	/// <summary>Fetches sign-in tokens (declaration only).</summary>
	public interface TokenClient
	{
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
	}

	public enum ResponseStatus
	{
	}

	public class PlayerStats
	{
	}

	public class PlayGamesClientConfiguration
	{
	}
}

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent
	{
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}

	public class TurnBasedMatch
	{
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public interface ISavedGameMetadata
	{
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
