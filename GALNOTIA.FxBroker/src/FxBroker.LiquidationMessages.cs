/*
 * Turns server replies about liquidations, liquidation orders and entry-order cancellations into
 * information-type SystemMessage objects, each with a title and an ordered list of label/value
 * rows for display. Each builder first checks the reply's action type and result to pick a title,
 * and returns null after an Info log when the combination is not one it handles. It then looks up
 * the instrument for the reply's contract and returns null if none is found. The instrument
 * supplies the display name, the price and lot formats, and the contract size that converts raw
 * amounts to lots. Rows are appended in a fixed order; some appear only for certain results, and
 * absent values are often shown as "-".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using GALNOTIA.Common;
using GALNOTIA.IBroker;
using NLog;
using zaldeMex.Chart;
using zaldeMex.Common;
using GALNOTIA.Interfaces;
using GALNOTIA.Common.Classes;
using GALNOTIA.Interfaces.UserCode;
using zaldeMex.Settings;
using zaldeMex.Languages;
using MessageHelper = zaldeMex.Languages.MessageHelper;
using Instrument = GALNOTIA.Common.Classes.Instrument;

namespace GALNOTIA.FxBroker
{
    public partial class FxBroker : GALNOTIA.IBroker.IBroker, IDisposable, IConnector
    {
        #region response message handler
        /// <summary>
        /// Liquidation or partial liquidation process done
        /// </summary>
        /// <param name="c">Server message. Action type: liquicationitem reject, accept and close position</param>
        /// <returns>Translated message object</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SystemMessage BuildLiquidationMessage(ixroRo.ServerReplyMessage c)
        {
            logger.Log(LogLevel.Trace, "CreateCodeLiquidationItemMessage");
            // The message is built before any checks, but every early return below drops it and
            // returns null instead, so callers must handle a null result.
            SystemMessage message = new SystemMessage();

            message.MessageType = SystemMessage.Type.Information;
            IList<KeyValuePair<string, string>> kvpList = new List<KeyValuePair<string, string>>();

            // Holds the text for the liquidation-type row; it stays empty only on paths that
            // return null, because every accepted branch below assigns it.
            string liquiationType = string.Empty;
            Instrument contract;

            // For liquidation items the result picks both the title and the source of the type
            // text: Received and Rejected describe the request by its order type, while Done
            // describes the completed liquidation by its liquidation type.
            if (c.ActionType == ixroRo.ServerReplyActionType.LiquidationItem)
            {
                Boolean reject = false;
                switch (c.Result)
                {
                    case ixroRo.ServerReplyResult.Received:
                        message.Title = Messages.LIQUIDATION_RECEIVED_DIALOG_TITLE;
                        liquiationType = GetOrderTypeText(c.OrderType);
                        break;
                    case ixroRo.ServerReplyResult.Rejected:
                        message.Title = Messages.LIQUIDATION_REJECTED_DIALOG_TITLE;
                        liquiationType = GetOrderTypeText(c.OrderType);
                        break;
                    case ixroRo.ServerReplyResult.Done:
                        message.Title = Messages.LIQUIDATION_ACCEPTED_DIALOG_TITLE;
                        liquiationType = GetLiquidationTypeText(c.LiquidationType);
                        break;
                    default:
                        // Any other result leaves the title unset, so the flag sends the reply to
                        // the null return just below instead of producing a message without a
                        // title.
                        reject = true;
                        break;
                }
                if (reject)
                {
                    logger.Log(LogLevel.Info, "Not a valid liquidation reminder identified " + c.Result.ToString());
                    return null;
                }
            }
            else if (c.ActionType == ixroRo.ServerReplyActionType.ClosePosition)
            {
                // only accept done
                message.Title = Messages.LIQUIDATION_ACCEPTED_DIALOG_TITLE;
                // The ClosePosition path sets the accepted title without looking at c.Result, so
                // the Done-only rows further down still depend on whatever result the reply
                // carries.
                liquiationType = GetLiquidationTypeText(c.LiquidationType);
            }
            else
            {
                logger.Log(LogLevel.Info, "Not a valid liquidation reminder identified " + c.ActionType.ToString());
                return null;
            }

            // The reply is dropped when this lookup fails, because the display name, price digits,
            // lot step and contract size all come from this instrument.
            contract = FindInstrumentByContract(c.Contract);
            if (contract == null)
            {
                logger.Log(LogLevel.Info, "contract not found or null: " + c.Contract);
                return null;
            }

            // Both format strings are derived once from the instrument: price precision from its
            // Digits and lot precision from its IncrementalTradeLot. They are reused for every
            // price and lot row below.
            String priceFormat = "F" + GALNOTIA.Common.GlobalHelper.GetQuoteFormat(contract.Digits) + "";
            String lotFormat = "F" + GALNOTIA.Common.Util.GetUpDownStringFormatForValue(contract.IncrementalTradeLot) + "";

            kvpList.Add(new KeyValuePair<string, string>(Messages.CONTRACT, contract.DisplayName));
            kvpList.Add(new KeyValuePair<string, string>(Messages.LIQUIDATION_TYPE, liquiationType));
            kvpList.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, GetBuySellText(c.BuySell)));
            
            // The raw amount is turned into lots by dividing by the contract size; for example,
            // 250000 with a contract size of 100000 gives 2.5 lots. A missing amount omits the
            // row, but zero is still shown.
            if (c.Amount.HasValue && c.Amount >= 0)
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.LOTS, string.Format(lotFormat, c.Amount / contract.ContractSize)));
            }
            
            // A requested price of zero or less counts as not supplied, so the row is left out
            // rather than shown as "-".
            if (c.RequestedPrice > 0)
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.REQUESTED_PRICE, string.Format(priceFormat, c.RequestedPrice)));
            }

            // The execution price is shown only for Done, even when the reply carries a value for
            // other results.
            if (c.Result == ixroRo.ServerReplyResult.Done)
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.EXECUTION_PRICE, string.Format(priceFormat, c.ExecutionPrice)));
            }
            
            // The open-position reference is added for every result, after the price rows and
            // before the Done-only details, so the row positions shift with the result.
            kvpList.Add(new KeyValuePair<string, string>(Messages.OPEN_POSITION_REF, c.OpenRef));
            
            if (c.Result == ixroRo.ServerReplyResult.Done)
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.TRANSACTION_REF, c.LiqRef));
                // Profit/loss is scaled by the account's DisplayMultiplier and formatted with N2,
                // which gives two decimals and group separators in the current culture; for
                // example, 1234.5 with a multiplier of 1 gives 1,234.50 under an English culture.
                kvpList.Add(new KeyValuePair<string, string>(Messages.PROFIT_LOSS, string.Format("{0:N2}", c.ProfitLoss * AccountInfo.DisplayMultiplier)));
                if (c.LiquidationTime.HasValue)
                {
                    // The time uses a day-first date and a 24-hour clock. A missing liquidation
                    // time keeps the row but shows "-", so every Done message has the same set of
                    // rows.
                    kvpList.Add(new KeyValuePair<string, string>(Messages.LIQUIDATION_TIME, c.LiquidationTime.Value.ToString("dd-MM-yyyy HH:mm:ss")));
                }
                else
                {
                    kvpList.Add(new KeyValuePair<string, string>(Messages.LIQUIDATION_TIME, "-"));
                }
            }

            // Done replies end with a remark row and Rejected replies with a translated reason
            // row; Received replies get neither.
            if (c.Result == ixroRo.ServerReplyResult.Done)
            {
                if (!string.IsNullOrEmpty(c.Remark))
                {
                    kvpList.Add(new KeyValuePair<string, string>(Messages.Remark, c.Remark));
                }
                else
                {
                    kvpList.Add(new KeyValuePair<string, string>(Messages.Remark, "-"));
                }
            }
            else if (c.Result == ixroRo.ServerReplyResult.Rejected)
            {
                if (!string.IsNullOrEmpty(c.ReasonCode))
                {
                    // MessageHelper turns the reason code and extra info into readable text in the
                    // core's current culture.
                    kvpList.Add(new KeyValuePair<string, string>(Messages.Reason, MessageHelper.GetErrorMessage(c.ReasonCode, c.ExtraInfo, core.CurrentCluture)));
                }
                else
                {
                    kvpList.Add(new KeyValuePair<string, string>(Messages.Reason, "-"));
                }
            }

            // The list is assigned only after every row has been added, so the returned message
            // carries the complete ordered list.
            message.MessageItems = kvpList;

            return message;
        }

        /// <summary>
        /// Liquidation order done
        /// </summary>
        /// <param name="c">Server message. Action type: liquidationorder reject, receive and accept</param>
        /// <returns>Translated message object</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SystemMessage BuildLiquidationOrderMessage(ixroRo.ServerReplyMessage c)
        {
            logger.Log(LogLevel.Trace, "CreateCodeLiquidationOrderMessage");
            SystemMessage message = new SystemMessage();
            message.MessageType = SystemMessage.Type.Information;
            IList<KeyValuePair<string, string>> kvpList = new List<KeyValuePair<string, string>>();
            Instrument contract;

            // The two action types LiquidationOrder1 and LiquidationOrder2 are treated alike. Only
            // the result chooses the title, and any other action type or result logs and returns
            // null.
            if (c.ActionType == ixroRo.ServerReplyActionType.LiquidationOrder1 || c.ActionType == ixroRo.ServerReplyActionType.LiquidationOrder2)
            {
                switch (c.Result)
                {
                    case ixroRo.ServerReplyResult.Received:
                        message.Title = Messages.LIQUIDATION_ORDER_RECEIVED_DIALOG_TITLE;
                        break;
                    case ixroRo.ServerReplyResult.Rejected:
                        message.Title = Messages.LIQUIDATION_ORDER_REJECTED_DIALOG_TITLE;
                        break;
                    case ixroRo.ServerReplyResult.Done:
                        message.Title = Messages.LIQUIDATION_ORDER_ACCEPTED_DIALOG_TITLE;
                        break;
                    default:
                        {
                            logger.Log(LogLevel.Info, "Not a valid limitedorder reminder identified " + c.Result.ToString());
                            return null;
                        }
                }
            }
            else
            {
                logger.Log(LogLevel.Info, "Not a valid limitedorder reminder identified " + c.ActionType.ToString());
                return null;
            }

            // As in the other builders, an unknown contract drops the reply, since every formatted
            // row below needs the instrument.
            contract = FindInstrumentByContract(c.Contract);
            if (contract == null)
            {
                logger.Log(LogLevel.Info, "contract not found or null: " + c.Contract);
                return null;
            }

            String priceFormat = "F" + GALNOTIA.Common.GlobalHelper.GetQuoteFormat(contract.Digits) + "";
            String lotFormat = "F" + GALNOTIA.Common.Util.GetUpDownStringFormatForValue(contract.IncrementalTradeLot) + "";
 
            kvpList.Add(new KeyValuePair<string, string>(Messages.CONTRACT, contract.DisplayName));
            // The order-type row always shows the fixed liquidation-order label and is not derived
            // from c.OrderType, unlike in the other two builders.
            kvpList.Add(new KeyValuePair<string, string>(Messages.ORDER_TYPE, Messages.LIQUIDATION_ORDER));
            kvpList.Add(new KeyValuePair<string, string>(Messages.OPEN_POSITION_REF, c.OpenRef));
            kvpList.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, GetBuySellText(c.BuySell)));
            
            if (c.Amount.HasValue && c.Amount >= 0)
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.LOTS, string.Format(lotFormat, c.Amount / contract.ContractSize)));
            }
            
            if (c.RequestedPrice > 0)
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.REQUESTED_PRICE, string.Format(priceFormat, c.RequestedPrice)));
            }

            // Unlike the liquidation builder, this builder shows the execution price whenever it
            // is positive, whatever the result.
            if (c.ExecutionPrice > 0)
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.EXECUTION_PRICE, string.Format(priceFormat, c.ExecutionPrice)));
            }

            // The limit and stop price rows are always present and show "-" when the price is zero
            // or less. Their lot rows appear only when an amount string is supplied.
            if (c.LimitOrderPrice > 0)
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, string.Format(priceFormat, c.LimitOrderPrice)));
            }
            else
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, "-"));
            }
            
            if (!string.IsNullOrEmpty(c.LimitOrderAmount))
            {
                try
                {
                    // The amount arrives as text and is parsed with the invariant culture, so
                    // "1.5" reads the same whatever the UI culture. For example, "150000" with a
                    // contract size of 100000 gives 1.5 lots. Text that fails to parse throws, the
                    // empty catch swallows the exception, and the lots row is simply left out.
                    kvpList.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_LOTS, string.Format(lotFormat, decimal.Parse(c.LimitOrderAmount, CultureInfo.InvariantCulture) / contract.ContractSize)));
                }
                catch (Exception) { }
            }
            
            if (c.StopOrderPrice > 0)
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, string.Format(priceFormat, c.StopOrderPrice)));
            }
            else
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, "-"));
            }
            
            if (!string.IsNullOrEmpty(c.StopOrderAmount))
            {
                try
                {
                    // This uses the same parse-and-divide as the limit lots above, and the same
                    // behaviour on bad text: the stop lots row is skipped and the rest of the
                    // message is still built.
                    kvpList.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_LOTS, string.Format(lotFormat, decimal.Parse(c.StopOrderAmount, CultureInfo.InvariantCulture) / contract.ContractSize)));
                }
                catch (Exception) { }
            }
            
            // Trailing-stop rows exist only when trailing stops are enabled. A null pip count is
            // treated as zero, and zero or less shows "-".
            if (FxConstants.AllowTrailingStop)
            {
                if ((c.TrailingStopPips ?? 0) > 0)
                {
                    kvpList.Add(new KeyValuePair<string, string>(Messages.TRAILING_STOP, c.TrailingStopPips.ToString()));
                }
                else
                {
                    kvpList.Add(new KeyValuePair<string, string>(Messages.TRAILING_STOP, "-"));
                }
            }

            // The reason row is added only when a code is present, with no "-" placeholder, so
            // liquidation-order messages without a code have no reason row at all.
            if (!string.IsNullOrEmpty(c.ReasonCode))
            {    
                kvpList.Add(new KeyValuePair<string, string>(Messages.Reason, MessageHelper.GetErrorMessage(c.ReasonCode, c.ExtraInfo, core.CurrentCluture)));
            }
    
            message.MessageItems = kvpList;

            return message;
        }

        /// <summary>
        /// Entry order cancellation process done
        /// </summary>
        /// <param name="c">Server message. Action type: cancle entry order reject, accept and receive</param>
        /// <returns>Translated message object</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private SystemMessage BuildEntryOrderCancellationMessage(ixroRo.ServerReplyMessage c)
        {
            logger.Log(LogLevel.Trace, "CreateCodeEntryOrderCancellationMessage");
            SystemMessage message = new SystemMessage();

            message.MessageType = SystemMessage.Type.Information;
            IList<KeyValuePair<string, string>> kvpList = new List<KeyValuePair<string, string>>();
            Instrument contract;
            // Only CancelEntryOrder replies are handled. Received, Rejected and Done each choose a
            // title, and any other result or action type returns null.
            if (c.ActionType == ixroRo.ServerReplyActionType.CancelEntryOrder)
            {
                switch (c.Result)
                {
                    case ixroRo.ServerReplyResult.Received:
                        message.Title = Messages.ENTRY_ORDER_CANCELLATION_RECEIVED_DIALOG_TITLE;
                        break;
                    case ixroRo.ServerReplyResult.Rejected:
                        message.Title = Messages.ENTRY_ORDER_CANCELLATION_REJECT_DIALOG_TITLE;
                        break;
                    case ixroRo.ServerReplyResult.Done:
                        message.Title = Messages.ENTRY_ORDER_CANCELLATION_ACCEPTED_DIALOG_TITLE;
                        break;
                    default:
                        {
                            logger.Log(LogLevel.Info, "Not a valid entryordercancellation reminder identified " + c.Result.ToString());
                            return null;
                        }
                }
            }
            else
            {
                logger.Log(LogLevel.Info, "Not a valid entryordercancellation reminder identified " + c.ActionType.ToString());
                return null;
            }

            contract = FindInstrumentByContract(c.Contract);
            if (contract == null)
            {
                logger.Log(LogLevel.Info, "contract not found or null: " + c.Contract);
                return null;
            }

            String priceFormat = "F" + GALNOTIA.Common.GlobalHelper.GetQuoteFormat(contract.Digits) + "";
            String lotFormat = "F" + GALNOTIA.Common.Util.GetUpDownStringFormatForValue(contract.IncrementalTradeLot) + "";

            kvpList.Add(new KeyValuePair<string, string>(Messages.CONTRACT, contract.DisplayName));
            // The order-type text comes from the reply's own order type, so it shows whichever
            // kind of entry order the reply names.
            kvpList.Add(new KeyValuePair<string, string>(Messages.ORDER_TYPE, GetOrderTypeText(c.OrderType)));
            kvpList.Add(new KeyValuePair<string, string>(Messages.SELL_BUY, GetBuySellText(c.BuySell)));

            if (c.Amount.HasValue && c.Amount >= 0)
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.LOTS, string.Format(lotFormat, c.Amount / contract.ContractSize)));
            }
            
            if (c.RequestedPrice > 0)
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.REQUESTED_PRICE, string.Format(priceFormat, c.RequestedPrice)));
            }

            // This builder adds the server order reference (OrderRef) for every result, and it has
            // no open-position reference row.
            kvpList.Add(new KeyValuePair<string, string>(Messages.SERVER_ORDER_REF, c.OrderRef));

            if (c.LimitOrderPrice > 0)
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, string.Format(priceFormat, c.LimitOrderPrice)));
            }
            else
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.LIMIT_ORDER_PRICE, "-"));
            }
            if (c.StopOrderPrice > 0)
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, string.Format(priceFormat, c.StopOrderPrice)));
            }
            else
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.STOP_ORDER_PRICE, "-"));
            }

            if (FxConstants.AllowTrailingStop)
            {
                if ((c.TrailingStopPips ?? 0) > 0)
                {
                    kvpList.Add(new KeyValuePair<string, string>(Messages.TRAILING_STOP, c.TrailingStopPips.ToString()));
                }
                else
                {
                    kvpList.Add(new KeyValuePair<string, string>(Messages.TRAILING_STOP, "-"));
                }
            }
            // An OCO reference of "0" is treated the same as an empty one and shown as "-"; any
            // other value is displayed as given.
            if (!string.IsNullOrEmpty(c.OCORef) && c.OCORef != "0")
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.OCO_Ref, c.OCORef));
            }
            else
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.OCO_Ref, "-"));
            }

            // The cancel time appears only for Done. A Done reply without a time still gets the
            // row, filled with "-".
            if (c.Result == ixroRo.ServerReplyResult.Done)
            {
                if (c.CancelTime.HasValue)
                {
                    kvpList.Add(new KeyValuePair<string, string>(Messages.CANCEL_TIME, c.CancelTime.Value.ToString("dd-MM-yyyy HH:mm:ss")));
                }
                else
                {
                    kvpList.Add(new KeyValuePair<string, string>(Messages.CANCEL_TIME, "-"));
                }
            }
            // Unlike the liquidation-order builder, cancellation messages always carry a reason
            // row, with "-" when no code is given, so Received and Done replies have one too.
            if (!string.IsNullOrEmpty(c.ReasonCode))
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.Reason, MessageHelper.GetErrorMessage(c.ReasonCode, c.ExtraInfo, core.CurrentCluture)));
            }
            else
            {
                kvpList.Add(new KeyValuePair<string, string>(Messages.Reason, "-"));
            }

            // The rows are attached last, after the optional reason, so their order matches the
            // order in which they were appended above.
            message.MessageItems = kvpList;

            return message;
        }

        #endregion
    }
}
