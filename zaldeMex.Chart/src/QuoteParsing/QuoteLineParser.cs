/*
 * Turns one '|'-separated line of five fields (time, name, bid, ask, price time) into a Quote,
 * converting both times with Java.NewDate.
 */
using System;
using zaldeMex.Chart;
using zaldeMex.Common.Util;

namespace QuoteParsing
{
    static class QuoteLineParser
    {
        public static Quote ParseQuote(string quoteString)
        {
            var quoteArray = quoteString.Split('|');
            // Lines without exactly five fields give null; a malformed number makes Parse throw
            // instead.
            if (quoteArray.Length != 5)
            {
                return null;
            }

            DateTime date = Java.NewDate(long.Parse(quoteArray[0]));
            string instructmentName = quoteArray[1];
            double bid = double.Parse(quoteArray[2]);
            double ask = double.Parse(quoteArray[3]);
            DateTime priceTimeUTC = Java.NewDate(long.Parse(quoteArray[4]));

            return new Quote() { InstructmentName = instructmentName, Ask = ask, Bid = bid, PriceTimeUTC = priceTimeUTC };
        }
    }
}
