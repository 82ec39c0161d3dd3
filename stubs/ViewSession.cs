// Stand-in for Awesome.Iiko.ViewSession, the maker's view library, which no registry serves: it only logs that the session starts and ends.
using Serilog;

namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
            Log.Information("View session started.");
        }

        public static void Shutdown()
        {
            Log.Information("View session ended.");
        }
    }
}
