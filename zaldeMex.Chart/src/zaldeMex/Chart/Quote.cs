using System;

namespace zaldeMex.Chart
{
    public class Quote
    {
        public string InstructmentName { get; set; }
        public double Bid { get; set; }
        public double Ask { get; set; }
        /// <summary>
        /// Nothing here sets or checks DateTimeKind; callers must supply the UTC value.
        /// </summary>
        public DateTime PriceTimeUTC { get; set; }
    }
}
