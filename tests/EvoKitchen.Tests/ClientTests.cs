/*
 * Tests the HTTP clients against an in-process EvoKitchenServer that each test instance starts and
 * disposes. One test builds two orders by hand from product, compound and service items, sends
 * them in a single batch through OrdersClient, and reads back the JSON the server stored under the
 * config's token. The other sets the server's menu flag and reads it back through SettingsClient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Clients.EvoKitchen.Clients;
using Clients.EvoKitchen.Models;
using Clients.EvoKitchen.Models.Order;
using EvoKitchen.Server;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Host;
using Serilog.Core;
using Xunit;

namespace EvoKitchen.Tests;

public class ClientTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so every test gets its own server, and
    /// Dispose stops it.
    /// </summary>
    private readonly EvoKitchenServer _server = new EvoKitchenServer().Start();

    /// <summary>
    /// The token "token-1" is the key under which the server keeps this point's orders, and it is
    /// also the Id expected back in the settings reply.
    /// </summary>
    private EvoKitchenConfig Config => new() { Server = _server.Prefix, Token = "token-1" };

    public void Dispose() => _server.Dispose();

    [Fact]
    public void OrderBatchArrivesWithEachItemMapped()
    {
        // The five-minute cooking time is expected back as the string "00:05:00".
        var soup = new ProductItem(new Product("7", "Суп"), 2m) { CookingTime = TimeSpan.FromMinutes(5) };
        // For a compound item, the number and name expected in the JSON come from its primary
        // component's product.
        var compound = new CompoundItem(new Product("8", "Пицца"));
        // A service item has no product, so its mapped name is expected to be null.
        var service = new ServiceItem();
        var first = new Order { Revision = 1, Items = new IOrderRootItem[] { soup, compound } };
        var second = new Order { Revision = 2, Items = new IOrderRootItem[] { service } };

        var response = new OrdersClient(Config, Logger.None).SendOrders(new List<OrderSummary> { new(first), new(second) });

        // 204 is No Content: the server accepts the batch and returns no body.
        Assert.Equal(204, (int)response.StatusCode);
        var orders = _server.Points["token-1"].Orders;
        var items = orders[first.Id.ToString()]["items"];
        // Comparing whole arrays checks all five fields of the first item in one assertion.
        Assert.Equal(new object[] { soup.Id.ToString(), "7", "Суп", 2m, "00:05:00" },
            new object[] { (string)items[0]["id"], (string)items[0]["number"], (string)items[0]["name"], (decimal)items[0]["amount"], (string)items[0]["cookingTime"] });
        Assert.Equal(new[] { compound.Id.ToString(), "8", "Пицца" }, new[] { (string)items[1]["id"], (string)items[1]["number"], (string)items[1]["name"] });
        var serviceItem = orders[second.Id.ToString()]["items"].Single();
        Assert.Equal(new[] { service.Id.ToString(), null }, new[] { (string)serviceItem["id"], (string)serviceItem["name"] });
        // The order's Revision of 2 is expected back as versionId.
        Assert.Equal(2, (int)orders[second.Id.ToString()]["versionId"]);
    }

    [Fact]
    public void SettingsReadReturnsServerFlagForToken()
    {
        _server.UpdateMenuEnabled = true;

        var settings = new SettingsClient(Config, Logger.None).GetSettings().Data;

        Assert.Equal(("token-1", true), (settings.Id, settings.UpdateMenuEnabled));
    }

    /// <summary>
    /// The class serves as its own primary component, so PrimaryComponent.Product is the product
    /// given to the constructor. Amount is fixed at 1 and there are no cooking times.
    /// </summary>
    private sealed class CompoundItem : IOrderCompoundItem, IOrderCompoundItemComponent
    {
        public CompoundItem(IProduct product) => Product = product;

        public Guid Id { get; } = Guid.NewGuid();
        public IProduct Product { get; }
        public IOrderCompoundItemComponent PrimaryComponent => this;
        public decimal Amount => 1m;
        public DateTime? CookingStartTime => null;
        public TimeSpan? CookingTime => null;
    }

    private sealed class ServiceItem : IOrderServiceItem
    {
        public Guid Id { get; } = Guid.NewGuid();
    }
}
