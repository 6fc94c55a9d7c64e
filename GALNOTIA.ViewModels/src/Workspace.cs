/*
 * Protobuf root that holds the layout bytes and the ViewWorkspace entries keyed by string id; both
 * start empty, not null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GALNOTIA.ViewModels
{
    [ProtoContract]
    public class Workspace
    {
        public Workspace()
        {
            Layout = new byte[0];
            IdToType = new Dictionary<string, ViewWorkspace>();
        }

        [ProtoMember(1)]
        public byte[] Layout { get; set; }

        [ProtoMember(2)]
        public Dictionary<string, ViewWorkspace> IdToType { get; set; } 
    }
}
