using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;
using static Harness;

public class ProtocolTests
{
    const string Account = "xxp-30000010001";

    // A bare peer on the test's address (beside the harness's stand-in server): it shows the header too.
    sealed class Peer : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Parse(Harness.Host), 4001);
        TcpClient client;

        public Peer()
        {
            listener.Start();
        }

        public void Accept(Harness h)
        {
            h.RunUntil(() => listener.Pending());
            client = listener.AcceptTcpClient();
        }

        // The next frame as "cmd_scmd order uid token payloadhex".
        public string Read(Harness h)
        {
            h.RunUntil(() => client.Available >= 16);
            BinaryReader r = new BinaryReader(client.GetStream());
            string head = r.ReadUInt16() + "_" + r.ReadUInt16();
            int size = r.ReadUInt16();
            return head + " " + r.ReadUInt16() + " " + r.ReadInt32() + " " + r.ReadInt32() + " " + Hex(r.ReadBytes(size));
        }

        public void Write(ushort cmd, ushort scmd, params object[] fields)
        {
            MemoryStream body = new MemoryStream();
            BinaryWriter w = new BinaryWriter(body);
            foreach (object f in fields)
            {
                if (f is byte b) w.Write(b);
                else if (f is int i) w.Write(i);
                else if (f is long l) w.Write(l);
                else w.Write((byte[])f);
            }
            byte[] payload = body.ToArray();
            MemoryStream frame = new MemoryStream();
            BinaryWriter fw = new BinaryWriter(frame);
            fw.Write(cmd);
            fw.Write(scmd);
            fw.Write((ushort)payload.Length);
            fw.Write(new byte[10]);
            fw.Write(payload);
            client.GetStream().Write(frame.ToArray());
        }

        public void Close()
        {
            client.Close();
        }

        public void Dispose()
        {
            client?.Close();
            listener.Stop();
        }
    }

    static byte[] Text(string s, int size)
    {
        return Convert.FromHexString(Harness.Hex(s, size));
    }

    // The login server of the version answer is the given port; the stored account logs in at the next frames.
    static Harness Start(int port)
    {
        Harness h = new Harness(login: false, version: Harness.Version.Replace("\"4000\"", "\"" + port + "\""));
        PlayerPrefs.SetString(Harness.Host + "_1_VISITORUID", Account);
        PlayerPrefs.SetString(Harness.Host + "_1_VISITORPWD", "123456");
        return h;
    }

    // A GameMsg sender's frame (header with uid/token, fields); frames from the peer come out of
    // pre_Decode in order, 5 a call, fields readable in order; the peer closing raises event_Socket_Close.
    [Fact]
    public void FramesBothWaysAndTheCloseEvent()
    {
        using (Harness h = new Harness(login: false))
        using (Peer peer = new Peer())
        {
            Assert.True(MessageManage.ConnectServer(Harness.Host, 4001, 1));
            peer.Accept(h);
            MessageManage.SetMessageUid(12);
            MessageManage.SetMessageToken(34);
            GameMsg.Self.SendMsg_4_57(114.25, 30.5, "武汉");
            Assert.Equal("4_57 0 12 34 " + Hex(BitConverter.GetBytes(114.25)) + Hex(BitConverter.GetBytes(30.5)) + Harness.Hex("武汉", 36), peer.Read(h));

            List<string> got = new List<string>();
            int closed = 0;
            MessageManage.event_MessageArrivaled += m => got.Add(m.MessageCmd + "_" + m.MessageSCmd + " " + m.ReadByte() + " " + m.ReadInt32() + " " + m.ReadInt64() + " " + m.ReadUTf8String(8).TrimEnd('\0'));
            MessageManage.event_Socket_Close += code => Interlocked.Increment(ref closed);
            for (int i = 0; i < 7; i++)
            {
                peer.Write(9, (ushort)i, (byte)i, 1000 + i, -5000000000L * i, Text("m" + i, 8));
            }
            Thread.Sleep(300);
            MessageManage.pre_Decode();
            Assert.Equal(5, got.Count);
            MessageManage.pre_Decode();
            Assert.Equal(7, got.Count);
            Assert.Equal("9_0 0 1000 0 m0", got[0]);
            Assert.Equal("9_6 6 1006 -30000000000 m6", got[6]);

            peer.Close();
            h.RunUntil(() => closed == 1);
        }
    }

    // A refused connection leaves the client unconnected with the failure box; its button
    // gives the login button back.
    [Fact]
    public void RefusedConnectionShowsTheFailureBox()
    {
        using (Harness h = Start(4002))
        {
            h.RunUntil(() => h.Shown("UI Root/UIMsgInfo"));
            Assert.False(MessageManage.IsConnected);
            Assert.Contains("网络连接失败", h.Label("UI Root/UIMsgInfo/Msg"));
            Assert.False(h.Shown("UI Root/UILogin/Bottom/wechat"));
            h.Do("click UI Root/UIMsgInfo/btnQueryCenter");
            Assert.True(h.Shown("UI Root/UILogin/Bottom/wechat"));
        }
    }

    // The login request (account, password, game id); the reply fills Desk.Me, raises
    // event_LoginGame and sets the uid/token of later headers; a closed link connects and logs in again.
    [Fact]
    public void LoginSetsTheHeadersAndReconnectsAfterAClose()
    {
        using (Harness h = Start(4001))
        using (Peer peer = new Peer())
        {
            Player loggedIn = null;
            MessageLogic.event_LoginGame += (ret, p) => loggedIn = ret == 1 ? p : null;
            peer.Accept(h);
            string request = Harness.Hex(Account, 36) + Harness.Hex("123456", 36) + Hex(BitConverter.GetBytes(GameConfig.GameId));
            Assert.Equal("1_1 0 0 0 " + request, peer.Read(h));
            peer.Write(1, 1, (byte)0, 10001, 777, Text("玩家10001", 36), (byte)2, 10L, 1700000000, 2130706433, 3, 2, 0L, (byte)0);
            h.RunUntil(() => h.Shown("UI Root/UIHall"));
            Assert.Same(Desk.Me, loggedIn);
            Assert.Equal((10001, "玩家10001", (byte)2, 10L, 5), (Desk.Me.m_Uid, Desk.Me.Nick, Desk.Me.Usex, Desk.Me.FangCard, Desk.Me.GameAllNum));
            MessageLogic.SendOffline_2_109();
            Assert.Equal("2_109 1 10001 777 ", peer.Read(h));

            peer.Close();
            peer.Accept(h);
            string again = peer.Read(h);
            Assert.StartsWith("1_1 ", again);
            Assert.EndsWith(" " + request, again);
        }
    }

    // A failed login (ret = ErrCode 7) shows the error text and gives the login button back.
    [Fact]
    public void FailedLoginShowsTheErrorAndTheLoginButton()
    {
        using (Harness h = Start(4001))
        using (Peer peer = new Peer())
        {
            peer.Accept(h);
            peer.Read(h);
            peer.Write(1, 1, (byte)ErrCode.RET_USER_WRONG_OSSTATE);
            h.RunUntil(() => h.Shown("UI Root/UIMsgInfo"));
            Assert.Contains("用户状态错误", h.Label("UI Root/UIMsgInfo/Msg"));
            Assert.True(h.Shown("UI Root/UILogin/Bottom/wechat"));
            Assert.False(h.Shown("UI Root/UIHall"));
        }
    }
}
