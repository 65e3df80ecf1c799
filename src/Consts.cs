/*
 * Compile-time constants for the plugin: the license module id, the log endpoints, and the
 * project, release and source identifiers that EntryPoint attaches to Serilog events and Sentry
 * tags.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/1";
        public const string ElkUrl = "https://logs.example";
        public const string ReleaseVersion = "9.14.20";
        public const string ReleaseType = "dev";
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";
        public const string PluginName = "SailPlayPlugin";
    }
}
