/*
 * Connects a TCP socket to a price server and runs a Diffie-Hellman key exchange encoded in ASN.1
 * with BouncyCastle. It then sends one encrypted message carrying the contract names and the
 * secretKey value. Next it starts a 30-second timer that resends one prebuilt message, and begins
 * an asynchronous receive loop. That loop hands each filled pooled buffer to fxServerClient and
 * checks out a fresh buffer for the next read. PAServerConnectionChanged reports 0 after a
 * successful Connect, 1 for a public Disconnect call and 2 for any other disconnect reason.
 * PrivateKey is shared state: the handshake sets it, and the timer message built afterwards uses
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FxServerAdapter;
using ixroRo;

using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

using NLog;

namespace FxServerClient
{
    /// <summary>
    /// 行情服务代理
    /// </summary>
    public class PriceAgent
    {
        /// <summary>
        /// One NLog logger shared by all instances of this class.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 事件 通知服务器状态发生变化 0 连上服务器 1 断开服务器 2 服务器错误
        /// </summary>
        public event EventHandler<ixroRo.mFEventArgs<int>> PAServerConnectionChanged;
        /// <summary>
        /// The delegate is copied to a local before the null check, so a subscriber removed on
        /// another thread between the check and the call cannot cause a null invocation.
        /// </summary>
        private void OnPAServerConnectionChanged(int message)
        {
            EventHandler<ixroRo.mFEventArgs<int>> handler = PAServerConnectionChanged;
            if (handler != null)
            {
                handler(this, new ixroRo.mFEventArgs<int>(message));
            }
        }

        /// <summary>
        /// 接收器
        /// </summary>
        private Byte[] m_receiveBuffer = new byte[4048];

        /// <summary>
        /// Empty until the handshake replaces it with the agreed secret; the timer message is built
        /// with whatever value it holds at that moment.
        /// </summary>
        private String PrivateKey = string.Empty;

        /// <summary>
        /// Read only at the start of OnReceive; when true, a completed receive is neither ended nor
        /// followed by a new one, so the loop stops without raising any event.
        /// </summary>
        public bool isQuit;

        /// <summary>
        /// Replaced by every Connect and set to null by Disconnect; Send, the timer and OnReceive
        /// all read it.
        /// </summary>
        private Socket m_ClientSocket = null;

        private MessageProtocolVersion ProtocolVersion;

        /// <summary>
        /// Set only by the fxServerClient constructor; while it is null, OnReceive passes received
        /// data nowhere.
        /// </summary>
        private fxServerClient fxServerClient;

        /// <summary>
        /// Sent to the server as the ContractNames parameter during the handshake.
        /// </summary>
        private string m_ContractName = string.Empty;

        /// <summary>
        /// 心跳
        /// </summary>
        private System.Threading.Timer _timer;

        /// <summary>
        /// 心跳周期
        /// </summary>
        private readonly TimeSpan throttleTime = new TimeSpan(0, 0, 30);

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="MessageProtocolVersion"></param>
        public PriceAgent(MessageProtocolVersion MessageProtocolVersion)
        {
            // This constructor leaves fxServerClient null.
            ProtocolVersion = MessageProtocolVersion;
            m_ContractName = FxServerClient.Resources.StringResources.RequestedContract;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="fxServerclient"></param>
        public PriceAgent(fxServerClient fxServerclient)
        {
            // This constructor leaves ProtocolVersion at its default value.
            fxServerClient = fxServerclient;
            String Del = FxServerClient.Resources.StringResources.Delimeter;
            // Contract names follow the dictionary's enumeration order; for example, contracts A
            // and B with a delimiter of ";" would give "A;B".
            m_ContractName = String.Join(Del, fxServerclient.TradableContracts.Values.Select(o => o.ContractName).ToArray());
        }

        /// <summary>
        /// 连接服务器
        /// </summary>
        /// <param name="server"></param>
        /// <param name="port"></param>
        /// <param name="secretKey"></param>
        /// <returns></returns>
        public bool Connect(string server, int port, string secretKey = null)
        {
            // NoDelay disables Nagle batching, so small writes such as the timer message go out at
            // once.
            m_ClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
            m_ClientSocket.NoDelay = true;
            var succeeded = false;
            try
            {
                #region 连接
                var hst = FxServerAdapter.NetUtil.GetIPEndPointFromHostName(server, port);
                m_ClientSocket.Connect(hst);
                #endregion
                // The handshake runs on the calling thread and, with no receive timeout, blocks
                // until the server sends data.
                initializeSecurity(secretKey);
                succeeded = true;
                // Raised only after the handshake returned without throwing.
                OnPAServerConnectionChanged(0);
            }
            catch (Exception ex)
            {
                // Any failure while connecting or during the handshake is logged and becomes a
                // false return.
                logger.Error(ex.Message, zaldeMexResourcesStringResources.PFLibName);
            }
            return succeeded;
        }

        /// <summary>
        /// 初始化加密
        /// </summary>
        /// <param name="secretKey"></param>
        private void initializeSecurity(string secretKey)
        {
            try
            {
                #region DH密钥交换
                // BufferedStream holds writes until Flush, which is why each handshake step ends
                // with a Flush.
                Stream stream = new BufferedStream(new NetworkStream(m_ClientSocket));

                m_ClientSocket.ReceiveTimeout = -1;
                // The exchange runs only if the first three bytes are 19, 1 and 5 in that order.
                // The && chain stops reading at the first mismatch. On a mismatch, PrivateKey
                // keeps its value and the code goes straight on to the timer and receive setup.
                if (stream.ReadByte() == 19
                    && stream.ReadByte() == 1
                    && stream.ReadByte() == 5)
                {
                    //接受数据长度, 循环接受数据. 直到最后
                    stream.Read(m_receiveBuffer, 0, 7);
                    List<byte> peek = new List<byte>(m_receiveBuffer);
                    // The 7 bytes are a decimal length padded with spaces; int.Parse accepts
                    // surrounding white space, so "512    " parses to 512.
                    int bytesCount = int.Parse(Encoding.UTF8.GetString(peek.GetRange(0, 7).ToArray()));

                    #region 交换公钥
                    // Expected layout: a sequence holding an algorithm sequence, whose second
                    // element carries the DH parameters, and a bit string wrapping the server's
                    // public value as a DER INTEGER.
                    Asn1Object reqDhObject = Asn1Object.FromStream(stream);
                    if (reqDhObject is Asn1Sequence)
                    {
                        Asn1Sequence reqDhASN1 = (Asn1Sequence)reqDhObject;
                        Asn1Sequence algorithmASN1 = null;
                        DHParameter dhParameter = null;
                        DerInteger x2 = null;
                        if (reqDhASN1[0] is Asn1Sequence)
                        {
                            algorithmASN1 = (Asn1Sequence)reqDhASN1[0];
                        }
                        if (algorithmASN1[1] is Asn1Sequence)
                        {
                            dhParameter = new DHParameter((Asn1Sequence)algorithmASN1[1]);
                        }
                        if (reqDhASN1[1] is DerBitString)
                        {
                            Asn1Object derx2 = Asn1Object.FromByteArray(((DerBitString)reqDhASN1[1]).GetBytes());
                            if (derx2 is DerInteger)
                            {
                                x2 = ((DerInteger)derx2);
                            }
                        }

                        // Builds the group from the received P, G and private-value length L, with
                        // no Q.
                        DHParameters residuleDhParameters = new DHParameters(dhParameter.P, dhParameter.G, null, dhParameter.L.IntValue);
                        // The server's public key in that group, used by the agreement below.
                        var keyParameters = new DHPublicKeyParameters(x2.Value, residuleDhParameters);

                        var secureRandom = new SecureRandom();
                        var keyGenerationParameters = new DHKeyGenerationParameters(secureRandom, residuleDhParameters);
                        var kpg = new DHKeyPairGenerator();
                        kpg.Init(keyGenerationParameters);

                        // Our own key pair is generated in the same group, so the two sides'
                        // values are compatible.
                        AsymmetricCipherKeyPair keypair = kpg.GenerateKeyPair();

                        var agreement = Org.BouncyCastle.Security.AgreementUtilities.GetBasicAgreement("DH");
                        agreement.Init(keypair.Private);

                        var rspKeyParameter = (DHPublicKeyParameters)keypair.Public;
                        // The reply mirrors the received structure: the algorithm sequence exactly
                        // as received, plus our public Y as an INTEGER inside a BIT STRING.
                        var reqDhASN = new DerBitString(new DerInteger(rspKeyParameter.Y));
                        var vectorASN = new Asn1EncodableVector(algorithmASN1, reqDhASN);
                        var reqDhSequence = DerSequence.FromVector(vectorASN);
                        byte[] bytes = reqDhSequence.GetDerEncoded();

                        // The length goes out as decimal text right-padded to 7 characters, e.g.
                        // 300 bytes becomes "300    "; PadRight never truncates, so a length of 8
                        // or more digits yields a longer prefix.
                        byte[] sendBytes = Encoding.UTF8.GetBytes(bytes.Length.ToString().PadRight(7));
                        // The reply starts with the same three marker bytes that were received.
                        stream.WriteByte(19);
                        stream.WriteByte(1);
                        stream.WriteByte(5);
                        stream.Write(sendBytes, 0, sendBytes.Length);
                        stream.Write(bytes, 0, bytes.Length);
                        stream.Flush();
                        #endregion

                        #region 发送密钥
                        FxServerCustomMsg refMsg = null;
                        // Created with the current PrivateKey; the key is replaced with the agreed
                        // secret below, before the message is built.
                        refMsg = new FxServerCustomMsg(PrivateKey, (byte)1, (byte)6, ProtocolVersion);
                        ProtocolParameter Parameter = new ProtocolParameter(FxServerAdapter.FxServerResourceStringResources.ContractNames, 
                            FxServerAdapter.FxServerResourceStringResources.ContractNames, false, false, default(ProtocolParameter.DataType));
                        Parameter.SetValue(m_ContractName);
                        ProtocolParameter Parameter2 = new ProtocolParameter(FxServerAdapter.FxServerResourceStringResources.NeedApplyOldData, 
                            FxServerAdapter.FxServerResourceStringResources.NeedApplyOldData, false, false, default(ProtocolParameter.DataType));
                        // secretKey may be null, since that is its default in Connect.
                        Parameter2.SetValue(secretKey);
                        refMsg.Parameters.Add(Parameter);
                        refMsg.Parameters.Add(Parameter2);

                        // The shared secret is computed from our private key and the server's
                        // public value as unsigned big-endian bytes. PrivateKey is then read back
                        // from the message, so later messages use it.
                        refMsg.PrivateKeyByte = agreement.CalculateAgreement(keyParameters).ToByteArrayUnsigned();
                        PrivateKey = refMsg.PrivateKey;
                        refMsg.DoEncrypt = true;

                        List<Byte> encrypt = new List<Byte>();
                        refMsg.ConstructMessage(ref encrypt);
                        byte[] xy = encrypt.ToArray();
                        stream.Write(xy, 0, xy.Length);
                        stream.Flush();
                        #endregion
                    }
                }

                // A CompareExchange of null with null is an atomic read of _timer, so a timer is
                // created only when none exists; Disconnect sets it back to null.
                if (System.Threading.Interlocked.CompareExchange<System.Threading.Timer>(ref _timer, null, null) == null)
                {
                    // Built once; the same byte list is passed to every timer tick.
                    FxServerCustomMsg refMsg = new FxServerCustomMsg(PrivateKey, (byte)8, (byte)0, ProtocolVersion);
                    List<Byte> bytes = new List<byte>();
                    if(refMsg.ConstructMessage(ref bytes))
                    {
                        if (bytes.Count > 0)
                        {
                            // A due time of zero sends the first copy immediately, then one every
                            // 30 seconds.
                            _timer = new System.Threading.Timer(SendMessage, bytes, new TimeSpan(0, 0, 0), throttleTime);
                        }
                    }
                }

                var firstPackage = new zaldeMex.Net.BufferPackage();
                firstPackage.buffer = ixroRo.BufferPool.PriceAgent_Instance.Checkout();
                // Reads up to 8292 bytes into a pooled buffer, so buffers from this pool must be
                // at least that long.
                m_ClientSocket.BeginReceive(firstPackage.buffer, 0, 8292, SocketFlags.None, new AsyncCallback(OnReceive), firstPackage);
            }
            catch (System.Exception ae)
            {
                logger.Error(ae, zaldeMexResourcesStringResources.PFLibName);
                // Rethrown to Connect, which logs it and returns false.
                throw ae;
            }
            #endregion
        }

        /// <summary>
        /// 断开服务器链接
        /// </summary>
        public void Disconnect()
        {
            // Passing this resource string makes the private overload report 1 instead of 2.
            Disconnect(FxServerClient.Resources.StringResources.Disconnect);
        }

        private void SendMessage(object state)
        {
            // ToArray copies the shared list on each tick, so Send never works on the list itself.
            List<Byte> encrypt = (List<Byte>)state;
            Send(encrypt.ToArray());
        }

        /// <summary>
        /// 发送到服务器
        /// </summary>
        /// <param name="encrypt"></param>
        private void Send(byte[] encrypt)
        {
            try
            {
                // Taking a local copy means a concurrent Disconnect that nulls the field cannot
                // cause a null dereference; a socket disposed meanwhile instead throws
                // ObjectDisposedException, which is only logged.
                var socket = m_ClientSocket;
                if (socket == null)
                {
                    return;
                }
                socket.Send(encrypt);
            }
            catch (ObjectDisposedException ex1)
            {
                logger.Error(ex1, "conn.Send");
            }
            catch (SocketException ex2)
            {
                logger.Error(ex2, "conn.Send");
                // A socket error tears the connection down and reports 2 with the error text.
                Disconnect(ex2.Message);
            }
        }

        private void Disconnect(String error)
        {
            logger.Warn(String.Format(FxServerClient.Resources.StringResources.ClientDisconnected, error));
            try
            {
                if (_timer != null)
                {
                    // The timer is disposed first, so no further sends are scheduled.
                    _timer.Dispose();
                    _timer = null;
                }
                if (m_ClientSocket != null)
                {
                    // Shutdown is called only while the socket is still connected.
                    if (m_ClientSocket.Connected)
                    {
                        m_ClientSocket.Shutdown(SocketShutdown.Both);
                    }
                    m_ClientSocket.Close();
                    m_ClientSocket.Dispose();
                    m_ClientSocket = null;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, FxServerClient.Resources.StringResources.DisconnectException);
            }
            finally
            {
                // Runs even when cleanup threw. Only the exact Disconnect resource text gives 1;
                // the receive loop's message and socket error messages all give 2.
                if (error == FxServerClient.Resources.StringResources.Disconnect)
                {
                    OnPAServerConnectionChanged(1);
                }
                else
                {
                    OnPAServerConnectionChanged(2);
                }
            }
        }

        /// <summary>
        /// 获得数据
        /// </summary>
        /// <param name="ar"></param>
        private void OnReceive(IAsyncResult ar)
        {
            zaldeMex.Net.BufferPackage PackageBuffer = null;
            bool nedclean = false;
            try
            {
                if (!isQuit)
                {
                    PackageBuffer = (zaldeMex.Net.BufferPackage)ar.AsyncState;
                    // EndReceive returns 0 when the server closes the connection gracefully.
                    int bytesread = m_ClientSocket.EndReceive(ar);
                    if (bytesread > 0)
                    {
                        // BytesCount tells the consumer how many of the buffer's bytes are valid;
                        // the buffer is then handed to fxServerClient and not returned to the pool
                        // here.
                        PackageBuffer.BytesCount = bytesread;
                        if (fxServerClient != null)
                        {
                            fxServerClient.TryAddMessage(PackageBuffer);
                        }

                        var nextBufferPackage = new zaldeMex.Net.BufferPackage();
                        nextBufferPackage.buffer = ixroRo.BufferPool.PriceAgent_Instance.Checkout();
                        // PackageBuffer now points at the new package, so if BeginReceive throws,
                        // the finally block returns the new buffer rather than the one already
                        // handed off.
                        PackageBuffer = nextBufferPackage;
                        m_ClientSocket.BeginReceive(nextBufferPackage.buffer, 0, 8292, SocketFlags.None, new AsyncCallback(OnReceive), nextBufferPackage);
                    }
                    else
                    {
                        // A zero-byte read means the peer closed, so the connection is cleaned up.
                        nedclean = true;                        
                    }
                }
            }
            catch(System.Exception)
            {
                // Any exception, including EndReceive on a socket already disposed, is treated as
                // a lost connection.
                nedclean = true;
            }
            finally
            {
                if (nedclean)
                {
                    // This message is not the Disconnect resource text, so listeners receive 2.
                    Disconnect("服务器非正常关闭");

                    // In the zero-byte case this is the buffer that received nothing; after an
                    // exception it is whichever package was current, so the buffer goes back to
                    // the pool.
                    if (PackageBuffer != null && PackageBuffer.buffer != null)
                    {
                        ixroRo.BufferPool.PriceAgent_Instance.Checkin(PackageBuffer.buffer);
                        PackageBuffer.buffer = null;
                    }
                }
            }
        }
    }
}
