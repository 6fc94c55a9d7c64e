/*
 * Derives a conversion rate between two currencies from a list of latest quotes. The constructor
 * looks for a matching quote, first by concatenated symbol in either order, then by base and
 * contract currency in either order. It takes the bid, ask and digits from that quote and flips
 * the BSD direction when the match runs the other way. From those values it computes
 * SettleToSystemRate and CounterRate.
 */
namespace GALNOTIA.Common.Classes
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using zaldeMex.Settings;

	public class ExchangeRate
	{
		public int BSD { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public double BidPriceAdjusted { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public double AskPriceAdjusted { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public int Digits { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public double SettleToSystemRate { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
		public double CounterRate { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

		public ExchangeRate(string currency1, string currency2, IList<Quote> latestQuotes)
		{
			// These defaults stand when the currencies are equal or no quote matches, giving a
			// rate of exactly 1.
			BSD = 0;
			BidPriceAdjusted = 1.0;
			AskPriceAdjusted = 1.0;
			Digits = 1;

			if (!currency1.Equals(currency2))
			{
				bool reverseRate = false;
				string strExchangeContract = currency1 + currency2;
				var exchangeQuote = latestQuotes.Where(q => q.Symbol == strExchangeContract).FirstOrDefault();

				if (exchangeQuote == null)
				{
					// This is set before the reversed lookup and is reset at the fallback below if
					// a forward base/contract match is found.
					reverseRate = true;
					strExchangeContract = currency2 + currency1;
					exchangeQuote = latestQuotes.Where(q => q.Symbol == strExchangeContract).FirstOrDefault();
					if (exchangeQuote == null)
					{
						// Fallback matching by the quote's BaseCurrency and ContractName fields,
						// used only when neither symbol order was found.
						exchangeQuote = latestQuotes.Where(q => q.BaseCurrency == currency1 && q.ContractName == currency2).FirstOrDefault();

						if (exchangeQuote != null)
						{
							reverseRate = false;
						}
						else
						{
							exchangeQuote = latestQuotes.Where(q => q.BaseCurrency == currency2 && q.ContractName == currency1).FirstOrDefault();
							if (exchangeQuote != null)
							{
								reverseRate = true;
							}
						}
					}
				}

				if (exchangeQuote != null)
				{
					var tmp = exchangeQuote.BSD ? 1 : 0;

					if (reverseRate)
					{
						// Reversing the pair inverts the direction, so a quote with BSD true that
						// matched in reverse yields BSD 0.
						tmp = (tmp == 0) ? 1 : 0;
					}

					BSD = tmp;
					BidPriceAdjusted = (double)exchangeQuote.BidPriceAdjusted;
					AskPriceAdjusted = (double)exchangeQuote.AskPriceAdjusted;
					Digits = exchangeQuote.Digits;
				}
			}

			// With BSD 0 the bid is used as is; otherwise the ask is inverted. For example, with
			// bid 1.25 and BSD 0 the rate is 1.25, and with ask 1.25 and BSD 1 it is 0.8.
			SettleToSystemRate = (BSD == 0) ? BidPriceAdjusted : (1 / AskPriceAdjusted);

			if (FxConstants.MID_CONV_RATE_FUNC)
			{
				// The mid of bid and ask is passed with Digits as both further arguments. With the
				// defaults, (1.0 + 1.0) / 2 gives 1.0.
				CounterRate = Util.roundToDouble((BidPriceAdjusted + AskPriceAdjusted) / 2, Digits, Digits);
			}
			else
			{
				CounterRate = (BSD == 0) ? BidPriceAdjusted : AskPriceAdjusted;
			}
		}
	}
}
