// Stand-in for iikoFront itself: a plain in-memory host with orders, the restaurant, a configs folder,
// a console log and the plugins menu. It makes no delivery orders and checks no licence.
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;

namespace Resto.Front.Api.Host;

public sealed record Product(string Number, string Name) : IProduct;

public sealed record ProductItem(IProduct Product, decimal Amount) : IOrderProductItem
{
    public Guid Id { get; } = Guid.NewGuid();
    public DateTime? CookingStartTime { get; set; }
    public TimeSpan? CookingTime { get; set; }
}

public sealed class Order : IOrder
{
    public Guid Id { get; } = Guid.NewGuid();
    public int Revision { get; set; }
    public OrderStatus Status { get; set; }
    public DateTime OpenTime { get; } = DateTime.Now;
    public IReadOnlyList<IOrderRootItem> Items { get; set; }
}

public sealed record Restaurant(Guid Id) : IRestaurant;

public sealed class PluginsMenuButton : IDisposable
{
    private readonly FrontHost _host;

    public PluginsMenuButton(FrontHost host, string caption, Action<IViewManager> callback) => (_host, Caption, Callback) = (host, caption, callback);

    public string Caption { get; }
    public Action<IViewManager> Callback { get; }

    public void Dispose() => _host.Buttons.Remove(this);
}

public sealed class FrontHost : IOperationService, IPluginIntegrationService, ILog
{
    private readonly List<Order> _orders = new();
    private readonly Dictionary<string, Product> _products = new();
    private readonly string _configsDirectory;
    private int _revision;

    public FrontHost(string configsDirectory)
    {
        _configsDirectory = configsDirectory;
        PluginContext.Log = this;
        PluginContext.Operations = this;
        PluginContext.Integration = this;
    }

    /// <summary>
    /// This host makes a new random id each time it starts, so the token that AuthHelper takes from
    /// it changes from run to run, whereas a real iikoFront restaurant keeps its id.
    /// </summary>
    public Restaurant Restaurant { get; } = new(Guid.NewGuid());
    public List<PluginsMenuButton> Buttons { get; } = new();

    public Product Product(string name)
    {
        lock (_products)
        {
            return _products.TryGetValue(name, out var product) ? product : _products[name] = new Product($"{_products.Count + 1}", name);
        }
    }

    public Order AddOrder(params IOrderRootItem[] items)
    {
        lock (_orders)
        {
            var order = new Order { Revision = ++_revision, Items = items };
            _orders.Add(order);
            return order;
        }
    }

    public IReadOnlyList<IOrder> GetOrders(bool includeDeleted = false, bool includeDeliveryOrders = false)
    {
        lock (_orders)
        {
            return _orders.Where(o => includeDeleted || o.Status != OrderStatus.Deleted).ToList();
        }
    }

    public IRestaurant GetHostRestaurant() => Restaurant;

    /// <summary>
    /// This host only keeps the button in Buttons and never calls its callback, whereas iikoFront
    /// calls it when the button is pressed.
    /// </summary>
    public IDisposable AddButtonToPluginsMenu(string caption, Action<IViewManager> callback)
    {
        var button = new PluginsMenuButton(this, caption, callback);
        Buttons.Add(button);
        return button;
    }

    public string GetConfigsDirectoryPath() => _configsDirectory;

    public void Info(string message) => Console.WriteLine($"[iikoFront] INFO {message}");
    public void Warn(string message) => Console.WriteLine($"[iikoFront] WARN {message}");
    public void Error(string message, Exception exception) => Console.WriteLine($"[iikoFront] ERROR {message} {exception}");
}
