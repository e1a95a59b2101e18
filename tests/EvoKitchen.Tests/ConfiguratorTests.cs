/*
 * Tests the configurator view model, resolved from the plug-in's Autofac container, against the
 * PointState that the base class's server keeps for the restaurant token. Loading the config shows
 * that state. Toggling stop or boost writes or clears the matching until time on the point. The
 * save command is enabled only while Server is non-empty, and only a server that answers counts as
 * available for connection.
 */
using System;
using System.Reactive.Linq;
using Autofac;
using EvoKitchen.Server;
using Plugin.App.Interfaces;
using Plugin.App.Wpf.ViewModels;
using ReactiveUI;
using Resto.Front.Api.UI;
using Xunit;

namespace EvoKitchen.Tests;

/// <summary>The configurator's view model; WPF can't run here, so it has no screen and no view manager.</summary>
public class ConfiguratorTests : PluginTest
{
    /// <summary>
    /// The null TypedParameters fill the IScreen and IViewManager constructor arguments.
    /// </summary>
    private static EvoKitchenConfiguratorViewModel ViewModel() => Container.Resolve<EvoKitchenConfiguratorViewModel>(
        new TypedParameter(typeof(IScreen), null), new TypedParameter(typeof(IViewManager), null));

    [Fact]
    public void LoadConfigShowsServerAndPointStatus()
    {
        // A pause of 90 minutes is expected to load as StopHours 2, so the remaining 1.5 hours are
        // shown rounded up to a whole hour.
        Point.PausedUntil = DateTime.UtcNow.AddMinutes(90);
        var viewModel = ViewModel();

        viewModel.LoadConfig().Wait();

        Assert.Equal((Server.Prefix, true, 2, false), (viewModel.Server, viewModel.IsStopped, viewModel.StopHours, viewModel.IsWaiting));
    }

    [Fact]
    public void TogglesStopAndBoostThePoint()
    {
        var viewModel = ViewModel();

        // The hours are set before the flag, because the flag's change is what writes a pause of
        // StopHours × 60 = 120 minutes.
        viewModel.StopHours = 2;
        viewModel.IsStopped = true;
        AssertMinutesLeft(120, Point.PausedUntil);
        viewModel.IsStopped = false;
        Assert.Null(Point.PausedUntil);

        viewModel.BoostHours = 3;
        viewModel.IsBoosted = true;
        AssertMinutesLeft(180, Point.BoostedUntil);
        viewModel.IsBoosted = false;
        Assert.Null(Point.BoostedUntil);
    }

    [Fact]
    public void CannotSaveEmptyServer()
    {
        var viewModel = ViewModel();

        viewModel.Server = "";
        // CanExecute is an observable, and FirstAsync().Wait() takes its current value
        // synchronously.
        Assert.False(viewModel.SaveConfigCommand.CanExecute.FirstAsync().Wait());

        viewModel.Server = Server.Prefix;
        Assert.True(viewModel.SaveConfigCommand.CanExecute.FirstAsync().Wait());
    }

    // SaveConfig's body calls Dispatcher.Invoke(Action), which Mono's WindowsBase lacks: its gate is tested here.
    [Fact]
    public void OnlyServerThatAnswersIsAvailable()
    {
        using var other = new EvoKitchenServer().Start();
        var controlService = Container.Resolve<IControlService>();

        Assert.True(controlService.IsConnectAvailable(other.Prefix));
        // FreePort gives a port with no listener, so a connection there fails.
        Assert.False(controlService.IsConnectAvailable($"http://127.0.0.1:{EvoKitchenServer.FreePort()}/"));
    }

    /// <summary>
    /// The window from minutes − 1 to minutes allows for the time passed since the value was set.
    /// For 120, anything from 119 to 120 passes. A null until gives 0, which falls outside the
    /// range.
    /// </summary>
    private static void AssertMinutesLeft(int minutes, DateTime? until) =>
        Assert.InRange((until - DateTime.UtcNow)?.TotalMinutes ?? 0, minutes - 1, minutes);
}
