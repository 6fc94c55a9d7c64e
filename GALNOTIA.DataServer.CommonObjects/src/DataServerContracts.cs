// ***********************************************************************                                                                                                                                                      
// Тут храняться структуры данных с сервера DataFeed-а                                                                                                                                                                       
// Используются для обмена с dataserver-ом в tcp, csp, wcf и т.д. форматах.                                                                                                                                                  
// ***********************************************************************

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GALNOTIA.Common.Enums;

/// <summary>                                                  
/// Даннные торгового сервера                                  
/// </summary>                                                 
namespace GALNOTIA.DataServer.CommonObjects
{
    /// <summary>
    /// Биржа
    /// </summary>
    [DataContract]
    public class ExchangeInfo
    {
        /// <summary>
        /// The exchange name identifies the market that the listed symbols belong to.
        /// </summary>
        [DataMember]
        public string Name;
        [DataMember]
        public List<SymbolInfo> Symbols;
    }

    /// <summary>
    /// Описание инструмента
    /// </summary>
    [DataContract]
    public class SymbolInfo
    {
        /// <summary>
        /// Инструмент
        /// </summary>
        [DataMember]
        public string Name;

        /// <summary>
        /// Компания
        /// </summary> 
        [DataMember]
        public string Company;
    }

    [DataContract]
    public class SymbolItem
    {
        /// <summary>
        /// Фид
        /// </summary>
        [DataMember]
        public string DataFeed;

        /// <summary>
        /// Рынок
        /// </summary>
        [DataMember]
        public string Exchange;

        /// <summary>
        /// Код инструмента
        /// </summary>
        [DataMember]
        public string Symbol; 
        
        /// <summary>
        /// Instrument's type
        /// </summary>  
        [DataMember]
        public Instrument Type;


        /// <summary>
        /// Equals, both operators and GetHashCode are kept out of inlining by this attribute.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            // Anything that is not a SymbolItem, null included, compares unequal; a subclass
            // instance still passes the cast and compares by these fields.
            SymbolItem si = obj as SymbolItem;
            if ((object)si == null)
                return false;
            // Exchange is left out on purpose of this comparison, so two items from the same feed
            // with the same symbol and type are equal even when their Exchange differs.
            return 
                (DataFeed == si.DataFeed) &&
                (Symbol == si.Symbol) &&
                (Type == si.Type);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool operator ==(SymbolItem a, SymbolItem b) 
        {
            // A null left side gives true only when the right side is also null.
            if ((object)a == null)
                return (object)b == null;
            // With a non-null left side and a null right side, Equals returns false.
            return a.Equals(b);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool operator !=(SymbolItem a, SymbolItem b)
        {
            // Because == is true for two nulls, != is false when both sides are null.
            return !(a == b);            
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // The hash is built from the same three fields Equals compares, so equal items always
            // land in the same bucket; Exchange must stay out here as long as Equals ignores it.
            // Null DataFeed and Symbol are hashed as empty text, so a null field and an empty
            // field give the same hash. Fields are joined with no separator, so feed "AB" with
            // symbol "C" and feed "A" with symbol "BC" hash alike, which only costs extra Equals
            // calls.
            return string.Format("{0}{1}{2}",DataFeed??string.Empty, Symbol??string.Empty, Type).GetHashCode();
           }
    }

    [DataContract]
    public class HistoryParameters
    {
        /// <summary>
        /// Parameterless constructor for callers that set the properties one by one.
        /// </summary>
        public HistoryParameters()
        {
        }

        public HistoryParameters(string requestId, SymbolItem symbol, Periodicity periodicity, int interval, int bars)
        {
            Id = requestId;
            Symbol = symbol;
            Periodicity = periodicity;
            Interval = interval;
            BarsCount = bars;
        }

        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public SymbolItem Symbol { get; set; }
        [DataMember]
        public Periodicity Periodicity { get; set; }
        [DataMember]
        public int Interval { get; set; }
        /// <summary>
        /// From and To are fields rather than properties but are serialized the same way; the
        /// constructor with arguments leaves them at DateTime default.
        /// </summary>
        [DataMember]
        public DateTime From;
        [DataMember]
        public DateTime To;
        [DataMember]
        public int BarsCount { get; set; }

        /// <summary>
        /// Not a data member, so TimeFrame is never sent over the wire and arrives as its default
        /// on the other side.
        /// </summary>
        public GALNOTIA.Common.Enums.TimeFrame TimeFrame { get; set; }
    }

    /// <summary>
    /// Bar. OHLCV
    /// </summary>
    [DataContract]    
    public class Bar
    {
        [DataMember]
        public DateTime Date { get; set; }
        [DataMember]
        public double Open { get ; set ; }
        [DataMember]
        public double High { get; set; }
        [DataMember]
        public double Low { get ; set ; }
        [DataMember]
        public double Close { get ; set ; }
        [DataMember]
        public double Volume { get ; set ; }
    }
    
    /// <summary>
    /// LastPrice/Tick
    /// </summary>
    [DataContract]
    public class Tick
    {
        [DataMember]
        public SymbolItem Symbol { get; set; }

        [DataMember]
        public DateTime Date { get ; set; }
        [DataMember]
        public double Price { get ; set ; }
        [DataMember]
        public double Volume { get ; set ; }

        [DataMember]
        public double Bid { get; set; }
        [DataMember]
        public double BidSize { get ; set ; }
        [DataMember]
        public double Ask { get; set; }
        [DataMember]
        public double AskSize { get; set; }
    }
    
    /// <summary>
    /// Информация о сервере котировок
    /// </summary>
    [DataContract]
    public class DataFeed
    {
        /// <summary>
        /// Имя
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        
        /// <summary>
        /// Биржи на данном фиде
        /// </summary>
        [DataMember]
        public List<ExchangeInfo> Markets { get; set; }
    }
    
    /// <summary>
    /// Carries no DataContract attribute, so it pairs a tick with its subscriber names inside the
    /// process rather than as a message.
    /// </summary>
    public class Level1Subscribers
    {
        public Tick Tick { get; set; }
        public List<string> Subscribers { get; set; }
    }
        
    /// <summary>
    /// Messages for server requests
    /// </summary>
    [DataContract]
    [KnownType(typeof(HeartbeatRequest))]
    [KnownType(typeof(DataFeedListRequest))]
    [KnownType(typeof(SubscribeRequest))]
    [KnownType(typeof(UnsubscribeRequest))]
    [KnownType(typeof(HistoryRequest))]

    public class RequestMessage
    {
        /// <summary>
        /// User is excluded from serialization, so a request that crosses the network arrives with
        /// User null and must be filled by the receiving side.
        /// </summary>
        [IgnoreDataMember]
        public IUserInfo User { get; set; }
    }

    /// <summary>
    /// heartbeat
    /// </summary>
    [DataContract]
    public class HeartbeatRequest : RequestMessage
    {
        /// <summary>
        /// No parameterless constructor is declared; DataContractSerializer does not call
        /// constructors when it reads, so deserialization still works.
        /// </summary>
        public HeartbeatRequest(string aText)
        {
            Text = aText;
        }
        [DataMember]
        public string Text { get; set; }
    }

    /// <summary>
    /// login
    /// </summary>
    [DataContract]
    public class LoginRequest : RequestMessage
    {
        public LoginRequest(string aLogin, string aPassword)
        {
            Login = aLogin;
            Password = aPassword;
        }
        /// <summary>
        /// Логин
        /// </summary>
        [DataMember]
        public string Login;
        /// <summary>
        /// Пароль
        /// </summary>
        [DataMember]
        public string Password;
    }

    /// <summary>
    /// Запрос на получение списка доступных фидов
    /// Подраузмевается что может быть более одног сервера 
    /// с L1 котировками и они могут быть разными по скорости
    /// итд. данный запрос как раз получает информацию о том
    /// доступные серверы для запроса qutes
    /// </summary>
    [DataContract]
    public class DataFeedListRequest : RequestMessage
    {
        public DataFeedListRequest()
        {
        }
    }

    /// <summary>
    /// Запрос на получение котировок
    /// </summary>
    [DataContract]
    public class SubscribeRequest : RequestMessage
    {
        /// <summary>
        /// Получить котыровку. Один запрос - одна котировка.
        /// </summary>        
        public SubscribeRequest(SymbolItem aSymbol)
        {
            // One request covers exactly one symbol; subscribing to several means sending several
            // requests.
            Symbol = aSymbol;
        }
        
        [DataMember]
        public SymbolItem Symbol { get; set; }
    }

    /// <summary>
    /// Отписка на данный уникальный id 
    /// между activeresponse-ами таким образом не дублируется 
    /// вся информация о  одних и тех же инструментах 
    /// </summary>
    [DataContract]
    public class UnsubscribeRequest : RequestMessage
    {
        public UnsubscribeRequest(SymbolItem aSymbol)
        {
            Symbol = aSymbol;
        }
        [DataMember]
        public SymbolItem Symbol { get; set; }
    }

    /// <summary>
    /// Получить бар/свечку
    /// </summary>
    [DataContract]
    public class HistoryRequest : RequestMessage
    {
        public HistoryRequest(HistoryParameters aSelection)
        {
            // All history parameters travel inside Selection; a null Selection is stored as is.
            Selection = aSelection;
        }

        /// <summary>
        /// Достаточно адресной информации а также инструмента
        /// и первого и последнего бара. По этой информации
        /// определяется что от нас требуется.
        /// Подробности в классе HistoryParameters
        /// </summary>        
        [DataMember]
        public HistoryParameters Selection { get; set; }
    }

    
    /// <summary>
    /// Messages for sever.
    /// </summary>
    [DataContract]
    [KnownType(typeof(NewTickResponse))]
    [KnownType(typeof(DataFeedListResponse))]
    [KnownType(typeof(HistoryResponse))]
    [KnownType(typeof(HeartbeatResponse))]
    [KnownType(typeof(ErrorInfo))]
    public class ResponseMessage
    {
        /// <summary>
        /// Unlike RequestMessage, User here is not marked ignored; since the class uses
        /// DataContract, members without DataMember are not serialized either.
        /// </summary>
        public IUserInfo User { get; set; }
    }

    [DataContract]
    public class ErrorInfo : ResponseMessage
    {
        /// <summary>
        /// Only the exception message is kept; type and stack trace are dropped, and a null
        /// exception throws here.
        /// </summary>
        public ErrorInfo(Exception e)
        {
            Error = e.Message;
        }
        [DataMember]
        public string Error { get; set; }
    }
}
