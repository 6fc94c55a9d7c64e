/*
 * Builds outgoing frames and splits incoming byte streams into frames for a protocol where each
 * frame starts with delimiter 0x13, then a service code byte and a function code byte. Subclasses
 * fill `parameters`, and ConstructMessage calls ConstructBody, which validates and encodes them,
 * encrypts the body with the key bytes unless DoEncrypt is false, and derives the length field
 * before the header is written. On receive, GetResponse puts the caller's leftover bytes in front
 * of the new data, and ExtractMultipleMessage cuts complete frames into FxResponse objects,
 * decrypting legacy frames and decoding two compact trade layouts into key/value text. All
 * instances and connections share one static list of hex-length codes: setIsHex writes it from a
 * 0x01/0x01 response and isHexBody reads it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using FxServerCryptoCS;
using ixroRo;
using NLog;
using PrivateProtectedClassController;

namespace FxServerAdapter
{
    public abstract class FxServerProtocolRequest
    {
        /// <summary>
        /// Start-of-frame marker. ExtractMultipleMessage and HasTradeMessage compare against the
        /// literals 19 and 0x13, which are this same value, so changing it here alone would break
        /// parsing.
        /// </summary>
        public const byte Delimiter = 0x13;
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Ready-made ten-byte frame laid out like a header with no body: the delimiter, two code
        /// bytes and a seven-byte length field.
        /// </summary>
        public static readonly List<byte> HeartBeat = new List<byte> { FxServerProtocolRequest.Delimiter, 0x00, 0x00, 0x30, 0x20, 0x20, 0x20, 0x20, 0x20, 0x20 };
        /// <summary>
        /// Static fields initialise in textual order, so HeartBeat must stay declared above this
        /// line or it is still null here and type initialisation throws.
        /// </summary>
        public static readonly string szHeartBeat = Encoding.UTF8.GetString(HeartBeat.ToArray());

        protected MessageProtocolVersion _messageProtocolVersion;
        /// <summary>
        /// Same byte as Delimiter, but static readonly rather than const, so it cannot be used
        /// where a compile-time constant is required.
        /// </summary>
        public static readonly byte _Delimiter = 0x13;
        /// <summary>
        /// Filled only by GetEncryptedBodyLength. It stays empty when the encrypted body is empty,
        /// and the outgoing frame is then just the three header bytes.
        /// </summary>
        protected List<byte> EncryptedBodyLength = new List<byte>(7);
        protected List<byte> Body = new List<byte>();
        protected List<byte> EncryptedBody = new List<byte>();
        protected byte ServiceCode;
        protected byte FunctionCode;

        /// <summary>
        /// Set when key checks or required-parameter checks fail. It is never cleared on success,
        /// so a stale message can remain after a later good build.
        /// </summary>
        public string Error = string.Empty;
        [NonSerialized]
        protected List<ProtocolParameter> parameters = new List<ProtocolParameter>();
        /// <summary>
        /// Service/function code pairs whose small bodies may be left out of logs; isSkipLog checks
        /// its input against every entry.
        /// </summary>
        private static SCFCkeyForSkipLog[] isSkipLogkey = new SCFCkeyForSkipLog[]
        {
            new SCFCkeyForSkipLog(7, 1),
            new SCFCkeyForSkipLog(7, 4)
        };

        /// <summary>
        /// Stored only as bytes. Encoding.ASCII turns non-ASCII characters into '?', so a non-ASCII
        /// key does not round-trip through this property.
        /// </summary>
        public string PrivateKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Encoding.ASCII.GetString(this.PrivateKeyByte); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.PrivateKeyByte = Encoding.ASCII.GetBytes(value); }
        }

        /// <summary>
        /// Starts empty, so PrivateKey reads as an empty string until a key is set, and the
        /// instance ConstructMessage then refuses to build.
        /// </summary>
        private byte[] _privateKeyByte = new byte[0];

        public byte[] PrivateKeyByte
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _privateKeyByte; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _privateKeyByte = value; }
        }

        public string NameOfConstructedParameters = string.Empty;

        /// <summary>
        /// When false, EncryptedBody becomes the same list object as Body instead of a copy.
        /// </summary>
        public bool DoEncrypt = true;
        /// <summary>
        /// Selects how the length field is computed: true writes the encrypted byte count itself,
        /// false writes one less (see GetEncryptedBodyLength).
        /// </summary>
        public bool bFxServerMessageMode = true;
        /// <summary>
        /// Returns true if any skip entry has the given codes and the body is at most 1024 bytes.
        /// Leaving out the length counts as 0, so only the codes decide then. Example: (7,1,500)
        /// gives true, while (7,1,2000) or (7,2,0) gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isSkipLog(byte inServiceCode, byte inFunctionCode, int inBodyLength = 0)
        {
            bool result = false;

            foreach (var skipLogkey in isSkipLogkey)
            {
                if (inServiceCode == skipLogkey.nSC && inFunctionCode == skipLogkey.nFC && inBodyLength <= 1024)
                {
                    result = true;
                }
            }

            return result;
        }
        /// <summary>
        /// Lets a caller change the function code before building. ServiceCode has no matching
        /// setter here and is left to subclasses.
        /// </summary>
        public void SetFunctionCode(byte code)
        {
            FunctionCode = code;
        }
        /// <summary>
        /// Stores the key through PrivateKey, so it is kept as ASCII bytes from the start.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected FxServerProtocolRequest(string privateKey, MessageProtocolVersion messageProtocolVersion)
        {
            _messageProtocolVersion = messageProtocolVersion;
            PrivateKey = privateKey;
        }

        /// <summary>
        /// Walks `parameters` in order and appends each set parameter's encoded field to Body. On
        /// the first required parameter that is missing it clears Body, sets Error and returns
        /// false; EncryptedBody and its length field are not touched in that case, so they keep
        /// values from any earlier build. On success it records the non-sensitive name=value lines,
        /// encrypts, and refreshes the length field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool ConstructBody()
        {
            StringBuilder sb = new StringBuilder();
            Body.Clear();

            foreach (var param in parameters)
            {
                if (param.IsSet)
                {
                    // A set but empty value passes only if the parameter is optional or may be
                    // empty.
                    if (!param.IsOptional && !param.CanBeEmpty && String.IsNullOrEmpty(param.ParameterValue))
                    {
                        Body.Clear();
                        Error = String.Format("必須のため値を入力してください。 {0}", param.ParameterName);
                        logger.Error("必須のため値を入力してください。 {0}", param.ParameterName);
                        return false;
                    }
                    Body.AddRange(FieldEncoder.EncodeField(param.ParameterName, param.ParameterValue));
                    // Sensitive values still go into the body but are left out of
                    // NameOfConstructedParameters.
                    if (!param.IsSensitive)
                        sb.Append(param.ParameterName).Append("=").Append(param.ParameterValue).AppendLine();
                }
                else if (!param.IsOptional && !param.CanBeEmpty)
                {
                    Body.Clear();
                    Error = String.Format("必須のため値を入力してください。 {0}", param.ParameterName);
                    logger.Error("必須のため値を入力してください。 {0}", param.ParameterName);
                    return false;
                }
            }
            NameOfConstructedParameters = sb.ToString();

            // Encryption uses the byte form of the key, while the static ConstructMessage passes
            // the string key.
            if (DoEncrypt)
            {
                EncryptedBody = FxServerCrypto.Encrypt(Body, PrivateKeyByte);
            }
            else
            {
                EncryptedBody = Body;
            }

            // Must run after EncryptedBody is assigned, because the length field is derived from
            // its count.
            GetEncryptedBodyLength();
            return true;
        }
        /// <summary>
        /// Server からのHEART_BEATIN で使用 または クライアント検証アプリ用の送信電文の作成に使用
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ConstructMessage(byte ServiceCode, byte FunctionCode, List<byte> Body, string privatekey, ref List<byte> message)
        {
            // Nothing is appended to message when the body or key is empty.
            if ((Body.Count == 0) || (String.IsNullOrEmpty(privatekey)))
                return false;

            List<byte> EncryptedBody = FxServerCrypto.Encrypt(Body, privatekey);
            List<byte> EncryptedBodyLength = new List<byte>();
            if (EncryptedBody.Count > 0)
            {
                // Always uses count minus one, like the instance path when bFxServerMessageMode is
                // false. Example: 13 encrypted bytes give "12" padded to "12     ".
                int nBodyLength = EncryptedBody.Count - 1;
                string szBodyLength = nBodyLength.ToString();
                // Padding goes on the right with spaces. A count of seven or more digits is
                // neither padded nor cut, so the field is then longer than seven bytes.
                if (szBodyLength.Length < 7)
                    szBodyLength = szBodyLength.PadRight(7);
                EncryptedBodyLength.AddRange(Encoding.UTF8.GetBytes(szBodyLength));
            }

            // Bytes are appended rather than replacing the list, so a caller wanting a single
            // frame must pass an empty list.
            message.Add(Delimiter);
            message.Add(ServiceCode);
            message.Add(FunctionCode);
            if (EncryptedBodyLength.Count > 0)
            {
                message.AddRange(EncryptedBodyLength);
                message.AddRange(EncryptedBody);
            }
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ConstructMessage(ref List<byte> message)
        {
            // A key is required even when DoEncrypt is false.
            if (String.IsNullOrEmpty(PrivateKey))
            {
                Error = "暗号化キーが指定されていません";
                return false;
            }

            // When body construction fails, message is left unchanged and Error holds the reason.
            if (!ConstructBody()) return false;

            message.Add(FxServerProtocolRequest.Delimiter);
            message.Add(ServiceCode);
            message.Add(FunctionCode);
            // An empty encrypted body leaves the length list empty, so only the delimiter and the
            // two code bytes go out.
            if (EncryptedBodyLength.Count > 0)
            {
                message.AddRange(EncryptedBodyLength);
                message.AddRange(EncryptedBody);
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void GetEncryptedBodyLength()
        {
            // Cleared first so a previous build's length never carries over.
            EncryptedBodyLength.Clear();
            if (EncryptedBody.Count > 0)
            {
                // Example: 16 encrypted bytes give "16     " in FxServer mode and "15     "
                // otherwise.
                int BodyLength = !bFxServerMessageMode ? EncryptedBody.Count - 1 : EncryptedBody.Count;
                string szBodyLength = BodyLength.ToString();
                if (szBodyLength.Length < 7)
                    szBodyLength = szBodyLength.PadRight(7);
                EncryptedBodyLength.AddRange(Encoding.UTF8.GetBytes(szBodyLength));
            }
        }


        /// <summary>
        /// Yields every start index where pattern occurs, including overlapping ones: source
        /// [1,1,1] with pattern [1,1] yields 0 and 1. Near the end Take returns fewer bytes, so no
        /// false match occurs unless pattern is empty, in which case every index matches. Each step
        /// re-walks source through Skip, so cost grows with length times pattern size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<int> PatternAt(List<byte> source, List<byte> pattern)
        {
            for (int i = 0; i < source.Count; i++)
            {
                if (source.Skip(i).Take(pattern.Count).SequenceEqual(pattern))
                {
                    yield return i;
                }
            }
        }

        /// <summary>
        /// 16進数バイトの配列を引数に与えて、10進数に変換、小数位置を与えて、指定した小数位置を返します。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double HexByteToValue(byte[] bytes, int decimalplace)
        {
            double val = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                // Reads the bytes as one big-endian unsigned number, each byte weighted by 256 to
                // its position. Example: 00 01 86 A0 gives 100000.
                val += bytes[i] * Math.Pow(16, (bytes.Length - 1 - i) * 2);
            }
            // Shifts the decimal point left by decimalplace and rounds to that many places.
            // Example: 100000 with 2 places gives 1000.00, with 0 places stays 100000.
            val = Math.Round(val * Math.Pow(10, -decimalplace), decimalplace);

            return val;
        }

        /// <summary>
        /// Decodes one compact trade body: a name ending in 0x11, a date ending in 0x11 (possibly
        /// empty), a 4-byte price, a 4-byte quantity, then up to four optional 4-byte integers. The
        /// output is a string of pairs, each a key, 0x11, the value and 0x12. It returns false with
        /// no output when the name is not in TradableContracts or when any read throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ExtractTradeMessage(List<byte> buf, ConcurrentDictionary<string, Contract> TradableContracts, out string Body)
        {
            int decimalplace;
            // 0x11 separates fields in the input and separates key from value in the output; 0x12
            // ends each output pair.
            byte delimiter = (byte)17;
            char DelimiterChar = (char)17;
            char DelimiterChar2 = (char)18;
            string adtstlxs = "";
            try
            {
                Body = ""; //最初は空で作らないとあかん                
                var message = buf;

                    int nIndex = 0;
                    // The scan has no bound, so a body without 0x11 runs off the end, throws, and
                    // is rejected by the catch.
                    while (message[nIndex] != delimiter) { nIndex++; }
                    string adtst = System.Text.Encoding.UTF8.GetString(message.GetRange(0, nIndex).ToArray());//銘柄
                    Body += "cc" + DelimiterChar + adtst + DelimiterChar2;//銘柄
                    // The bc pair is always written with an empty value.
                    Body += "bc" + DelimiterChar + adtstlxs + DelimiterChar2;//区分
                    nIndex++;

                    // 8/22 OXJPL-3731 API約定の小数点位置でのみ対応
                    if (TradableContracts.ContainsKey(adtst))
                    {
                        decimalplace = TradableContracts[adtst].DecimalPlace;
                    }
                    else
                    {
                        return false;
                    }

                    // 約定日付
                    int nDateStart = nIndex;
                    while (message[nIndex] != delimiter) { nIndex++; }
                    // An empty date field adds no "aa" pair at all.
                    if (nIndex > nDateStart)
                    {
                        string adtstdate = System.Text.Encoding.UTF8.GetString(message.GetRange(nDateStart, nIndex - nDateStart).ToArray());
                        Body += "aa" + DelimiterChar + adtstdate + DelimiterChar2;//建日
                    }
                    nIndex++;

                    // 約定値段
                    Body += "da" + DelimiterChar + HexByteToValue(message.GetRange(nIndex, 4).ToArray(), decimalplace) + DelimiterChar2;
                    nIndex += 4;

                    // 約定数量
                    Body += "ds" + DelimiterChar + HexByteToValue(message.GetRange(nIndex, 4).ToArray(), decimalplace) + DelimiterChar2;
                    nIndex += 4;

                    // 胴元明細
                    if (message.Count() > nIndex) { Body += "0251" + DelimiterChar + HexByteToValue(message.GetRange(nIndex, 4).ToArray(), 0) + DelimiterChar2; nIndex += 4; }//取引所No
                    if (message.Count() > nIndex) { Body += "0252" + DelimiterChar + HexByteToValue(message.GetRange(nIndex, 4).ToArray(), 0) + DelimiterChar2; nIndex += 4; }//約定No
                    if (message.Count() > nIndex) { Body += "0253" + DelimiterChar + HexByteToValue(message.GetRange(nIndex, 4).ToArray(), 0) + DelimiterChar2; nIndex += 4; }//セッションNo
                    if (message.Count() > nIndex) { Body += "0254" + DelimiterChar + HexByteToValue(message.GetRange(nIndex, 4).ToArray(), 0) + DelimiterChar2; nIndex += 4; }//Book順序番号
               
                  
                return true;
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, ex, string.Format("Exception in ExtractTradeMessage {0}", buf.ToArray()));
                Body = "";
                return false;
            }
        }
        /// <summary>
        /// Decodes the multi-entry trade layout: the name and date are read as in
        /// ExtractTradeMessage, then one count byte, then for each entry a buy side and an ask
        /// side, then the same four optional trailing integers. Each side is either a single 0x80
        /// byte, written out as zeros, or a 4-byte scaled price followed by a 3-byte unscaled
        /// integer. Output keys are numbered from 1, so a count of 2 yields idC_Buy1 through
        /// idC_Ask2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool ExtractTradeMessageV3(List<byte> buf, ConcurrentDictionary<string, Contract> TradableContracts, out string Body)
        {
            int decimalplace;
            int ContractSize;
            byte delimiter = (byte)17;
            char DelimiterChar = (char)17;
            char DelimiterChar2 = (char)18;
            string adtstlxs = "";
            try
            {
                Body = ""; //最初は空で作らないとあかん                

                var message = buf;
                int nIndex = 0;
                while (message[nIndex] != delimiter) { nIndex++; }
                string adtst = System.Text.Encoding.UTF8.GetString(message.GetRange(0, nIndex).ToArray());//銘柄名
                // The contract count is always written as 1, because this layout carries one name.
                Body += "Contracts_Count" + DelimiterChar + 1 + DelimiterChar2 + "idC_Name1" + DelimiterChar + adtst + DelimiterChar2;//銘柄
                Body += "bc" + DelimiterChar + adtstlxs + DelimiterChar2;//区分
                nIndex++;

                // 8/22 OXJPL-3731 API約定の小数点位置でのみ対応
                if (TradableContracts.ContainsKey(adtst))
                {
                    decimalplace = TradableContracts[adtst].DecimalPlace;
                    ContractSize = (int)TradableContracts[adtst].ContractSize;
                }
                else
                {
                    return false;
                }

                // 約定日付
                int nDateStart = nIndex;
                while (message[nIndex] != delimiter) { nIndex++; }
                if (nIndex > nDateStart)
                {
                    string adtstdate = System.Text.Encoding.UTF8.GetString(message.GetRange(nDateStart, nIndex - nDateStart).ToArray());
                    Body += "idC_PriceTag1" + DelimiterChar + adtstdate + DelimiterChar2;//建日
                }
                nIndex++;

                //約定数
                var count = int.Parse((message.GetRange(nIndex, 1)).ToArray()[0].ToString());
                Body += "ContractMarket_Count1" + DelimiterChar + count + DelimiterChar2;
                nIndex++;

                for (int index = 0; index < count; index++)
                {
                    // 約定値段
                    if ((sbyte)message.GetRange(nIndex, 1)[0] == (sbyte)-128)
                    {
                        Body += $"idC_Buy{index + 1}" + DelimiterChar + "0" + DelimiterChar2;
                        Body += $"ContractMarket_Quantity{index + 1}" + DelimiterChar + "0" + DelimiterChar2;//約定数量
                        nIndex++;
                    }
                    else
                    {
                        Body += $"idC_Buy{index + 1}" + DelimiterChar + HexByteToValue(message.GetRange(nIndex, 4).ToArray(), decimalplace) + DelimiterChar2;
                        nIndex += 4;

                        Body += $"ContractMarket_Quantity{index + 1}" + DelimiterChar + HexByteToValue(message.GetRange(nIndex, 3).ToArray(), 0) + DelimiterChar2;//約定数量
                        nIndex += 3;
                    }

                    // 数量
                    if ((sbyte)message.GetRange(nIndex, 1)[0] == (sbyte)-128)
                    {
                        Body += $"idC_Ask{index + 1}" + DelimiterChar + "0" + DelimiterChar2;//取引所No
                        Body += $"ContractMarket_IsBuy{index + 1}" + DelimiterChar + "0" + DelimiterChar2;//約定No
                        nIndex++;
                    }
                    else
                    {
                        Body += $"idC_Ask{index + 1}" + DelimiterChar + HexByteToValue(message.GetRange(nIndex, 4).ToArray(), decimalplace) + DelimiterChar2;//取引所No
                        nIndex += 4;

                        Body += $"ContractMarket_IsBuy{index + 1}" + DelimiterChar + HexByteToValue(message.GetRange(nIndex, 3).ToArray(), 0) + DelimiterChar2;//約定No
                        nIndex += 3;
                    }
                }

                // Logged before the trailing integers are appended, so the trace omits them.
                logger.Log(LogLevel.Trace, string.Format("ExtractTradeMessageV3 body {0}", Body));

                // 40001
                if (message.Count() > nIndex) { Body += "0251" + DelimiterChar + HexByteToValue(message.GetRange(nIndex, 4).ToArray(), 0) + DelimiterChar2; nIndex += 4; }//取引所No
                // 40002
                if (message.Count() > nIndex) { Body += "0252" + DelimiterChar + HexByteToValue(message.GetRange(nIndex, 4).ToArray(), 0) + DelimiterChar2; nIndex += 4; }//約定No
                // 40003
                if (message.Count() > nIndex) { Body += "0253" + DelimiterChar + HexByteToValue(message.GetRange(nIndex, 4).ToArray(), 0) + DelimiterChar2; nIndex += 4; }//セッションNo
                // 40004
                if (message.Count() > nIndex) { Body += "0254" + DelimiterChar + HexByteToValue(message.GetRange(nIndex, 4).ToArray(), 0) + DelimiterChar2; nIndex += 4; }//Book順序番号


                return true;
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, ex, string.Format("Exception in ExtractTradeMessage {0}", buf.ToArray()));
                Body = "";
                return false;
            }
        }

        /// <summary>
        /// Locks on the caller's IncompleteBuffer so calls sharing that list run one at a time. It
        /// works on a copy of the input. At a 0x13 byte it tries to cut one frame by its codes; a
        /// complete frame is consumed and the loop goes on, while an incomplete one sends all
        /// remaining bytes to IncompleteBuffer and stops. Bytes before the next 0x13 are discarded.
        /// Any exception ends parsing, and the remaining bytes are neither parsed nor kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ExtractMultipleMessage(List<byte> message, ref List<byte> IncompleteBuffer, bool bFromClient, bool DoDecrypt, string PrivateKey, ref List<FxResponse> responses, MessageProtocolVersion messageProtocolVersion, bool isNewPriceStreamProtocol, ConcurrentDictionary<string, Contract> TradableContracts, bool isHexDecode)
        {
            lock (IncompleteBuffer)
            {
                List<byte> buf = new List<byte>();
                buf.AddRange(message);

                try
                {
                    do
                    {
                        int currentIndex = 0;
                        bool Got = false;

                        if (buf[currentIndex] == 19)
                        {
                            Got = false;
                            byte SC = 0;
                            byte FC = 0;
                            // With two bytes or fewer both codes stay 0, so the data falls to the
                            // legacy branch, which needs more than ten bytes, and is kept as
                            // incomplete.
                            if (buf.Count > 2)
                            {
                                SC = buf[currentIndex + 1];
                                FC = buf[currentIndex + 2];
                            }

                            if (isNewPriceStreamProtocol && SC == 0x07 && FC == 0x04)//約定速報即時化 6631
                            {
                                if (buf.Count > 4)
                                {
                                    // Two-byte big-endian body length after a 5-byte header.
                                    // Example: 0x01 0x2C gives 300, so the frame is complete only
                                    // once 305 bytes are present.
                                    var param = buf[currentIndex + 3] * 16 * 16 + buf[currentIndex + 4];
                                    if (buf.Count >= param + 5)
                                    {
                                        Got = true;
                                        var tmpbuf = buf.GetRange(0, param + 5);
                                        var tmpbody = buf.GetRange(5, param);
                                        buf.RemoveRange(0, param + 5);
                                        // A zero-length frame is consumed without a response, and
                                        // a body that fails extraction is dropped the same way.
                                        if (param > 0)
                                        {
                                            string body = "";
                                            bool ExtractSuccess = ExtractTradeMessage(tmpbody, TradableContracts, out body);
                                            if (ExtractSuccess)
                                            {
                                                FxResponse response = new FxResponse(SC, FC, param, body, tmpbuf, messageProtocolVersion);
                                                responses.Add(response);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (isNewPriceStreamProtocol && SC == 0x07 && FC == 0x06)//約定速報即時化 6631
                            {
                                if (buf.Count > 4)
                                {
                                    // Same framing as the 0x07/0x04 case; only the body decoder
                                    // differs.
                                    var param = buf[currentIndex + 3] * 16 * 16 + buf[currentIndex + 4];
                                    if (buf.Count >= param + 5)
                                    {
                                        Got = true;
                                        var tmpbuf = buf.GetRange(0, param + 5);
                                        var tmpbody = buf.GetRange(5, param);
                                        buf.RemoveRange(0, param + 5);
                                        if (param > 0)
                                        {
                                            string body = "";
                                            bool ExtractSuccess = ExtractTradeMessageV3(tmpbody, TradableContracts, out body);
                                            if (ExtractSuccess)
                                            {
                                                FxResponse response = new FxResponse(SC, FC, param, body, tmpbuf, messageProtocolVersion);
                                                responses.Add(response);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (buf.Count > 10)//従来処理
                            {
                                // Hex is used only when the codes are listed and the caller
                                // enabled isHexDecode. Both parse styles allow trailing spaces, so
                                // "1A     " gives 26 in hex and "12     " gives 12 in decimal.
                                // Text that does not parse throws into the outer catch.
                                int paramlen = (isHexBody(SC, FC)&& isHexDecode != false) ? int.Parse(System.Text.Encoding.UTF8.GetString(buf.GetRange(currentIndex + 3, 7).ToArray()) , NumberStyles.HexNumber) : int.Parse(System.Text.Encoding.UTF8.GetString(buf.GetRange(currentIndex + 3, 7).ToArray()));
                                if (buf.Count >= paramlen + 10)
                                {
                                    Got = true;
                                    var tmpbuf = buf.GetRange(0, paramlen + 10);
                                    var tmpbody = buf.GetRange(10, paramlen);
                                    buf.RemoveRange(0, paramlen + 10);
                                    if (paramlen > 0)
                                    {
                                        List<byte> body = null;
                                        if (DoDecrypt)
                                        {
                                            body = FxServerCrypto.Decrypt(tmpbody, PrivateKey, true);
                                        }
                                        else
                                        {
                                            body = tmpbody;
                                        }

                                        FxResponse response = new FxResponse(SC, FC, paramlen,
                                                                             Encoding.UTF8.GetString(body.ToArray()),
                                                                             tmpbuf, messageProtocolVersion);

                                        // A 0x01/0x01 response carrying key 202 replaces the
                                        // shared hex list, which changes how later frames on every
                                        // connection are sized.
                                        if ((SC == 0x01 && FC == 0x01) && response.ContentPairs.Keys.Contains("202"))
                                        {
                                            setIsHex(response.ContentPairs["202"]);
                                        }
                                        responses.Add(response);
                                    }
                                }
                            }
                            // In a do-while, continue jumps to the condition, so the loop ends
                            // once every byte is consumed.
                            if (Got) continue;
                            // Saves the partial frame for the next call; GetResponse will put it
                            // in front of the next received data.
                            IncompleteBuffer.AddRange(buf);                            
                            buf.Clear();
                            break;
                        }

                        // Reached only when the first byte is not 0x13, so a match is never at
                        // index 0. When no 0x13 is found, FindIndex returns -1 and the whole
                        // buffer is dropped.
                        int indexOfNextStart = buf.FindIndex(o => o == (byte)19);
                        int removeSize = indexOfNextStart > 0 ? indexOfNextStart : buf.Count;
                        buf.RemoveRange(0, removeSize);
                    } while (buf.Count > 0);
                }
                catch (Exception ex)
                {
                    // Also reached on empty input, because the first pass reads buf[0] before any
                    // count check.
                    logger.Log(LogLevel.Error, ex, String.Format("Exception thrown in parsing buffer {0}", Encoding.UTF8.GetString(message.ToArray())));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void setIsHex(string hexlen)
        {
            List<KeyValuePair<int, int>> isHexdefs = new List<KeyValuePair<int, int>>();
            List<string> isHexdefstringlist = hexlen.Split(';').ToList();
            foreach (string isHexdefstring in isHexdefstringlist)
            {
                string[] scfc = isHexdefstring.Split(':');
                int SC; int FC;
                if (scfc.Length == 2 && int.TryParse(scfc[0], out SC) && int.TryParse(scfc[1], out FC))
                {
                    isHexdefs.Add(new KeyValuePair<int, int>(SC, FC));
                }
            }
            isListIsHex = isHexdefs;
        }

        /// <summary>
        /// Shared by all instances and connections; the last setIsHex call wins.
        /// </summary>
        private static List<KeyValuePair<int, int>> isListIsHex = new List<KeyValuePair<int, int>>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isHexBody(byte SC, byte FC)
        {
            // This pair counts as hex even with an empty list, but the caller must still pass
            // isHexDecode as true for it to take effect.
            if (SC == 0x08 && FC == 0x07)//任意要求応答の注文返戻通知は常にhex
            {
                return true;
            }
            if (isListIsHex.Count()>0)
            {
                foreach (var isHexKey in isListIsHex)
                {
                    if (SC == isHexKey.Key && FC == isHexKey.Value)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// サーバやクライアントが recv メソッドを使用して単純に受信したデータ(バイト配列)から FxServerProtocol メッセージを取得します
        /// クライアントから見て、FX サーバからストリーミングで送られてくる電文は、様々な大きさのメッセージが連結されている形になるので、改行コードが区切りのように分割して取得する
        /// </summary>
        /// <param name="buffer">受信したメッセージを格納するバイト配列</param>
        /// <param name="recvBuffer">受信したメッセージのサイズ</param>
        /// <param name="PrivateKey">暗号: サーバにログインしていない状態では空</param>
        /// <param name="IncompleteBuffer">不完全なメッセージを格納するバッファ、メッセージが途中で途切れて次の recv で受信することになるメッセージを保管しておき、次の recv の呼び出し時に使用する</param>
        /// <param name="messageProtocolVersion">Version of message protocol to interpret multi-byte characters correctly</param>
        /// <param name="TradableContracts">New price stream constructions need contract list for reading floating point</param>
        /// <param name="bFromClient">CA M/W で返却する電文と応答電文でボディ部のフォーマットが違うため、送信した相手がCA M/W である場合は、true</param>
        /// <param name="isNewPriceStreamProtocol">大量配信用の電文を返却する場合true</param>
        /// <returns>FxServerProtocol メッセージのリスト</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<FxResponse> GetResponse(byte[] buffer, int recvBuffer, string PrivateKey, ref List<byte> IncompleteBuffer, MessageProtocolVersion messageProtocolVersion, ConcurrentDictionary<string, Contract> TradableContracts, bool bFromClient = false, bool DoDecrypt = true, bool isNewPriceStreamProtocol = false, bool isHexDecode = false)
        {
            List<FxResponse> responses = new List<FxResponse>();
            List<byte> recvMessage = new List<byte>(buffer);
            recvMessage.RemoveRange(recvBuffer, buffer.Length - recvBuffer); // recv しようとした長さより実際に受信した長さが短いことがある

            // Leftover bytes are placed first so that stream order is kept, and the shared list is
            // emptied before parsing refills it.
            if (IncompleteBuffer.Count > 0)
            {
                IncompleteBuffer.AddRange(recvMessage);
                recvMessage.Clear();
                recvMessage.AddRange(IncompleteBuffer);
                IncompleteBuffer.Clear();
            }
            ExtractMultipleMessage(recvMessage, ref IncompleteBuffer, bFromClient, DoDecrypt, PrivateKey, ref responses, messageProtocolVersion ,isNewPriceStreamProtocol, TradableContracts, isHexDecode);

            return responses;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasTradeMessage(byte[] buffer)
        {
            byte[] byteString = { 0x13, 0x05, 0x0b };
            string stringToCompare = Encoding.UTF8.GetString(byteString);
            string messageAsString = Encoding.UTF8.GetString(buffer);

            byte[] byteString2 = { 0x13, 0x04, 0x0b };
            string stringToCompare2 = Encoding.UTF8.GetString(byteString2);

            return (messageAsString.Contains(stringToCompare) || messageAsString.Contains(stringToCompare2));
        }
    }
}
