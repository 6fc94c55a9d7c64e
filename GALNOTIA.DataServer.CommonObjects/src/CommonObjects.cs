/*
 * Defines the reply messages a data server serializes with DataContractSerializer: heartbeat text,
 * empty login and logout replies, a data feed list, history bars with an ID and Tail flag, and
 * tick lists. These derive from ResponseMessage. Only members marked DataMember go into the
 * serialized message. DataServerException carries an error reason, and GetHistoryCtx holds the
 * inputs and results for one history request.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Runtime.Serialization;

namespace GALNOTIA.DataServer.CommonObjects
{
    [DataContract]
    public class HeartbeatResponse : ResponseMessage
    {
        [DataMember]
        public string Text
        {
            get;
            set;
        }

        public HeartbeatResponse(string aText)
        {
            Text = aText;
        }
    }

    [DataContract]
    public class LoginResponse : ResponseMessage
    {
        public LoginResponse() : base()
        {

        }
        
    }
    
    [DataContract]
    public class LogoutResponse : ResponseMessage
    {
        public string Login { get; set; }
        
        public LogoutResponse(): base()
        {

        }
    }
    
    
    [DataContract]
    public class DataFeedListResponse : ResponseMessage
    {
        [DataMember]
        public List<DataFeed> DataFeeds
        {
            get; set;
        }

        public DataFeedListResponse(): base()
        {

        }
    }
    [DataContract]
    public class HistoryResponse : ResponseMessage
    {
        [DataMember]
        public string ID
        {
            get; set;
        }
        
        [DataMember]
        public List<Bar> Bars
        {
            get; set;
        }

        [DataMember]
        public bool Tail { get; set; }

        public HistoryResponse() : base()
        {
        }
    }

    [DataContract]
    public class NewTickResponse : ResponseMessage
    {
        [DataMember]
        public List<Tick> Tick
        {
            get;
            set;
        }
        public NewTickResponse() : base()
        {

        }
    }
      
    /// <summary>
    /// Carries only a reason string. It does not derive from Exception, so it is sent as data
    /// rather than thrown.
    /// </summary>
    [DataContract]
    public class DataServerException
    {
        [DataMember]
        public string Reason
        {
            get;
            set;
        }

        
        public DataServerException(string aMessage)
        {
            Reason = aMessage;
        }
    }
    
    
    /// <summary>
    /// Has no DataContract, so it is never part of a serialized message. Its public fields keep a
    /// request together with its data feed, FromF/ToF range, MaxBars, Interval and Bars list.
    /// </summary>
    public class GetHistoryCtx
    {
        public HistoryRequest Request;
        public List<Bar> Bars;
        public DateTime FromF;
        public DateTime ToF;
        public IDataFeed DataFeed;
        public int MaxBars;
        public int Interval;
    }
}
