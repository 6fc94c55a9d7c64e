/*
 * Handles callbacks from the FX server client for positions, orders, liquidations, account data
 * and connection, for the broker partial class. Each list handler takes the monitor for its cache,
 * compares the incoming snapshot with the snapshot cached on the previous call, and builds a
 * system message (mostly only under protocol V1_0) for items that are new since then. It then
 * replaces the cache and raises the broker's update events. The flags isLogonPending,
 * isReconnecting, isSessionActive and isRetrying are set to true after a snapshot is processed,
 * and the comparison runs only while the flag is already true. Order and deal handlers may also
 * play an alert sound from the sound directory.
 */
namespace GALNOTIA.FxBroker
{
	#region
	using FxServerAdapter;
	using FxServerClient;
	using GALNOTIA.Common;
	using GALNOTIA.Common.Classes;
	using GALNOTIA.Interfaces;
	using GALNOTIA.Interfaces.UserCode;
	using zaldeMex.Chart;
	using zaldeMex.Common;
	using zaldeMex.Languages;
	using zaldeMex.Settings;
	using Log = GALNOTIA.Common.Log;
	using ixroRo;
	using System;
	using System.Collections;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Threading;
	#endregion

	public partial class FxBroker : IBroker.IBroker, IDisposable, IConnector
	{
		#region OnPositionClosed

		/// <summary>
		/// Handles the UpdateEvetn of the broker control when when a closed position is changed
		/// </summary>
		/// <param name="closedPosition">The closed position.</param>
		private void OnPositionClosed(FxServerPosition closedPosition)
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);
			// FX 2.2 handles LCN on position update thus no need to display it twice
			if (environment.MessageProtocolVersion == MessageProtocolVersion.V2_2)
			{

				return;
			}
			// lockTaken is passed by ref to Monitor.Enter so the finally block releases
			// liquidationsLock only if it was actually acquired, including when the early return
			// below leaves the try.
			bool lockTaken = false;
			try
			{
				Monitor.Enter(liquidationsLock, ref lockTaken);

				// isRetrying is set by LoadLiquidations, so no liquidation message is built until
				// a liquidation history has been cached, and only for positions executed after the
				// trade date.
				if (isRetrying && closedPosition.ExecutionDate > Client.TradeDate)
				{
					// If both the buy and the sell legs executed before the trade date, the
					// position is not announced; the return still runs the finally block.
					if (closedPosition.BuyExecutionDate < Client.TradeDate && closedPosition.SellExecutionDate < Client.TradeDate)
						return;

					// Announces only a liquidation not already in the cached history. For example,
					// if liquidations holds a ClosePositionRef of "A" and LiquidationDealRef is
					// "A", no message is built.
					if (!liquidations.Any(p => (p.ClosePositionRef == closedPosition.LiquidationDealRef)))
					{
						SystemMessage accnMessage = BuildPositionClosedMessage(Messages.LIQUIDATION_ACCEPTED_DIALOG_TITLE, closedPosition);
						LogMessage(accnMessage);
						OnSystemMessageUpdated(accnMessage);
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(liquidationsLock);
				}
			}
		}
		#endregion

		#region OnOrderInserted

		/// <summary>
		/// Handles the OrderInsertionEvent  event of the Broker control when an order is submitted.
		/// </summary>
		/// <param name="insertedOrder">The inserted order.</param>		
		private void OnOrderInserted(FxServerOrder insertedOrder)
		{
			// Insertion produces only this trace entry; no message, sound or cache change follows.
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);
		}
		#endregion

		#region AddConvertedOrder

		/// <summary>
		/// Handles the UpdateEvent of the broker control when when a pending order is changed
		/// </summary>
		/// <param name="pendingOrder">The pending order.</param>
		private void AddConvertedOrder(FxServerOrder pendingOrder)
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);
			// The converted order is reported through RaiseOrderCancelled; nothing is cached here.
			Order modifiedPendingOrder = Order.ConvertToOrder(pendingOrder);
			RaiseOrderCancelled(modifiedPendingOrder);
		}
		#endregion

		#region OnContractsUpdated

		/// <summary>
		/// Handles the update of the subscribed contracts.
		/// </summary>
		/// <param name="contracts">The contracts.</param>
		private void OnContractsUpdated(ConcurrentDictionary<string, Contract> contracts)
		{
			// Price updates are dropped until Account has been set by OnAccountLoginInfo or
			// OnAccountInfoReceived.
			if (Account == null)
				return;

			// Records the server time of this refresh before subscribers are notified.
			lastRefreshTime = CurrentServerTime;

			// ToList copies the dictionary's current values, so subscribers get a list that later
			// changes to the concurrent dictionary do not alter.
			List<Contract> subscribedContracts = contracts.Values.ToList();
			RaisePriceUpdated(subscribedContracts);
			RefreshAccountInfo();
		}
		#endregion

		#region OnOpenPositionBlanked

		/// <summary>
		/// Handles the OpenPositionTransferedEvent event of the broker control.
		/// </summary>
		private void OnOpenPositionBlanked()
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);
			// Runs only when the cached position list exists and is empty. Clearing isLogonPending
			// makes the following OnPositionsUpdated call take Client.OpenPositions as a new
			// baseline without announcing any positions.
			if (openPositions != null && openPositions.Count == 0)
			{
				isLogonPending = false;
				OnPositionsUpdated(Client.OpenPositions);
			}
		}
		#endregion       

		#region OnPositionsUpdated

		/// <summary>
		/// Handles the UpdateEvent of the broker control when when a open position is changed
		/// </summary>
		/// <param name="positionList">Open positions</param> 
		private void OnPositionsUpdated(ConcurrentDictionary<string, FxServerPosition> positionList)
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);

			SystemMessage accpMsg;
			bool lockTaken = false;
			try
			{
				// positionsLock guards openPositions and the isLogonPending flag for the whole
				// comparison and replacement.
				Monitor.Enter(positionsLock, ref lockTaken);
				// Acceptance messages are built only under V1_0 and only once a previous snapshot
				// has been cached, because isLogonPending is set to true at the end of this
				// method.
				if (isLogonPending && environment.MessageProtocolVersion == MessageProtocolVersion.V1_0)
				{
					// liquidationsLock is taken while positionsLock is already held, and the lock
					// statement covers the entire foreach, so LoadLiquidations cannot replace the
					// liquidation list during the scan.
					lock (liquidationsLock)
					foreach (FxServerPosition position in positionList.Values)
					{
						bool wasPositionExecutedToday = (position.ExecutionDate > Client.TradeDate);
						bool didPositionComeThroughLiquidation = openPositions.Any(p => (p.ServerPositionRef == position.ServerPositionRef));
						bool didPositionComeThroughLiquidation1 = liquidations.Any(p => (p.OpenPositionRef == position.ServerPositionRef));

						//Checking for Acceptance message when the position is not from liquidation
						//Open Executed Today
						//Did not arrive from Old Position List (Liquidation does it)
						//Might come through Liquidation list in case of partial liquidation
						if (isLogonPending && (position.ExecutionDate > Client.TradeDate)
							&& !(openPositions.Any(p => (p.ServerPositionRef == position.ServerPositionRef))) && !(liquidations.Any(p => (p.OpenPositionRef == position.ServerPositionRef))))
						{
							// A position counts as accepted only if its remark matches one of
							// these four keys. For example, a position executed after the trade
							// date, with ref "P9", absent from both the previous openPositions and
							// the liquidations, and with remark REMARK_OPN_ACCEPTED, produces one
							// open-position-accepted message.
							if (position.NewPoistionRemark.Equals(Key.REMARK_OPN_ACCEPTED) ||
								position.NewPoistionRemark.Equals(Key.REMARK_LIQ_ACCEPTED) ||
								position.NewPoistionRemark.Equals(Key.REMARK_LPRMOPN_ACCEPTED) ||
								position.NewPoistionRemark.Equals(Key.REMARK_CLO_ACCEPTED))
							{
								accpMsg = BuildOpenPositionMessage(Messages.OPEN_POSITION_ACCEPTED_DIALOG_TITLE, position);
								LogMessage(accpMsg);
								OnSystemMessageUpdated(accpMsg);
							}
						}
					}
				}

				// The cache is replaced only after the comparison, so the scan above always
				// compares against the previous snapshot.
				openPositions = positionList.Values.Select(Position.CreateFromFxPosition).ToList();
				RaiseOpenPositionsUpdated();
				RefreshAccountInfo();
				// Setting the flag here enables the comparison on the next snapshot.
				isLogonPending = true;
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(positionsLock);
				}
			}
			// Liquidation history for the current trade date is requested after positionsLock has
			// been released.
			RequestLiquidationsHistory(TradeDate, TradeDate);
		}

		#endregion

		#region OnOrderRejected

		/// <summary>
		/// Invoked when [order rejected].
		/// </summary>
		/// <param name="fxServerOrder">The rejected order.</param>
		private void OnOrderRejected(FxServerOrder fxServerOrder)
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);

			SystemMessage ordrj = null;
			FxServerOrder rejectedOrder = fxServerOrder;

			// Rejection messages are built only under V1_0; the sound below plays for every
			// protocol version.
			if (environment.MessageProtocolVersion == MessageProtocolVersion.V1_0)
			{
				// An order with a LiqOCO type other than NA belongs to a liquidation and gets the
				// shorter liquidation message; any other order gets the entry-order message with
				// its reason.
				if (rejectedOrder.LiqOCO != FxServerOrder.LiquidationOrderType.NA)
				{
					//For order being part of liquidation
					ordrj = BuildSimpleMessageWithReason(Messages.LIQUIDATION_ORDER_REJECTED_DIALOG_TITLE, rejectedOrder);
				}
				else
				{
					ordrj = BuildMessageWithReason(Messages.ENTRY_ORDER_REJECTED_DIALOG_TITLE, rejectedOrder);
				}

				// Logging and publishing are skipped if no message was built.
				if (ordrj != null)
				{
					LogMessage(ordrj);
					OnSystemMessageUpdated(ordrj);
				}
			}

			// The order sound plays whenever the OrderEventSound setting is not empty; the setting
			// is a file name combined with the sound directory.
			if (core.Settings.OrderEventSound != "")
			{
				string soundPath = Path.Combine(core.FolderManager.SoundDirectory, core.Settings.OrderEventSound);
				core.AlertManager.EventAlert(soundPath);
			}
		}
		#endregion

		#region OnOrderReceived

		/// <summary>
		/// Invoked when [order received].
		/// </summary>
		/// <param name="fxServerOrder">The received order.</param>
		private void OnOrderReceived(FxServerOrder fxServerOrder)
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);
			if (environment.MessageProtocolVersion == MessageProtocolVersion.V1_0)
			{
				// The message is always written to the log, but it is published only when the
				// order's status is not Received.
				SystemMessage accnMsg = BuildEntryOrderMessage(Messages.ENTRY_ORDER_RECEIVED_DIALOG_TITLE, fxServerOrder);
				LogMessage(accnMsg);

				if (fxServerOrder.status != FxServerOrder.OrderStatus.Received)
				{
					OnSystemMessageUpdated(accnMsg);
				}
			}

			if (core.Settings.OrderEventSound != "")
			{
				string soundPath = Path.Combine(core.FolderManager.SoundDirectory, core.Settings.OrderEventSound);
				core.AlertManager.EventAlert(soundPath);

			}
		}
		#endregion

		#region OnOrderAccepted

		/// <summary>
		/// Invoked when [987 order received].
		/// </summary>
		/// <param name="fxServerOrder">The accepted order.</param>
		private void OnOrderAccepted(FxServerOrder fxServerOrder)
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);

			if (environment.MessageProtocolVersion == MessageProtocolVersion.V1_0)
			{
				// The liquidation message is built from the copy returned by
				// DeepCloneBySerialization, not from the server's object.
				FxServerOrder acceptOrder = GlobalHelper.DeepCloneBySerialization<FxServerOrder>(fxServerOrder);

				if (acceptOrder.LiqOCO != FxServerOrder.LiquidationOrderType.NA)
				{
					//For order being part of liquidation
					SystemMessage accnMsg = BuildLiquidationOrderMessage(Messages.LIQUIDATION_ORDER_ACCEPTED_DIALOG_TITLE, acceptOrder);
					LogMessage(accnMsg);
					OnSystemMessageUpdated(accnMsg);
				}
			}

			if (core.Settings.OrderEventSound != "")
			{
				string soundPath = Path.Combine(core.FolderManager.SoundDirectory, core.Settings.OrderEventSound);
				core.AlertManager.EventAlert(soundPath);
			}
		}
		#endregion

		#region OnDealRejected

		/// <summary>
		/// Invoked when [execution report].
		/// </summary>
		/// <param name="fxServerOrder">The rejected deal.</param>
		private void OnDealRejected(FxServerOrder fxServerOrder)
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);

			// Under V2_2 no rejection message is built here, but the deal sound still plays.
			if (environment.MessageProtocolVersion != MessageProtocolVersion.V2_2)
			{
				SystemMessage rjMessage = null;

				// A rejection counts as a liquidation rejection when LiquidationRef equals a
				// non-empty ServerOrderRef. This branch applies to any version except V2_2.
				if (!string.IsNullOrEmpty(fxServerOrder.ServerOrderRef) && fxServerOrder.LiquidationRef == fxServerOrder.ServerOrderRef)
				{
					// FX 2.2 handles Liquidation Rejection.
					rjMessage = BuildOrderRejectedMessage(Messages.LIQUIDATION_REJECTED_DIALOG_TITLE, fxServerOrder);
				}
				else if (environment.MessageProtocolVersion == MessageProtocolVersion.V1_0)
				{
					// Other rejections get a message only under V1_0, so other versions leave
					// rjMessage null and nothing is published.
					rjMessage = BuildRejectedOrderMessage(Messages.DEAL_RJECTED_DIALOG_TITLE, fxServerOrder);
				}

				if (rjMessage != null)
				{
					LogMessage(rjMessage);
					OnSystemMessageUpdated(rjMessage);
				}
			}

			if (core.Settings.DealEventSound != "")
			{
				string soundPath = Path.Combine(core.FolderManager.SoundDirectory, core.Settings.DealEventSound);
				core.AlertManager.EventAlert(soundPath);
			}
		}
		#endregion

		#region OnDealReceived

		/// <summary>
		/// Invoked when [market order filled].
		/// </summary>
		/// <param name="fxServerOrder">The filled order.</param>
		private void OnDealReceived(FxServerOrder fxServerOrder)
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);

			// Unlike the other handlers, the deal sound is also confined to V1_0 here.
			if (environment.MessageProtocolVersion == MessageProtocolVersion.V1_0)
			{
				SystemMessage accSysMsg = BuildMarketOrderMessage(Messages.DEAL_RECEIVED_DIALOG_TITLE, fxServerOrder);
				LogMessage(accSysMsg);

				// The message is always logged but shown only when the status is not Received.
				if (fxServerOrder.status != FxServerOrder.OrderStatus.Received)
				{
					OnSystemMessageUpdated(accSysMsg);
				}

				if (core.Settings.DealEventSound != "")
				{
					string soundPath = Path.Combine(core.FolderManager.SoundDirectory, core.Settings.DealEventSound);
					core.AlertManager.EventAlert(soundPath);
				}
			}
		}
		#endregion

		#region CacheOrder

		/// <summary>
		/// Invoked when [cancel order info].
		/// </summary>
		/// <param name="fxServerOrder">The order.</param>
		private void CacheOrder(FxServerOrder fxServerOrder)
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);
			// pendingOrders is keyed by ServerOrderRef. A repeated ref overwrites the stored copy,
			// and a new ref adds one, so each ref holds only its latest version.
			if (pendingOrders.ContainsKey(fxServerOrder.ServerOrderRef))
				pendingOrders[fxServerOrder.ServerOrderRef] = GlobalHelper.DeepCloneBySerialization<FxServerOrder>(fxServerOrder);
			else
				pendingOrders.Add(fxServerOrder.ServerOrderRef, GlobalHelper.DeepCloneBySerialization<FxServerOrder>(fxServerOrder));

			// Caching an order also plays the deal sound when one is configured.
			if (core.Settings.DealEventSound != "")
			{
				string soundPath = Path.Combine(core.FolderManager.SoundDirectory, core.Settings.DealEventSound);
				core.AlertManager.EventAlert(soundPath);
			}
		}
		#endregion

		#region LoadLiquidations 
		/// <summary>
		/// Raised while getting liquidation detail and during liquidation update
		/// </summary>
		/// <param name="liquidationlist">The liquidation detail.</param>

		private void LoadLiquidations(ConcurrentDictionary<string, FxServerPosition> liquidationlist)
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);
			bool lockTaken = false;
			try
			{
				Monitor.Enter(liquidationsLock, ref lockTaken);
				// Each call replaces the whole history: the list is cleared and rebuilt from every
				// entry in liquidationlist, using the core's current culture.
				liquidations.Clear();
				foreach (var item in liquidationlist.Values)
				{
					liquidations.Add(Liquidation.CreateFromFxPosition(item, core.CurrentCluture));
				}
				// Setting the flag lets OnPositionClosed start announcing liquidations that are
				// absent from this cached history.
				isRetrying = true;
				// Subscribers are notified while liquidationsLock is still held.
				RaiseLiquidationsHistoryUpdated();
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(liquidationsLock);
				}
			}
		}

		#endregion

		#region OnOrdersUpdated

		/// <summary>
		/// Handles the UpdateEvent of the broker control when when a open Orders is changed
		/// </summary>
		/// <param name="orderList">The orders.</param> 
		private void OnOrdersUpdated(ConcurrentDictionary<string, FxServerOrder> orderList)
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);

			bool lockTaken = false;
			try
			{
				// executedOrdersLock guards executedOrders, isReconnecting and the comparison.
				Monitor.Enter(executedOrdersLock, ref lockTaken);
				// Execution messages are built only after a previous order snapshot has been
				// cached, because isReconnecting is set to true below.
				if (isReconnecting)
				{
					foreach (var pOrders in orderList.Values)
					{
						// Only orders whose ServerOrderRef was not in the previous executedOrders
						// are considered new.
						if (!(executedOrders.Any(p => p.ServerOrderRef == pOrders.ServerOrderRef)))
						{
							// A new order is announced only if its first deal is after the trade
							// date, it is not part of a liquidation, its ref is not in
							// liquidatedOrderRefs, and the protocol is V1_0. Reading deals[0]
							// requires at least one deal.
							if (pOrders.deals[0].time > Client.TradeDate && pOrders.LiqOCO == FxServerOrder.LiquidationOrderType.NA && !liquidatedOrderRefs.Contains(pOrders.ServerOrderRef) &&
								environment.MessageProtocolVersion == MessageProtocolVersion.V1_0)
							{
								SystemMessage orderExecuteMessage = BuildOrderFilledMessage(Messages.ENTRY_ORDER_EXECUTED_DIALOG_TITLE, pOrders);
								LogMessage(orderExecuteMessage);
								OnSystemMessageUpdated(orderExecuteMessage);
							}

							// A ref found in liquidatedOrderRefs suppresses the message once and
							// is then removed. If order "O5" is in the set, it is skipped and
							// removed; a later new "O5" would be announced.
							if (liquidatedOrderRefs.Contains(pOrders.ServerOrderRef))
								liquidatedOrderRefs.Remove(pOrders.ServerOrderRef);
						}
					}
				}
				// The cache is rebuilt only after the comparison, so the comparison always used
				// the previous snapshot.
				isReconnecting = true;
				executedOrders.Clear();
				ConversionHelper.ConvertFxServerOrderListToM4OrderList(orderList.Values, executedOrders);
				// historyOrders is rebuilt as executed orders followed by cancelled orders;
				// OnCancelledOrdersUpdated rebuilds it the same way.
				historyOrders = executedOrders.Concat(cancelledOrders).ToList();
				// Account, order list and executed-order notifications are raised while
				// executedOrdersLock is held.
				OnAccountUpdate();
				UpdateOrderList(executedOrders);
				UpdateExecutedOrders();
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(executedOrdersLock);
				}
			}
		}
		#endregion

		#region OnCancelledOrdersUpdated
		private void OnCancelledOrdersUpdated(ConcurrentDictionary<string, FxServerOrder> cancelledOrderList)
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);

			bool lockTaken = false;
			try
			{
				Monitor.Enter(cancelledOrdersLock, ref lockTaken);

				// isSessionActive plays the same role here as isReconnecting does for executed
				// orders: the first cancelled-order snapshot only fills the cache.
				if (isSessionActive && environment.MessageProtocolVersion == MessageProtocolVersion.V1_0)
				{
					foreach (FxServerOrder odrs in cancelledOrderList.Values)
					{
						if (!cancelledOrders.Any(p => p.ServerOrderRef == odrs.ServerOrderRef))
						{
							// A new cancellation is announced if it was cancelled after the trade
							// date, is not part of a liquidation, and is not in
							// liquidatedOrderRefs. Unlike the executed-order path, matched refs
							// are not removed from the set here.
							if (odrs.CancellationDate > Client.TradeDate && odrs.LiqOCO == FxServerOrder.LiquidationOrderType.NA && !liquidatedOrderRefs.Contains(odrs.ServerOrderRef))
							{
								SystemMessage orderCancelMessage = BuildCancelledOrderMessage(Messages.ENTRY_ORDER_CANCELLATION_ACCEPTED_DIALOG_TITLE, odrs);
								LogMessage(orderCancelMessage);
								OnSystemMessageUpdated(orderCancelMessage);
							}
						}
					}
				}

				// The cancelled cache is replaced after the comparison, and historyOrders is
				// recombined with the current executedOrders.
				cancelledOrders.Clear();
				ConversionHelper.ConvertFxServerOrderListToM4OrderList(cancelledOrderList.Values, cancelledOrders);
				historyOrders = executedOrders.Concat(cancelledOrders).ToList();

				isSessionActive = true;

				UpdateCancelledOrders();

				UpdateOrderList(cancelledOrders);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(cancelledOrdersLock);
				}
			}
		}
		#endregion

		#region OnEntryOrderAccepted

		/// <summary>
		/// Invoked when [order accepted].
		/// </summary>
		/// <param name="fxServerOrder">The accepted order.</param>
		private void OnEntryOrderAccepted(FxServerOrder fxServerOrder)
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);
			if (environment.MessageProtocolVersion == MessageProtocolVersion.V1_0)
			{
				SystemMessage accnMessage;
				FxServerOrder acceptOrder = GlobalHelper.DeepCloneBySerialization<FxServerOrder>(fxServerOrder);
				// Only orders with no liquidation type and no LiquidationRef get an entry-order
				// message; liquidation orders are announced through OnOrderAccepted.
				if (acceptOrder.LiqOCO == FxServerOrder.LiquidationOrderType.NA && string.IsNullOrEmpty(acceptOrder.LiquidationRef))
				{
					// If the ref is already in orders, the acceptance is reported as a
					// modification; otherwise it is reported as a new entry order.
					if (orders.Any(p => p.ServerOrderRef == acceptOrder.ServerOrderRef))
						accnMessage = BuildEntryOrderMessage(Messages.ENTRY_ORDER_MODIFIATION_ACCEPTED_TITLE, acceptOrder);
					else
						accnMessage = BuildEntryOrderMessage(Messages.ENTRY_ORDER_ACCEPTED_DIALOG_TITLE, acceptOrder);

					LogMessage(accnMessage);
					OnSystemMessageUpdated(accnMessage);
				}
			}
		}
		#endregion

		#region TraceDealEvent
		/// <summary>
		/// A deal event produces only this trace entry.
		/// </summary>
		private void TraceDealEvent(FxServerOrder fxServerOrder)
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);
		}
		#endregion

		#region OnConnected
		private void OnConnected()
		{
			try
			{
				Log.Logger.Log(NLog.LogLevel.Info, Messages.RECIEVE_SESF_MESSAGE_LOGIN_ACCEPTED);
				// Releases whatever is waiting on logonWaitHandle; OnAccountLoginInfo sets the
				// same handle.
				logonWaitHandle.Set();
				RaiseConnectionStatusChanged(ConnectionStatus.Connected, "");
				// The optional connected callback receives this broker and null event arguments.
				if (connectedHandler != null)
					connectedHandler(this, null);
			}
			catch (Exception ex)
			{
				// Any exception is logged and not rethrown, so it does not reach the server
				// client's callback.
				Log.Logger.Log(NLog.LogLevel.Error, ex, Messages.BROKER_EXCEPTION);
			}
		}
		#endregion

		#region OnAccountLoginInfo
		private void OnAccountLoginInfo(FxServerAccountInfo fxServerAccountInfo)
		{
			try
			{
				Log.Logger.Log(NLog.LogLevel.Info, Messages.RECIEVE_SESF_MESSAGE_SERVER_ACCOUNT_INFO);
				Account = fxServerAccountInfo;
				// The login result and failure details come from the same message; isAccountLoaded
				// reflects bLoginSuccess.
				isAccountLoaded = fxServerAccountInfo.bLoginSuccess;
				loginErrorCode = fxServerAccountInfo.LoginFailedMsg;
				loginStatusCode = fxServerAccountInfo.LoginFailedMsgCode;
				chartServerAddress = fxServerAccountInfo.chartlink;
				webUrl = fxServerAccountInfo.web;
				appWebUrl = fxServerAccountInfo.aeweb;
				// The handle is set only after every login field has been stored, so a released
				// waiter reads the completed values.
				logonWaitHandle.Set();
			}
			catch (Exception ex)
			{
				Log.Logger.Log(NLog.LogLevel.Error, ex, Messages.BROKER_EXCEPTION);
			}
		}
		#endregion

		#region OnAccountInfoReceived
		/// <summary>
		/// User Currency account Information
		/// </summary>
		/// <param name="fxServerAccountInfo"></param>
		private void OnAccountInfoReceived(FxServerAccountInfo fxServerAccountInfo)
		{
			try
			{
				Log.Logger.Log(NLog.LogLevel.Info, Messages.RECIEVE_SESF_MESSAGE_USER_CURRENCY);
				Trace.WriteLine(string.Format("DisplayCurrency = {0}\nMarginCurrency = {1}\nSettlementCurrency = {2}\nMarginType = {3}", fxServerAccountInfo.DisplayCurrency, fxServerAccountInfo.MarginCurrency, fxServerAccountInfo.SettlementCurrency, fxServerAccountInfo.MarginType.ToString()));
				Account = fxServerAccountInfo;
				// The settlement currency becomes the account currency, while the display currency
				// and multiplier are stored separately.
				AccountInfo.Currency = fxServerAccountInfo.SettlementCurrency;
				AccountInfo.DisplayCurrency = fxServerAccountInfo.DisplayCurrency;
				AccountInfo.DisplayMultiplier = fxServerAccountInfo.DisplayMultiplier;
				AccountInfo.RealizedPL = (decimal)fxServerAccountInfo.CurrentProfitAndLoss;
				AccountInfo.DisplayMultiplier = fxServerAccountInfo.DisplayMultiplier;
				AccountInfo.EnableOnlineDeposit = fxServerAccountInfo.EnableOnlineDeposit;
				AccountInfo.EnableOnlineWithdrawal = fxServerAccountInfo.EnableOnlineWithdrawal;
				AccountInfo.AdjustmentMode = fxServerAccountInfo.AdjustmentMode;
				// no calculation event so provide account info event
				RefreshAccountInfo();
			}
			catch (Exception ex)
			{
				Log.Logger.Log(NLog.LogLevel.Error, ex, Messages.BROKER_EXCEPTION);
			}

		}
		#endregion

		#region OnCompanyTermsReceived
		/// <summary>
		/// recieves the company terms from FIX
		/// </summary>
		/// <param name="FXCompanyTerms"></param>
		private void OnCompanyTermsReceived(CompanyTerms FXCompanyTerms)
		{
			Log.Logger.Log(NLog.LogLevel.Trace, Messages.LOG_COMING_INTO_FUNTION);
			// The terms are stored before the event fires, so handlers reading CompanyTerms see
			// the new value.
			CompanyTerms = FXCompanyTerms;
			FireCompanyTermsRecievedEvent();
		}
		#endregion

		#region OnBankInformationEvent

		/// <summary>
		/// Adding or removing a handler forwards it to BankInformationUpdated, so subscribers
		/// attach to that underlying event.
		/// </summary>
		public event EventHandler<mFEventArgs<IList<BankInformation>>> BankInformationUpdate
		{
			add { BankInformationUpdated += value; }
			remove { BankInformationUpdated -= value; }
		}

		#endregion
	}
}
