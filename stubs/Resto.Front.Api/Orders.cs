// Stand-in for iikoFront's API (Resto.Front.Api), which no registry serves: the order types that the plug-in reads.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Brd;

namespace Resto.Front.Api.Data.Orders
{
    public enum OrderStatus { New, Bill, Closed, Deleted }

    public enum DeliveryStatus { New, OnWay, Delivered, Cancelled }

    public interface IProduct
    {
        string Number { get; }
        string Name { get; }
    }

    public interface IOrderRootItem
    {
        Guid Id { get; }
    }

    public interface IOrderCookingItem : IOrderRootItem
    {
        decimal Amount { get; }
        DateTime? CookingStartTime { get; }
        TimeSpan? CookingTime { get; }
    }

    public interface IOrderProductItem : IOrderCookingItem
    {
        IProduct Product { get; }
    }

    public interface IOrderCompoundItemComponent
    {
        IProduct Product { get; }
    }

    public interface IOrderCompoundItem : IOrderCookingItem
    {
        IOrderCompoundItemComponent PrimaryComponent { get; }
    }

    public interface IOrderServiceItem : IOrderRootItem { }

    public interface IOrder
    {
        Guid Id { get; }
        int Revision { get; }
        OrderStatus Status { get; }
        DateTime OpenTime { get; }
        IReadOnlyList<IOrderRootItem> Items { get; }
    }

    public interface IDeliveryOrder : IOrder
    {
        DateTime CreateTime { get; }
        Guid DeliveryId { get; }
        DeliveryStatus DeliveryStatus { get; }
        DateTime ExpectedDeliverTime { get; }
        TimeSpan? Duration { get; }
        IAddress Address { get; }
    }
}

namespace Resto.Front.Api.Data.Brd
{
    public interface IAddress { }
}
