using System.IO;
using System.Xml.Serialization;

namespace GALNOTIA.ViewModels.Helpers
{
    /// <summary>
    /// Stores settings objects as XML bytes, the form the settings keep them in.
    /// </summary>
    public static class SerializerHelper
    {
        public static byte[] XmlSerialize<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                new XmlSerializer(typeof(T)).Serialize(stream, value);
                return stream.ToArray();
            }
        }

        public static T XmlDeserialize<T>(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
