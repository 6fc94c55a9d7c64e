/*
 * Turns a price-stream message, held as key/value pairs in ContentPairs, into one Quote per
 * contract and reads each contract's values by a base key plus a 1-based index. It copies bid,
 * ask, high/low, price tag and quote id onto a matching tradable contract of the account, then
 * hands every quote to AddQuoteNotify. All contracts are processed while holding the lock on
 * gun94wiop1, and any exception stops the loop, logs the decrypted body and dumps the message.
 */
using System;
using System.IO.Compression;
using System.Runtime.CompilerServices;

using NLog;

using ixroRo;
using FxServerCryptoCS;

namespace FxServerAdapter
{
    public partial class FxResponse   
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ProcessNewPriceStream(FxServerAccountInfo account)
        {
            // This call sits outside the try block, so an exception thrown here is not caught by
            // the handler below.
            this.DumpPriceUpdate("FXServer.DumpPriceUpdate.txt");

            try
            {
                // A non-numeric count throws into the catch, so no quote is produced; zero or a
                // negative count skips the loop.
                var contractsCount = int.Parse(ContentPairs["Contracts_Count"]);

                lock (gun94wiop1)
                {
                    for (int j = 1; j <= contractsCount; j++)
                    {
                        var mDepth = int.Parse(ContentPairs["ContractMarket_Count" + j]);
                        var mMarketDepth = "";

                        if (mDepth > 0)
                        {
                            // Each depth level is written as bid|quantity|ask|isBuy and levels are
                            // joined with commas, so two levels give "b1|q1|a1|t1,b2|q2|a2|t2".
                            for (int i = 1; i <= mDepth; i++)
                            {
                                // The first level starts the string, which keeps a leading comma
                                // out of the result.
                                if (i == 1)
                                {
                                    mMarketDepth =
                                        ContentPairs["idC_Buy" + i] + "|" +
                                        ContentPairs["ContractMarket_Quantity" + i] + "|" +
                                        ContentPairs["idC_Ask" + i] + "|" +
                                        ContentPairs["ContractMarket_IsBuy" + i];
                                }
                                else
                                {
                                    mMarketDepth +=
                                        "," +
                                        ContentPairs["idC_Buy" + i] + "|" +
                                        ContentPairs["ContractMarket_Quantity" + i] + "|" +
                                        ContentPairs["idC_Ask" + i] + "|" +
                                        ContentPairs["ContractMarket_IsBuy" + i];
                                }
                            }
                        }
                        else
                        {
                            // A zero or negative depth leaves the order book empty.
                            mMarketDepth = string.Empty;
                        }

                        // High and Low start as null so the optional keys below can show whether
                        // the message carried them.
                        var aq = new Quote()
                        {
                            Ask = Double.Parse(ContentPairs["idC_Ask" + j]),
                            Bid = Double.Parse(ContentPairs["idC_Buy" + j]),
                            High = null,
                            Low = null,
                            ContractName = ContentPairs["idC_Name" + j].Trim(),
                            PriceTag = ContentPairs["idC_PriceTag" + j].Trim(),
                            MarketDepth = mDepth,
                            OrderBook = mMarketDepth,
                        };

                        // A price tag may carry a quote id after its first '|': "T1|Q9" becomes
                        // PriceTag "T1" and QuoteID "Q9". Without a '|', the tag stays whole and
                        // QuoteID is not set.
                        int index = aq.PriceTag.IndexOf("|");
                        if (index > -1)
                        {
                            aq.QuoteID = aq.PriceTag.Substring(index+1);
                            aq.PriceTag = aq.PriceTag.Substring(0, index);
                        }

                        // High and low values are optional per contract, and only keys that are
                        // present get parsed.
                        if (ContentPairs.ContainsKey("idC_High" + j))
                        {
                            aq.High = Double.Parse(ContentPairs["idC_High" + j]);
                        }

                        if (ContentPairs.ContainsKey("idC_Low" + j))
                        {
                            aq.Low = Double.Parse(ContentPairs["idC_Low" + j]);
                        }

                        if (ContentPairs.ContainsKey("idC_HighAsk" + j))
                        {
                            aq.AskHigh = Double.Parse(ContentPairs["idC_HighAsk" + j]);
                        }

                        if (ContentPairs.ContainsKey("idC_LowAsk" + j))
                        {
                            aq.AskLow = Double.Parse(ContentPairs["idC_LowAsk" + j]);
                        }

                        Contract tradableCt = null;

                        // Only contracts already present in TradableContracts are updated. Bid,
                        // ask, tag and quote id are overwritten, while each high/low keeps its
                        // previous value when this message omits it.
                        if (account.TradableContracts.ContainsKey(aq.ContractName))
                        {
                            tradableCt = account.TradableContracts[aq.ContractName];
                            tradableCt.bid = aq.Bid;
                            tradableCt.ask = aq.Ask;
                            tradableCt.bidhigh = aq.High != null ? aq.High.Value : tradableCt.bidhigh;
                            tradableCt.bidlow = aq.Low != null ? aq.Low.Value : tradableCt.bidlow;
                            tradableCt.askhigh = aq.AskHigh != null ? aq.AskHigh.Value : tradableCt.askhigh;
                            tradableCt.asklow = aq.AskLow != null ? aq.AskLow.Value : tradableCt.asklow;
                            tradableCt.PriceTag = aq.PriceTag;
                            tradableCt.QuoteID = aq.QuoteID;
                        }

                        // The quote is passed on even when no tradable contract matched its name.
                        account.AddQuoteNotify(aq);
                    }
                }
            }
            catch (Exception e)
            {
                // Contracts handled before the failure stay updated and notified. The failing
                // contract and any after it are skipped, and leaving the lock block releases the
                // lock.
                _logger.Log(LogLevel.Error, e, string.Format("ProcessNewPriceStream: [{0}]", this.DecryptedBody));
                this.Dump(@"Error.txt");
            }
        }       
    }
}
