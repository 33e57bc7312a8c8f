/*
 * Wraps a single clientSocket in static state so the rest of the client can connect, send and
 * receive without holding the socket itself. ConnectServer replaces a dead socket and routes its
 * close and error callbacks to this class's events. pre_Decode pulls decoded messages and raises
 * event_MessageArrivaled for each one. Outgoing headers take the uid and token that were stored
 * beforehand, and Clear tears down the socket and resets those values.
 */
using UnityEngine;
using System;
using System.Net.Sockets;

public static class MessageManage
{
    private static clientSocket Socket;
    public static int MessageUid;
    public static int MessageToken;
    private static int SendMessageCount;

    public static event Event_Socket_Close event_Socket_Close;
    public static event Event_Socket_Error event_Socket_Error;
    public static event Event_MessageArrivaled event_MessageArrivaled;

    public static bool IsConnected
    {
        get
        {
            // A null socket, or an exception while reading Connected, is reported as disconnected,
            // so callers never see that exception.
            if (Socket == null)
            {
                return false;
            }
            bool connected;
            try
            {
                connected = Socket.Connected;
            }
            catch (System.Exception e)
            {
                Debug.Log("IsConnected Exception=" + e.Message.ToString());
                connected = false;
            }
            return connected;
        }
    }

    public static void Clear()
    {
        if (Socket != null)
        {
            CloseSocket();
        }
        Socket = null;
        MessageUid = 0;
        MessageToken = 0;
        SendMessageCount = 0;
    }

    public static void SetMessageUid(int Uid)
    {
        MessageUid = Uid;
    }

    public static void SetMessageToken(int Token)
    {
        MessageToken = Token;
    }

    public static bool ConnectServer(string ip, int port, int socketKey)
    {
        Debug.Log("ConnectServerBefore=" + IsConnected + ",ip=" + ip);
        // A socket that is still connected is kept, and true is returned even if ip or port
        // differ. Otherwise the old socket's handlers are detached before it is dropped, so late
        // callbacks from it stop reaching these events; errors while disconnecting it are ignored.
        if (!IsConnected)
        {
            if (Socket != null)
            {
                try
                {
                    Socket.SocketClose -= Socket_SocketClose;
                    Socket.SocketError -= Socket_SocketError;
                    Socket.DisConnect();
                }
                catch (System.Exception)
                {
                }
            }
            Socket = new clientSocket(ip, port, socketKey);
            Debug.Log("ConnectServer:IP=" + Socket.Address + ",Port :" + Socket.Port + ",Socketkey=" + Socket.MyIndex);
        }

        if (Socket.Connected)
        {
            return true;
        }

        Debug.Log("ConnectServer:IP=" + Socket.Address + ",Port :" + Socket.Port + ",Socketkey=" + Socket.MyIndex);
        // Handlers are attached after SockConnect, and the result is whatever the connection state
        // reports at that moment.
        Socket.SockConnect();
        Socket.SocketClose += Socket_SocketClose;
        Socket.SocketError += Socket_SocketError;
        return IsConnected;
    }

    private static void Socket_SocketClose(clientSocket socket)
    {
        Debug.Log("Socket_SocketClose");
        if (event_Socket_Close != null)
        {
            event_Socket_Close(0);
        }
    }

    private static void Socket_SocketError(clientSocket socket, string Error)
    {
        Debug.Log("Socket_SocketError,socketKey=" + socket.MyIndex + ",Error = " + Error + ",Available=" + socket.Available);
        if (event_Socket_Error != null)
        {
            event_Socket_Error(socket, Error);
        }
    }

    public static void pre_Decode()
    {
        if (Socket != null)
        {
            int count = 0;
            // Handles at most 5 messages per call, so a backlog is spread over several calls. The
            // Socket null checks end the loop if a handler clears the connection partway through a
            // batch.
            for (MessageDate msg = Socket.pre_Decode(); msg != null && Socket != null; msg = Socket?.pre_Decode())
            {
                Debug.Log("DecodeMsg_" + msg.MessageCmd + "_" + msg.MessageSCmd + ",size= " + msg.MessageSize.ToString() + "  order = " + msg.MessageOrder.ToString() + " time=" + DateTime.Now.ToString());
                if (event_MessageArrivaled != null)
                {
                    event_MessageArrivaled(msg);
                }
                count++;
                if (count >= 5)
                {
                    break;
                }
            }
        }
    }

    public static void InitMessageHead(MessageDate Msg, ushort cmd, ushort scmd)
    {
        // The uid and token are read at this moment, so SetMessageUid and SetMessageToken must run
        // before headers are built.
        Msg.InitMessageHead(cmd, scmd, 1024, MessageUid, MessageToken);
    }

    public static int SendMessage(MessageDate msg)
    {
        if (!IsConnected)
        {
            return -1;
        }
        // During replay only messages with command 100 or sub-command 1 are sent; any other
        // message returns -1, the same as when disconnected.
        if (ReplayCtrl.Self.IsReplay && msg.MessageCmd != 100 && msg.MessageSCmd != 1)
        {
            return -1;
        }
        try
        {
            Socket.SendMessage(msg);
        }
        catch (System.Exception e)
        {
            // A failed send closes the socket and starts a reconnect but still returns 0, so
            // callers cannot tell it from a success by the result.
            Socket.Close();
            Debug.Log(string.Format("SendMessage_{0}_{1},fail={2}", msg.MessageCmd, msg.MessageSCmd, e));
            MessageLogic.instance.StartReconnectGame();
            return 0;
        }
        // Counts only sends that did not throw; Clear resets it.
        SendMessageCount++;
        Debug.Log(string.Format("SendMessage_{0}_{1},sizeof={2},order={3}, time={4}", msg.MessageCmd, msg.MessageSCmd, msg.MessageSize, msg.MessageOrder, DateTime.Now));
        return 0;
    }

    public static void CloseSocket()
    {
        Debug.Log("Client CloseSocket");
        if (Socket != null)
        {
            Socket.DisConnect();
        }
    }

    private static int ConvertDateTimeInt(DateTime time)
    {
        // Gives the whole seconds since the Unix epoch taken in local time, so a time one hour
        // after that point gives 3600.
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        return (int)(time - startTime).TotalSeconds;
    }
}
