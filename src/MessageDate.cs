using System;
using System.Buffers.Binary;
using System.Text;

/// <summary>
/// One socket message ("Date" means data). On the wire: a 16-byte little-endian header
/// (cmd u16, scmd u16, size u16, order u16, uid i32, token i32) followed by MessageSize payload
/// bytes. WriteDate appends at MessageSize; the Read methods take fields in sequence from the
/// start of the payload and cannot rewind.
/// </summary>
public class MessageDate
{
    public const int HeadSize = 16;

    public ushort MessageCmd;
    public ushort MessageSCmd;
    public ushort MessageSize;
    public ushort MessageOrder;
    public int MessageUid;
    public int MessageToken;
    public byte[] MessageValue;

    private int readIndex;

    /// <summary>
    /// Sets the header and allocates a payload buffer of length bytes; the length is not sent.
    /// </summary>
    public void InitMessageHead(ushort cmd, ushort scmd, int length, int uid, int token)
    {
        MessageCmd = cmd;
        MessageSCmd = scmd;
        MessageUid = uid;
        MessageToken = token;
        MessageValue = new byte[length];
        MessageSize = 0;
        readIndex = 0;
    }

    public void WriteDate(byte value)
    {
        MessageValue[MessageSize++] = value;
    }

    public byte ReadByte()
    {
        return MessageValue[readIndex++];
    }

    public short ReadInt16()
    {
        short value = BinaryPrimitives.ReadInt16LittleEndian(MessageValue.AsSpan(readIndex));
        readIndex += 2;
        return value;
    }

    public int ReadInt32()
    {
        int value = BinaryPrimitives.ReadInt32LittleEndian(MessageValue.AsSpan(readIndex));
        readIndex += 4;
        return value;
    }

    public long ReadInt64()
    {
        long value = BinaryPrimitives.ReadInt64LittleEndian(MessageValue.AsSpan(readIndex));
        readIndex += 8;
        return value;
    }

    /// <summary>
    /// Reads a fixed slot of length bytes; the NUL padding is returned with the text.
    /// </summary>
    public string ReadUTf8String(int length)
    {
        string value = Encoding.UTF8.GetString(MessageValue, readIndex, length);
        readIndex += length;
        return value;
    }

    /// <summary>
    /// Fills the whole of data from the payload.
    /// </summary>
    public void ReadDate(ref byte[] data)
    {
        Array.Copy(MessageValue, readIndex, data, 0, data.Length);
        readIndex += data.Length;
    }

    /// <summary>
    /// The header followed by the first MessageSize payload bytes, as sent.
    /// </summary>
    public byte[] ToBytes()
    {
        byte[] bytes = new byte[HeadSize + MessageSize];
        BinaryPrimitives.WriteUInt16LittleEndian(bytes.AsSpan(0), MessageCmd);
        BinaryPrimitives.WriteUInt16LittleEndian(bytes.AsSpan(2), MessageSCmd);
        BinaryPrimitives.WriteUInt16LittleEndian(bytes.AsSpan(4), MessageSize);
        BinaryPrimitives.WriteUInt16LittleEndian(bytes.AsSpan(6), MessageOrder);
        BinaryPrimitives.WriteInt32LittleEndian(bytes.AsSpan(8), MessageUid);
        BinaryPrimitives.WriteInt32LittleEndian(bytes.AsSpan(12), MessageToken);
        Array.Copy(MessageValue, 0, bytes, HeadSize, MessageSize);
        return bytes;
    }

    /// <summary>
    /// A received message from its 16 header bytes, with an empty payload buffer of MessageSize
    /// bytes for the caller to fill.
    /// </summary>
    public static MessageDate FromHead(byte[] head)
    {
        MessageDate msg = new MessageDate();
        msg.MessageCmd = BinaryPrimitives.ReadUInt16LittleEndian(head.AsSpan(0));
        msg.MessageSCmd = BinaryPrimitives.ReadUInt16LittleEndian(head.AsSpan(2));
        msg.MessageSize = BinaryPrimitives.ReadUInt16LittleEndian(head.AsSpan(4));
        msg.MessageOrder = BinaryPrimitives.ReadUInt16LittleEndian(head.AsSpan(6));
        msg.MessageUid = BinaryPrimitives.ReadInt32LittleEndian(head.AsSpan(8));
        msg.MessageToken = BinaryPrimitives.ReadInt32LittleEndian(head.AsSpan(12));
        msg.MessageValue = new byte[msg.MessageSize];
        return msg;
    }

    /// <summary>
    /// Password hash for the registration forms: MD5 of the UTF-8 text as 32 lowercase hex digits.
    /// </summary>
    public static string JalrevexPwdMd5(string text)
    {
        return GameSDK.Md5(text);
    }
}
