using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/*
 * Login, hall and desk messages (main commands 1, 2 and 3). cmd 4 belongs to GameMsg.
 * Every message is the MessageDate header + payload; fields in this order, little-endian:
 *   b = u8, i = i32, l = i64, sN = UTF-8 text NUL-padded to N bytes.
 * ret: 0 = OK, any other value is an ErrCode (HallMsgBox.GetErrcodeString); fields after a
 * failed ret are not sent.
 *
 * Blocks used below:
 *   PLAYER = site b, uid i, nick s36, sex b, state b, coin0 l, coin1 l, ip i, city s36,
 *            winNum i, loseNum i, registerTime i
 *   DESK   = deskId i, tableKey s6, coinType b, mjPlayType b, baseRate i,
 *            mySite b (255 = observer), n b, n x PLAYER (every seated player, the local one too)
 *   RANK   = uid i, nick s36, rankId i, jifen i, haveJoin b, canJoin b, rewardnum i, jftime i,
 *            nextApplyCost i, currMatchJf i, totalJoinPlayer i
 *   MATCH  = agentId i, matchId i, matchName s36, matchState b, matchCost i, matchType b,
 *            joinPlayer i, leftTime i, maxJoinMatch b, haveJoinMatch b
 *
 * cmd_scmd  dir  fields
 * 1_1       C>S  userid s36, pwd s36, gameid i (GameSDK.GetGameServerId())
 * 1_1       S>C  ret b, uid i, token i, nick s36, sex b, fangCard l, registerTime i, ip i,
 *                winNum i, loseNum i, agentId l, inDesk b (1: still at a desk, DESK follows as 3_1)
 * 2_11      C>S  type b, roomIndex i, p3 i, p4 b, p5 b, p6 i          (type 2 = leave room)
 * 2_11      S>C  type b, ret b                                        (leave OK: back to the hall)
 * 2_106     C>S  tableKey s6                                          (join a friend desk)
 * 2_106     S>C  ret b, DESK
 * 2_107     C>S  seat b                                               (an observer sits down)
 * 2_107     S>C  ret b, DESK
 * 2_108     C>S  -                                                    (leave the friend room)
 * 2_108     S>C  ret b                                                (OK: back to the hall)
 * 2_109     C>S  -                                                    (query room cards)
 * 2_109     S>C  fangCard l
 * 2_200     C>S  type i                                               (match list)
 * 2_200     S>C  n b, n x MATCH
 * 2_201     C>S  matchId i                                            (match detail)
 * 2_201     S>C  name s36, beginTime i, endTime i, applyCost i, wanfa b, content s128
 * 2_202     C>S  matchId i                                            (match rewards)
 * 2_202     S>C  n b, n x (begin i, end i, reward i)
 * 2_203     C>S  type b, matchId i, pageNo i                          (rank page; 1 hall, 2 in match)
 * 2_203     S>C  type b, my RANK, n b, n x RANK
 * 2_204     C>S  type b, matchId i                                    (1 sign up and enter, 2 quit)
 * 2_204     S>C  type b, ret b, type 1 only: matchId i, roomIndex i, mjPlayType b, diJin i,
 *                roomName s36
 * 2_205     S>C  my RANK                                              (push: match result)
 * 3_1       C>S  opt b, deskId i, pwd i, flag i                       (opt ClientMsg.*: leave or sit)
 * 3_1       S>C  opt b, ret b, DESK unless opt = ClientMsg.MSG_RETURN_ROOM (left the desk)
 * 3_2       S>C  n b, n x PLAYER                                      (push: the desk's players)
 * 3_10      C>S  type1 b, type2 b, range i, val i, msg s128           (chat)
 * 3_10      C>S  type1 b, type2 b, para i, uid i, siteId b, msg s128  (tool thrown at a player)
 * 3_10      S>C  type1 b, type2 b, range b, siteId b, toSite b, val i, msg s128 (broadcast)
 * 3_72      C>S  -                                                    (ask to disband)
 * 3_72      S>C  site b, seconds i                                    (push: someone asked)
 * 3_73      C>S  agree b                                              (1 agree, 0 refuse)
 * 3_73      S>C  site b, agree b                                      (push: a vote)
 */

/// <summary>
/// Login, hall and desk hub: drives the connection, pumps MessageManage every frame, re-raises
/// every message for GameMsg, and decodes main commands 1 to 3 itself.
/// </summary>
public class MessageLogic : MonoBehaviour
{
    public static MessageLogic instance;
    public static MyInifo MyGameInfo = new MyInifo();
    public static CurrGameView CurrView = CurrGameView.Login;
    public static bool IsDeskOwner;
    public static bool IsUrlLogin;
    public static bool isClickChuPai;
    public static bool isOpenShot;
    public static int m_pwd;
    public static int m_flag;
    public static int m_LoginState;
    public static int frost_times;
    public static string mylocation = string.Empty;
    public static string frost_Coin = string.Empty;
    public static HuPaiSet hupaiSet;
    // Seconds ServerConnecter waits for the connect thread.
    public static float ConnOutTime = 10f;

    public static bool IsInGameing
    {
        get { return m_LoginState == (int)EnPlayState.EM_GAMING; }
    }

    public static event Event_MessageArrivaled event_MessageArrivaled;
    public static event Event_Desk event_Desk;
    public static event Event_Player_Change event_DeskPlayerChangeInfo;
    public static event Event_BeginLogin event_BeginLogin;
    public static event Event_LoginGame event_LoginGame;
    public static event Event_ChangeDeskColor event_ChangeDeskColor;
    public static event Event_CheckChange event_ClickChuPai;
    public static event Event_CheckChange event_ChangeHuPaiShot;
    public static event Event_Chat event_Chat;
    public static event Event_RollChat event_RollChat;
    public static event Event_SetSound event_SetSound;
    public static event Event_ValueChange event_ValueChange;
    public static event Event_ChatTool event_chat_tool;

    // Set on the socket's thread, turned into a reconnect by Update.
    private static volatile bool socketLost;
    // No reconnect after LogOff or Clear, until the next Login_server.
    private bool loggedOff;
    // A connect is running, so a second reconnect is not started.
    private bool isConnecting;

    void Awake()
    {
        instance = this;
        GameConfig.InitGameConfig();
        ConstString.Init();
        GameString.Init();
        // Must run once only: a second call doubles Desk's player-change handler.
        if (Desk.Players[0] == null)
        {
            Desk.InitDeskPlayer();
            Desk.event_DeskPlayerChangeInfo += Desk_event_DeskPlayerChangeInfo;
            MessageManage.event_MessageArrivaled += MessageManage_event_MessageArrivaled;
            MessageManage.event_Socket_Close += MessageManage_event_Socket_Close;
            MessageManage.event_Socket_Error += MessageManage_event_Socket_Error;
        }
        // The hall shows the room view only while the server id equals GameConfig.GameId.
        GameSDK.SetGameServerId(GameConfig.GameId);
    }

    void Update()
    {
        MessageManage.pre_Decode();
        if (socketLost)
        {
            socketLost = false;
            if (!MessageManage.IsConnected)
            {
                StartReconnectGame();
            }
        }
    }

    #region 连接与登录
    public void Login_server(string userid, string pwd)
    {
        loggedOff = false;
        MyGameInfo.userid = userid;
        MyGameInfo.pwd = pwd;
        if (event_BeginLogin != null)
        {
            event_BeginLogin();
        }
        if (!isConnecting)
        {
            StartCoroutine(ConnectAndLogin());
        }
    }

    /// <summary>
    /// Connects again to GameSDK.GetGameServerId() with the stored account; in a game the cmd 4
    /// messages wait for the 4_60 snapshot (IsRecon).
    /// </summary>
    public void StartReconnectGame()
    {
        if (loggedOff || isConnecting)
        {
            return;
        }
        if (CurrView == CurrGameView.Game && !Desk.Me.IsOb)
        {
            MyGameInfo.IsRecon = true;
        }
        Desk.ReconInitDeskPlayer();
        StartCoroutine(ConnectAndLogin());
    }

    IEnumerator ConnectAndLogin()
    {
        isConnecting = true;
        List<string> hosts = GameConfig.loginHosts;
        List<int> ports = GameConfig.loginPorts;
        // Without hosts from the version check, the configured login host is used.
        if (hosts.Count == 0)
        {
            hosts = new List<string> { GameConfig.currLoginHost };
            ports = new List<int> { GameConfig.currLoginPort };
        }
        ServerConnecter connecter = new ServerConnecter(hosts, ports);
        connecter.Connect();
        StartCoroutine(connecter.WaitConnect());
        while (!connecter.isConnectFinish)
        {
            yield return null;
        }
        isConnecting = false;
        if (!MessageManage.IsConnected)
        {
            if (event_LoginGame != null)
            {
                event_LoginGame(0, null);
            }
            UIMsgInfo.ShowMsgBox("[7D2F00FF]网络连接失败，请重试![-]", () =>
            {
                if (CurrView == CurrGameView.Login)
                {
                    UILogin.Self.ShowLoginBtn();
                }
                else
                {
                    StartReconnectGame();
                }
            }, false);
            yield break;
        }
        SendMsg_1_1(MyGameInfo.userid, MyGameInfo.pwd);
    }

    public static void CloseSocket()
    {
        // Every caller means "drop the link and connect again", to GameSDK.GetGameServerId().
        MessageManage.CloseSocket();
        instance.StartReconnectGame();
    }

    public void LogOff()
    {
        loggedOff = true;
        isConnecting = false;
        StopAllCoroutines();
        MessageManage.Clear();
        GameSDK.ClearCacheAccount();
        GameBridge.Instance.CancelAuthorize();
        MyGameInfo.Clear();
        IsUrlLogin = false;
        UIHall.Self.ShowHallView(false);
        UILogin.Self.ShowLoginView(true);
        UILogin.Self.ShowLoginBtn();
    }

    /// <summary>
    /// The app is exiting: drop the link without a reconnect.
    /// </summary>
    public void Clear()
    {
        loggedOff = true;
        isConnecting = false;
        StopAllCoroutines();
        MessageManage.Clear();
    }

    private static void MessageManage_event_Socket_Close(int code)
    {
        socketLost = true;
    }

    private static void MessageManage_event_Socket_Error(clientSocket s, string err)
    {
        socketLost = true;
    }
    #endregion

    #region 设置与状态
    public static bool ISCanenterRoom()
    {
        RoomType room = Room.GetCurrRoomType();
        return room == null || Room.checkCanEnterRoom(Desk.Me, room);
    }

    public static void OnGameSoundSet(int type, bool on, float value)
    {
        if (event_SetSound != null)
        {
            event_SetSound(type, on, value);
        }
    }

    public static void OnChangeDeskColor(byte type, int index)
    {
        if (event_ChangeDeskColor != null)
        {
            event_ChangeDeskColor(type, index);
        }
    }

    public static void OnChangeShot(bool val)
    {
        if (event_ChangeHuPaiShot != null)
        {
            event_ChangeHuPaiShot(val);
        }
    }

    /// <summary>
    /// UIGameSet calls this for its click-to-discard toggle, so it raises event_ClickChuPai.
    /// </summary>
    public static void OnChangeClickChuPai(bool val)
    {
        if (event_ClickChuPai != null)
        {
            event_ClickChuPai(val);
        }
    }

    //游戏开始
    public static void OnGameStart()
    {
        m_LoginState = (int)EnPlayState.EM_GAMING;
        if (Room.currRoomInfo.IsInMatch == 1)
        {
            MatchDeskInfo.Self.PlayGameStartAni(0);
        }
    }

    private static void RaiseDesk(Desk_Event type)
    {
        if (event_Desk != null)
        {
            event_Desk((int)type, string.Empty);
        }
    }

    /// <summary>
    /// Desk raises 20 after a seat is enabled and 21 before it is disabled (0..14 are field
    /// changes); GameRun reads them as MJ_PlayerState.
    /// </summary>
    private static void Desk_event_DeskPlayerChangeInfo(Player p, int type)
    {
        if (event_DeskPlayerChangeInfo == null)
        {
            return;
        }
        if (type == 20)
        {
            event_DeskPlayerChangeInfo(p, (int)MJ_PlayerState.P_STATE_READY);
        }
        else if (type == 21)
        {
            event_DeskPlayerChangeInfo(p, (int)MJ_PlayerState.P_STATE_NULL);
        }
    }
    #endregion

    #region 客户端发送
    // Fields other than bytes are copied in at the write cursor (MessageSize), as SendMsg_4_57
    // does; a fixed text slot keeps the buffer's zeros as padding.
    private static void WriteBytes(MessageDate msg, byte[] bytes, int size)
    {
        Array.Copy(bytes, 0, msg.MessageValue, msg.MessageSize, Math.Min(bytes.Length, size));
        msg.MessageSize = (UInt16)(msg.MessageSize + size);
    }

    private static void WriteInt(MessageDate msg, int val)
    {
        WriteBytes(msg, BitConverter.GetBytes(val), 4);
    }

    private static void WriteText(MessageDate msg, string text, int size)
    {
        WriteBytes(msg, Encoding.UTF8.GetBytes(text), size);
    }

    private static MessageDate NewMsg(ushort cmd, ushort scmd)
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, cmd, scmd);
        return msg;
    }

    //登录
    private static void SendMsg_1_1(string userid, string pwd)
    {
        MessageDate msg = NewMsg(1, 1);
        WriteText(msg, userid, 36);
        WriteText(msg, pwd, 36);
        WriteInt(msg, GameSDK.GetGameServerId());
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_1_1, userid={0},gameid={1}", userid, GameSDK.GetGameServerId()));
    }

    //进出房间
    public static void SendMsg_2_11(byte type, int roomIndex, int p3, byte p4, byte p5, int p6 = 0)
    {
        MessageDate msg = NewMsg(2, 11);
        msg.WriteDate(type);
        WriteInt(msg, roomIndex);
        WriteInt(msg, p3);
        msg.WriteDate(p4);
        msg.WriteDate(p5);
        WriteInt(msg, p6);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_2_11, type={0},roomIndex={1}", type, roomIndex));
    }

    //比赛列表
    public static void SendMsg_2_200(int type)
    {
        MessageDate msg = NewMsg(2, 200);
        WriteInt(msg, type);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_2_200, type={0}", type));
    }

    //比赛详情
    public static void SendMsg_2_201(int matchId)
    {
        MessageDate msg = NewMsg(2, 201);
        WriteInt(msg, matchId);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_2_201, matchId={0}", matchId));
    }

    //比赛奖励
    public static void SendMsg_2_202(int matchId)
    {
        MessageDate msg = NewMsg(2, 202);
        WriteInt(msg, matchId);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_2_202, matchId={0}", matchId));
    }

    //比赛排名
    public static void SendMsg_2_203(byte type, int matchId, int pageNo)
    {
        MessageDate msg = NewMsg(2, 203);
        msg.WriteDate(type);
        WriteInt(msg, matchId);
        WriteInt(msg, pageNo);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_2_203, type={0},matchId={1},pageNo={2}", type, matchId, pageNo));
    }

    //报名进入(1)或退出(2)比赛
    public static void SendMsg_2_204(byte type, int matchId)
    {
        MessageDate msg = NewMsg(2, 204);
        msg.WriteDate(type);
        WriteInt(msg, matchId);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_2_204, type={0},matchId={1}", type, matchId));
    }

    //桌子操作
    public static void SendMsg_3_1(byte opt, int deskId, int pwd, int flag = 0)
    {
        MessageDate msg = NewMsg(3, 1);
        msg.WriteDate(opt);
        WriteInt(msg, deskId);
        WriteInt(msg, pwd);
        WriteInt(msg, flag);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_3_1, opt={0},deskId={1},pwd={2},flag={3}", opt, deskId, pwd, flag));
    }

    //聊天
    public static void SendMsg_3_10(byte type1, byte type2, int range, int val, string msgText)
    {
        MessageDate msg = NewMsg(3, 10);
        msg.WriteDate(type1);
        msg.WriteDate(type2);
        WriteInt(msg, range);
        WriteInt(msg, val);
        WriteText(msg, msgText, 128);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_3_10, type1={0},type2={1},range={2},val={3},msg={4}", type1, type2, range, val, msgText));
    }

    //道具
    public static void SendMsg_3_10(byte type1, byte type2, int para, int uid, byte siteId, string msgText)
    {
        MessageDate msg = NewMsg(3, 10);
        msg.WriteDate(type1);
        msg.WriteDate(type2);
        WriteInt(msg, para);
        WriteInt(msg, uid);
        msg.WriteDate(siteId);
        WriteText(msg, msgText, 128);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_3_10, type1={0},type2={1},para={2},uid={3},siteId={4},msg={5}", type1, type2, para, uid, siteId, msgText));
    }

    //房卡:加入房间
    public static void SendOffline_2_106(string tableKey)
    {
        MessageDate msg = NewMsg(2, 106);
        WriteText(msg, tableKey, 6);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendOffline_2_106, tableKey={0}", tableKey));
    }

    //房卡:观战者坐下
    public static void SendOffline_2_107(byte seat)
    {
        MessageDate msg = NewMsg(2, 107);
        msg.WriteDate(seat);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendOffline_2_107, seat={0}", seat));
    }

    //房卡:离开房间
    public static void SendOffline_2_108()
    {
        MessageManage.SendMessage(NewMsg(2, 108));
        Debug.Log("SendOffline_2_108");
    }

    //房卡:查询订单
    public static void SendOffline_2_109()
    {
        MessageManage.SendMessage(NewMsg(2, 109));
        Debug.Log("SendOffline_2_109");
    }

    //申请解散
    public static void SendOffline_3_72()
    {
        MessageManage.SendMessage(NewMsg(3, 72));
        Debug.Log("SendOffline_3_72");
    }

    //解散投票
    public static void SendOffline_3_73(byte agree)
    {
        MessageDate msg = NewMsg(3, 73);
        msg.WriteDate(agree);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendOffline_3_73, agree={0}", agree));
    }
    #endregion

    #region 服务器消息
    /// <summary>
    /// Every message goes on to GameMsg first (it takes cmd 4); cmd 1 to 3 are decoded here.
    /// </summary>
    private static void MessageManage_event_MessageArrivaled(MessageDate msg)
    {
        if (event_MessageArrivaled != null)
        {
            event_MessageArrivaled(msg);
        }
        switch (msg.MessageCmd * 1000 + msg.MessageSCmd)
        {
            case 1001: DealMsg_1_1(msg); break;
            case 2011: DealMsg_2_11(msg); break;
            case 2106: DealMsg_2_106(msg); break;
            case 2107: DealMsg_2_107(msg); break;
            case 2108: DealMsg_2_108(msg); break;
            case 2109: DealMsg_2_109(msg); break;
            case 2200: DealMsg_2_200(msg); break;
            case 2201: DealMsg_2_201(msg); break;
            case 2202: DealMsg_2_202(msg); break;
            case 2203: DealMsg_2_203(msg); break;
            case 2204: DealMsg_2_204(msg); break;
            case 2205: DealMsg_2_205(msg); break;
            case 3001: DealMsg_3_1(msg); break;
            case 3002: ReadPlayers(msg); break;
            case 3010: DealMsg_3_10(msg); break;
            case 3072: DealMsg_3_72(msg); break;
            case 3073: DealMsg_3_73(msg); break;
        }
    }

    private static string ReadText(MessageDate msg, int size)
    {
        return msg.ReadUTf8String(size).TrimEnd('\0');
    }

    private static void ShowError(int code)
    {
        UIMsgInfo.ShowMsgBox("[7D2F00FF]" + HallMsgBox.GetErrcodeString(code) + "[-]", null, "btn_recharge_hover", "确定", GameSDK.yellowColor, false);
    }

    private static void DealMsg_1_1(MessageDate msg)
    {
        byte ret = msg.ReadByte();
        Debug.Log("DealMsg_1_1, ret=" + ret);
        if (ret != 0)
        {
            // UILogin reads 1 as success, and ErrCode starts at 1, so a failure is raised as 0.
            if (event_LoginGame != null)
            {
                event_LoginGame(0, null);
            }
            ShowError(ret);
            UILogin.Self.ShowLoginBtn();
            return;
        }
        int uid = msg.ReadInt32();
        int token = msg.ReadInt32();
        MessageManage.SetMessageUid(uid);
        MessageManage.SetMessageToken(token);
        MyGameInfo.uid = uid;
        MyGameInfo.token = token;
        MyGameInfo.gameid = GameSDK.GetGameServerId();
        Desk.Me.m_Uid = uid;
        Desk.Me.Nick = ReadText(msg, 36);
        Desk.Me.Usex = msg.ReadByte();
        Desk.Me.FangCard = msg.ReadInt64();
        Desk.Me.RegisterTime = msg.ReadInt32();
        Desk.Me.addressIP = (uint)msg.ReadInt32();
        Desk.Me.GameWinNum = msg.ReadInt32();
        Desk.Me.GameLoseNum = msg.ReadInt32();
        Desk.Me.GameAllNum = Desk.Me.GameWinNum + Desk.Me.GameLoseNum;
        MyGameInfo.agentId = msg.ReadInt64();
        byte inDesk = msg.ReadByte();
        MyGameInfo.nick = Desk.Me.Nick;
        MyGameInfo.IsLogin = true;
        // Not seated until a desk message says so (Desk.IsInDesk tests exactly this).
        Desk.Me.Deskid = 0;
        Desk.Me.Siteid = 255;

        if (event_LoginGame != null)
        {
            event_LoginGame(1, Desk.Me);
        }
        if (inDesk == 1)
        {
            // Still at a desk: the server sends the desk (3_1); cmd 4 waits for the 4_60 snapshot.
            MyGameInfo.IsRecon = true;
        }
        else if (CurrView == CurrGameView.Game)
        {
            // Reconnected after the desk was closed.
            MyGameInfo.IsRecon = false;
            ReturnRoom();
        }
        else
        {
            UIHall.Self.ShowHallView(true);
        }
    }

    private static void DealMsg_2_11(MessageDate msg)
    {
        byte type = msg.ReadByte();
        byte ret = msg.ReadByte();
        Debug.Log("DealMsg_2_11, type=" + type + ",ret=" + ret);
        if (ret == 0)
        {
            ReturnRoom();
        }
        else
        {
            GameRun.Self.IsRequestExiting = false;
            ShowError(ret);
        }
    }

    private static void DealMsg_2_106(MessageDate msg)
    {
        // The link join is done (or failed): AutoEnterDesk must not send it again.
        IsUrlLogin = false;
        byte ret = msg.ReadByte();
        Debug.Log("DealMsg_2_106, ret=" + ret);
        UIFrmProgress.Hide();
        if (ret != 0)
        {
            if (ret == (int)ErrCode.RET_DESK_INVALID || ret == (int)ErrCode.RET_INVALID_KEY)
            {
                UIJoinDesk.Self.ShowJoinError(ret);
            }
            else if (ret == (int)ErrCode.RET_USER_NO_ENOUGH_CHIP)
            {
                UICreateDeskTips.Instance.ShowDiamondNotEnough();
            }
            else
            {
                ShowError(ret);
            }
            return;
        }
        UIJoinDesk.Self.ShowJionDeskUI(false);
        UICreatDesk.Self.ShowCreatDeskUI(false);
        EnterDesk(msg);
    }

    private static void DealMsg_2_107(MessageDate msg)
    {
        byte ret = msg.ReadByte();
        Debug.Log("DealMsg_2_107, ret=" + ret);
        if (ret != 0)
        {
            ShowError(ret);
            return;
        }
        // The observer's turned view and seat panels give way to the seated ones.
        ReplayChangeView.Self.ResetPlayingView();
        Desk.Update_deskPlayer(new bool[Desk.DeskPlayerNum]);
        EnterDesk(msg);
    }

    private static void DealMsg_2_108(MessageDate msg)
    {
        byte ret = msg.ReadByte();
        Debug.Log("DealMsg_2_108, ret=" + ret);
        if (ret == 0)
        {
            ReturnRoom();
        }
        else
        {
            ShowError(ret);
        }
    }

    private static void DealMsg_2_109(MessageDate msg)
    {
        Desk.Me.FangCard = msg.ReadInt64();
        Debug.Log("DealMsg_2_109, fangCard=" + Desk.Me.FangCard);
        UIHall.Self.RefreshFangCard(Desk.Me.FangCard);
    }

    private static void DealMsg_2_200(MessageDate msg)
    {
        List<MatchEntity> list = new List<MatchEntity>();
        byte n = msg.ReadByte();
        for (int i = 0; i < n; i++)
        {
            MatchEntity m = new MatchEntity();
            m.agentId = msg.ReadInt32();
            m.matchId = msg.ReadInt32();
            m.matchName = ReadText(msg, 36);
            m.matchState = msg.ReadByte();
            m.matchCost = msg.ReadInt32();
            m.matchType = msg.ReadByte();
            m.joinPlayer = msg.ReadInt32();
            m.leftTime = msg.ReadInt32();
            m.maxJoinMatch = msg.ReadByte();
            m.haveJoinMatch = msg.ReadByte();
            list.Add(m);
        }
        UIHall.Self.RefreshMatchInfo(list);
    }

    private static void DealMsg_2_201(MessageDate msg)
    {
        string name = ReadText(msg, 36);
        int beginTime = msg.ReadInt32();
        int endTime = msg.ReadInt32();
        int applyCost = msg.ReadInt32();
        byte wanfa = msg.ReadByte();
        string content = ReadText(msg, 128);
        UIHall.Self.RefreshMatchDetail(name, beginTime, endTime, applyCost, wanfa, content);
    }

    private static void DealMsg_2_202(MessageDate msg)
    {
        List<int> beginList = new List<int>();
        List<int> endList = new List<int>();
        List<int> rewardList = new List<int>();
        byte n = msg.ReadByte();
        for (int i = 0; i < n; i++)
        {
            beginList.Add(msg.ReadInt32());
            endList.Add(msg.ReadInt32());
            rewardList.Add(msg.ReadInt32());
        }
        UIHall.Self.RefreshMatchReward(beginList, endList, rewardList);
    }

    private static MatchRankRecordData ReadRank(MessageDate msg)
    {
        MatchRankRecordData r = new MatchRankRecordData();
        r.uid = msg.ReadInt32();
        r.nick = ReadText(msg, 36);
        r.rankId = msg.ReadInt32();
        r.jifen = msg.ReadInt32();
        r.haveJoin = msg.ReadByte();
        r.canJoin = msg.ReadByte();
        r.rewardnum = msg.ReadInt32();
        r.jftime = msg.ReadInt32();
        r.nextApplyCost = msg.ReadInt32();
        r.currMatchJf = msg.ReadInt32();
        r.totalJoinPlayer = msg.ReadInt32();
        return r;
    }

    private static void DealMsg_2_203(MessageDate msg)
    {
        byte type = msg.ReadByte();
        MatchRankRecordData my = ReadRank(msg);
        List<MatchRankRecordData> list = new List<MatchRankRecordData>();
        byte n = msg.ReadByte();
        for (int i = 0; i < n; i++)
        {
            list.Add(ReadRank(msg));
        }
        if (type == 1)
        {
            UIHall.Self.RefreshMatchRank(my, list);
        }
        else
        {
            UIRealtimeMatch.Self.LoadMoreRankList(list, my);
        }
    }

    private static void DealMsg_2_204(MessageDate msg)
    {
        byte type = msg.ReadByte();
        byte ret = msg.ReadByte();
        Debug.Log("DealMsg_2_204, type=" + type + ",ret=" + ret);
        if (ret != 0)
        {
            ShowError(ret);
            return;
        }
        if (type == 1)
        {
            Room.currRoomInfo.IsInMatch = 1;
            Room.currRoomInfo.matchId = msg.ReadInt32();
            Room.currRoomInfo.roomIndex = msg.ReadInt32();
            Room.currRoomInfo.MJPlayType = msg.ReadByte();
            Room.currRoomInfo.diJin = msg.ReadInt32();
            Room.currRoomInfo.roomName = ReadText(msg, 36);
            UIHall.Self.ShowHallView(false);
            // The last session's result panel goes; the desk's 3_1 shows the panel again.
            UIRealtimeMatch.Self.Hide();
            MatchDeskInfo.Self.StartMatchDesk();
        }
        else
        {
            ReturnRoom();
        }
    }

    private static void DealMsg_2_205(MessageDate msg)
    {
        UIRealtimeMatch.Self.ShowMatchResult(ReadRank(msg));
    }

    private static void DealMsg_3_1(MessageDate msg)
    {
        byte opt = msg.ReadByte();
        byte ret = msg.ReadByte();
        Debug.Log("DealMsg_3_1, opt=" + opt + ",ret=" + ret);
        if (ret != 0)
        {
            ShowError(ret);
            return;
        }
        if (opt == ClientMsg.MSG_RETURN_ROOM)
        {
            // Left the desk but not the room: GameRun may now look for another desk.
            Desk.Update_deskPlayer(new bool[Desk.DeskPlayerNum]);
            Desk.Deskid = 0;
            Desk.Me.Deskid = 0;
            RaiseDesk(Desk_Event.Event_GetDeskDataOK);
        }
        else
        {
            EnterDesk(msg);
        }
    }

    /// <summary>
    /// Reads DESK. Players are kept relative to the local seat (Players[0]); an observer sees the
    /// desk from seat 0 and has Desk.Me.Siteid 255.
    /// </summary>
    private static void EnterDesk(MessageDate msg)
    {
        Desk.Deskid = msg.ReadInt32();
        Desk.TableKey = ReadText(msg, 6);
        Room.currRoomInfo.coinType = msg.ReadByte();
        Room.currRoomInfo.MJPlayType = msg.ReadByte();
        Desk.BaseRate = msg.ReadInt32();
        byte mySite = msg.ReadByte();
        Desk.Me.Deskid = Desk.Deskid;
        Desk.Me.Siteid = mySite;
        Desk.Me.IsOb = mySite == 255;
        Desk.Players[0].Siteid = Desk.Me.IsOb ? (byte)0 : mySite;
        if (!Desk.Me.IsOb)
        {
            // Turns the view to my seat and clears the seat panels, so it comes before the
            // players fill them (their panels show only when a seat is enabled).
            UISeatManager.Self.UpdateFreeView(mySite);
        }
        ReadPlayers(msg);
        Debug.Log("EnterDesk, deskId=" + Desk.Deskid + ",key=" + Desk.TableKey + ",mySite=" + mySite);

        UIHall.Self.ShowHallView(false);
        GameRun.Self.ShowTopLeftAndTopRight();
        TableInfo.Instace.ShowTableKey(Desk.TableKey, Desk.BaseRate.ToString());
        UIChat.Instance.ShowChatBtn(true);
        if (Desk.Me.IsOb)
        {
            // Observers get the 4_62 snapshot instead of 4_60.
            MyGameInfo.IsRecon = false;
        }
        else
        {
            GameMsg.Self.SendMsg_4_60();
            // The phone's "latitude|longitude|address" (GameBridge.SetMyLocation) tells the server my city.
            string[] location = mylocation.Split('|');
            double latitude, longitude;
            if (location.Length > 2 && double.TryParse(location[0], out latitude) && double.TryParse(location[1], out longitude))
            {
                GameMsg.Self.SendMsg_4_57(longitude, latitude, location[2]);
            }
        }
        if (Room.currRoomInfo.IsInMatch == 1)
        {
            MatchDeskInfo.Self.MatchDeskSucc();
            UIRealtimeMatch.Self.Show();
        }
    }

    // n b, n x PLAYER; the seats not listed are empty.
    private static void ReadPlayers(MessageDate msg)
    {
        bool[] enable = new bool[Desk.DeskPlayerNum];
        byte n = msg.ReadByte();
        for (int i = 0; i < n; i++)
        {
            byte site = msg.ReadByte();
            byte idx = Desk.GetPlayerIndexBySiteId(site);
            Player p = Desk.Players[idx];
            p.Siteid = site;
            p.Deskid = Desk.Deskid;
            p.m_Uid = msg.ReadInt32();
            p.Nick = ReadText(msg, 36);
            p.Usex = msg.ReadByte();
            p.State = msg.ReadByte();
            p.m_Coin0 = msg.ReadInt64();
            p.m_Coin1 = msg.ReadInt64();
            p.addressIP = (uint)msg.ReadInt32();
            p.LoginCity = ReadText(msg, 36);
            p.GameWinNum = msg.ReadInt32();
            p.GameLoseNum = msg.ReadInt32();
            p.RegisterTime = msg.ReadInt32();
            enable[idx] = true;
        }
        Desk.Update_deskPlayer(enable);
    }

    /// <summary>
    /// Back to the hall from a desk or the match queue (replies to 2_11, 2_108, 2_204 type 2).
    /// </summary>
    private static void ReturnRoom()
    {
        Desk.Update_deskPlayer(new bool[Desk.DeskPlayerNum]);
        Desk.Deskid = 0;
        Desk.Me.Siteid = 255;
        Desk.Players[0].Siteid = 255;
        IsDeskOwner = false;
        m_LoginState = 0;
        GameRun.Self.IsRequestExiting = false;
        if (Room.currRoomInfo.IsInMatch == 1)
        {
            MatchDeskInfo.Self.Init();
        }
        RaiseDesk(Desk_Event.Event_ReturnRoom);
    }

    private static void DealMsg_3_10(MessageDate msg)
    {
        byte type1 = msg.ReadByte();
        byte type2 = msg.ReadByte();
        byte range = msg.ReadByte();
        byte siteId = msg.ReadByte();
        byte toSite = msg.ReadByte();
        int val = msg.ReadInt32();
        string text = ReadText(msg, 128);
        Debug.Log(string.Format("DealMsg_3_10, type1={0},type2={1},site={2},val={3},msg={4}", type1, type2, siteId, val, text));
        // Each listener picks its own type codes.
        if (event_Chat != null)
        {
            event_Chat(type1, type2, siteId, val, text);
        }
        if (event_chat_tool != null)
        {
            event_chat_tool(type1, type2, val, siteId, toSite);
        }
        if (event_RollChat != null)
        {
            event_RollChat(type1, type2, range, text);
        }
    }

    private static void DealMsg_3_72(MessageDate msg)
    {
        byte site = msg.ReadByte();
        int seconds = msg.ReadInt32();
        UIApplyDisband.Self.ShowApplyUI(Desk.GetPlayerIndexBySiteId(site), seconds);
    }

    private static void DealMsg_3_73(MessageDate msg)
    {
        byte site = msg.ReadByte();
        byte agree = msg.ReadByte();
        UIApplyDisband.Self.SetPlayerApplyState(Desk.GetPlayerIndexBySiteId(site), agree);
    }
    #endregion
}
