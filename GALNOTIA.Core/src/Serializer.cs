namespace GALNOTIA.Core
{
    using System.IO;
    using GALNOTIA.Interfaces;

    /// <summary>
    /// protobuf-net serializer. Serialize takes the contract of the object's runtime type, so a
    /// value held as an interface is written as its class.
    /// </summary>
    public class Serializer : ISerializer
    {
        public byte[] Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                ProtoBuf.Meta.RuntimeTypeModel.Default.Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        public T Deserialize<T>(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                return ProtoBuf.Serializer.Deserialize<T>(stream);
            }
        }
    }
}
