/*
 * Adds the plugin's own registrations to the container: one shared cache, the EvoKitchen API
 * clients behind their interfaces, and the EvoKitchen configuration. GetTags supplies no log tags,
 * and Run and Stop do nothing.
 */
using System.Collections.Generic;
using System.Reactive.Disposables;
using Autofac;
using LazyCache;
using Clients.EvoKitchen.Clients;
using Clients.EvoKitchen.Interfaces;
using Clients.EvoKitchen.Models;
using Plugin.Sdk.Services;
using IFrontPlugin = Plugin.Sdk.Interfaces.IFrontPlugin;

namespace Plugin
{
    /// <inheritdoc />
    public class FrontPlugin : IFrontPlugin
    {
        /// <inheritdoc />
        public Dictionary<string, string> GetTags(IComponentContext context) => new Dictionary<string, string>();

        /// <inheritdoc />
        public void Configuration(ContainerBuilder builder)
        {
            // SingleInstance makes every resolver share one cache.
            builder.Register(context => new CachingService())
                .As<IAppCache>()
                .SingleInstance();

            // The clients use Autofac's default lifetime, so each resolution gets a new instance.
            builder.RegisterType<SettingsClient>()
                .As<ISettingsClient>();

            builder.RegisterType<PingClient>()
                .As<IPingClient>();

            builder.RegisterType<ControlClient>()
                .As<IControlClient>();

            builder.RegisterType<OrdersClient>()
                .As<IOrdersClient>();

            // With no lifetime setting, Get is called again on each resolution of the config.
            builder.Register(context => context.Resolve<BaseConfigurationService<EvoKitchenConfig>>().Get());
        }

        /// <inheritdoc />
        public void Run(IContainer container, CompositeDisposable subscription) { }

        /// <inheritdoc />
        public void Stop(IContainer container) { }
    }
}
