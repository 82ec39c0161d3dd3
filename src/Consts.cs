/*
 * Compile-time values used by the entry point: the license module id for its attribute, the two
 * log sink endpoints, and release metadata stamped on logs.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 61040018;
        public const string SentryDsn = "https://00000000000000000000000000000000@sentry.example/1";
        public const string ElkUrl = "https://logs.example";
        public const string ReleaseVersion = "10.6.2.2";
        public const string ReleaseType = "market";
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";
        public const string PluginName = "SailPlayPlugin";
    }
}
