/*
 * Buffers front-office orders whose revision is newer than the last one seen and pushes summaries
 * of them to the kitchen orders client, retrying on failure. TrySendOrders first tops up the
 * buffer, then runs SendOrders under a Polly policy that refills the buffer before each retry. The
 * buffer is cleared only after a send succeeds. _revision is the high-water mark shared by these
 * steps; it is seeded through SetLatestRevision, which the send worker calls once at start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using Clients.EvoKitchen.Interfaces;
using Clients.EvoKitchen.Models.Order;
using Clients.EvoKitchen.Models.Response;
using Plugin.App.Interfaces;
using Polly;
using RestSharp;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Serilog;
using Polly.Retry;

namespace Plugin.App.Services
{
    public sealed class OrderService: IOrderService
    {
        private readonly IOperationService _operationService;
        private readonly IOrdersClient _ordersClient;
        private readonly ILogger _logger;
        private readonly List<IOrder> _orders;
        /// <summary>
        /// Highest order revision already taken into the buffer; orders at or below it are not
        /// added again.
        /// </summary>
        private int _revision;

        public OrderService(
            IOperationService operationService,
            IOrdersClient ordersClient,
            ILogger logger
            )
        {
            _operationService = operationService;
            _ordersClient = ordersClient;
            _logger = logger;
            _orders = new List<IOrder>();
        }

        private bool SendOrders()
        {
            try
            {
                var orders = _orders.Select(x => new OrderSummary(x)).ToList();
                _logger.Information("Попытка отправить {Count} (кол-во заказов)", orders.Count());
                var response = _ordersClient.SendOrders(orders);
                // Only 204 No Content counts as success. Any other status, and any exception, ends
                // as a WebSocketException, the one type the retry policy handles, so this method
                // either returns true or throws.
                bool isSent = response.StatusCode == HttpStatusCode.NoContent;
                if (!isSent)
                {
                    throw new WebSocketException();
                }
                _logger.Information("Попытка отправить {Count} заказов", orders.Count());
                return isSent;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Ошибка при попытке отправить заказы: {ErrorMessage}", ex.Message);
                throw new WebSocketException();
            }
        }

        public void TrySendOrders()
        {
            AddOrdersToRange();
            // 75 retries 25 seconds apart give up to 76 attempts over about 31 minutes of waiting.
            // After the last failure the exception leaves Execute and is logged below.
            RetryPolicy policy = Policy
                .Handle<WebSocketException>()
                .WaitAndRetry(
                    75,
                    retryAttempt => TimeSpan.FromSeconds(25),
                    (ex, timeSpan, retryNumber, context) => {
                        _logger.Information("Order sending failed. ErrorType={ErrorType}. ErrorMessage={ErrorMessage}. Waiting {TimeSpan} before retrying. Attempt number {RetryNumber}.",
                            ex.GetType(), ex.Message, timeSpan, retryNumber);
                        // Orders that changed during the wait are added before the next attempt,
                        // so a retry sends the grown buffer.
                        AddOrdersToRange();
                    });

            try
            {
                policy.Execute(() =>
                {
                    if (SendOrders())
                    {
                        _orders.Clear();
                        _logger.Information("Заказы успешно отправлены, буфер заказов очищен");
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Order sending failed.: {ErrorMessage}", ex.Message);
            }
        }

        private void AddOrdersToRange()
        {
            try
            {
                var count = _orders.Count;
                var orders = _operationService.GetOrders(false, false).ToList();
                // Example: with _revision 10 and orders at revisions 8, 11 and 12, only 11 and 12
                // are added and the mark then becomes 12. A null result from GetOrders makes
                // ToList throw ArgumentNullException, which is caught below.
                _orders.AddRange(orders.Where(x => x.Revision > _revision)
                    .ToList());
                _logger.Information("К списку заказов добавлено: {Count} (кол-во заказов)", _orders.Count - count);
                SetLatestRevision(_orders);
            }
            catch (ArgumentNullException)
            {
                _logger.Information("Список заказов не пополнялся новыми заказами");
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "При добавлении заказов в память произошла непредвиденная ошибка: {ExMessage}", ex.Message);
            }
           
        }

        public void SetLatestRevision(List<IOrder> orders = null)
        {
            if (orders is null)
            {
                _revision = _operationService.GetOrders(false, false).OrderByDescending(x => x.Revision)
                    .FirstOrDefault()?.Revision ?? _revision;
                return;
            }
            // On an empty list FirstOrDefault yields null and the current mark is kept.
            _revision = orders.OrderByDescending(x => x.Revision)
                .FirstOrDefault()?.Revision ?? _revision;

        }
    }
}
