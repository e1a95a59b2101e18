/*
 * Sends a batch of order summaries to the delivery upsert endpoint in one PUT request and returns
 * the raw response.
 */
using System;
using System.Collections.Generic;
using Clients.EvoKitchen.Base;
using Clients.EvoKitchen.Interfaces;
using Clients.EvoKitchen.Models;
using Clients.EvoKitchen.Models.Order;
using Clients.EvoKitchen.Models.Params;
using Clients.General.Extensions;
using LazyCache;
using RestSharp;
using Serilog;

namespace Clients.EvoKitchen.Clients;

public class OrdersClient : BaseClient, IOrdersClient
{
    private const string UriPathApi = "api/v1/plugins/orders/delivery/upsert_batch";

    public OrdersClient(EvoKitchenConfig evoKitchenConfig, ILogger logger, IAppCache appCache = default) : base(evoKitchenConfig, logger, appCache) { }

    /// <summary>
    /// The list is wrapped in OrdersParam, so the JSON body is an object holding an "orders" array.
    /// On any exception the error is logged and null is returned, so callers must check for null
    /// before reading the response.
    /// </summary>
    public RestResponse SendOrders(List<OrderSummary> orders)
    {
        try
        {
            var request = new RestRequest
                {
                    Resource = UriPathApi,
                    Method = Method.Put
                }.AddJsonBody(new OrdersParam(orders));
                    
            return RestClient.Execute(request, Logger);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, ex.Message);
            return default;
        }
    }
}
