// Stand-ins for the Google Play Games and Google API types that the plugin files in src/
// declare against, and for the EasyMobile and SubjectNerd.Utilities namespaces: empty
// declarations only.
namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus { }
    public enum CommonStatusCodes { }
    public class PlayerStats { }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation { }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration { }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public class PendingResult<R> { }
    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class PlayerStats { }
    public class Stats_LoadPlayerStatsResultObject { }
}

// A namespace shows across assemblies only when it holds a type, hence one internal marker each.
namespace EasyMobile
{
    internal class Marker { }
}

namespace SubjectNerd.Utilities
{
    internal class Marker { }
}
