/*
 * Protobuf record of one tab's type and its serialized state; defaults to TabType.Other and an
 * empty, non-null byte array.
 */
using GALNOTIA.Interfaces.UserCode;
using ProtoBuf;

namespace GALNOTIA.ViewModels
{
    [ProtoContract]
    public class ViewWorkspace
    {
        public ViewWorkspace()
        {
            TabType = TabType.Other;
            TabWorkspace = new byte[0];
        }

        [ProtoMember(1)]
        public TabType TabType { get; set; }

        [ProtoMember(2)]
        public byte[] TabWorkspace { get; set; }
    }
}
