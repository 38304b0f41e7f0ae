// Stand-in for the Play services client types that src/Com/Google/Android/Gms names in its
// interfaces. Nothing calls them, so they carry nothing.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public interface PendingResult<R> where R : Result
    {
    }

    public class GoogleApiClient
    {
    }
}
