// Stand-in for the generated Android bindings of Google Play Services that the Google Play Games
// plugin ships (namespaces Com.Google.Android.Gms.Common.Api and Com.Google.Android.Gms.Games.Stats).
// The game vendors a few of these binding files (Com/Google/Android/Gms/...); they name the four
// types below only in their own signatures and nothing calls into them, so the types carry no
// members. There is no Android runtime behind them here.
namespace Com.Google.Android.Gms.Common.Api
{
	public class GoogleApiClient
	{
	}

	public class PendingResult<R>
	{
	}

	public class Status
	{
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class Stats_LoadPlayerStatsResultObject
	{
	}
}
