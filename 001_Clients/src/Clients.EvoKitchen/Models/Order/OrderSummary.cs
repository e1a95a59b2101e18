/*
 * Takes a snapshot of an order for sending to the server. The delivery-order constructor fills
 * every property. The plain-order constructor fills only the id, revision, status, open time and
 * items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;

namespace Clients.EvoKitchen.Models.Order;

public class OrderSummary
{
    public Guid Id { get; set; }
    
    public int VersionId { get; set; }
    
    public OrderStatus Status { get; set; }
    
    public DateTime CreateTime { get; set; }
    
    public IReadOnlyList<OrderItem> Items { get; set; }
    
    public Guid DeliveryId { get; set; }
    
    public DeliveryStatus DeliveryStatus { get; set; }
    
    public DateTime ExpectedDeliverTime { get; set; }
    
    public TimeSpan? Duration { get; set; }
    
    public IAddress Address { get; set; }
    
    public OrderSummary(IDeliveryOrder order)
    {
	    Id = order.Id;
	    VersionId = order.Revision;
	    Status = order.Status;
	    CreateTime = order.CreateTime;
	    // Items is null when the order lists none, and it may hold null entries for item types
	    // that ConvertFrom does not map.
	    Items = order.Items?.Select(item => OrderItem.ConvertFrom(item)).ToList();
	    
	    DeliveryId = order.DeliveryId;
	    DeliveryStatus = order.DeliveryStatus;
	    ExpectedDeliverTime = order.ExpectedDeliverTime;
	    Duration = order.Duration;
	    Address = order.Address;
    }
    
    /// <summary>
    /// Delivery fields keep their defaults: Guid.Empty, a default DeliveryStatus,
    /// DateTime.MinValue, and null Duration and Address.
    /// </summary>
    public OrderSummary(IOrder order)
    {
	    Id = order.Id;
	    VersionId = order.Revision;
	    Status = order.Status;
	    // For a plain order, OpenTime serves as CreateTime.
	    CreateTime = order.OpenTime;
	    Items = order.Items?.Select(item => OrderItem.ConvertFrom(item)).ToList();
    }
}
