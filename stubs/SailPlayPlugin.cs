// Stand-in for the SailPlay loyalty integration, which this source does not hold and no registry serves:
// it logs its steps and holds one subscription in place of the host subscriptions the real one holds.
using System;
using System.Collections.Generic;
using Serilog;

namespace SailPlayPlugin
{
    public static class PluginContext
    {
        public static void Initialize()
        {
            Log.Information("SailPlay context ready.");
        }
    }

    public static class Plugin
    {
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            Log.Information("SailPlay runs: {ProjectName} {ReleaseVersion} {ReleaseType}.", projectName, releaseVersion, releaseType);
            subscriptions.Push(new Subscription());
        }

        public static void Stop()
        {
            Log.Information("SailPlay stopped.");
        }

        private sealed class Subscription : IDisposable
        {
            public void Dispose()
            {
                Log.Information("SailPlay subscription released.");
            }
        }
    }
}
