/*
 * Turns a server response that lists cancelled orders into FxServerOrder objects filed under each
 * account. DecodeCanceledOrders reads ContentPairs. It starts with a count entry, and then reads
 * per-order entries whose keys are formatted with the 1-based order index. For each order it looks
 * up the account in the supplied dictionary and builds an order marked Cancelled. It moves that
 * order from the account's AcceptedOrders into CancelledOrders and queues a notification for that
 * single order. After the loop each account it touched gets one summary notification, or, in
 * dealer mode, a redirect of this whole response instead. When the count entry is missing or not
 * positive, only one account named directly in the response is notified.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using FxServerCryptoCS;
using NLog;
using static FxServerAdapter.FxServerOrder;

namespace FxServerAdapter
{
	public partial class FxResponse
	{
		/// <summary>
		/// The attribute stops the JIT from inlining this method, so it shows as its own frame in
		/// stack traces logged from its catch blocks.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DecodeCanceledOrders(ConcurrentDictionary<string, FxServerAccountInfo> accounts)
		{
			// A count entry means a batch of orders follows; without it only the account-only form
			// at the end of the method applies.
			if (ContentPairs.ContainsKey(Crypto03.exec2(new byte[]{0x86, 0x7b})))
			{
				string param = ContentPairs[Crypto03.exec2(new byte[]{0x86, 0x7b})];
				try
				{
					// int.Parse throws on a count that is not a number; the outer catch then logs
					// the decrypted body and nothing is notified. A count of zero or less goes to
					// the else branch.
					int n_o_orders = int.Parse(param);
					if (n_o_orders > 0)
					{
						string batchType = String.Empty;
						// If the batch type is absent it stays empty, so the list-clearing check
						// before each order is built never matches.
						if (ContentPairs.ContainsKey(Crypto03.exec2(new byte[]{0xb0, 0xa2})))
						{
							batchType = ContentPairs[Crypto03.exec2(new byte[]{0xb0, 0xa2})];
						}

						// tmpAccs gathers every distinct account touched so the summary after the
						// loop fires once per account rather than once per order. canceledAccounts
						// records the accounts whose CancelledOrders list has already been cleared
						// in this batch.
						ConcurrentDictionary<string, FxServerAccountInfo> tmpAccs = new ConcurrentDictionary<string, FxServerAccountInfo>();
						HashSet<string> canceledAccounts = new HashSet<string>();
						// Indices are 1-based: with a count of 3, entries are read for i = 1, 2
						// and 3. Each pass has its own try, so one malformed order is logged and
						// skipped and the rest are still decoded.
						for (int i = 1; i <= n_o_orders; ++i)
						{
							try
							{
								// These are the fallbacks when an entry is absent: timestamps
								// default to DateTime.Now, the order type to Normal and every
								// good-till value to Friday.
								string cancellationReason = String.Empty;
								string accountNo = string.Empty;
								DateTime cancellationDate = DateTime.Now;
								string serverOrderRef = string.Empty;
								string orgRef = string.Empty;
								string contractName = string.Empty;
								string buySell = string.Empty;
								DateTime time = DateTime.Now;
								string requestedPrice = string.Empty;
								string requestedAmount = string.Empty;
								FxServerOrder.OrderType orderType = FxServerOrder.OrderType.Normal;
								OrderGoodTillType orderRestrictionType = OrderGoodTillType.Friday;
								DateTime validUntil = DateTime.Now;
								string baseCurrency = string.Empty;
								string contractSizeBaseCurrency = string.Empty;
								string liquidationMethodBaseCurrency = string.Empty;
								string linkedOrder = string.Empty;
								string ocoStopSL = string.Empty;
								string ocoStopTP = string.Empty;
								DateTime transactionTime = DateTime.Now;
								string applicationType = string.Empty;
								string dealType = string.Empty;
								string commType = string.Empty;
								double ocoLimitPrice = 0;
								OrderGoodTillType ocoLimitGoodTill = OrderGoodTillType.Friday;
								double ocoStopPrice = 0;
								OrderGoodTillType ocoStopGoodTill = OrderGoodTillType.Friday;
								string comment = String.Empty;
								string param1 = string.Format(Crypto03.exec2(new byte[]{0x30, 0x93, 0x54}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									accountNo = ContentPairs[param1];
								}

								FxServerAccountInfo acc = null;
								// A missing account entry leaves accountNo empty. An unknown
								// number is logged and the order skipped, and because it never
								// reaches tmpAccs that account gets no summary.
								if (accounts.ContainsKey(accountNo))
								{
									acc = accounts[accountNo];
								}
								else
								{
									_logger.Log(LogLevel.Error, string.Format(Crypto03.exec2(new byte[]{0x7c, 0xa8}), accountNo));
									continue;
								}

								if (!tmpAccs.ContainsKey(acc.Login))
								{
									tmpAccs.TryAdd(acc.Login, acc);
								}

								// In dealer mode the account is only recorded so it receives the
								// redirected response after the loop; no order fields are decoded
								// and nothing is added to CancelledOrders.
								if (bDealerMode)
								{
									continue;
								}

								// DateTime.Parse throws on text it cannot read, which sends this
								// pass to the catch below and drops the whole order.
								param1 = string.Format(Crypto03.exec2(new byte[]{0x91, 0xa9, 0x31}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									cancellationDate = DateTime.Parse(ContentPairs[param1]);
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0xd9, 0xa4, 0xb7}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									orgRef = ContentPairs[param1];
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0xc7, 0xbb, 0x2}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									serverOrderRef = ContentPairs[param1];
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0xf3, 0xde, 0x46}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									cancellationReason = ContentPairs[param1];
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0xb4, 0xb0, 0x4}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									contractName = ContentPairs[param1];
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0xad, 0xb3, 0xfe}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									buySell = ContentPairs[param1];
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0xd3, 0xb2, 0x5f}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									time = DateTime.Parse(ContentPairs[param1]);
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0xb2, 0xaf, 0xe3}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									requestedPrice = ContentPairs[param1];
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0x32, 0x93, 0xa1}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									requestedAmount = ContentPairs[param1];
								}

								// Only the two recognised codes change the type; any other value
								// keeps Normal.
								param1 = string.Format(Crypto03.exec2(new byte[]{0x9, 0x84, 0xd0}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									if (ContentPairs[param1].Equals(Crypto03.exec2(new byte[]{0x38, 0xc2})))
									{
										orderType = FxServerOrder.OrderType.Limit;
									}
									else if (ContentPairs[param1].Equals(Crypto03.exec2(new byte[]{0xc7, 0xb6})))
									{
										orderType = FxServerOrder.OrderType.Stop;
									}
								}

								// Unrecognised good-till codes keep the Friday default. The same
								// three-way mapping is repeated below for the OCO limit and OCO
								// stop good-till values.
								param1 = string.Format(Crypto03.exec2(new byte[]{0x3e, 0x85, 0x94}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									if (ContentPairs[param1].Equals(Crypto03.exec2(new byte[]{0x38, 0xc2})))
									{
										orderRestrictionType = OrderGoodTillType.Friday;
									}
									else if (ContentPairs[param1].Equals(Crypto03.exec2(new byte[]{0xc7, 0xb6})))
									{
										orderRestrictionType = OrderGoodTillType.Cancel;
									}
									else if (ContentPairs[param1].Equals(Crypto03.exec2(new byte[]{0xc5, 0xba})))
									{
										orderRestrictionType = OrderGoodTillType.Today;
									}
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0xe4, 0x82, 0x31}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									validUntil = DateTime.Parse(ContentPairs[param1]);
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0x43, 0x84, 0x4d}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									baseCurrency = ContentPairs[param1];
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0x41, 0x82, 0xf2}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									contractSizeBaseCurrency = ContentPairs[param1];
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0x6c, 0x9d, 0x3f}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									liquidationMethodBaseCurrency = ContentPairs[param1];
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0xf0, 0x9b, 0x8e}),i);
								if (ContentPairs.ContainsKey(param1))
								{
									linkedOrder = ContentPairs[param1];
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0xca, 0x9d, 0x5d}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									ocoStopSL = ContentPairs[param1];
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0x26, 0x8d, 0xf}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									ocoStopTP = ContentPairs[param1];
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0x91, 0xa9, 0x31}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									transactionTime = DateTime.Parse(ContentPairs[param1]);
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0xa1, 0x9f, 0xfa}), i);

								if (ContentPairs.ContainsKey(param1))
								{
									commType = ContentPairs[param1];
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0x51, 0x8e, 0x36}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									applicationType = ContentPairs[param1];
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0x82, 0xaf, 0xf7}), i);
								if (ContentPairs.ContainsKey(param1))
								{
									dealType = ContentPairs[param1];
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0x6a, 0x8e, 0xcf}), i);

								if (ContentPairs.ContainsKey(param1))
								{
									// TryParse leaves 0 when the text is not a number, so a bad
									// OCO price does not abort the order.
									double.TryParse(ContentPairs[param1], out ocoLimitPrice);
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0x36, 0x93, 0xec}), i);

								if (ContentPairs.ContainsKey(param1))
								{
									if (ContentPairs[param1].Equals(Crypto03.exec2(new byte[]{0x38, 0xc2})))
									{
										ocoLimitGoodTill = OrderGoodTillType.Friday;
									}
									else if (ContentPairs[param1].Equals(Crypto03.exec2(new byte[]{0xc7, 0xb6})))
									{
										ocoLimitGoodTill = OrderGoodTillType.Cancel;
									}
									else if (ContentPairs[param1].Equals(Crypto03.exec2(new byte[]{0xc5, 0xba})))
									{
										ocoLimitGoodTill = OrderGoodTillType.Today;
									}
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0x98, 0xba, 0x19}), i);

								if (ContentPairs.ContainsKey(param1))
								{
									double.TryParse(ContentPairs[param1], out ocoStopPrice);
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0x10, 0xb9, 0x33}), i);

								if (ContentPairs.ContainsKey(param1))
								{
									if (ContentPairs[param1].Equals(Crypto03.exec2(new byte[]{0x38, 0xc2})))
									{
										ocoStopGoodTill = OrderGoodTillType.Friday;
									}
									else if (ContentPairs[param1].Equals(Crypto03.exec2(new byte[]{0xc7, 0xb6})))
									{
										ocoStopGoodTill = OrderGoodTillType.Cancel;
									}
									else if (ContentPairs[param1].Equals(Crypto03.exec2(new byte[]{0xc5, 0xba})))
									{
										ocoStopGoodTill = OrderGoodTillType.Today;
									}
								}

								param1 = string.Format(Crypto03.exec2(new byte[]{0x8b, 0xbd, 0xef}), i);

								if (ContentPairs.ContainsKey(param1))
								{
									comment = ContentPairs[param1];
								}

								// When the batch type matches this code, an account's
								// CancelledOrders is cleared only on the first order seen for it
								// in this batch, so the batch replaces the earlier list. Example:
								// if orders 1 and 3 belong to account A, A is cleared at order 1
								// and order 3 is simply added.
								if (batchType.Equals(Crypto03.exec2(new byte[]{0xc0, 0xa2})) && !canceledAccounts.Contains(accountNo))
								{
									acc.CancelledOrders.Clear();
									canceledAccounts.Add(accountNo);
								}

								FxServerOrder sorder = new FxServerOrder();
								sorder.ContractName = contractName;
								sorder.ServerOrderRef = serverOrderRef;
								// These use double.Parse, so an absent price or amount, which
								// stays an empty string, throws. The order is then logged and
								// skipped before it reaches CancelledOrders.
								sorder.request.RequestedPrice = double.Parse(requestedPrice);
								sorder.request.RequestedAmount = double.Parse(requestedAmount);
								sorder.request.time = time;
								// Anything other than the two known codes gives Unknown instead of
								// throwing.
								sorder.BuySell = buySell.Equals(Crypto03.exec2(new byte[]{0xde, 0x9b})) ? FxServerOrder.BuySellType.B : buySell.Equals(Crypto03.exec2(new byte[]{0x72, 0xeb})) ? FxServerOrder.BuySellType.S : FxServerOrder.BuySellType.Unknown;
								// TryParse writes straight into the field and leaves 0 when the
								// text cannot be parsed.
								Double.TryParse(contractSizeBaseCurrency, out sorder.ContractSize);
								sorder.LiquidationMethod = liquidationMethodBaseCurrency;
								sorder.GoodTill = orderRestrictionType;
								sorder.Order_Type = orderType;
								sorder.status = OrderStatus.Cancelled;
								sorder.ApplicationType = applicationType;
								sorder.DealType = dealType;
								sorder.CancellationDate = cancellationDate;
								sorder.OcoLimitPrice = ocoLimitPrice;
								sorder.OcoLimitGoodTill = ocoLimitGoodTill;
								sorder.OcoStopPrice = ocoStopPrice;
								sorder.OcoStopGoodTill = ocoStopGoodTill;
								sorder.LiquidationRef = ocoStopTP;
								sorder.Comment = comment;
								// Symbol comes from the account's tradable contract when the
								// contract name is known to the account; otherwise the raw
								// contract name is used.
								if (acc.TradableContracts.ContainsKey(contractName))
								{
									sorder.Symbol = acc.TradableContracts[contractName].symbol;
								}
								else
								{
									sorder.Symbol = contractName;
								}

								// An order the account already holds as accepted keeps its
								// existing OrderID and is removed from AcceptedOrders, so it sits
								// in only one of the two collections. An order never seen as
								// accepted uses the server reference as its OrderID.
								if (acc.AcceptedOrders.ContainsKey(serverOrderRef))
								{
									sorder.OrderID = acc.AcceptedOrders[serverOrderRef].OrderID;
									FxServerOrder outORd = null;
									acc.AcceptedOrders.TryRemove(serverOrderRef, out outORd);
								}
								else
								{
									sorder.OrderID = serverOrderRef;
								}

								if (!String.IsNullOrEmpty(linkedOrder))
								{
									// A linked order reference is kept only when non-empty, so
									// OCORefs stays empty for orders without one.
									sorder.OCORefs.Add(linkedOrder);
								}

								// TryAdd does not overwrite, so if CancelledOrders already holds
								// this reference and was not cleared above, the earlier entry
								// stays. The notification for this one order is queued either way
								// and carries the encrypted body.
								acc.CancelledOrders.TryAdd(serverOrderRef, sorder);
								acc.AddNotify(UpdateMessage.UpdateType.SingleCancelledOrderUpdate, serverOrderRef, "", "", EncryptedBody);

								StringBuilder msgToBeSent = new StringBuilder();
								msgToBeSent.Append(Crypto03.exec2(new byte[]{0x9d, 0xbd}))
									.Append(serverOrderRef).Append(Crypto03.exec2(new byte[]{0xb8, 0x86}))
									.Append(accountNo).Append(Crypto03.exec2(new byte[]{0x9a, 0x8c}))
									.Append(cancellationReason).Append(Crypto03.exec2(new byte[]{0x23, 0xaf}))
									.Append(orgRef).Append(Crypto03.exec2(new byte[]{0x34, 0x97}))
									.Append(contractName).Append(Crypto03.exec2(new byte[]{0x63, 0xb6}))
									.Append(buySell).Append(Crypto03.exec2(new byte[]{0x9a, 0xba}))
									.Append(time).Append(Crypto03.exec2(new byte[]{0x88, 0x9b}))
									.Append(requestedPrice).Append(Crypto03.exec2(new byte[]{0xf8, 0x9f}))
									.Append(requestedAmount).Append(Crypto03.exec2(new byte[]{0x8e, 0x82}))
									.Append(orderType).Append(Crypto03.exec2(new byte[]{0xba, 0xa4}))
									.Append(orderRestrictionType).Append(Crypto03.exec2(new byte[]{0x11, 0xaf}))
									.Append(baseCurrency).Append(Crypto03.exec2(new byte[]{0x11, 0xaf}))
									.Append(baseCurrency).Append(Crypto03.exec2(new byte[]{0xa2, 0xb0}))
									.Append(contractSizeBaseCurrency).Append(Crypto03.exec2(new byte[]{0x19, 0xb3}))
									.Append(liquidationMethodBaseCurrency).Append(Crypto03.exec2(new byte[]{0x9, 0xa4}))
									.Append(linkedOrder).Append(Crypto03.exec2(new byte[]{0x21, 0x80}))
									.Append(ocoStopSL).Append(Crypto03.exec2(new byte[]{0x36, 0x87}))
									.Append(ocoStopTP).Append(Crypto03.exec2(new byte[]{0x80, 0x9e}))
									.Append(validUntil).Append(Crypto03.exec2(new byte[]{0xbc, 0xbe}))
									.Append(cancellationDate).Append(Crypto03.exec2(new byte[]{0xc5, 0xb2}))
									.Append(transactionTime).Append(Crypto03.exec2(new byte[]{0xb3, 0x95}))
									.Append(commType).Append(Crypto03.exec2(new byte[]{0x42, 0x85}))
									.Append(ocoLimitPrice).Append(Crypto03.exec2(new byte[]{0x02, 0x9a}))
									.Append(ocoLimitGoodTill).Append(Crypto03.exec2(new byte[]{0x31, 0x8d}))
									.Append(ocoStopPrice).Append(Crypto03.exec2(new byte[]{0x78, 0xa3}))
									.Append(ocoStopGoodTill).Append(Crypto03.exec2(new byte[]{0xcb, 0xaa}))
									.Append(comment);
							}
							catch (Exception ex)
							{
								// Logs the exception with the whole decrypted body, then the loop
								// goes on to the next index.
								_logger.Log(LogLevel.Error, ex, string.Format(Crypto03.exec2(new byte[]{0x3c, 0xd7}), DecryptedBody));
							}
						}

						// This runs once after all orders. In dealer mode it hands this response
						// to each touched account as a redirect; otherwise each account gets one
						// CancelledOrderUpdate with an empty reference and no body.
						if (bDealerMode)
						{
							foreach (var acc in tmpAccs.Values)
							{
								acc.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
							}
						}
						else
						{
							foreach (var acc in tmpAccs.Values)
							{
								acc.AddNotify(UpdateMessage.UpdateType.CancelledOrderUpdate, String.Empty, "", "", null);
							}
						}
					}
					else
					{
						// With a count of zero or less, one account can still be notified if
						// either account entry is present; the first key checked wins when both
						// exist.
						if (ContentPairs.ContainsKey(Crypto03.exec2(new byte[]{0x6b, 0x94, 0x69})) || ContentPairs.ContainsKey(Crypto03.exec2(new byte[]{0x7c, 0x96, 0x88})))
						{
							string accountNo = (ContentPairs.ContainsKey(Crypto03.exec2(new byte[]{0x6b, 0x94, 0x69}))) ? ContentPairs[Crypto03.exec2(new byte[]{0x6b, 0x94, 0x69})] : ContentPairs[Crypto03.exec2(new byte[]{0x7c, 0x96, 0x88})];
							// An unknown account number here is ignored without logging.
							if (accounts.ContainsKey(accountNo))
							{
								FxServerAccountInfo acc = accounts[accountNo];
								if (bDealerMode)
								{
									acc.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
								}
								else
								{
									// Here the reference passed is a fixed string from
									// Crypto03.exec2, whereas the branch at the end of the method
									// passes an empty string.
									acc.AddNotify(UpdateMessage.UpdateType.CancelledOrderUpdate, Crypto03.exec2(new byte[]{0x66, 0xfa}), "", "", null);
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					// This catch covers a bad count and any failure outside the per-order loop,
					// such as a throwing notification; it logs the decrypted body.
					_logger.Log(LogLevel.Error, e, string.Format(Crypto03.exec2(new byte[]{0x3c, 0xd7}), DecryptedBody));
				}
			}
			else if (ContentPairs.ContainsKey(Crypto03.exec2(new byte[]{0x7c, 0x96, 0x88})) || ContentPairs.ContainsKey(Crypto03.exec2(new byte[]{0x6b, 0x94, 0x69})))
			{
				// With no count entry at all, the two account keys are checked in the reverse
				// order of the branch above. The account is then notified the same way, with an
				// empty reference.
				string accountNo = (ContentPairs.ContainsKey(Crypto03.exec2(new byte[]{0x7c, 0x96, 0x88}))) ? ContentPairs[Crypto03.exec2(new byte[]{0x7c, 0x96, 0x88})] : ContentPairs[Crypto03.exec2(new byte[]{0x6b, 0x94, 0x69})];
				if (accounts.ContainsKey(accountNo))
				{
					FxServerAccountInfo acc = accounts[accountNo];
					if (bDealerMode)
					{
						acc.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
					}
					else
					{
						acc.AddNotify(UpdateMessage.UpdateType.CancelledOrderUpdate, String.Empty, "", "", null);
					}
				}
			}
		}
	}
}
