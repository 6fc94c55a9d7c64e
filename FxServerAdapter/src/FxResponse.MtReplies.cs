/*
 * Applies parsed reply fields from ContentPairs to the subscribed accounts held in a shared
 * concurrent dictionary keyed by login or account string. Margin-limit and position replies carry
 * a count plus numbered entries such as LoginID1, LoginID2, and each entry is handled inside its
 * own try, so one bad entry is logged and the rest still run. Transaction replies find the pending
 * order by its transaction reference, record a fill or a reject while holding a lock on that
 * order, and then queue a notification to the account. When bDealerMode is set, accounts are
 * created on demand, whole responses are redirected, or the work goes through DealerAccount.
 * Failures are logged together with DecryptedBody and are not rethrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using MtFinanceModels;
using NLog;

namespace FxServerAdapter
{
    public partial class FxResponse
	{
		/// <summary>
		/// Reads TotalMarginLimitSetting as a count N, then walks LoginID{i}/MarginLimit{i} for i =
		/// 1..N; for example, a count of "2" reads LoginID1, MarginLimit1, LoginID2 and
		/// MarginLimit2. A missing LoginID gives an empty key, and a missing MarginLimit gives a
		/// limit of 0.
		/// </summary>
		private void ProcessLimitSetting(ConcurrentDictionary<string, FxServerAccountInfo> AllSubscribeRawAccounts, BlockingCollection<UpdateMessage> updateQueue)
		{
			if (ContentPairs.ContainsKey("TotalMarginLimitSetting") && !string.IsNullOrEmpty(ContentPairs["TotalMarginLimitSetting"]))
			{
				// A non-numeric count throws here, outside the per-entry try, so the exception
				// leaves this method; a count of zero or less runs no iterations.
				int num = int.Parse(ContentPairs["TotalMarginLimitSetting"]);
				for (int i = 1; i <= num; i++)
				{
					try
					{
						string index = string.Format("LoginID{0}", i);
						string text = string.Empty;
						if (ContentPairs.ContainsKey(index))
						{
							text = ContentPairs[index];
						}
						index = string.Format("MarginLimit{0}", i);
						double num2 = 0.0;
						if (ContentPairs.ContainsKey(index))
						{
							string text2 = ContentPairs[index];
							// When TryParse fails it sets num2 to 0, so the error is logged and a
							// limit of 0 is still applied below.
							if (!double.TryParse(text2, out num2))
							{
								FxResponse._logger.Log(LogLevel.Error, string.Concat("MtResponse:ProcessLimitSetting parse MarginLimit failed ", text2));
							}
						}
						FxServerAccountInfo fxServerAccountInfo = null;
						// A known account is updated in place. An unknown login is skipped unless
						// the dealer is in dealer mode, where a new account is built from
						// DealerAccount's settings and added.
						if (AllSubscribeRawAccounts.ContainsKey(text))
						{
							fxServerAccountInfo = AllSubscribeRawAccounts[text];
							fxServerAccountInfo.MarginLimit = num2;
						}
						else
						{
							if (!bDealerMode)
							{
								continue;
							}
							fxServerAccountInfo = new FxServerAccountInfo(updateQueue, text, "", FxServerAccountInfo.TraderRole, FxServerAccountInfo.ClientLoginType, DealerAccount.AppVer, DealerAccount.PrivateKey, "", FxServerAccountInfo.dtAglorithm, FxServerAccountInfo.atTradeStation, DealerAccount.DisplayDealType, DealerAccount.DisplayApplicationType, _messageProtocolVersion)
							{
								MarginLimit = num2
							};
							// If the key was added concurrently, TryAdd leaves the existing entry
							// in place, and this local instance is still the one notified below.
							AllSubscribeRawAccounts.TryAdd(text, fxServerAccountInfo);
						}
						// In dealer mode the whole response is queued to the account as a
						// redirect; otherwise the entry index i is passed with the account to
						// RefreshAccountInfo.
						if (bDealerMode)
						{
							fxServerAccountInfo.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
						}
						else
						{
							RefreshAccountInfo(i, fxServerAccountInfo);
						}
					}
					catch (Exception arg)
					{
						FxResponse._logger.Log(LogLevel.Error, arg, string.Format("MtResponse:ProcessLimitSetting error parsing {0}", DecryptedBody), new object[0]);
					}
				}
			}
		}

		/// <summary>
		/// With a positive TotalOpenPositions, each numbered position is inserted or replaced, and
		/// each distinct account is then notified once. For example, three positions spread over
		/// two logins give three InsertReplacePos calls and two PositionUpdate notifications. A
		/// count of zero or less takes the AccountNumber/Currency branch instead.
		/// </summary>
		private void ProcessPositionUpdate(ConcurrentDictionary<string, FxServerAccountInfo> AllSubscribeRawAccounts)
		{
			try
			{
				if (ContentPairs.ContainsKey("TotalOpenPositions") && !string.IsNullOrEmpty(ContentPairs["TotalOpenPositions"]))
				{
					int num = int.Parse(ContentPairs["TotalOpenPositions"]);
					if (num > 0)
					{
						// A local set of the accounts touched by this reply, so that notifications
						// go out after all positions are in place rather than once per position.
						ConcurrentDictionary<string, FxServerAccountInfo> concurrentDictionary = new ConcurrentDictionary<string, FxServerAccountInfo>();
						for (int i = 1; i <= num; i++)
						{
							try
							{
								string key = string.Empty;
								string index = string.Format("LoginID{0}", i);
								if (ContentPairs.ContainsKey(index))
								{
									key = ContentPairs[index];
								}
								FxServerAccountInfo fxServerAccountInfo;
								if (AllSubscribeRawAccounts.ContainsKey(key))
								{
									fxServerAccountInfo = AllSubscribeRawAccounts[key];
								}
								else
								{
									// A login that isn't subscribed is neither inserted nor
									// notified.
									continue;
								}
								if (!concurrentDictionary.ContainsKey(key))
								{
									concurrentDictionary.TryAdd(key, fxServerAccountInfo);
								}
								if (bDealerMode)
								{
									// In dealer mode every position goes to DealerAccount,
									// whatever its LoginID.
									InsertReplacePos(i, DealerAccount);
								}
								else
								{
									InsertReplacePos(i, fxServerAccountInfo);
								}
							}
							catch (Exception arg)
							{
								FxResponse._logger.Log(LogLevel.Error, arg, string.Format("MtResponse:ProcessPositionUpdate error parsing {0}", DecryptedBody), new object[0]);
							}
						}
						// This runs after the loop, so a PositionUpdate is raised only once every
						// entry has been processed; in dealer mode a single notification goes to
						// DealerAccount.
						if (bDealerMode)
						{
							DealerAccount.AddNotify(UpdateMessage.UpdateType.PositionUpdate, "", "", "", null);
						}
						else
						{
							foreach (FxServerAccountInfo fxServerAccountInfo2 in concurrentDictionary.Values)
							{
								fxServerAccountInfo2.AddNotify(UpdateMessage.UpdateType.PositionUpdate, "", "", "", null);
							}
						}
					}
					else if (ContentPairs.ContainsKey("AccountNumber") || ContentPairs.ContainsKey("Currency"))
					{
						// AccountNumber takes precedence over Currency when both are present.
						string text = ContentPairs.ContainsKey("AccountNumber") ? ContentPairs["AccountNumber"] : ContentPairs["Currency"];
						if (AllSubscribeRawAccounts.ContainsKey(text))
						{
							FxServerAccountInfo fxServerAccountInfo3 = AllSubscribeRawAccounts[text];
							if (bDealerMode)
							{
								fxServerAccountInfo3.AddResponseNotify(UpdateMessage.UpdateType.RedirectMessage, this);
							}
							else
							{
								fxServerAccountInfo3.AddNotify(UpdateMessage.UpdateType.PositionUpdate, "Zero Positon", "", "", null);
							}
						}
					}
				}
			}
			catch (Exception arg2)
			{
				FxResponse._logger.Log(LogLevel.Error, arg2, string.Format("MtResponse:ProcessPositionUpdate error parsing {0}", DecryptedBody), new object[0]);
			}
		}

		/// <summary>
		/// Maps MT5ReplyCode and ServerReplyCode to messages. A code that is absent or equal to
		/// "0", or a message that comes back empty, counts as no message. If both messages exist
		/// they are joined by a newline with the MT5 one first; for example, MT5ReplyCode "0" with
		/// a non-zero ServerReplyCode yields only the server message, and neither yields an empty
		/// string.
		/// </summary>
		private string GetReplyErrorMessage()
		{
			string text = string.Empty;
			string text2 = string.Empty;
			string index = "MT5ReplyCode";
			if (ContentPairs.ContainsKey(index))
			{
				string text3 = ContentPairs[index];
				if (text3 != "0")
				{
					text = FxServerError.GetMessage(text3);
				}
			}
			index = "ServerReplyCode";
			if (ContentPairs.ContainsKey(index))
			{
				string text4 = ContentPairs[index];
				if (text4 != "0")
				{
					text2 = FxServerError.GetMessage(text4);
				}
			}
			string result = string.Empty;
			if (!string.IsNullOrEmpty(text) && string.IsNullOrEmpty(text2))
			{
				result = text;
			}
			else if (string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(text2))
			{
				result = text2;
			}
			else if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(text2))
			{
				result = text + Environment.NewLine + text2;
			}
			return result;
		}

		/// <summary>
		/// Resolves the account from AccountNumber, or from Currency if that is absent, and returns
		/// silently when neither is present or the account isn't subscribed. A ReplyCode is first
		/// passed to HandleLiquidationReply. Then ServerTransactionType "N" records a fill and "X"
		/// records a reject, both on the pending order keyed by TransactionReference.
		/// </summary>
		private void ProcessGenericTransactionResponse(ConcurrentDictionary<string, FxServerAccountInfo> AllSubscribeRawAccounts)
		{
			try
			{
				string text = string.Empty;
				if (ContentPairs.ContainsKey("AccountNumber"))
				{
					text = ContentPairs["AccountNumber"];
				}
				else if (ContentPairs.ContainsKey("Currency"))
				{
					text = ContentPairs["Currency"];
				}
				else
				{
					return;
				}
				FxServerAccountInfo fxServerAccountInfo;
				if (AllSubscribeRawAccounts.ContainsKey(text))
				{
					fxServerAccountInfo = AllSubscribeRawAccounts[text];
				}
				else
				{
					return;
				}
				// The transaction reference is the key into PendingDealAndOrders; it is empty when
				// absent.
				string text2 = ContentPairs.ContainsKey("TransactionReference") ? ContentPairs["TransactionReference"] : "";
				string text3 = null;
				if (ContentPairs.ContainsKey("ReplyCode"))
				{
					// Localized reply text is taken only when there is no MT5 reply message, so
					// text3 stays null otherwise and when ServerTransactionType is absent.
					if (ContentPairs.ContainsKey("ServerTransactionType") && string.IsNullOrEmpty(ReturnMessageIfContain("MT5ReplyCode")))
					{
						// The culture name is matched exactly; any name other than these two takes
						// the English text.
						if (ci.Name == "zh-cn")
						{
							text3 = ContentPairs["ReplyTextCN"];
						}
						else if (ci.Name == "zh-tw")
						{
							text3 = ContentPairs["ReplyTextTW"];
						}
						else
						{
							text3 = ContentPairs["ReplyTextEN"];
						}
					}
					HandleLiquidationReply(fxServerAccountInfo, ContentPairs["ReplyCode"], text2, text3);
				}
				if (ContentPairs.ContainsKey("TransactionReference") && ContentPairs.ContainsKey("ServerTransactionType"))
				{
					string text4 = ContentPairs["ServerTransactionType"];
					if (text4.Equals("N", StringComparison.OrdinalIgnoreCase))
					{
						// A fill needs all five keys; if any is missing, the else branch logs
						// which ones are absent.
						if (ContentPairs.ContainsKey("DealPrice") && ContentPairs.ContainsKey("ContractName") && ContentPairs.ContainsKey("OrderID") && ContentPairs.ContainsKey("Quantity") && ContentPairs.ContainsKey("ServerOrderRef"))
						{
							string text5 = ContentPairs["ContractName"];
							string text6 = ContentPairs["DealPrice"];
							string text7 = ContentPairs["Quantity"];
							string text8 = ContentPairs["ServerOrderRef"];
							string text9 = GetReplyErrorMessage();
							if (fxServerAccountInfo.PendingDealAndOrders.ContainsKey(text2))
							{
								FxServerOrder fxServerOrder = fxServerAccountInfo.PendingDealAndOrders[text2];
								// When the contract name doesn't match the pending request, the
								// fill is logged and dropped without changing the order.
								if (!text5.Equals(fxServerOrder.ContractName, StringComparison.OrdinalIgnoreCase))
								{
									FxResponse._logger.Log(LogLevel.Error, string.Format("MtResponse:ProcessGenericTransactionResponse Deal commodity {0} Not Equal to exist request commodity", DecryptedBody));
								}
								else
								{
									FxServerOrder fxServerOrder2 = fxServerOrder;
									bool recorded = false;
									// The lock keeps fills and rejects for the same order from
									// interleaving their updates to deals, TotalDealAmount and
									// status.
									lock (fxServerOrder2)
									{
										try
										{
											SuccessfulDeal successfulDeal = new SuccessfulDeal();
											// Both values are parsed before the order is touched,
											// so a malformed Quantity or DealPrice is caught
											// below, leaves the order unchanged and sends no
											// notification.
											successfulDeal.DealAmount = double.Parse(text7);
											successfulDeal.DealPrice = double.Parse(text6);
											successfulDeal.time = DateTime.Now;
											fxServerOrder.deals.Add(successfulDeal);
											fxServerOrder.npid = text2;
											fxServerOrder.TotalDealAmount += successfulDeal.DealAmount;
											fxServerOrder.ServerOrderRef = text8;
											fxServerOrder.DealRemark = text9;
											// Fills accumulate against the requested amount. With
											// a request of 100, a fill of 40 gives PartialDeal, a
											// further 60 gives Complete at exactly 100, and any
											// further fill pushes the total past 100 to Error. The
											// comparison is an exact double comparison.
											if (fxServerOrder.request.RequestedAmount > fxServerOrder.TotalDealAmount)
											{
												fxServerOrder.status = FxServerOrder.OrderStatus.PartialDeal;
												string arg = string.Format("Deal PartialDeal. orderID {0} dealRef {1} commodity {2} dealRequestAmount {3} actualDealAmount {4} price {5} remark {6}", new object[]
												{
													fxServerOrder.OrderID,
													fxServerOrder.npid,
													fxServerOrder.ContractName,
													fxServerOrder.request.RequestedAmount,
													fxServerOrder.TotalDealAmount,
													successfulDeal.DealPrice,
													fxServerOrder.DealRemark
												});
											}
											else if (fxServerOrder.request.RequestedAmount == fxServerOrder.TotalDealAmount)
											{
												fxServerOrder.status = FxServerOrder.OrderStatus.Complete;
												string arg2 = string.Format("Deal Complete End. orderID {0} dealRef {1} commodity {2} actualDealAmount {3} price {4}", new object[]
												{
													fxServerOrder.OrderID,
													fxServerOrder.npid,
													fxServerOrder.ContractName,
													fxServerOrder.TotalDealAmount,
													successfulDeal.DealPrice
												});
											}
											else if (fxServerOrder.request.RequestedAmount < fxServerOrder.TotalDealAmount)
											{
												fxServerOrder.status = FxServerOrder.OrderStatus.Error;
												string arg3 = string.Format("Deal Complete with ERROR! DealAmount error!! Server bug!!. orderID {0} dealRef {1} commodity {2} dealRequestAmount {3} actualDealAmount {4} price {5}", new object[]
												{
													fxServerOrder.OrderID,
													fxServerOrder.npid,
													fxServerOrder.ContractName,
													fxServerOrder.request.RequestedAmount,
													fxServerOrder.TotalDealAmount,
													successfulDeal.DealPrice
												});
											}
											recorded = true;
										}
										catch (Exception arg4)
										{
											FxResponse._logger.Log(LogLevel.Error, arg4, string.Format("MtResponse:ProcessGenericTransactionResponse error parsing {0}", DecryptedBody), new object[0]);
										}
									}
									// This is sent after the lock is released, only when the fill
									// was recorded.
									if (recorded) fxServerAccountInfo.AddNotify(UpdateMessage.UpdateType.PendingDealAccept, text2, "", "", null);
								}
							}
							else
							{
								FxResponse._logger.Log(LogLevel.Error, string.Format("MtResponse:ProcessGenericTransactionResponse Deal transaction ref {0} Not Found!", DecryptedBody));
							}
						}
						else
						{
							// Lists only the missing key names; for example, missing Quantity and
							// ServerOrderRef gives "Request  Quantity ServerOrderRef".
							string arg5 = string.Format("Request {0}{1}{2}{3}{4}", new object[]
							{
								ContentPairs.ContainsKey("DealPrice") ? "" : " DealPrice",
								ContentPairs.ContainsKey("ContractName") ? "" : " ContractName",
								ContentPairs.ContainsKey("OrderID") ? "" : " OrderID",
								ContentPairs.ContainsKey("Quantity") ? "" : " Quantity",
								ContentPairs.ContainsKey("ServerOrderRef") ? "" : " ServerOrderRef"
							});
							FxResponse._logger.Log(LogLevel.Error, string.Format("MtResponse:ProcessGenericTransactionResponse Logic Error! Missing key: {0} data error {1}", arg5, DecryptedBody));
						}
					}
					else if (text4.Equals("X", StringComparison.OrdinalIgnoreCase))
					{
						// The indexer throws for an unknown reference, and the outer catch logs
						// that exception.
						FxServerOrder fxServerOrder3 = fxServerAccountInfo.PendingDealAndOrders[text2];
						FxServerOrder fxServerOrder4 = fxServerOrder3;
						lock (fxServerOrder4)
						{
							fxServerOrder3.npid = text2;
							fxServerOrder3.status = FxServerOrder.OrderStatus.Rejected;
							// The reject reason is chosen in order: the MT5 reply message, then
							// the localized reply text, then the UnknownReject message.
							fxServerOrder3.RejectReason = ReturnMessageIfContain("MT5ReplyCode");
							if (string.IsNullOrEmpty(fxServerOrder3.RejectReason))
							{
								if (!string.IsNullOrEmpty(text3))
								{
									fxServerOrder3.RejectReason = text3;
								}
								else
								{
									fxServerOrder3.RejectReason = ReturnMessageIfContain("UnknownReject");
								}
							}
						}
						string arg6 = string.Format("PendingDeal Error HandlingOrder Reject. OrderID {0} npID {1} commodity {2} liquidationRef {3} dealRequestAmount {4} actualDealAmount {5} remark {6} MT5Response {7}", new object[]
						{
							fxServerOrder3.OrderID,
							fxServerOrder3.npid,
							fxServerOrder3.ContractName,
							fxServerOrder3.LiquidationRef,
							fxServerOrder3.request.RequestedAmount,
							fxServerOrder3.TotalDealAmount,
							fxServerOrder3.RejectReason,
							DecryptedBody
						});
						// The notification is queued after the lock is released, with the reject
						// reason passed in both text arguments.
						fxServerAccountInfo.AddNotify(UpdateMessage.UpdateType.PendingDealReject, text2, fxServerOrder3.RejectReason, fxServerOrder3.RejectReason, null);
					}
					else
					{
						FxResponse._logger.Log(LogLevel.Error, string.Format("MtResponse:ProcessGenericTransactionResponse Unknown transaction Type! {0}", DecryptedBody));
					}
				}
				else
				{
					// Builds the missing-key list in the same way as for fills; for example, a
					// reply without ServerTransactionType gives "Request  ServerTransactionType".
					string arg7 = string.Format("Request {0}{1}", ContentPairs.ContainsKey("TransactionReference") ? "" : " TransactionReference", ContentPairs.ContainsKey("ServerTransactionType") ? "" : " ServerTransactionType");
					FxResponse._logger.Log(LogLevel.Error, string.Format("MtResponse:ProcessGenericTransactionResponse Logic Error! Missing key: {0} data error {1}", arg7, DecryptedBody));
				}
			}
			catch (Exception arg8)
			{
				FxResponse._logger.Log(LogLevel.Error, arg8, string.Format("MtResponse:ProcessGenericTransactionResponse error parsing {0}", DecryptedBody), new object[0]);
			}
		}
    }
}
