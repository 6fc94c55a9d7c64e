/*
 * Event data carrying the order whose state changed.
 */
using System;
using GALNOTIA.Common.Classes;

namespace GALNOTIA.IBroker
{
    public class OrderUpdateEventArgs : EventArgs
    {
        public Order Order { get; set; }
    }

}
