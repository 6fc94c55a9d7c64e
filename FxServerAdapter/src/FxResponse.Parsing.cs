/*
 * Turns a decrypted FX server reply into key/value pairs and acts on them for an account.
 * ReadSimpleMessage splits DecryptedBody into ContentPairs. HandleNews reads those pairs by key to
 * build news messages, and ReConstructEncryptedMessage encodes them into a message again, so both
 * see only pairs already parsed. HandleLiquidationReply works from an XML reply instead and uses
 * the account's pending-liquidation maps to hold replies until every correlation ID of a group has
 * answered.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using ixroRo;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using NLog;
namespace FxServerAdapter
{
    /// <summary>
    /// The class for parsing FX Server Reply
    /// </summary>
    public partial class FxResponse
    {
        /// <summary>
        /// Runs once before the type is first used, so both loggers exist before any instance logs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static FxResponse()
        {
            _logger = LogManager.GetCurrentClassLogger();
            _dataFlowLogger = LogManager.GetLogger("FxDataFlow");
        }

        /// <summary>
        /// Builds one NewsMessage per numbered record and hands the whole list to the account in
        /// one AddNewsNotify call. The call happens even when the list is empty, but without a
        /// NewsRecord key nothing is sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleNews(FxServerAccountInfo account)
        {
            List<NewsMessage> newsMessageList = new List<NewsMessage>();
            if (ContentPairs.ContainsKey("NewsRecord"))
            {
                String newsRecord = ContentPairs["NewsRecord"];
                // int.Parse throws on a non-numeric count. A count of 0 or less skips the loop and
                // sends an empty list.
                int totalRecord = int.Parse(newsRecord);
                for (int i = 1; i <= totalRecord; i++)
                {
                    // Each field defaults to empty when its key is missing. A record lacking
                    // NewsId or Action is logged and skipped before they reach int.Parse.
                    String NewsId = string.Empty, MessageEng = string.Empty, MessageTC = string.Empty;
                    String MessageSC = string.Empty, MessageJP = string.Empty, NewsShowStr = string.Empty;
                    String GroupRule = string.Empty, Action = string.Empty;
                    NewsType Type=NewsType.GENERAL;
                    // Keys are numbered from 1, so record 3's id is read from news3newsid.
                    String DictKey = String.Format("news{0}newsid", i);
                    if(ContentPairs.ContainsKey(DictKey))
                        NewsId = ContentPairs[DictKey];

                    DictKey = String.Format("news{0}messageEng", i);
                    if (ContentPairs.ContainsKey(DictKey))
                        MessageEng = ContentPairs[DictKey];

                    DictKey = String.Format("news{0}messageTC", i);
                    if (ContentPairs.ContainsKey(DictKey))
                        MessageTC = ContentPairs[DictKey];

                    DictKey = String.Format("news{0}messageSC", i);
                    if (ContentPairs.ContainsKey(DictKey))
                        MessageSC = ContentPairs[DictKey];

                    DictKey = String.Format("news{0}messageJP", i);
                    if (ContentPairs.ContainsKey(DictKey))
                        MessageJP = ContentPairs[DictKey];

                    DictKey = String.Format("news{0}newsShown", i);
                    if (ContentPairs.ContainsKey(DictKey))
                        NewsShowStr = ContentPairs[DictKey];
                    DictKey = String.Format("news{0}groupRule", i);
                    if (ContentPairs.ContainsKey(DictKey))
                        GroupRule = ContentPairs[DictKey];
                    DictKey = String.Format("news{0}Action", i);
                    if (ContentPairs.ContainsKey(DictKey))
                        Action = ContentPairs[DictKey];
                    DictKey = String.Format("news{0}Type", i);
                    // Only a trimmed value equal to STARTUP's integer value makes the record
                    // STARTUP; a missing or different value keeps GENERAL.
                    if (ContentPairs.ContainsKey(DictKey) && ContentPairs[DictKey].Trim()==((int)(NewsType.STARTUP)).ToString())
                        Type = NewsType.STARTUP;

                    // Checked before id and action, so a record whose show time does not parse is
                    // skipped whatever its other fields hold.
                    DateTime? NewsShowDateTime = mfUtility.ParseDateTime(NewsShowStr);
                    if (!NewsShowDateTime.HasValue)
                    {
                        _logger.Log(LogLevel.Warn, "News '{0}' datetime '{1}' is invalid", DictKey, NewsShowStr);
                        continue;
                    }
                    if (NewsId == string.Empty || Action == string.Empty)
                    {
                        _logger.Log(LogLevel.Warn, "News record {0} lacks id or action", i);
                        continue;
                    }
                    // Exists is 1 for every account when there is no group rule and the type is
                    // GENERAL. STARTUP records always take the group check below.
                    if (GroupRule == string.Empty && Type != NewsType.STARTUP)
                    {
                        // int.Parse on NewsId or Action throws on non-numeric text and ends the
                        // whole method, so no list is sent for any record.
                        newsMessageList.Add(new NewsMessage() { NewsID = int.Parse(NewsId), NewsTime = NewsShowDateTime.Value, MessageEng = MessageEng, MessageTC = MessageTC, MessageSC = MessageSC, MessageJP = MessageJP, Type = Type, Action=int.Parse(Action), Exists = 1 });
                    }
                    else
                    {
                        // Matching is exact per comma-separated item with no trimming. Rule
                        // "G1,G2" gives Exists 1 for group G2 and 0 for G3, while "G1, G2" does
                        // not match G2.
                        string[] groupCode = GroupRule.Split(',');
                        newsMessageList.Add(new NewsMessage() { NewsID = int.Parse(NewsId), NewsTime = NewsShowDateTime.Value, MessageEng = MessageEng, MessageTC = MessageTC, MessageSC = MessageSC, MessageJP = MessageJP, Type = Type,Action=int.Parse(Action), Exists = groupCode.Contains(account.GroupCode) ? 1 : 0 });
                    }
                }
                account.AddNewsNotify(UpdateMessage.UpdateType.NewsMessage, newsMessageList);
            }
        }

        /// <summary>
        /// Sends parsed replies at once, or, when the correlation ID belongs to a pending
        /// liquidate-all group, holds them until the group's last reply and then sends them
        /// combined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleLiquidationReply(FxServerAccountInfo account, string dec, string correlationID, string reasonCode = null)
        {
            string tpid;
            _logger.Debug("Receive LiquidationResult Reply={0}, CorrelationID={1}", correlationID, dec);
            List<ServerReplyMessage> replys = ServerReplyMessage.ParseReplyXML(dec, correlationID);
            if (!string.IsNullOrEmpty(reasonCode))
            {
                foreach (ServerReplyMessage rep in replys)
                    rep.ReasonCode = reasonCode;
            }
            // PendingAllLiquidationRequest maps each outstanding correlation ID to its group key
            // tpid. Because the ID is removed here, a repeated reply for that ID takes the direct
            // path below.
            if (account.PendingAllLiquidationRequest.TryRemove(correlationID, out tpid))
            {
                // If the group has no accumulator list, this ID's replies are neither stored nor
                // sent.
                if (account.PendingAllLiquidationReply.ContainsKey(tpid))
                    account.PendingAllLiquidationReply[tpid].AddRange(replys);
                // The group is complete only when no other correlation ID still points at tpid.
                // For a group of c1 and c2, c1's reply is stored and c2's reply triggers the send.
                if (!account.PendingAllLiquidationRequest.Any(x => x.Value == tpid))
                {
                    // The out argument replaces replys with the group's accumulated list, so the
                    // notification carries the replies from every ID of the group.
                    if (account.PendingAllLiquidationReply.TryRemove(tpid, out replys))
                    {
                        if (replys != null && replys.Count > 0)
                        {
                            _logger.Debug("Trigger ServerReplyMessage When All cid of {0} received, cid={1}, msg.count={2}", tpid, correlationID, replys.Count);
                            account.AddServerReplyNotify(UpdateMessage.UpdateType.ServerReplyMessage, replys, true);
                        }
                    }
                }
            }
            else
            {
                if (replys != null && replys.Count > 0)
                    account.AddServerReplyNotify(UpdateMessage.UpdateType.ServerReplyMessage, replys);
            }
        }

        /// <summary>
        /// Perform rudimentary processing of the reply.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadSimpleMessage()
        {
            StringBuilder sbLog = new StringBuilder();
            StringBuilder sbNonStdMessage = new StringBuilder();

            // isSkipLog decides from the codes and body length whether the pairs are left out of
            // the log text.
            bool isSlotData = FxServerProtocolRequest.isSkipLog(ServiceCode, FunctionCode, BodyLength);
            string[] messages = DecryptedBody.Split(new char[] { (char)18 }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string message in messages)
            {
                // RemoveEmptyEntries drops empty parts. A pair with an empty key or value then has
                // one part and fails the exactly-two test, as does a value that contains char 17.
                string[] keyvalue = message.Split(new char[] { (char)17 }, StringSplitOptions.RemoveEmptyEntries);
                if (keyvalue.Length == 2)
                {
                    try
                    {
                        ContentPairs.Add(keyvalue[0], keyvalue[1]);
                        // avoid building logging if not required
                        if (!isSlotData)
                        {
                            sbLog.Append(keyvalue[0]).Append("=").Append(keyvalue[1]).Append(",");
                        }
                    }
                    catch (Exception ex)
                    {
                        // A pair whose Add throws, such as one with a repeated key, is logged and
                        // skipped, and parsing goes on with the next record.
                        _logger.Log(LogLevel.Warn, ex, string.Format("Failed to add key-pair {0}:{1} as Duplicate Key in Dictionary", keyvalue[0], keyvalue[1]));
                    }
                }
                else
                {
                    sbNonStdMessage.AppendLine(message);
                }
            }
        }

        /// <summary>
        /// Reconstruct the server message that can be sent back to server.
        /// </summary>
        /// <param name="PrivateKey">The private key used to encrypt the string</param>
        /// <returns>An encrypted message form the received reply</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ReConstructEncryptedMessage(string PrivateKey)
        {
            List<byte> Message = new List<byte>();
            List<byte> Body = new List<byte>();
            // Pairs are encoded in the order ContentPairs enumerates them and joined into one
            // body.
            foreach (KeyValuePair<string, string> keyPair in this.ContentPairs)
            {
                Body.AddRange(FieldEncoder.EncodeField(keyPair.Key, keyPair.Value));
            }
            // ConstructMessage fills Message through the ref argument from the reply's own service
            // and function codes, the encoded body and PrivateKey.
            FxServerProtocolRequest.ConstructMessage(this.ServiceCode, this.FunctionCode, Body, PrivateKey,ref Message);
            return Message.ToArray();
        }
    };
};
