/*
 * Contract for sending a batch of order summaries and getting the response back.
 */
using System.Collections.Generic;
using Clients.EvoKitchen.Models.Order;
using Clients.EvoKitchen.Models.Params;
using RestSharp;

namespace Clients.EvoKitchen.Interfaces;
public interface IOrdersClient
{
    RestResponse SendOrders(List<OrderSummary> orders);
}
