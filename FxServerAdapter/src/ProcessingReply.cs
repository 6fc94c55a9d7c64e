/*
 * Carries one processing result: a payload of any type T, plus the identifiers, result code,
 * numeric status, message and time that came with it. Every property has a private setter, so the
 * constructor fixes all values and other code can only read them.
 */
using System;

namespace FxServerAdapter
{
    public class ProcessingReply<T>
    {
        public T Value { get; private set; }
        public string PID { get; private set; }
        public ProcessingResultCode ProcessResult { get; private set; }
        public string mFReference { get; private set; }
        public string ExchangeRef { get; private set; }
        public DateTime ReplyTime { get; private set; }
        public int Status { get; private set; }
        public string Message { get; private set; }

        /// <summary>
        /// The parameter order differs from the property order; the payload comes last.
        /// </summary>
        public ProcessingReply(string pId, string mFRef, string exchangeRef, DateTime replyTime,
            ProcessingResultCode processResult, int status, string message, T val)
        {
            this.PID = pId;
            this.mFReference = mFRef;
            this.ExchangeRef = exchangeRef;
            this.ReplyTime = replyTime;
            this.Value = val;
            this.ProcessResult = processResult;
            this.Status = status;
            this.Message = message;
        }
    }
}
