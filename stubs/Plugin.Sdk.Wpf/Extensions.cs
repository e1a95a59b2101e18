// Stand-in for the maker's plug-in SDK (Plugin.Sdk, Plugin.Sdk.Wpf): how EntryPoint builds, starts and runs the container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using Autofac;
using Autofac.Core;
using Awesome.Worker.Base;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Extensions;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.Services;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using Resto.Front.Api;
using Serilog;
using Splat;
using IFrontPlugin = Plugin.Sdk.Interfaces.IFrontPlugin;
using ILogger = Serilog.ILogger;

namespace Plugin.Sdk.Extensions
{
    internal static class AssemblyExtensions
    {
        // Mono cannot load the plug-in's WPF types: scans take the types that load.
        public static Type[] LoadableTypes(this Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types;
            }

            return types.Where(CanLoad).ToArray();
        }

        private static bool CanLoad(Type type)
        {
            try
            {
                return type != null && typeof(object).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }
    }
}

namespace Plugin.Sdk.Extensions.Builder
{
    public static class ContainerBuilderExtensions
    {
        public static ContainerBuilder AddIiko(this ContainerBuilder builder)
        {
            builder.Register(_ => PluginContext.Operations).As<IOperationService>().ExternallyOwned();
            builder.Register(_ => PluginContext.Integration).As<IPluginIntegrationService>().ExternallyOwned();
            return builder;
        }

        public static ContainerBuilder AddLogger(this ContainerBuilder builder, Func<LoggerConfiguration> configuration,
            Func<IComponentContext, Dictionary<string, string>> tags)
        {
            builder.Register(context =>
            {
                var constants = context.Resolve<IGeneralConstantsService>();
                var logger = configuration()
                    .Enrich.WithProperty("Project", constants.ProjectName)
                    .Enrich.WithProperty("Version", constants.ReleaseVersion)
                    .Enrich.WithProperty("ReleaseType", constants.ReleaseType)
                    .WriteTo.Console();
                foreach (var tag in tags(context))
                {
                    logger.Enrich.WithProperty(tag.Key, tag.Value);
                }

                return Log.Logger = logger.CreateLogger();
            }).As<ILogger>().SingleInstance();
            return builder;
        }

        public static ContainerBuilder AddAndRegisterWorkers(this ContainerBuilder builder, Assembly assembly, CompositeDisposable subscription)
        {
            builder.RegisterTypes(assembly.LoadableTypes()).AssignableTo<BaseWorker>().AsSelf().SingleInstance().ExternallyOwned()
                .OnActivated(e => subscription.Add((IDisposable)e.Instance));
            return builder;
        }

        // The plug-in has no handlers, payment processors or cheque-task processors.
        public static ContainerBuilder AddAndRegisterHandlers(this ContainerBuilder builder, Assembly assembly, CompositeDisposable subscription) => builder;

        public static ContainerBuilder AddAndRegisterPaymentProcessors(this ContainerBuilder builder, Assembly assembly, CompositeDisposable subscription) => builder;

        public static ContainerBuilder AddAndRegisterChequeTaskProcessor(this ContainerBuilder builder, Assembly assembly, CompositeDisposable subscription) => builder;

        public static ContainerBuilder AddPluginConfigurations(this ContainerBuilder builder, IFrontPlugin frontPlugin)
        {
            frontPlugin.Configuration(builder);
            return builder;
        }

        public static ContainerBuilder AddGeneralConstantsService<T>(this ContainerBuilder builder) where T : IGeneralConstantsService
        {
            builder.RegisterType<T>().As<IGeneralConstantsService>().SingleInstance();
            return builder;
        }
    }
}

namespace Plugin.Sdk.Wpf.Extensions
{
    public static class ContainerBuilderExtensions
    {
        public static ContainerBuilder RegisterScreens(this ContainerBuilder builder, Assembly assembly)
        {
            builder.RegisterTypes(assembly.LoadableTypes()).AssignableTo<IRoutableViewModel>().AsSelf();
            builder.RegisterTypes(assembly.LoadableTypes()).AsClosedTypesOf(typeof(IViewFor<>));
            builder.RegisterType<DialogService>().As<IDialogService>();
            return builder;
        }

        public static ContainerBuilder RegisterServices(this ContainerBuilder builder, Assembly assembly)
        {
            builder.RegisterTypes(assembly.LoadableTypes()).Where(t => t.Name.EndsWith("Service"))
                .AsImplementedInterfaces().As(t => t.BaseType == typeof(object) ? Type.EmptyTypes : new[] { t.BaseType });
            return builder;
        }
    }
}

namespace Plugin.Sdk.Extensions.Container
{
    public static class ContainerExtensions
    {
        /// <summary>Hands the container to <paramref name="setter"/> and lets Splat's Locator resolve its services.</summary>
        public static IContainer SetContainerToLocator(this IContainer container, Action<IContainer> setter)
        {
            setter(container);
            foreach (var service in container.ComponentRegistry.Registrations.SelectMany(r => r.Services).OfType<TypedService>())
            {
                Locator.CurrentMutable.Register(() => container.Resolve(service.ServiceType), service.ServiceType);
            }

            return container;
        }

        /// <summary>Lets ReactiveUI activate and bind the WPF views that the container creates.</summary>
        public static IContainer SetReactiveLifetimeScope(this IContainer container)
        {
            Locator.CurrentMutable.RegisterConstant<IActivationForViewFetcher>(new WpfReactiveSupport());
            Locator.CurrentMutable.RegisterConstant<ICreatesObservableForProperty>(new WpfReactiveSupport());
            return container;
        }

        public static IContainer CreateAllWithPrecreationAttribute(this IContainer container)
        {
            foreach (var type in container.ComponentRegistry.Registrations.Select(r => r.Activator.LimitType)
                         .Where(t => t.GetCustomAttribute<PrecreationAttribute>() != null))
            {
                container.Resolve(type);
            }

            return container;
        }

        /// <summary>Adds a button to iikoFront's plugins menu for each screen, then runs the plug-in.</summary>
        public static IContainer RunPlugin(this IContainer container, IFrontPlugin frontPlugin, CompositeDisposable subscription)
        {
            var operations = container.Resolve<IOperationService>();
            foreach (var screen in container.ComponentRegistry.Registrations.Select(r => r.Activator.LimitType)
                         .Where(typeof(IRoutableViewModel).IsAssignableFrom))
            {
                subscription.Add(operations.AddButtonToPluginsMenu(screen.Name.Replace("ViewModel", ""),
                    viewManager => AppRouterScreen.Show(container, screen, viewManager)));
            }

            frontPlugin.Run(container, subscription);
            return container;
        }
    }
}
