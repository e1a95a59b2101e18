// Stand-in for the maker's plug-in SDK (Plugin.Sdk), which no registry serves: the members the plug-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Disposables;
using System.Xml.Serialization;
using Autofac;
using LazyCache;
using Resto.Front.Api;
using Serilog;

namespace Plugin.Sdk.Interfaces
{
    public interface IFrontPlugin
    {
        Dictionary<string, string> GetTags(IComponentContext context);

        void Configuration(ContainerBuilder builder);

        void Run(IContainer container, CompositeDisposable subscription);

        void Stop(IContainer container);
    }

    public interface IGeneralConstantsService
    {
        string ReleaseVersion { get; }

        string ProjectName { get; }

        string ReleaseType { get; }
    }
}

namespace Plugin.Sdk.Attributes
{
    /// <summary>The container creates the class as soon as the plug-in starts.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PrecreationAttribute : Attribute { }
}

namespace Plugin.Sdk.Services
{
    /// <summary>A config kept as XML in iikoFront's configs folder, cached once read.</summary>
    public abstract class BaseConfigurationService<T> where T : class
    {
        private static readonly XmlSerializer Serializer = new(typeof(T));
        private readonly IPluginIntegrationService _integrationService;
        private readonly IAppCache _appCache;
        private readonly ILogger _logger;

        protected BaseConfigurationService(IPluginIntegrationService integrationService, IAppCache appCache, ILogger logger)
        {
            _integrationService = integrationService;
            _appCache = appCache;
            _logger = logger;
        }

        protected abstract string ConfigFileName { get; }

        protected abstract string BaseConfigFileName { get; }

        private string ConfigPath => Path.Combine(_integrationService.GetConfigsDirectoryPath(), ConfigFileName);

        public T Get() => _appCache.GetOrAdd(ConfigPath, Load);

        public virtual T Load()
        {
            var pluginDirectory = Path.GetDirectoryName(GetType().Assembly.Location);
            foreach (var path in new[] { ConfigPath, Path.Combine(pluginDirectory, BaseConfigFileName) })
            {
                try
                {
                    using var stream = File.OpenRead(path);
                    return (T)Serializer.Deserialize(stream);
                }
                catch (Exception ex) when (ex is IOException or InvalidOperationException or UnauthorizedAccessException)
                {
                    _logger.Warning("Настройки из {Path} не прочитаны: {ErrorMessage}", path, ex.Message);
                }
            }

            return GetDefaultConfig();
        }

        public void Save(T config)
        {
            using (var stream = File.Create(ConfigPath))
            {
                Serializer.Serialize(stream, config);
            }

            _appCache.Add(ConfigPath, config);
        }

        protected abstract T GetDefaultConfig();
    }
}
