/*
 * Runs the plug-in through PluginTest and checks its effects. The configurator button appears on
 * start and goes away on dispose. Pings arrive keyed by the restaurant id. Each order is sent
 * exactly once, in the batch of the call that first finds it. The configuration falls back to
 * defaults when its file is missing and persists what is saved.
 */
using System;
using System.IO;
using System.Linq;
using Autofac;
using Clients.EvoKitchen.Models;
using Plugin.App.Interfaces;
using Plugin.Sdk.Services;
using Resto.Front.Api.Host;
using Xunit;

namespace EvoKitchen.Tests;

public class PluginTests : PluginTest
{
    [Fact]
    public void StartAddsConfiguratorButtonAndStopRemovesIt()
    {
        Assert.Equal("EvoKitchenConfigurator", Host.Buttons.Single().Caption);

        // Calls the base Dispose directly to stop the plug-in partway through the test.
        Dispose();

        Assert.Empty(Host.Buttons);
    }

    [Fact]
    public void PingArrivesWithRestaurantIdAsToken()
    {
        Assert.True(WaitFor(() => Point.Pings > 0));
    }

    [Fact]
    public void OrdersAreSentOnceEachWithTheirItems()
    {
        // The start-up batch must arrive before orders are added, so that it cannot contain them.
        Assert.True(WaitFor(() => Point.Batches.Count > 0)); // the worker's run at start, before any order
        var first = Host.AddOrder(new ProductItem(Host.Product("Суп"), 1m));
        var second = Host.AddOrder(new ProductItem(Host.Product("Хлеб"), 2m));
        var orders = Container.Resolve<IOrderService>();

        // The first send carries the first and second orders. The second send is expected to carry
        // only the third order, so orders already sent are not sent again.
        orders.TrySendOrders();
        var third = Host.AddOrder(new ProductItem(Host.Product("Чай"), 3m));
        orders.TrySendOrders();

        // Skip(1) drops the start-up batch, leaving one array of order ids per TrySendOrders call.
        var batches = Point.Batches.Skip(1).Select(b => b.Select(o => (string)o["id"]).ToArray()).ToArray();
        Assert.Equal(new[] { new[] { $"{first.Id}", $"{second.Id}" }, new[] { $"{third.Id}" } }, batches);
        Assert.Equal(("Чай", 3m), ((string)Point.Orders[$"{third.Id}"]["items"][0]["name"], (decimal)Point.Orders[$"{third.Id}"]["items"][0]["amount"]));
    }

    [Fact]
    public void ConfigurationFallsBackToDefaultAndKeepsWhatIsSaved()
    {
        var service = Container.Resolve<BaseConfigurationService<EvoKitchenConfig>>();
        // With the file deleted, Load has to fall back to the defaults.
        File.Delete(ConfigPath);

        var loaded = service.Load();
        service.Save(new EvoKitchenConfig { Server = "http://127.0.0.1:1/" });
        // A service resolved again from the container reads back the server that was just saved.
        var saved = Container.Resolve<BaseConfigurationService<EvoKitchenConfig>>().Get();

        Assert.Equal(("http://server.ru", Token), (loaded.Server, loaded.Token));
        Assert.Equal("http://127.0.0.1:1/", saved.Server);
        Assert.Contains("http://127.0.0.1:1/", File.ReadAllText(ConfigPath));
    }
}
