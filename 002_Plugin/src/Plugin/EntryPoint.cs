/*
 * Builds the plugin's Autofac container in the constructor and tears it down in Dispose. The
 * builder chain scans the executing assembly for workers, handlers, payment processors, cheque
 * task processors, screens and services, passing the shared CompositeDisposable to the steps that
 * take it. It then builds the container, hands it to the WPF locator, creates precreated
 * components and runs FrontPlugin.
 */
using System;
using System.Reflection;
using Autofac;
using Plugin.App.Services;
using Plugin.Sdk.Extensions.Builder;
using Plugin.Sdk.Extensions.Container;
using Plugin.Sdk.Wpf.Extensions;
using Resto.Front.Api.Attributes;
using Serilog;
using IFrontPlugin = Plugin.Sdk.Interfaces.IFrontPlugin;
using PluginContext = Resto.Front.Api.PluginContext;

namespace Plugin
{
	[PluginLicenseModuleId(21016318)]
	public sealed class EntryPoint : Resto.Front.Api.IFrontPlugin
	{
		private readonly IContainer _container;
		private readonly IFrontPlugin _frontPlugin;
		private readonly System.Reactive.Disposables.CompositeDisposable _subscription;

		public EntryPoint()
		{
			// Any failure is only logged, so the host still gets an instance; fields not yet
			// assigned stay null, and Dispose's catch blocks log whatever then fails.
			try
			{
				var assembly = Assembly.GetExecutingAssembly();

				// These are created before the chain because later steps take these instances.
				_subscription = new System.Reactive.Disposables.CompositeDisposable();
				_frontPlugin = new FrontPlugin();
				_container = new ContainerBuilder()
					.AddIiko()
					.AddLogger(() => new LoggerConfiguration(),
						_frontPlugin.GetTags)
					.AddAndRegisterWorkers(assembly, _subscription)
					.AddAndRegisterHandlers(assembly, _subscription)
					.AddPluginConfigurations(_frontPlugin)
					.AddGeneralConstantsService<GeneralConstantsService>()
				    .AddAndRegisterPaymentProcessors(assembly, _subscription)
					.AddAndRegisterChequeTaskProcessor(assembly, _subscription)
					.RegisterScreens(assembly)
					.RegisterServices(assembly)
					.Build()
					.SetContainerToLocator(Plugin.Sdk.Wpf.PluginContext.SetContainer)
				    .SetReactiveLifetimeScope()
					.CreateAllWithPrecreationAttribute()
					.RunPlugin(_frontPlugin, _subscription);
			}
			catch (Exception e)
			{
				PluginContext.Log.Error(e.Message, e);
			}
		}


		/// <summary>
		/// Stops the plugin while the container still exists, then disposes the container and then
		/// the subscriptions. Each step has its own try, so one failure does not skip the rest, and
		/// InvalidComObjectException is logged only as a warning.
		/// </summary>
		public void Dispose()
		{
			try
			{
				_frontPlugin.Stop(_container);
			}
			catch (System.Runtime.InteropServices.InvalidComObjectException e)
			{
				PluginContext.Log.Warn(e.Message);
			}
			catch (Exception e)
			{
				PluginContext.Log.Error(e.Message, e);
			}

			try
			{
				_container.Dispose();
			}
			catch (System.Runtime.InteropServices.InvalidComObjectException e)
			{
				PluginContext.Log.Warn(e.Message);
			}
			catch (Exception e)
			{
				PluginContext.Log.Error(e.Message, e);
			}

			try
			{
				_subscription.Dispose();
			}
			catch (System.Runtime.InteropServices.InvalidComObjectException e)
			{
				PluginContext.Log.Warn(e.Message);
			}
			catch (Exception e)
			{
				PluginContext.Log.Error(e.Message, e);
			}


			// Serilog is flushed last so messages written during shutdown are kept.
			Log.CloseAndFlush();
			PluginContext.Log.Info("Plugin stopped.");
		}
	}
}
