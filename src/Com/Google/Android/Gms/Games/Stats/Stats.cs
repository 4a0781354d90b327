/*
 * loadPlayerStats takes an API client and a bool flag, and returns a pending result holding the
 * player stats.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
	public interface Stats
	{
		Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
	}
}
