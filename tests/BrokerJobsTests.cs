using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using FxServerAdapter;
using GALNOTIA.Common.Classes;
using GALNOTIA.Common.Enums;
using ixroRo;
using Xunit;
using zaldeMex.Settings;
using TradeType = GALNOTIA.Common.Enums.TradeType;

namespace GALNOTIA.Tests
{
    /// <summary>
    /// The account statement's query, the liquidation orders of a position, deposits and
    /// withdrawals and the one-time-password and identity-check logins, through the broker as Core builds it, logged
    /// in to the trading-server stand-in.
    /// </summary>
    public class BrokerJobsTests : FreshConfigHome
    {
        private static bool IsLiquidationOrderOf(Order order, Position position, TradeType type)
        {
            return order.OrderType == type && order.LiquidationRef.Split('|')[0] == position.ServerPositionRef && order.BuySell != position.BuySell;
        }

        /// <summary>
        /// The statement page's query is encrypted; decoded as the broker decodes its web replies,
        /// it asks for the statement (func 48) of the logged-in account for the dates chosen.
        /// </summary>
        [Fact]
        public void StatementQueryCarriesTheAccountAndTheDates()
        {
            using (var session = new BrokerSession())
            {
                Assert.True(session.WaitFor(() => session.LogonCompleted));
                DateTime from = new DateTime(2026, 11, 2), to = new DateTime(2026, 12, 1, 23, 59, 59);
                string query = session.Broker.FormatStatmentQueryString(from, to);
                Assert.DoesNotContain("func=", query);

                var fields = session.Broker.DecodeIdentifyCheckResultString(session.Environment, query).Split('&').Select(f => f.Split('=')).ToDictionary(f => f[0], f => f[1]);
                Assert.Equal("48", fields["func"]);
                Assert.Equal("demo", fields["me"]);
                Assert.Equal(from, mfUtility.ParseDateTime(fields["fdate"], mfUtility.DateFormat_DateTime_0));
                Assert.Equal(to, mfUtility.ParseDateTime(fields["tdate"], mfUtility.DateFormat_DateTime_0));
            }
        }

        [Fact]
        public void LiquidationOrdersAttachToThePosition()
        {
            using (var session = new BrokerSession())
            {
                Position position = session.OpenPosition();
                decimal limit = position.OpenPrice + 5, stop = position.OpenPrice - 5;
                session.SubmitLiquidationOrders(position, limit, stop);
                Assert.True(session.WaitFor(() => session.Broker.OrdersNew.Count == 2
                    && session.Broker.OrdersNew.Any(o => IsLiquidationOrderOf(o, position, TradeType.Limit))
                    && session.Broker.OrdersNew.Any(o => IsLiquidationOrderOf(o, position, TradeType.Stop))));

                Order limitOrder = session.Broker.OrdersNew.Single(o => o.OrderType == TradeType.Limit);
                Order stopOrder = session.Broker.OrdersNew.Single(o => o.OrderType == TradeType.Stop);
                Assert.Equal(new[] { limit, position.Amount }, new[] { limitOrder.Price, limitOrder.Quantity });
                Assert.Equal(new[] { stop, position.Amount }, new[] { stopOrder.Price, stopOrder.Quantity });
                Assert.Equal(new[] { TimeInForce.Day, TimeInForce.GTC }, new[] { limitOrder.GoodTill, stopOrder.GoodTill });
                Assert.Equal(limitOrder.ServerOrderRef, stopOrder.OCORef);
            }
        }

        /// <summary>
        /// The references of the position's existing orders go with the request: a new stop
        /// replaces the one it names, and a request without prices removes it.
        /// </summary>
        [Fact]
        public void LiquidationOrderIsReplacedAndRemovedByItsReference()
        {
            using (var session = new BrokerSession())
            {
                Position position = session.OpenPosition();
                session.SubmitLiquidationOrders(position, 0, position.OpenPrice - 5);
                Assert.True(session.WaitFor(() => session.Broker.OrdersNew.Count == 1 && IsLiquidationOrderOf(session.Broker.OrdersNew[0], position, TradeType.Stop)));
                Order first = session.Broker.OrdersNew.Single();

                session.SubmitLiquidationOrders(position, 0, position.OpenPrice - 6, stopRef: first.ServerOrderRef);
                Assert.True(session.WaitFor(() => session.Broker.OrdersNew.Count == 1 && session.Broker.OrdersNew[0].Price == position.OpenPrice - 6 && IsLiquidationOrderOf(session.Broker.OrdersNew[0], position, TradeType.Stop)
                    && session.Broker.CancelledOrdersNew.Any(o => o.ServerOrderRef == first.ServerOrderRef)));
                Order second = session.Broker.OrdersNew.Single();

                session.SubmitLiquidationOrders(position, 0, 0, stopRef: second.ServerOrderRef);
                Assert.True(session.WaitFor(() => session.Broker.OrdersNew.Count == 0 && session.Broker.CancelledOrdersNew.Any(o => o.ServerOrderRef == second.ServerOrderRef)));
                Assert.Single(session.Broker.OpenPositionsNew);
            }
        }

        /// <summary>
        /// A deposit is credited, a withdrawal to the company's first bank is listed in the
        /// withdrawal history, and once cancelled it is gone from the next history.
        /// </summary>
        [Fact]
        public void DepositIsCreditedAndWithdrawalIsListedThenCancelled()
        {
            using (var session = new BrokerSession())
            {
                int replies = 0;
                IList<WithdrawalRecord> history = null;
                session.Broker.DepositWithdrawReplyEvent += (s, e) => Interlocked.Increment(ref replies);
                session.Broker.WithdrawalRecordReplyEvent += (s, e) => history = e.Value;
                Assert.True(session.WaitFor(() => session.LogonCompleted && session.Broker.AccountInfo.Balance > 0));
                decimal balance = session.Broker.AccountInfo.Balance;

                session.Broker.SendDepositWithdrawal(1000, 1, "DEPOSIT", r => { }, "en", "", "cash");
                Assert.True(session.WaitFor(() => session.Broker.AccountInfo.Balance == balance + 1000));
                session.Broker.SendDepositWithdrawal(300, 1, "WITHDRAW", r => { }, "en", "", "cash");
                Assert.True(session.WaitFor(() => replies == 2));
                session.Broker.RequestWithdrawalHistory(DateTime.Today, DateTime.Today);
                Assert.True(session.WaitFor(() => history != null));
                WithdrawalRecord record = history.Single();
                Assert.Equal(new[] { "300", "Stand-in Bank, Main Branch", "001-0012345" }, new[] { record.Amount, record.BankName, record.BankAccount });

                // Cancelled as the withdrawal history sends it (its amount and number, type "WITHDRAW").
                session.Broker.SendWithdrawalCancelRequest(double.Parse(record.Amount), "WITHDRAW", int.Parse(record.Ref), r => { });
                Assert.True(session.WaitFor(() => replies == 3));
                history = null;
                session.Broker.RequestWithdrawalHistory(DateTime.Today, DateTime.Today);
                Assert.True(session.WaitFor(() => history != null));
                Assert.Empty(history);
            }
        }

        /// <summary>
        /// The account with a phone is asked for a one-time password; the next login with the code
        /// sent to the phone (after the prefix) gets in.
        /// </summary>
        [Fact]
        public void OneTimePasswordLogin()
        {
            using (var session = new BrokerSession("otp"))
            {
                Assert.Equal(zaldeMex.Languages.MessageHelper.GetLoginMessage(FxConstants.LOGIN_STATUS_OTP, CultureInfo.InvariantCulture), session.LoginResult);
                Assert.Equal(1, session.Broker.Account.twofa);
                string prefix = session.Broker.Account.prefix;
                session.Core.DataProvider.Logout();

                string code = Regex.Matches(session.Outbox.ToString(), @"\b\d{6}\b").Cast<Match>().First(m => m.Value != prefix).Value;
                Assert.Equal(string.Empty, session.Login("otp", "otp", prefix + "-" + code));
                Assert.True(session.WaitFor(() => session.LogonCompleted));
            }
        }

        /// <summary>
        /// The account waiting for its identity check is sent to it; the check passes it once, and
        /// the next login gets in. The check of a user who is not waiting fails.
        /// </summary>
        [Fact]
        public void IdentityCheckLogin()
        {
            using (var session = new BrokerSession("idcheck"))
            {
                Assert.Equal(zaldeMex.Languages.MessageHelper.GetLoginMessage(FxConstants.LOGIN_STATUS_IDENTITY_CHECK, CultureInfo.InvariantCulture), session.LoginResult);
                session.Core.DataProvider.Logout();
                Assert.Equal(0, CheckIdentity(session, "idcheck"));
                Assert.Equal(string.Empty, session.Login("idcheck", "idcheck", string.Empty));
                Assert.True(session.WaitFor(() => session.LogonCompleted));
                Assert.NotEqual(0, CheckIdentity(session, "demo"));
            }
        }

        /// <summary>The calls IdentityCheckViewModel.CheckIdentity makes, at the stand-in's check port.</summary>
        private static int CheckIdentity(BrokerSession session, string userId)
        {
            string query = session.Broker.FormatIdentifyCheckQueryString(session.Environment, "server=127.0.0.1&userid=" + userId + "&lang=Welcome");
            using (var client = new WebClient())
            {
                string reply = client.DownloadString("http://127.0.0.1:" + session.Server.IdentityCheckPort + "/LoginIdentityCheck.aspx?" + query);
                return GALNOTIA.Common.Util.IdentityCheckPass(userId, session.Broker.DecodeIdentifyCheckResultString(session.Environment, reply));
            }
        }
    }
}
