/*
 * Serializable pair that links an order's server reference to a deal's server reference. Both
 * start as empty strings rather than null.
 */
using System;

namespace FxServerAdapter
{
    [Serializable]
    public class OrderDealLink
    {
        public string OrderServerRef;
        public string DealServerRef;

        public OrderDealLink()
        {
            this.OrderServerRef = string.Empty;
            this.DealServerRef = string.Empty;
        }
    }
}
