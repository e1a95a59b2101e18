/*
 * Contract for sending orders and for setting the latest revision from an optional order list.
 */
using System.Collections.Generic;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Interfaces
{
    public interface IOrderService
    {
        void TrySendOrders();

        void SetLatestRevision(List<IOrder> orders = null);
    }
}
