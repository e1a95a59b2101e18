/*
 * Flattens an order item into a plain record ready for serialization. ConvertFrom picks a
 * constructor by the item's runtime type. Product and compound items copy the number, name, amount
 * and cooking times, while service items keep only Id.
 */
using System;
using Resto.Front.Api.Data.Orders;

namespace Clients.EvoKitchen.Models.Order;

public class OrderItem
{
    public Guid Id { get; set; }
    
    public string Number { get; set; }
    
    public string Name { get; set; }
    
    public decimal Amount { get; set; }
    
    public DateTime? CookingStartTime { get; set; }
    
    public TimeSpan? CookingTime { get; set; }

    public string Version { get; set; }

    public OrderItem(IOrderProductItem item)
    {
	    Id = item.Id;
	    Number = item.Product.Number;
	    Name = item.Product.Name;
	    Amount = item.Amount;
	    CookingStartTime = item.CookingStartTime;
	    CookingTime = item.CookingTime;
    }
    public OrderItem(IOrderCompoundItem item)
    {
	    Id = item.Id;
	    // For a compound item, number and name come from the product of its PrimaryComponent.
	    Number = item.PrimaryComponent.Product.Number;
	    Name = item.PrimaryComponent.Product.Name;
	    Amount = item.Amount;
	    CookingStartTime = item.CookingStartTime;
	    CookingTime = item.CookingTime;
    }
    public OrderItem(IOrderServiceItem item)
    {
	    // All other properties keep their defaults: null strings, zero Amount and null times.
	    Id = item.Id;
    }
    
    /// <summary>
    /// Switch arms are tried in order and the first match wins. A root item of any other type
    /// yields null, so callers can receive null entries.
    /// </summary>
    public static OrderItem ConvertFrom(IOrderRootItem rootItem)
    {
	    return rootItem switch
	    {
		    IOrderProductItem productRootItem => new OrderItem(productRootItem),
		    IOrderCompoundItem compoundRootItem => new OrderItem(compoundRootItem),
		    IOrderServiceItem serviceRootItem => new OrderItem(serviceRootItem),
		    _ => null
	    };
    }
}
