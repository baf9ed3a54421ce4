/*
 * Turns an object into protobuf bytes through an in-memory stream, and reads such bytes back into
 * a T; read with the same T that was written.
 */
using System.IO;

namespace ProtobufNet
{
    /// <summary>
    /// protobuf编解码
    /// </summary>
    public static class ProtobufCodec
    {
        public static byte[] Serialize<T>(T obj)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        public static T DeSerialize<T>(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                return ProtoBuf.Serializer.Deserialize<T>(stream);
            }
        }
    }
}
