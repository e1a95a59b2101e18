/*
 * Request body wrapper that serializes the order list under the "orders" key.
 */
using System.Collections.Generic;
using Clients.EvoKitchen.Models.Order;
using Newtonsoft.Json;

namespace Clients.EvoKitchen.Models.Params;

public class OrdersParam
{
	[JsonProperty("orders")]
    public List<OrderSummary> Orders { get; set; }
    
    public OrdersParam(List<OrderSummary> orders)
    {
	    Orders = orders;
    }
}
