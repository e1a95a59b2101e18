using Plugin.Sdk.Interfaces;

namespace Plugin.App.Services
{
    public sealed class GeneralConstantsService : IGeneralConstantsService
    {
        /// <inheritdoc />
        public int PluginLicenseModuleId => PluginLicense;
        /// <summary>
        /// Public const values are copied into assemblies that use them, so those must be rebuilt
        /// after a change. PluginLicenseModuleId returns this value.
        /// </summary>
        public const int PluginLicense = 21016318;
        /// <inheritdoc />
        public string IikoUserPin => "000000";
        /// <summary>
        /// ReleaseVersion returns this value.
        /// </summary>
        public const string Version = "0.4.7";
        /// <inheritdoc />
        public string ReleaseVersion => Version;

        /// <inheritdoc />
        public string SentryDsn => "https://SENTRY_PUBLIC_KEY@sentry.vendor.example/78"; // Место для ключа Sentry
        /// <inheritdoc />
        public string ElkUrl => "https://elk.vendor.example"; // Место для закрытого URL для отправки информации в ELK
        /// <inheritdoc />
        public string ProjectName => "iiko-braleria-kitchen";
        /// <inheritdoc />
        public string ReleaseType => "dev";
    }
}
