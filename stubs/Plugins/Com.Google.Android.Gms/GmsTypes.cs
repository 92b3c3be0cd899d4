// Stand-in for the Google Play services bindings: only the types that the given Result, Stats
// and Stats_LoadPlayerStatsResult interfaces name. Nothing calls them, so they are bare declarations.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public class PendingResult<R> { }
    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject { }
}
