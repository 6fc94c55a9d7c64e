/*
 * Holds a client state together with an error code and message; all three are set once by the
 * constructor and can only be read from outside, because the setters are private.
 */
using System;

namespace FxServerClient
{
    public class ClientStatus
    {
        /// <summary>
        /// 客户端状态
        /// </summary>
        public ClientState State { get; private set; }
        
        /// <summary>
        /// 错误代码
        /// </summary>
        public String ErrorCode { get; private set; }
        
        /// <summary>
        /// 错误消息
        /// </summary>
        public String ErrorMessage { get; private set; }
        
        /// <summary>
        /// 构造函数
        /// </summary>
        public ClientStatus(ClientState state, string errorCode, string errorMessage)
        {
            // Values are stored exactly as passed, so a null code or message stays null.
            this.State = state;
            this.ErrorCode = errorCode;
            this.ErrorMessage = errorMessage;
        }
    }
}
