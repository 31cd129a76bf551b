// Stands in for the Google Play services Java bindings (Com.Google.Android.Gms.*) that the files in
// src/Com name without holding. Declarations only: nothing here is called.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}

	public class GoogleApiClient
	{
	}

	/// <summary>A result that arrives later (declaration only).</summary>
	public abstract class PendingResult<R>
	{
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public interface PlayerStats
	{
	}

	public class Stats_LoadPlayerStatsResultObject
	{
	}
}

namespace Com.Google.Android.Gms.Games.Multiplayer
{
	public interface Participant
	{
	}
}
