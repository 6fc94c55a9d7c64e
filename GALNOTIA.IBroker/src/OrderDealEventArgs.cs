/*
 * Event data linking an order reference to a deal reference.
 */
using System;

namespace GALNOTIA.IBroker
{
    public class OrderDealEventArgs : EventArgs
    {
        public string OrderRef { get; set; }
        public string DealRef { get; set; }
    }
}
