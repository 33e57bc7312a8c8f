/*
 * Deserializes a complete byte array into a T with protobuf-net through a MemoryStream.
 */
using System.IO;

public static class ProtobufWrap
{
    public static T Deserialize<T>(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream(data))
        {
            return ProtoBuf.Serializer.Deserialize<T>(ms);
        }
    }
}
