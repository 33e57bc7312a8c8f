using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// The game server connection. The constructor only stores the address; SockConnect connects and
/// starts a background thread that reads whole messages (16-byte header + MessageSize bytes) into
/// a queue, which pre_Decode empties one message per call on the main thread. SocketClose and
/// SocketError are raised on that thread, then the client is closed; DisConnect raises neither.
/// </summary>
public class clientSocket : TcpClient
{
    public string Address { get; private set; }
    public int Port { get; private set; }
    public int MyIndex { get; private set; }

    public event Action<clientSocket> SocketClose;
    public event Event_Socket_Error SocketError;

    private readonly Queue<MessageDate> received = new Queue<MessageDate>();
    private ushort sendOrder;
    private volatile bool closing;

    public clientSocket(string ip, int port, int socketKey)
    {
        Address = ip;
        Port = port;
        MyIndex = socketKey;
    }

    /// <summary>
    /// Connects synchronously (host name or address); throws when the connect fails.
    /// </summary>
    public void SockConnect()
    {
        Connect(Address, Port);
        Thread thread = new Thread(Receive);
        thread.IsBackground = true;
        thread.Start();
    }

    private void Receive()
    {
        string error = null;
        try
        {
            NetworkStream stream = GetStream();
            byte[] head = new byte[MessageDate.HeadSize];
            while (stream.ReadAtLeast(head, head.Length, false) == head.Length)
            {
                MessageDate msg = MessageDate.FromHead(head);
                if (stream.ReadAtLeast(msg.MessageValue, msg.MessageValue.Length, false) < msg.MessageValue.Length)
                {
                    break;
                }
                lock (received)
                {
                    received.Enqueue(msg);
                }
            }
        }
        catch (Exception e)
        {
            error = e.Message;
        }
        if (!closing)
        {
            if (error == null)
            {
                if (SocketClose != null)
                {
                    SocketClose(this);
                }
            }
            else if (SocketError != null)
            {
                SocketError(this, error);
            }
        }
        Close();
    }

    /// <summary>
    /// The next whole message received, or null when none is waiting.
    /// </summary>
    public MessageDate pre_Decode()
    {
        lock (received)
        {
            return received.Count > 0 ? received.Dequeue() : null;
        }
    }

    /// <summary>
    /// Stamps the send order and writes the message; throws when the write fails.
    /// </summary>
    public void SendMessage(MessageDate msg)
    {
        msg.MessageOrder = sendOrder++;
        byte[] bytes = msg.ToBytes();
        GetStream().Write(bytes, 0, bytes.Length);
    }

    public void DisConnect()
    {
        closing = true;
        Close();
    }
}
