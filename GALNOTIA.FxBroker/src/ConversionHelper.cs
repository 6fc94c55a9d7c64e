/*
 * Turns a collection of FxServerOrder objects into Order objects and adds them to a list supplied
 * by the caller.
 */
using System.Collections.Generic;
using FxServerAdapter;
using GALNOTIA.Common.Classes;

namespace GALNOTIA.FxBroker
{
    public static class ConversionHelper
    {
        /// <summary>
        /// The target list is not cleared first, so converted orders are added after any entries it
        /// already holds.
        /// </summary>
        public static void ConvertFxServerOrderListToM4OrderList(ICollection<FxServerOrder> fxOrders, List<Order> m4Orders)
        {
            foreach (FxServerOrder fxOrder in fxOrders)
            {
                m4Orders.Add(Order.ConvertToOrder(fxOrder));
            }
        }
    }
}
