/*
 * Every 40 minutes hands order sending to the order service on a pool thread, so the retry loop
 * does not hold up the worker tick.
 */
using Awesome.Worker.Base;
using Plugin.App.Interfaces;
using Plugin.Sdk.Attributes;
using System;
using System.Threading.Tasks;
using Serilog;

namespace Plugin.App.Workers
{
    [Precreation]
    public class OrderSendWorker : BaseWorker
    {
        private readonly IOrderService _orderService;

        public OrderSendWorker(
            ILogger logger,
            IOrderService orderService
            ) : base("OrderSendWorker", TimeSpan.FromMinutes(40), true, logger)
        {
            _orderService = orderService;
            // Seeds the revision mark from the current orders before starting, so the first run
            // sends only orders changed after the worker was created.
            _orderService.SetLatestRevision();
            Start();
        }

        public override void Elapsed()
        {
            Task.Run(() =>
            {
                _orderService.TrySendOrders();
            });

            Logger.Information("Сработал воркер отправки заказов");
        }
    }
}
