/*
 * Routes every main-command-4 network message for the mahjong table and builds the matching
 * outgoing requests. On Start the component registers DealGameMsg on the static
 * MessageLogic.event_MessageArrivaled event, and OnDestroy removes it. DealGameMsg filters each
 * message by local-seat presence, reconnect state and observer state, then picks a DealMsg_4_N
 * handler by sub-command. Each handler reads its payload with sequential
 * ReadByte/ReadInt32/ReadInt64 calls, so the read order must match the server layout field for
 * field. Handlers turn seat ids into local player indices through Desk and pass the results to
 * GameRun and the UI singletons. The SendMsg_4_N methods set header 4/N, append a few body fields
 * and send, and most of them do nothing for an observer.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Unity component that serves as the table's message hub; other code reaches it through the static
/// Self property instead of a scene lookup.
/// </summary>
public class GameMsg : MonoBehaviour
{
    /// <summary>
    /// Set only in Start and only while still null, so the first GameMsg to start keeps the slot
    /// and Self returns null until then.
    /// </summary>
    private static GameMsg self;
    public static GameMsg Self
    {
        get 
        {
            return self;
        }
    }

    /// <summary>
    /// Registers the handler when the component starts. Messages that arrive before Start runs are
    /// not seen by this class.
    /// </summary>
    void Start()
    {
        if (self == null)
        {
            // The first started instance becomes the singleton; later instances still subscribe
            // their own handler below.
            self = this;
        }
        // MessageLogic's event is static, so it keeps this component referenced until the matching
        // unsubscribe in OnDestroy runs.
        MessageLogic.event_MessageArrivaled += DealGameMsg;
        // Captured once when the component starts, from the local clock converted by GameSDK;
        // nothing else in this class writes it.
        Time_Client = GameSDK.GetTimeByDateTime(DateTime.Now);
    }
    void OnDestroy()
    {
        // Detaches from the static event so a destroyed component no longer receives messages.
        MessageLogic.event_MessageArrivaled -= DealGameMsg;
    }

    /// <summary>
    /// Static, so it is shared by all instances and outlives the component.
    /// </summary>
    public static long Time_Client; //用于录像暂停的时间校验

    /// <summary>
    /// Applies the gates in a fixed order: wrong main command, then no local seat, then reconnect
    /// restriction, then observer restriction. Only a message that passes all of them reaches the
    /// switch.
    /// </summary>
    private void DealGameMsg(MessageDate msg)
    {
        // Messages with any other main command are ignored here and left to other listeners of the
        // same event.
        if (msg.MessageCmd == 4)
        {
            // Slot 0 of Desk.Players is the local view's own seat; until it exists, every game
            // message is dropped.
            if (Desk.Players[0] == null)
                return;
            // While IsRecon is set, only the room snapshot (60) and the ting data (25) get
            // through. DealMsg_4_60 clears IsRecon when it finishes, which lets every other
            // sub-command through again.
            if (MessageLogic.MyGameInfo.IsRecon)
            {
                //重连逻辑时
                if (msg.MessageSCmd != 60 && msg.MessageSCmd != 25)
                    return;
            }
            // An observer accepts only the observer snapshot (62) until GameRun reports
            // ObEnterFinish, so play messages cannot reach a table that has not been built yet.
            if (Desk.Me.IsOb && 
                msg.MessageSCmd != 62 && 
                !GameRun.Self.ObEnterFinish)
            {
                return;
            }
            // Sub-commands that have no case, such as 2 or 99, fall to default and are ignored.
            // The order of the cases has no effect on matching.
            switch (msg.MessageSCmd)
            {
                case 1:           //用户状态
                    DealMsg_4_1(msg);
                    break;
                case 5:           //托管
                    DealMsg_4_5(msg);
                    break;
                case 8:           //定缺
                    DealMsg_4_8(msg);
                    break;
                case 10:          //开始
                    DealMsg_4_10(msg);
                    break;
                case 11:          //翻赖子标准
                    DealMsg_4_11(msg);
                    break;
                case 15:          //自摸胡（抢杠胡）结算
                    DealMsg_4_15(msg);
                    break;
                case 16:          //结算
                    DealMsg_4_16(msg);
                    break;
                case 17:          //用户状态变化
                    DealMsg_4_17(msg);
                    break;
                case 18:          //局数
                    DealMsg_4_18(msg);
                    break;
                case 20:          //开始打牌
                    DealMsg_4_20(msg);
                    break;
                case 21:          //出牌操作
                    DealMsg_4_21(msg);
                    break;
                case 22:          //抢杠等待标记
                    DealMsg_4_22(msg);
                    break;
                case 23:
                    DealMsg_4_23(msg);
                    break;
                case 24:          //开始等待标记（握住双手）
                    DealMsg_4_24(msg);
                    break;
                case 25:          //听牌信息
                    DealMsg_4_25(msg);
                    break;
                case 26:          //显示结算结果
                    DealMsg_4_26(msg);
                    break;
                case 27:          //听牌玩家的手牌
                    DealMsg_4_27(msg);
                    break;
                case 49:          //录像，开始发牌
                    DealMsg_4_49(msg);
                    break;
                case 50:          //录像，结算
                    DealMsg_4_50(msg);
                    break;
                case 51:          //录像4_51  结算消息
                    DealMsg_4_51(msg);
                    break;
                case 52:
                    DealMsg_4_52(msg);
                    break;
                case 53:          //码牌
                    DealMsg_4_53(msg);
                    break;
                case 55:          //录像，数据
                    DealMsg_4_55(msg);
                    break;
                case 58:          //录像--标注方案
                    DealMsg_4_58(msg);
                    break;
                case 90:          //服务器出牌
                    DealMsg_4_90(msg);
                    break;
                case 60:          //房间信息
                    DealMsg_4_60(msg);
                    break;
                case 62:          //房间信息,频桌
                    DealMsg_4_62(msg);
                    break;
                case 85:          //暂停、恢复、解散牌局
                    DealMsg_4_85(msg);
                    break;
                case 100:
                    DealMsg_4_100(msg);
                    break;
                default:
                    break;
            }
        }
    }
    #region 客户端发送
    /// <summary>
    /// Does nothing for an observer or in a match room, so ready state is sent only from friend or
    /// coin tables.
    /// </summary>
    public void SendMsg_4_1(bool isReady)
    {
        if (Desk.Me.IsOb)
            return;
        if (Room.currRoomInfo.IsInMatch == 1)
            return;

        MessageDate msg = new MessageDate();
        // Sets main command 4, sub-command 1 on the header before the body byte is written.
        MessageManage.InitMessageHead(msg, 4, 1);
        // The not-ready state is sent as the literal 10; only a true isReady replaces it with
        // P_STATE_READY.
        byte ready = 10;
        if (isReady)
            ready = (byte)MJ_PlayerState.P_STATE_READY;
        msg.WriteDate(ready);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_1, isReady={0},val={1}", isReady, ready));
    }
    #region TestSend
    /// <summary>
    /// Writes the body straight into MessageValue with a manual cursor instead of WriteDate, so it
    /// must set MessageSize itself. It has no observer check.
    /// </summary>
    public void TestSendMsg_4_1(byte opt, byte length, string str)
    {
        int index = 0;
        MessageDate msg = new MessageDate();
  
        MessageManage.InitMessageHead(msg, 4, 1);
        msg.MessageValue[index] = opt; index++;
        // The length byte is sent as passed; it is not derived from str.
        msg.MessageValue[index] = length; index++;
        byte[] bytes = Encoding.UTF8.GetBytes(str);
  
        Array.Copy(bytes, 0, msg.MessageValue, index, bytes.Length);
        // Example: str "ab" encodes to 2 bytes, so index goes 0, 1, 2 and then 4, and MessageSize
        // is 4.
        index += bytes.Length;
        msg.MessageSize = (UInt16) index;
        
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("TestSendMsg_4_1"));
    }
    #endregion
    //托管
    public void SendMsg_4_5(byte opt)   //0为取消  1为开始
    {
        // Observers cannot toggle auto-play.
        if (Desk.Me.IsOb)
            return;
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 5);
        msg.WriteDate(opt);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_5, opt={0}", opt));
    }
    //换桌置空操作
    public void SendMsg_4_8(byte opt)
    {
       
        // Also sent as the direct echo inside DealMsg_4_8, so an observer never answers that
        // message either.
        if (Desk.Me.IsOb)
            return;
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 8);
        msg.WriteDate(opt);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_8, opt={0}", opt));
    }
    //用户超时选择缺门 
    public void SendMsg_4_9(byte val)
    {
        if (Desk.Me.IsOb)
            return;
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 9);
        // The body is three bytes: own seat id, a zero byte, then the chosen value.
        byte bSeat = Desk.GetMySiteID();
        msg.WriteDate(bSeat);
        msg.WriteDate((byte)0);
        msg.WriteDate(val);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_9, seat={0},oper={1}", bSeat, val));
    }
    //发定缺 
    public void SendMsg_4_10()
    {
        if (Desk.Me.IsOb)
            return;
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 10);
        // The only body byte is the local seat id from Desk.GetMySiteID.
        byte bSeat = Desk.GetMySiteID();
        msg.WriteDate(bSeat);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_10, seat={0}", bSeat));
    }
    //非庄家重新赖子标准
    public void SendMsg_4_11()
    {
        // Called unconditionally by DealMsg_4_11 as its reply, so every 4_11 the server sends is
        // answered once by a non-observer.
        if (Desk.Me.IsOb)
            return;
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 11);
        byte bSeat = Desk.GetMySiteID();
        msg.WriteDate(bSeat);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_11, seat={0}", bSeat));
    }
    /// <summary>
    /// 听牌界面取消听牌
    /// </summary>
    public void SendMsg_4_16(byte type)
    {
        if (Desk.Me.IsOb)
            return;
        // The body is the single byte type.
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 16);
        msg.WriteDate(type);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_16, seat={0}", type));
    }
    /// <summary>
    /// 发送打牌请求
    /// </summary>
    /// <param name="oper"></param>
    /// <param name="pai"></param>
    public void SendMsg_4_21(PaiOper oper, byte pai)
    {
        // Observers cannot act on tiles.
        if (Desk.Me.IsOb)
            return;
        Debug.Log("PaiOper:oper=" + oper + ",pai="+pai);
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 21);
        byte bSeat = Desk.GetMySiteID();
        msg.WriteDate(bSeat);
        // PaiOper goes out narrowed to one byte, and DealMsg_4_21 reads the operation back as one
        // byte too.
        msg.WriteDate((byte)oper);
        msg.WriteDate(pai);
        // A trailing zero byte fills out the four-byte body.
        msg.WriteDate((byte)0);
        MessageManage.SendMessage(msg);
    }

    /// <summary>
    /// 发送胡过操作
    /// </summary>
    public void SendMsg_4_22()
    {
        if (Desk.Me.IsOb)
            return;
        // Sends the seat and a zero operation byte, which makes a body of two bytes.
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 22);
        byte bSeat = Desk.GetMySiteID();
        msg.WriteDate(bSeat);
        msg.WriteDate((byte)0);//操作类型
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_22,seat = {0}", bSeat));
    }
    /// <summary>
    /// 客户端请求等待标记
    /// </summary>
    public void SendMsg_4_24()
    {
        if (Desk.Me.IsOb)
            return;
        // The body holds only the local seat id; the same single-byte layout is used by 4_25,
        // 4_49, 4_53 and 4_55.
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 24);
        byte bSeat = Desk.GetMySiteID();
        msg.WriteDate(bSeat);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_24,"));
    }
    /// <summary>
    /// Requests ting data; the reply arrives as 4_25 and is handled by DealMsg_4_25.
    /// </summary>
    public void SendMsg_4_25()
    {
        if (Desk.Me.IsOb)
            return;
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 25);
        byte bSeat = Desk.GetMySiteID();
        msg.WriteDate(bSeat);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_25,"));
    }
    /// <summary>
    /// 录像客户端 收到4_25 之后返回 
    /// </summary>
    public void SendMsg_4_26()
    {
        if (Desk.Me.IsOb)
            return;
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 26);
        // Unlike the neighbouring requests, it sends seat 0 instead of the local seat id.
        byte bSeat = 0;
        msg.WriteDate(bSeat);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_26,"));
    }
    /// <summary>
    /// 客户端发送摇骰子给服务器
    /// </summary>
    public void SendMsg_4_49()
    {
        if (Desk.Me.IsOb)
            return;
        // Body is the local seat id only.
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 49);
        byte bSeat = Desk.GetMySiteID();
        msg.WriteDate(bSeat);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_49,"));
    }
    /// <summary>
    /// 客户端发送摇骰子请求
    /// </summary>
    public void SendMsg_4_53()
    {
        // Also sent as the reply inside DealMsg_4_53, after the code-tile data has been stored.
        if (Desk.Me.IsOb)
            return;
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 53);
        byte bSeat = Desk.GetMySiteID();
        msg.WriteDate(bSeat);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_53,"));
    }
    /// <summary>
    /// 录像--播报公告数据
    /// </summary>
    public void SendMsg_4_55()
    {
        // Sent as the reply in DealMsg_4_55 when that message carries the seat marker 255.
        if (Desk.Me.IsOb)
            return;
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 55);
        byte bSeat = Desk.GetMySiteID();
        msg.WriteDate(bSeat);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_55,"));
    }
    /// <summary>
    /// 录像--标注方案
    /// </summary>
    public void SendMsg_4_56(byte seatId,byte num, byte opt)
    {
        if (Desk.Me.IsOb)
            return;
        // Three bytes in the order given: seat, number, option.
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 56);
        msg.WriteDate(seatId);
        msg.WriteDate(num);
        msg.WriteDate(opt);
        MessageManage.SendMessage(msg);
        Debug.Log(String.Format("SendMsg_4_56, seatId=" + seatId + ", num=" + num + ", opt=" + opt));
    }
    /// <summary>
    /// 录像--发送经纬度
    /// </summary>
    public void SendMsg_4_57(double longitude, double latitude, string city)
    {
        // Has no observer check, so observers send location too. The body has a fixed layout.
        MessageDate msg = new MessageDate();
        int index = 0;
        MessageManage.InitMessageHead(msg, 4, 57);
        // BitConverter writes the double in the machine's byte order, eight bytes each.
        byte[] vb = BitConverter.GetBytes(longitude);
        Array.Copy(vb, 0, msg.MessageValue, index, vb.Length);
        index += 8;
        vb = BitConverter.GetBytes(latitude);
        Array.Copy(vb, 0, msg.MessageValue, index, vb.Length);
        index += 8;
        vb = Encoding.UTF8.GetBytes(city);
        Array.Copy(vb, 0, msg.MessageValue, index, vb.Length);
        // The cursor moves by 36 whatever the city's byte length, so MessageSize is always 8 + 8 +
        // 36 = 52. Example: "abc" copies 3 bytes and leaves the rest of its 36-byte slot
        // untouched.
        index += 36;

        msg.MessageSize = (UInt16)index;
        MessageManage.SendMessage(msg);
        Debug.Log(String.Format("SendMsg_4_57, longitude=" + longitude + " ,latitude = " + latitude + ",city=" + city));
    }
    /// <summary>
    /// 录像--标注方案请求
    /// </summary>
    public void SendMsg_4_58(byte site)
    {
        if (Desk.Me.IsOb)
            return;
        // The single body byte is the seat passed by the caller.
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 58);
        msg.WriteDate(site);
        MessageManage.SendMessage(msg);
        Debug.Log(String.Format("SendMsg_4_58, site=" + site));
    }
    /// <summary>
    /// 进入后需要发5_60请求牌局信息，不管是刚进入还是断线重连中恢复,结算时不发该请求
    /// </summary>
    public void SendMsg_4_60()
    {
        if (Desk.Me.IsOb)
            return;
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 60);
        // Sends seat 0 instead of the local seat id; the snapshot reply is handled by
        // DealMsg_4_60.
        byte bSeat =0;
        msg.WriteDate(bSeat);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_60"));
    }
    /// <summary>
    /// 消冻结广播
    /// </summary>
    /// <param name="type"></param>
    public void SendMsg_4_90(byte type)
    {
        if (Desk.Me.IsOb)
            return;
        // The single byte type is the whole body.
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 90);
        msg.WriteDate(type);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_90,type = {0}", type));
    }
    /// <summary>
    /// 发送换三张牌信息
    /// </summary>
    /// <param name="pai"></param>
    public void SendMsg_4_99(byte type, byte pai)
    {
        if (Desk.Me.IsOb)
            return;
        // Two bytes: type first, then the tile.
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 99);
        msg.WriteDate(type);
        msg.WriteDate(pai);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_99,"));
    }
    public void SendMsg_4_100()
    {
        if (Desk.Me.IsOb)
            return;
        // The body is always the single byte 1.
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 100);
        msg.WriteDate((byte)1);
        MessageManage.SendMessage(msg);
        Debug.Log(string.Format("SendMsg_4_100"));
    }
    #endregion

    #region 接受消息
    /// <summary>
    /// Layout: result, seat id, ready value. The seat id is turned into a player index before
    /// GameRun handles it.
    /// </summary>
    private void DealMsg_4_1(MessageDate msg)
    {
        byte ret = msg.ReadByte();
        byte seatId = msg.ReadByte();
        byte ready = msg.ReadByte();
        byte playerIndex = Desk.GetPlayerIndexBySiteId(seatId);
        GameRun.Self.G_PlayerReady(ret, playerIndex, ready);
        Debug.Log(string.Format("DealMsg_4_1,ret={0}, seatId={1},ready={2}", ret, seatId, ready));
    }

    /// <summary>
    /// Returns before reading anything for an observer or outside a match room, so those cases
    /// leave the payload unread.
    /// </summary>
    private void DealMsg_4_5(MessageDate msg)
    {
        if (Desk.Me.IsOb)
            return;
        if (Room.currRoomInfo.IsInMatch != 1)//比赛房可以有托管
            return;
        byte ret = msg.ReadByte();
        byte seatId = msg.ReadByte();
        int uid = msg.ReadInt32();
        // Only ret 1 turns auto-play on; any other value turns it off.
        GameRun.Self.IsTuoGuan = ret == 1;
        if (GameRun.Self.IsTuoGuan)
        {
            // When auto-play turns on, the operation buttons are hidden and touch state is reset
            // so that no manual action remains pending.
            UIOperHelper.Self.Hide();
            TouchManager.Self.TuoGuanReset();
        }
        else
        {
            // When auto-play turns off, a count and that many tile bytes follow. They are appended
            // to louPengList without clearing it first (DealMsg_4_60 is where it is cleared).
            // Example: count 2 with bytes 11, 23 adds both.
            byte count = msg.ReadByte();
            for (int i = 0; i < count; i++)
            {
                GameRun.Self.louPengList.Add(msg.ReadByte());
            }
        }
        Debug.Log(string.Format("DealMsg_4_5,state={0}, seatId={1},uid={2}", ret, seatId, uid));
    }

    /// <summary>
    /// Reads one byte and sends it straight back as 4_8; SendMsg_4_8 skips the reply for observers.
    /// </summary>
    private void DealMsg_4_8(MessageDate msg)
    {
        byte ret = msg.ReadByte();
        Self.SendMsg_4_8(ret);
    }

    private void DealMsg_4_10(MessageDate msg)
    {
        // Game number: a fixed 15-byte UTF-8 field with trailing NULs removed.
        string juhao = msg.ReadUTf8String(15).TrimEnd('\0');
        byte zhuangSite = msg.ReadByte();
        byte siteId = msg.ReadByte();
        byte[] saizi = new byte[4];
        saizi[0] = msg.ReadByte();
        saizi[1] = msg.ReadByte();
        saizi[2] = msg.ReadByte();
        saizi[3] = msg.ReadByte();
        // A one-element array whose only list is the local hand; for an observer that list stays
        // empty.
        List<byte>[] phs = new List<byte>[1] ;
        List<byte> ph = new List<byte>();
        byte opt1, paiNum;
        // Only a seated player reads the option byte, the count and the hand tiles. For an
        // observer the game counters follow the dice directly, so this branch must match the
        // payload or every later field shifts.
        if (!Desk.Me.IsOb)
        {
            opt1 = msg.ReadByte();
            paiNum = msg.ReadByte();
            for (int i = 0; i < paiNum; i++)
            {
                byte val = msg.ReadByte();
                ph.Add(val);
            }
        }
        phs[0] = ph;
        Int32 gameCount = msg.ReadInt32();
        Int32 gameTotalCount = msg.ReadInt32();
        byte pizi = msg.ReadByte();
        byte laizi = msg.ReadByte();

        // A seated player always resets the seat rotation and the starting table view; an observer
        // does so only when ReplayChangeView.nowplayerId is 0.
        if (!Desk.Me.IsOb)
        {
            //偷窥模式
            UISeatManager.Self.ResetSeatRotation();
            TableTranManager.Self.SetSeatViewInStart();
        }
        else
        {
            if (ReplayChangeView.Self.nowplayerId == 0)
            {
                UISeatManager.Self.ResetSeatRotation();
                TableTranManager.Self.SetSeatViewInStart();
            }
        }
        // The banker index passed on comes from the second seat byte, siteId.
        byte zjIndex = Desk.GetPlayerIndexBySiteId(siteId);
        // Round state is initialised with the dice and counters before G_Begin starts dealing with
        // the hand lists.
        GameRun.Self.G_GameBeginInit(zjIndex, saizi, gameCount, gameTotalCount, pizi, laizi);
        GameRun.Self.G_Begin(zjIndex, juhao, saizi, phs);
        
        Debug.Log(string.Format("DealMsg_4_10, Juhao={0},zjIndex={1},pizi={2},laizi={3},num={4}/{5}", juhao, zjIndex, pizi, laizi, gameCount, gameTotalCount));
    }
    //定漏
    private void DealMsg_4_11(MessageDate msg)
    {
        byte pizi = msg.ReadByte();
        byte laizi = msg.ReadByte();
        // Values are taken only while both are still 0, so a repeated 4_11 after they are set
        // leaves them as they are. The reply below is sent either way.
        if (GameRun.Self.Laizi == 0 && GameRun.Self.Pizi == 0)
        {
            GameRun.Self.Laizi = laizi;
            GameRun.Self.Pizi = pizi;
            GameRun.Self.G_Fanlaizi(pizi, laizi);
        }
        Self.SendMsg_4_11();
        Debug.Log("DealMsg_4_11");
    }
    //自摸胡（抢杠胡）的结算
    private void DealMsg_4_15(MessageDate msg)
    {
        // Layout: option, winner seat, three Int64 amounts, loser count, then per loser a seat and
        // two Int64 amounts.
        byte opt = msg.ReadByte();
        byte winSeat = msg.ReadByte();
        Int64 winCoin = msg.ReadInt64();
        Int64 winGang = msg.ReadInt64();
        Int64 winLaizi = msg.ReadInt64();
        byte loseNum = msg.ReadByte();
        // Three parallel lists; entry i of each belongs to the same loser.
        List<byte> loseIndexs = new List<byte>();
        List<Int64> loseCoins = new List<Int64>();
        List<Int64> loseLaizi = new List<Int64>();
        for (int i = 0; i < loseNum; i++)
        {
            byte seatId = msg.ReadByte();
            Int64 loseCoin = msg.ReadInt64();
            Int64 loseLz = msg.ReadInt64();
            byte loseSeat = Desk.GetPlayerIndexBySiteId(seatId);
            loseIndexs.Add(loseSeat);
            loseCoins.Add(loseCoin);
            loseLaizi.Add(loseLz);
        }
        byte winIndex = Desk.GetPlayerIndexBySiteId(winSeat);
        // The arguments go as coin, laizi, gang, although the wire order is coin, gang, laizi.
        GameRun.Self.GangCheckOut((PaiOper)opt, winIndex, winCoin, winLaizi, winGang, loseIndexs, loseCoins, loseLaizi);
        
        Debug.Log(string.Format("DealMsg_4_15:opt={0},winPlayerindex={1},wincoin={2},wintax={3}", opt, winIndex, winCoin, winLaizi));
    }
    //通知结算
    private void DealMsg_4_16(MessageDate msg)
    {
        // The option byte decides the preparation and UI steps below; winner records follow it.
        byte opt1 = msg.ReadByte();
        byte winNum = msg.ReadByte();
        
        List<byte> winSite = new List<byte>();
        List<byte> winpais = new List<byte>();

        List<Int64> wincoins = new List<Int64>();
        List<Int64> winGang = new List<Int64>();
        List<Int64> winLaizi = new List<Int64>();
        List<Int64> winPao = new List<Int64>();
        List<List<byte>> winCards = new List<List<byte>>();
        List<List<byte>> losePais = new List<List<byte>>();
        // For the LoseShow and LoseExpose outcomes, touch input is reset before any parsing.
        if (opt1 == (byte)XzDDaoType.XZDD_LoseShow || opt1 == (byte)XzDDaoType.XZDD_LoseExpose)
        {
            TouchManager.Self.Init();
        }

        // Each winner record is seat, coin, gang, laizi amount, winning tile, pao amount, then a
        // card count and cards. Entry i of all seven winner lists describes the same winner.
        for (int i = 0; i < winNum; i++)
        {
            List<byte> winCard = new List<byte>();
            byte winSeat = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
            Int64 winCoin = msg.ReadInt64();
            Int64 winGangCoin = msg.ReadInt64();
            Int64 winLz = msg.ReadInt64();
            byte winPai = msg.ReadByte();
            Int64 winPaoCoin = msg.ReadInt64();
            byte cardNum = msg.ReadByte();
            for (int j = 0; j < cardNum; j++)
            {
                byte card = msg.ReadByte();
                // Zero card bytes are dropped, so a list can be shorter than cardNum.
                if (card > 0)
                    winCard.Add(card);
            }
            winPao.Add(winPaoCoin);
            winpais.Add(winPai);
            winCards.Add(winCard);
            winSite.Add(winSeat);
            wincoins.Add(winCoin);
            winGang.Add(winGangCoin);
            winLaizi.Add(winLz);
        }
        List<byte> losePai = new List<byte>();
        List<Int64> loseCoins = new List<Int64>();
        List<Int64> loseLzs = new List<Int64>();
        byte oppNum = msg.ReadByte();
        // Each loser record is seat, coin, laizi amount, tile count and tiles, again without
        // zeros. losePai holds the loser player indices and losePais their tiles.
        for (int i = 0; i < oppNum; i++)
        {
            List<byte> orPais = new List<byte>();
            byte oppSeat = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
            Int64 oppCoin = msg.ReadInt64();
            Int64 oppLz = msg.ReadInt64(); 
            byte OrPaiNum = msg.ReadByte();
            for (int j = 0; j < OrPaiNum; j++)
            {
                byte oppPai = msg.ReadByte();
                if (oppPai > 0)
                    orPais.Add(oppPai);
            }
            losePais.Add(orPais);
            losePai.Add(oppSeat);
            loseCoins.Add(oppCoin);
            loseLzs.Add(oppLz);
        }
        if (opt1 == (byte)XzDDaoType.XZDD_LoseExpose)
        {
            //荒庄
            GameRun.Self.G_Huangzhuang();
        }
        //减少所有玩家这轮剩余张数
        if (opt1 == (byte)XzDDaoType.XZDD_LosePut)
        {
            // For LosePut, each winner card that matches a currHupai entry lowers that entry's
            // remaining count by one, floored at 0. Example: currHupai [5, 8], currHupaiNum [2,
            // 0], winner cards [5, 8] give [1, 0], and the 8 logs huNum -1.
            for (int i = 0; i < winCards.Count; i++)
            {
                List<byte> playCards = winCards[i];
                for (int j = 0; j < GameRun.Self.currHupai.Count; j++)
                {
                    for (int k = 0; k < playCards.Count; k++)
                    {
                        if (playCards[k] == GameRun.Self.currHupai[j])
                        {
                            // huNum is a local copy used only to detect and log a count that would
                            // go below zero; the stored count changes only through the guarded
                            // decrement.
                            int huNum = GameRun.Self.currHupaiNum[j];
                            huNum--;
                            if (huNum < 0)
                            {
                                Debug.Log("huNumERROR:num=" + huNum);
                            }
                            if (GameRun.Self.currHupaiNum[j] > 0)
                                GameRun.Self.currHupaiNum[j]--;
                        }
                    }
                }
            }
        }
        // The countdown timer is reset before the result animation starts.
        UIDaojishi.Self.Init();
        GameRun.Self.PlayXZDaoPai(opt1, winSite, winCards, winpais, losePai, losePais, winPao, wincoins, winLaizi, loseCoins, winGang, loseLzs);
        Debug.Log(string.Format("DealMsg_4_16, opt1={0},winsite.Count={1},lostsite.Count={2}", opt1, winSite.Count, losePai.Count));
    }

    //用户状态变化通知 
    private void DealMsg_4_17(MessageDate msg)
    {
        // Uses GetSiteIndexBySiteId, not GetPlayerIndexBySiteId as the other handlers do; the
        // resulting index is what G_SetUserStateUI receives.
        byte siteId = msg.ReadByte();
        byte state = msg.ReadByte();
        byte index = Desk.GetSiteIndexBySiteId(siteId);
        GameRun.Self.G_SetUserStateUI(index, state);

        Debug.Log(string.Format("DealMsg_4_17,state{0},siteid{1}", state, index));
    }

    //返回局数
    private void DealMsg_4_18(MessageDate msg)
    {
        // The frozen total comes before the per-seat list and is stored after the loop whatever
        // the loop found.
        long rep_coin = msg.ReadInt64();						//当前局所有玩家被冻结的金币数
        byte count = msg.ReadByte();
        // Each entry is a seat byte and a times byte. The loop stops at the local player's entry
        // (index 0), and nothing is read after it, so the skipped entries do no harm. Observers
        // never set frost_times.
        for (int i = 0; i < count; i++)
        {
            byte seatId = msg.ReadByte();
            byte playerIndex = Desk.GetPlayerIndexBySiteId(seatId);
            byte times = msg.ReadByte();
            if (playerIndex == 0 && !Desk.Me.IsOb)
            {
                MessageLogic.frost_times = times;
                break;
            }
        }
        MessageLogic.frost_Coin = rep_coin.ToDecimal();
  
        Debug.Log(string.Format("DealMsg_4_18 ,GameRun.Self.GameJuhao={0},MessageLogic.frost_times = {1},rep_coin = {2}", GameRun.Self.GameJuhao, MessageLogic.frost_times, rep_coin));
    }

    private void DealMsg_4_20(MessageDate msg)
    {
        byte seatId = msg.ReadByte();
        // The operation is four bytes wide here, unlike DealMsg_4_21, which reads it as one byte.
        PaiOper opt = (PaiOper)msg.ReadInt32();
        byte pai = msg.ReadByte();
        int num = msg.ReadInt32();
        byte maybeHu = msg.ReadByte();
        byte playerIndex = Desk.GetPlayerIndexBySiteId(seatId);
        // num is narrowed to a byte, so only its low 8 bits reach G_Qipai; for example 300 becomes
        // 44.
        GameRun.Self.G_Qipai(playerIndex, opt, pai, (byte)num, maybeHu);
        Debug.Log(
            String.Format(
            "DealMsg_4_20 ,playidx = {0},paiOper = {1},pai = {2},num = {3},canhu={4}",
            playerIndex,
            opt,
            pai,
            num, maybeHu)
        );
    }

    private void DealMsg_4_21(MessageDate msg)
    {
        // Layout: acting seat, operation, tile, source seat, flag, tile type. Both seat bytes are
        // mapped to player indices.
        byte siteId = msg.ReadByte();
        PaiOper opt = (PaiOper)msg.ReadByte();
        byte pai = msg.ReadByte();
        byte chuSite = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
        byte flag = msg.ReadByte();
        byte paiType = msg.ReadByte();
        byte playerIndex = Desk.GetPlayerIndexBySiteId(siteId);
        // The last argument is null for operations coming from the server.
        GameRun.Self.G_Oper(playerIndex, chuSite, paiType, opt, pai, null);
        Debug.Log(string.Format("DealMsg_4_21 ,playidx={0},chupaiIndex={1},pai={2},paiOper={3},pzType={4}", playerIndex, chuSite, pai, opt, paiType));
    }

    private void DealMsg_4_22(MessageDate msg)
    {
        byte site = msg.ReadByte();
        byte ret = msg.ReadByte();
        Int64 coin0 = msg.ReadInt64();
        Int64 coin1 = msg.ReadInt64();
        Int64 coin2 = msg.ReadInt64();
        // For results 1 and 2, one OPER_HU entry is taken out of MJHelper.CurrOper. The loop keeps
        // the last match, so with two hu entries only the later one is removed.
        if (ret == 2 || ret == 1)
        {
            OPERRet huOper = null;
            if (MJHelper.CurrOper.Count > 0)
            {
                for (int i = 0; i < MJHelper.CurrOper.Count; i++)
                {
                    OPERRet oper = MJHelper.CurrOper[i];
                    if (oper.Oper == PaiOper.OPER_HU)
                        huOper = oper;
                }
            }
            if (huOper != null)
                MJHelper.CurrOper.Remove(huOper);
        }
        
        // The operation buttons are refreshed for every result, including those that removed
        // nothing.
        UIOperHelper.Self.ShowMyOperBtns(true);
        Debug.Log(string.Format("DealMsg_4_22 ,GameRun.Self.GameJuhao{0},seat = {1},ret = {2}", GameRun.Self.GameJuhao, site, ret));
    }
    private void DealMsg_4_23(MessageDate msg)
    {
        // Logs the game number without reading the payload.
        Debug.Log(string.Format("DealMsg_4_23 ,GameRun.Self.GameJuhao{0}", GameRun.Self.GameJuhao));
    }
    //开始等待标记（握住双手）
    private void DealMsg_4_24(MessageDate msg)
    {
        // Same as 4_23: logs only, and the payload stays unread.
        Debug.Log(string.Format("DealMsg_4_24 ,GameRun.Self.GameJuhao{0}", GameRun.Self.GameJuhao));
    }
    //听牌信息
    private void DealMsg_4_25(MessageDate msg)
    {
        // The three ting collections are cleared first, so each message replaces the previous ting
        // state completely.
        byte tingPaiNum = msg.ReadByte();
        GameRun.Self.tingHuPai.Clear();
        GameRun.Self.tingHuPaiNum.Clear();
        GameRun.Self.canoutPai.Clear();

        int n;
        if (tingPaiNum > 0)
        {
            n = 0;
            // Each group is a tile that may be discarded, a count, then (tile, remaining count)
            // pairs for the tiles it would wait on. n sums the pair counts over all groups.
            for (int nn = 0; nn < tingPaiNum; nn++)
            {
                List<byte> hu = new List<byte>();
                List<byte> huNum = new List<byte>();
                byte outPai = msg.ReadByte();
                byte huNumr = msg.ReadByte();
                n += huNumr;
                Debug.Log("outpai =" + outPai);
                // canoutPai keeps every group's tile, repeats included, while the two dictionaries
                // below keep only the first group for a repeated tile.
                GameRun.Self.canoutPai.Add(outPai);
                for (int i = 0; i < huNumr; i++)
                {
                    byte ph = msg.ReadByte();
                    byte phNum = msg.ReadByte();
                    hu.Add(ph);
                    huNum.Add(phNum);
                }
                // Example: outPai 12 with pairs (21,3) and (24,1) gives tingHuPai[12] = [21, 24]
                // and tingHuPaiNum[12] = [3, 1].
                if (!GameRun.Self.tingHuPai.ContainsKey(outPai))
                {
                    GameRun.Self.tingHuPai.Add(outPai, hu);
                }
                if (!GameRun.Self.tingHuPaiNum.ContainsKey(outPai))
                {
                    GameRun.Self.tingHuPaiNum.Add(outPai, huNum);
                }
            }
        }
        else
        {
            // A count of zero means no ting state, so the ting marker and hu tips are hidden.
            UITingPai.Self.HideTing();
            UIHuTips.Self.ShowHuUI(false);
        }
        // Two trailing bytes end the payload and are read after both branches.
        byte extra1 = msg.ReadByte();
        byte extra2 = msg.ReadByte();
        Debug.Log(string.Format("DealMsg_4_25 ,tingPaiNum={0}", tingPaiNum));
    }
    //显示结算结果
    private void DealMsg_4_26(MessageDate msg)
    {
        // Each record is winner seat, loser seat, a signed Int32 and an Int64, converted with
        // GetPlayerIdxBySiteId.
        byte num = msg.ReadByte();
        List<byte> WinPlayId = new List<byte>();
        List<byte> LosePlayId = new List<byte>();
        List<int> huafen = new List<int>();
        List<Int64> yujin = new List<Int64>();
        byte[] pt0 = new byte[4];
        int[] pt1 = new int[4];
        int t;
        int n;
        for (n = 0; n < num; n++)
        {
            WinPlayId.Add(Desk.GetPlayerIdxBySiteId(msg.ReadByte()));
            LosePlayId.Add(Desk.GetPlayerIdxBySiteId(msg.ReadByte()));
            huafen.Add(msg.ReadInt32());	//有符号整数
            yujin.Add(msg.ReadInt64());
        }
        // A second list of t entries follows. pt0 and pt1 hold four slots, and pt1 is indexed by
        // the player index of loop counter i, not by the seat byte just read.
        t = msg.ReadByte();
        for (int i = 0; i < t; i++)
        {
            pt0[i] = Desk.GetPlayerIdxBySiteId(msg.ReadByte());
            pt1[Desk.GetPlayerIdxBySiteId((byte)i)] = msg.ReadInt32();//有符号整数
        }
        Debug.Log(string.Format("DealMsg_4_26 ,num={0},WinPlayId.Count = {1},LosePlayId.Count = {2}", num, WinPlayId.Count, LosePlayId.Count));
    }

    private void DealMsg_4_27(MessageDate msg)
    {
        // Layout: seat, hand count, then that many tile bytes, all kept, zeros included.
        byte siteId = msg.ReadByte();
        byte handsNum = msg.ReadByte();

        List<byte> hands = new List<byte>();
        string handsStr = string.Empty;
        for (int i = 0; i < handsNum; i++)
        {
            byte pai = msg.ReadByte();
            hands.Add(pai);
            // Builds a comma-separated tile string used only for the log.
            handsStr += pai + ",";
        }
        byte index = Desk.GetPlayerIndexBySiteId(siteId);
        GameRun.Self.G_ShowTingHands(index, hands);
        Debug.Log(string.Format("DealMsg_4_27 ,playerIndex={0},hands={1}", index, handsStr));
    }
    //录像--开始发牌
    private void DealMsg_4_49(MessageDate msg)
    {
        // The saved replay collections are cleared first, four per-player lists each, so
        // savehandsData and its siblings must hold at least four entries.
        GameRun.Self.saveWinSeat.Clear();
        for (int i = 0; i < 4; i++)
        {
            GameRun.Self.savehandsData[i].Clear();
            GameRun.Self.savelansTypeData[i].Clear();
            GameRun.Self.savelansData[i].Clear();
        }
        byte num = msg.ReadByte();
        // Each player record is seat, tile count, tiles, then a count of (tile, type) pairs. Zero
        // tiles are skipped, in the hand and in the pairs.
        for (int i = 0; i < num; i++)
        {
            byte siteId = msg.ReadByte();
            byte index = Desk.GetPlayerIndexBySiteId(siteId);
            byte paiNum = msg.ReadByte();
            string pais = string.Empty;
            for (int j = 0; j < paiNum; j++)
            {
                byte pai = msg.ReadByte();
                pais += pai + ",";
                if (pai > 0) GameRun.Self.savehandsData[index].Add(pai);
            }
            Debug.Log("DealMsg_4_49:playerindex=" + index + ",paiNum=" + paiNum + ",pai=" + pais);

            byte lansNum = msg.ReadByte();
            for (int k = 0; k < lansNum; k++)
            {
                byte lans = msg.ReadByte();
                byte lansType = msg.ReadByte();
                // A pair is stored only when its tile is non-zero, and then both lists get their
                // entry, so savelansData and savelansTypeData stay the same length.
                if (lans > 0)
                {
                    GameRun.Self.savelansData[index].Add(lans);
                    GameRun.Self.savelansTypeData[index].Add(lansType);

                }
            }

        }
        //点炮玩家提示成功胡牌玩家
        byte winNUM = msg.ReadByte();
        List<byte> savehupaiData = new List<byte>();
        List<Int64> savehutypeData = new List<Int64>();
        for (int j = 0; j < winNUM; j++)
        {
            // Winner records are seat, winning tile and an Int64 type; the seat list is kept on
            // GameRun and the other two stay local.
            byte winSeat = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
            byte hupai = msg.ReadByte();
            Int64 hutype = msg.ReadInt64();
            GameRun.Self.saveWinSeat.Add(winSeat);
            savehupaiData.Add(hupai);
            savehutypeData.Add(hutype);
            Debug.Log("DealMsg_4_49  winIndex= " + winSeat + ",hupai=" + hupai + ",hutype=" + hutype);
        }
        // After the winners come the seat of the discarding player, the leftover tile count with
        // its tiles, and the draw flag.
        byte huoSeat = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
        byte leftNum = msg.ReadByte();
        Debug.Log("胡牌后剩余的牌牌 ： " + leftNum);
        List<byte> leftpPais = new List<byte>();
        for (int k = 0; k < leftNum; k++)
        {
            byte lpai = msg.ReadByte();
            leftpPais.Add(lpai);
        }
        byte liuju = msg.ReadByte();
        // A draw flag of 1 triggers the drawn-game display and also sets IsLiuJu.
        if (liuju == 1)
        {
            GameRun.Self.G_Huangzhuang();
        }
        GameRun.Self.IsLiuJu = liuju == 1;
        // The desk is put in the sync state, and touch, buttons, timers, highlight and table view
        // are reset before the leftover tiles are laid out.
        GameRun.Self.CurrDeskState = (byte)MJ_DeskState.D_STATE_SYNC;
        TouchManager.Self.Init();
        UIOperHelper.Self.Hide();
        MyDaojiShi.Self.Init();
        UIDaojishi.Self.Init();
        UIUserInfo.Self.HideBgLight();
        TableTranManager.Self.Init();
        GameRun.Self.G_SetLeftPai(GameRun.Self.savehandsData,
            GameRun.Self.saveWinSeat, savehupaiData, leftpPais, huoSeat, savehutypeData);
        Debug.Log(String.Format("DealMsg_4_49 ,GameRun.Self.GameJuhao{0},usernum = {1},Winnum = {2},chuIndex = {3},leftPaiNum = {4},huopt = {5}", GameRun.Self.GameJuhao, num, winNUM, huoSeat, leftNum, liuju));
    }
    //录像_结算数据
    private void DealMsg_4_50(MessageDate msg)
    {
        // Builds the full settlement for the result screen, filling per-player slots indexed by
        // local player index.
        RETSuanfen point = new RETSuanfen();

        //地金
        byte dizhu = msg.ReadByte();
        byte opt = msg.ReadByte();
        int dijin = msg.ReadInt32();
        point.dijin = dijin;
        //底分总和
        int allDi = msg.ReadInt32();
        //底分
        int disocre = msg.ReadInt32();
        // Three reserved bytes keep the fixed layout before the last tile, the code flag and the
        // code tile.
        byte reserved1 = msg.ReadByte();
        byte reserved2 = msg.ReadByte();
        byte reserved3 = msg.ReadByte();
        byte lastPai = msg.ReadByte();
        byte maiZhong = msg.ReadByte();
        byte maPai = msg.ReadByte();
        point.hupai = lastPai;
        point.mapai = maPai;
        // A code flag of 1 is the only value taken as true.
        point.zhongma = maiZhong == 1;

        byte totalPlayer = msg.ReadByte(); //总玩家数量
        byte[] siteIds = new byte[totalPlayer];
        // Records come in seat order, so the seat id is the loop counter itself; totalPlayer must
        // not exceed the desk's player and slot count, or the indexing fails.
        for (byte i = 0; i < totalPlayer; i++)
        {
            siteIds[i] = Desk.GetPlayerIndexBySiteId(i);
            Int64 hupaiType = msg.ReadInt64();                  //0为自摸 1放炮
            int lzGangNum = msg.ReadInt32();
            int fanshu = msg.ReadInt32();
            int dianpaoSeatId = msg.ReadInt32();
            //分数信息
            Int64 gangfen = msg.ReadInt64();
            Int64 agangfen = msg.ReadInt64();
            Int64 mgangfen = msg.ReadInt64();
            Int64 bgangfen = msg.ReadInt64();
            Int64 hfen = msg.ReadInt64();
            Int64 bhfen = msg.ReadInt64();
            Int64 totalfen = msg.ReadInt64();
            //手上牌类型
            Int16 user_laizguangang = msg.ReadInt16();
            // The Int16 packs a tile in the high byte. Masking with 0xFF00 after promotion to int
            // keeps bits 8–15 even for negative shorts; for example 0x8001 gives 0x80.
            byte fl = (byte)((user_laizguangang & 0xFF00) >> 8);
            if (fl > 0)
                point.myLaiz[siteIds[i]] = fl;
            Int16 user_hupai = msg.ReadInt16();
            byte hu = (byte)((user_hupai & 0xFF00) >> 8);
            if (hu > 0)
                point.myhupai[siteIds[i]] = hu;
            // Exactly 33 packed slots follow, whatever the hand size. High byte is the tile, low
            // byte the type. Example: 0x0500 adds tile 5 to the hand, 0x0C05 adds tile 12 with
            // type 5 to the melds, and a type of 12 goes to mylaizGang.
            for (int handi = 0; handi < 33; handi++)
            {
                Int16 cardHand = msg.ReadInt16();
                byte cardpai = (byte)((cardHand & 0xFF00) >> 8);
                byte cardpaitype = (byte)(cardHand & 0x00FF);
                if (cardpai > 0)
                {
                    if (cardpaitype == 0)
                    {
                        point.myhandpai[siteIds[i]].Add(cardpai);
                    }
                    else if (cardpaitype == 12)
                    {
                        point.mylaizGang[siteIds[i]].Add(cardpai);
                    }
                    else
                    {
                        // Meld type and tile are added together, so mycpgOpt and mycpgpai stay
                        // aligned.
                        point.mycpgOpt[siteIds[i]].Add(cardpaitype);
                        point.mycpgpai[siteIds[i]].Add(cardpai);
                    }
                }
            }
            Int64 defen2 = msg.ReadInt64();
            Int64 shunSeatID = msg.ReadInt64();
            byte m = msg.ReadByte();
            byte an = msg.ReadByte();
            byte fangGang = msg.ReadByte();
            byte dianpao = msg.ReadByte();
            byte ispocan = msg.ReadByte();
            Debug.Log("DealMsg_4_50->detail:site=" + i + ",playerIndex=" + siteIds[i] + ",hutype0=" + hupaiType + ",lzgangNum=" + lzGangNum + ",fanshu=" + fanshu +
                ",fgcoin=" + gangfen + ",mgcoin=" + mgangfen + ",bgcoin=" + bgangfen + ",hpcoin=" + hfen + ",bhcoin=" + bhfen + ",allcoin=" + totalfen + ",defen2=" + defen2);
            point.hupaiType[siteIds[i]] = hupaiType;
            point.LaizGangNum[siteIds[i]] = lzGangNum;
            // Desk.Players must be filled for every index produced here, since the nickname and
            // uid are read directly.
            point.userNames[siteIds[i]] = Desk.Players[siteIds[i]].Nick;
            point.userID[siteIds[i]] = Desk.Players[siteIds[i]].Uid.ToString();
            point.defenlong[siteIds[i]] = defen2;
            point.dianpao[siteIds[i]] = dianpao;
            point.fgangfen[siteIds[i]] = gangfen.ToString();
            point.agangfen[siteIds[i]] = agangfen.ToString();
            point.mgangfen[siteIds[i]] = mgangfen.ToString();
            point.bgangfen[siteIds[i]] = bgangfen.ToString();
            // The combined gang score shown is the sum of the mgangfen and agangfen values.
            point.gangfen[siteIds[i]] = (mgangfen + agangfen).ToString();
            point.hufen[siteIds[i]] = hfen.ToString();
            point.bhufen[siteIds[i]] = bhfen.ToString();
            point.inDesktotalCoin[siteIds[i]] = totalfen;
            point.MingNum[siteIds[i]] = m;
            point.AnNum[siteIds[i]] = an;
            point.FangNum[siteIds[i]] = fangGang;
            point.ispocan[siteIds[i]] = ispocan;
        }
        // A trailing Int32 after all player records is stored as creatDate.
        int creatDate = msg.ReadInt32();
        Debug.Log("creatDate = " + creatDate);
        point.creatDate = creatDate;
        // Only a seated player's desk state changes; observers keep theirs.
        if (!Desk.Me.IsOb)
            GameRun.Self.CurrDeskState = 22;
        // The result screen is opened first, then buttons and both countdowns are cleared.
        UISuanFen.Self.G_Suanfen(opt, point);
        UIOperHelper.Self.Hide();
        MyDaojiShi.Self.Init();
        UIDaojishi.Self.Init();
        Debug.Log(String.Format("DealMsg_4_50 ,GameRun.Self.GameJuhao{0},last pai={1},maizhong={2},maipai={3}", GameRun.Self.GameJuhao, lastPai, maiZhong, maPai));
    }
    //录像4_51  结算消息
    private void DealMsg_4_51(MessageDate msg)
    {
        // Same per-player layout as 4_50 without the packed tile slots, plus a hu-order byte and
        // the discarding seat.
        RETSuanfen point = new RETSuanfen();

        //四位玩家的底金 房间底金
        byte opt = msg.ReadByte();
        int dijin = msg.ReadInt32();
        point.dijin = dijin;
        int allDi = msg.ReadInt32();
        int disocre = msg.ReadInt32();
        byte mind_peng1Value = msg.ReadByte();
        byte extraByte1 = msg.ReadByte();
        byte extraByte2 = msg.ReadByte();
        byte winnum = msg.ReadByte();
        // WinnerIndex is cleared and refilled in wire order, mirroring the local WinPlayId list.
        point.WinnerIndex.Clear();
        List<byte> WinPlayId = new List<byte>();
        for (int j = 0; j < winnum; j++)
        {
            byte winSeat = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
            WinPlayId.Add(winSeat);
            point.WinnerIndex.Add(winSeat);
        }
        byte totalPlayer = msg.ReadByte(); //总玩家数量
        byte[] siteIds = new byte[totalPlayer];
        // Records come in seat order, so the loop counter is the seat id; Desk.Players must hold
        // every resulting index, since shortNick is read.
        for (byte i = 0; i < totalPlayer; i++)
        {
            siteIds[i] = Desk.GetPlayerIndexBySiteId(i);
            byte huOrder = msg.ReadByte();
            Int64 hupaiType = msg.ReadInt64();                  //0为自摸 1放炮
            int dianpaoSeatId = msg.ReadInt32();
            //分数信息
            Int64 gangfen = msg.ReadInt64();
            Int64 agangfen = msg.ReadInt64();
            Int64 mgangfen = msg.ReadInt64();
            Int64 bgangfen = msg.ReadInt64();
            Int64 hfen = msg.ReadInt64();
            Int64 bhfen = msg.ReadInt64();
            Int64 totalfen = msg.ReadInt64();
            Int64 defen2 = msg.ReadInt64();
            Int64 shunSeatID = msg.ReadInt64();
            byte m = msg.ReadByte();
            byte an = msg.ReadByte();
            byte fangGang = msg.ReadByte();
            byte dianpao = msg.ReadByte();
            byte ispocan = msg.ReadByte();
            point.hupaiType[siteIds[i]] = hupaiType;
            point.HuOrder[siteIds[i]] = huOrder;
            point.userNames[siteIds[i]] = Desk.Players[siteIds[i]].shortNick;
            point.defenlong[siteIds[i]] = defen2;
            point.dianpao[siteIds[i]] = dianpao;
            // The Int32 seat is narrowed to a byte before mapping to a player index.
            point.dianpaoIndex[siteIds[i]] = Desk.GetPlayerIndexBySiteId((byte)dianpaoSeatId);
            point.fgangfen[siteIds[i]] = gangfen.ToString();
            point.agangfen[siteIds[i]] = agangfen.ToString();
            point.mgangfen[siteIds[i]] = mgangfen.ToString();
            point.bgangfen[siteIds[i]] = bgangfen.ToString();
            point.hufen[siteIds[i]] = hfen.ToString();
            point.bhufen[siteIds[i]] = bhfen.ToString();
            point.inDesktotalCoin[siteIds[i]] = totalfen;
            point.MingNum[siteIds[i]] = m;
            point.AnNum[siteIds[i]] = an;
            point.FangNum[siteIds[i]] = fangGang;
            point.ispocan[siteIds[i]] = ispocan;
        }
        // Options 2 and 3 reset the countdown, the ting icon, the hu tips and the user info panel.
        if (opt == 2 || opt == 3)
        {
            UIDaojishi.Self.Init();
            UITingPai.Self.ResetTingIcon();
            UIHuTips.Self.ShowHuUI(false);
            UIUserInfo.Self.SetUserInfoBeforeReplay();
        }
        else if (opt == 1)
        {
            bool isMeWin = false;
            for (int i = 0; i < WinPlayId.Count; i++)
            {
                if (WinPlayId[i] == 0)
                {
                    isMeWin = true;
                    break;
                }
            }
            if (isMeWin && !Desk.Me.IsOb)
            {
                
            }

        }
        Debug.Log(string.Format("DealMsg_4_51 ,GameRun.Self.GameJuhao = {0},type = {1}", GameRun.Self.GameJuhao, opt));
    }
   
    private void DealMsg_4_52(MessageDate msg)
    {
        // Layout: winner seat, 14 fixed tile slots with zeros skipped, an Int32 step count, then
        // four bytes per step.
        byte huSeatId = msg.ReadByte();
        byte huPlayerindex = Desk.GetPlayerIndexBySiteId(huSeatId);
       
        List<byte> nextPai = new List<byte>();
        for (uint i = 0; i < 14; i++)
        {
            byte pai = msg.ReadByte();
            if (pai == 0) continue;
            nextPai.Add(pai);
        }
        int step = msg.ReadInt32();
        for (int i = 0; i < step; i++)
        {
            byte Seat = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
            byte huType = msg.ReadByte();
            byte huPaiCoin = msg.ReadByte();
            byte backSeat = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
        }
        Debug.Log(String.Format("DealMsg_4_52:huPlayerindex=" + huPlayerindex + ",step=" + step));
    }
    private void DealMsg_4_53(MessageDate msg)
    {
        // Stores the player index and the second byte on GameRun and sets the animation flag
        // before replying.
        byte site = msg.ReadByte();
        byte playerIndex = Desk.GetPlayerIndexBySiteId(site);
        byte joinPlayer = msg.ReadByte();
        byte wendingStep = msg.ReadByte();
        GameRun.Self.MaPlayerIndex = playerIndex;
        GameRun.Self.MaPaiValue = joinPlayer;
        GameRun.Self.IsPlayMaPaiAni = true;
        Debug.Log("DealMsg_4_53 ---site=" + playerIndex);
        // Replies with SendMsg_4_53, which observers skip.
        SendMsg_4_53();
    }
    //录像--发送回访数据
    private void DealMsg_4_55(MessageDate msg)
    {
        byte seatId = msg.ReadByte();
        // Seat id 255 marks a list for every player. Any other value is one seat id and is only
        // mapped to an index.
        if (seatId == 255)
        {
            // Header after the marker: a count, then Int32 game number and Int32 room id, ten
            // bytes including the marker.
            byte num = msg.ReadByte();
            int juhao = msg.ReadInt32();
            int roomId = msg.ReadInt32();
            // Each record has a fixed length: four bytes, 14 hand slots, a count byte, two more
            // bytes whatever that count says, one byte, and four bytes, 26 in all. Example: num 2
            // is 52 bytes after the header.
            for (int i = 0; i < num; i++)
            {
                byte round = msg.ReadByte();
                byte index = msg.ReadByte();
                byte state = msg.ReadByte();
                byte site = msg.ReadByte();
                int j;
                byte hand;
                for (j = 0; j < 14; j++)
                {
                    hand = msg.ReadByte();
                }
                byte laizhi = msg.ReadByte();//赖支数量
                int k;
                byte hlaizhi;
                for (k = 0; k < 2; k++)
                {
                    hlaizhi = msg.ReadByte();
                }
                byte jk = msg.ReadByte();
                for (int h = 0; h < 4; h++)
                {
                    byte mzen = msg.ReadByte();
                }
            }
            // Replies with SendMsg_4_55 only after the full list has been read.
            SendMsg_4_55();
        }
        else
        {
            byte playerIndex = Desk.GetPlayerIndexBySiteId(seatId);
        }
        Debug.Log(string.Format("DealMsg_4_55 ,GameRun.Self.GameJuhao = {0} ", GameRun.Self.GameJuhao));
    }
    //录像--标注方案
    private void DealMsg_4_58(MessageDate msg)
    {
        byte num = msg.ReadByte();
        List<SignReplayData> datalist = new List<SignReplayData>();
        // Each record is five header bytes, 14 fixed tile slots, then a count of (tile, seat)
        // pairs. This count is honoured, unlike the fixed pair of bytes in 4_55.
        for (int i = 0; i < num; i++)
        {
            byte seatId = msg.ReadByte();
            byte index = msg.ReadByte();
            byte state = msg.ReadByte();
            byte site = msg.ReadByte();
            byte pianum = msg.ReadByte();
            List<int> pai = new List<int>();
            int j;
            for (j = 0; j < 14; j++)
            {
                pai.Add(msg.ReadByte());
            }
            byte laiziNum = msg.ReadByte();
            int k;
            byte laizi, siteIndex;
            for (k = 0; k < laiziNum; k++)
            {
                laizi = msg.ReadByte();
                siteIndex = msg.ReadByte();
            }
            // The 14 slots are kept as ints, zeros included.
            SignReplayData childData = new SignReplayData(seatId, index, state, site, pianum, pai);
            datalist.Add(childData);
        }
        Debug.Log(string.Format("DealMsg_4_58 ,num = {0}", num));
    }
    //进入游戏中，打过牌或者没有打过牌
    //将本局游戏的相关数据清掉，参考录像
    private void DealMsg_4_60(MessageDate msg)
    {
        // Clears the round first, along with the disband dialog and user state. FaHandPaiAniEnd is
        // set so that nothing waits for a deal animation while the snapshot is restored.
        GameRun.Self.G_BeginInit(true, false);
        UIApplyDisband.Self.HideApplyUI();
        UserState.Self.Init();
        GameRun.Self.FaHandPaiAniEnd = true;
        GameRun.Self.GameJuhao = msg.ReadUTf8String(15).TrimEnd('\0');
        Room.currRoomInfo.coinType = msg.ReadByte();
        Room.currRoomInfo.MJPlayType = msg.ReadByte();
        Desk.BaseRate = msg.ReadInt32();
        byte caozuoTime = 0;
        // Match rooms carry a match id and two time bytes; other rooms carry a 6-byte table key
        // instead. The branch must follow IsInMatch or every later field shifts.
        if (Room.currRoomInfo.IsInMatch == 1)
        {
            Room.currRoomInfo.matchId = msg.ReadInt32();
            GameRun.Self.CaoZuoTime = msg.ReadByte();
            caozuoTime = msg.ReadByte();
        }
        else //朋友桌
        {
            string deskKey = msg.ReadUTf8String(6).TrimEnd('\0');
            Desk.TableKey = deskKey;
        }
        GameRun.Self.TotalJuShu = msg.ReadInt32();
        byte playCount = msg.ReadByte();
        // The server sends completed rounds, so the current one is one more: playCount 2 shows
        // round 3.
        GameRun.Self.GameJuShu = playCount + 1;
        Debug.Log("DealMsg_4_60:juhao:" + GameRun.Self.GameJuhao + ",matchId=" + Room.currRoomInfo.matchId +
            ",MJPlayType=" + Room.currRoomInfo.MJPlayType + ",dinjin=" + Desk.BaseRate + ",totalPlayNum=" + GameRun.Self.TotalJuShu +
            ",currPlayNum=" + playCount + ",tabkey=" + Desk.TableKey);
        byte[] siteHandsNum = new byte[4];
        byte[] pNum = new byte[4];
        msg.ReadDate(ref siteHandsNum);
        byte index, i;
        // Hand counts come in seat order and are remapped, so pNum[0] is the local player's count.
        for (i = 0; i < 4; i++)
        {
            index = Desk.GetPlayerIndexBySiteId(i);
            pNum[index] = siteHandsNum[i];
            Debug.Log("DealMsg_4_60:playerindex:" + index + ",handsNum=" + siteHandsNum[i]);
        }

        List<byte> myCards = new List<byte>();
        int total = 0;
        // The local hand is sent as (tile, count) runs until the counts reach pNum[0]. Example:
        // pNum[0] 4 with runs (11,2), (15,1), (19,1) gives [11, 11, 15, 19]; a count of 0 reads no
        // runs.
        while (total < pNum[0])
        {
            byte pai = msg.ReadByte();
            byte paiCount = msg.ReadByte();
            for (int paiIndex = 0; paiIndex < paiCount; paiIndex++)
            {
                myCards.Add(pai);
            }
            total = total + paiCount;
        }
        string myhandsStr = string.Empty;
        for (int paiIndex = 0; paiIndex < myCards.Count; paiIndex++)
        {
            myhandsStr += myCards[paiIndex] + ",";
        }
        Debug.Log("DealMsg_4_60:myhandsStr:" + myhandsStr);
        byte[] saizi = new byte[4];
        msg.ReadDate(ref saizi);
        byte pizi = msg.ReadByte();
        byte laiziNum = msg.ReadByte(); //赖子数
        List<byte> laiArr = new List<byte>();
        for (i = 0; i < laiziNum; i++)
        {
            laiArr.Add(msg.ReadByte());
        }
        Debug.Log("DealMsg_4_60:pizi:" + pizi + ",laiziNum=" + laiziNum);
        byte zhaoZi = msg.ReadByte();
        List<byte> myLeftCards = new List<byte>();
        int i1;
        byte myLeftCard;
        // zhaoZi tiles follow; any that equal a laizi tile are left out of myLeftCards.
        for (i1 = 0; i1 < zhaoZi; i1++)
        {
            myLeftCard = msg.ReadByte();
            if (!laiArr.Contains(myLeftCard))
            {
                myLeftCards.Add(myLeftCard);
            }
        }
        byte disCardNum = msg.ReadByte();
        List<byte[]> disCards = new List<byte[]>();
        int dd, dis;
        byte[] discard;
        // Each discard record is a fixed four-byte array.
        for (dd = 0; dd < disCardNum; dd++)
        {
            discard = new byte[4];
            msg.ReadDate(ref discard);
            disCards.Add(discard);
        }
        byte waitfor = msg.ReadByte();
        byte leftNum = msg.ReadByte();//房间当前剩余张数
        // leftNum is a byte, so this is true only when it is exactly 0.
        GameRun.Self.IsWallEnd = leftNum <= 0;
        byte zhuangIndex = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
        GameRun.Self.ZhuangIndex = zhuangIndex;

        int robbankerWait = msg.ReadInt32();
        Debug.Log("DealMsg_4_60:leftNum:" + leftNum + ",zhuangIndex=" + zhuangIndex);
        long[] coins = new long[4];
        byte[] siteIds = new byte[4];
        byte j;
        long coin;
        // Four Int64 coin values in seat order, stored by player index.
        for (j = 0; j < 4; j++)
        {
            siteIds[j] = Desk.GetPlayerIndexBySiteId(j);
            coin = msg.ReadInt64();
            coins[siteIds[j]] = coin;
        }
        byte seatInfoNum1 = msg.ReadByte();
        // Two seat-info lists, each a count plus (seat, value) pairs, are read so the cursor
        // reaches the winner section.
        for (int s1 = 0; s1 < seatInfoNum1; s1++)
        {
            byte infoIndex1 = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
            byte infoValue1 = msg.ReadByte();
        }
        byte seatInfoNum2 = msg.ReadByte();
        for (int s2 = 0; s2 < seatInfoNum2; s2++)
        {
            byte infoIndex2 = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
            byte infoValue2 = msg.ReadByte();
        }
        List<List<byte>> huHandsList = new List<List<byte>>();
        List<byte> huValues = new List<byte>();
        List<byte> winIndexs = new List<byte>();
        List<byte> losePlayIndexs = new List<byte>();
        List<long> huTypes = new List<long>();
        byte winNum = msg.ReadByte();
        List<byte> huHands;
        byte hunum, k;
        byte hand;
        int j1;
        byte winSeat, peiPao;
        long huType;
        byte huValue;
        // Winner records: seat, paying seat, Int64 type, winning tile, tile count and tiles
        // without zeros. Entry i of the five lists belongs to the same winner.
        for (j1 = 0; j1 < winNum; j1++)
        {
            huHands = new List<byte>();
            winSeat = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
            peiPao = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
            winIndexs.Add(winSeat);
            losePlayIndexs.Add(peiPao);
            huType = msg.ReadInt64();
            huValue = msg.ReadByte();
            hunum = msg.ReadByte();
            Debug.Log("胡牌玩家数量 hupaiNum :  " + hunum);
            for (k = 0; k < hunum; k++)
            {
                hand = msg.ReadByte();
                Debug.Log("胡的牌 pai :  " + hand);
                if (hand > 0)
                    huHands.Add(hand);
            }
            huValues.Add(huValue);
            huTypes.Add(huType);
            Debug.Log("胡牌类型 huType :  " + huType);
            // For types 38 to 41 the winning tile is removed from the shown tiles once; Remove
            // takes only the first copy, so [21, 21, 22] with tile 21 becomes [21, 22].
            if (huType == 38 || huType == 39 || huType == 40 || huType == 41)
            {
                if (huHands.Contains(huValue))
                {
                    huHands.Remove(huValue);
                }
            }
            huHandsList.Add(huHands);
        }
        
        byte opt = msg.ReadByte();
        byte piziGState = msg.ReadByte();
        byte desState = msg.ReadByte(); //本局游戏状态
        byte paiListNum = msg.ReadByte();
        List<byte> paiList = new List<byte>();
        int p1;
        for (p1 = 0; p1 < paiListNum; p1++)
        {
            paiList.Add(msg.ReadByte());
        }
        byte lastpai0 = msg.ReadByte(); //最后一张牌
        Debug.Log("DealMsg_4_60 currDeskState :" + desState + ",lastPai=" + lastpai0);
        // The last drawn tile is moved to the end of the hand: [11, 15, 19] with last tile 15
        // becomes [11, 19, 15].
        if (lastpai0 != 0 && myCards.Contains(lastpai0))
        {
            myCards.Remove(lastpai0);
            myCards.Add(lastpai0);
        }
        byte loupengNum = msg.ReadByte(); //漏碰牌数量
        // louPengList is cleared here and rebuilt from the snapshot; DealMsg_4_5 only appends to
        // it.
        GameRun.Self.louPengList.Clear();
        int u;
        for (u = 0; u < loupengNum; u++)
        {
            GameRun.Self.louPengList.Add(msg.ReadByte());
        }

        byte isCreater = msg.ReadByte();    //0不是创建者  1是
        MessageLogic.IsDeskOwner = isCreater == 1;

        byte[] worldSite = new byte[4];
        List<byte> offlinePlayer = new List<byte>();
        byte site, siteState;
        // Four state bytes in seat order; seats are collected by player index.
        for (site = 0; site < 4; site++)
        {
            worldSite[site] = Desk.GetPlayerIndexBySiteId(site);
            siteState = msg.ReadByte();
            // A value of 2 marks that seat's player as offline.
            if (siteState == 2)
                offlinePlayer.Add(worldSite[site]);
        }


        //解散状态
        byte link_state = msg.ReadByte();
        //游戏类型(0金币场|1朋友桌|2比赛房|3金币体验卡，跑马灯房间类型：4单挑，5双飞)
        Desk.PayType = msg.ReadByte();
        // Only match rooms carry the 36-byte room name, so it must be read only in that case.
        if (Room.currRoomInfo.IsInMatch == 1)
        {
            Room.currRoomInfo.roomName = msg.ReadUTf8String(36).TrimEnd('\0');
        }
        // Players[0..3] must all be non-null here. coinType 0 shows m_Coin0 and any other value
        // m_Coin1, for enabled seats only.
        for (byte idx = 0; idx < 4; idx++)
        {
            if (Room.currRoomInfo.coinType == 0)
            {
                if (Desk.Players[idx].Enable)
                {
                    ShowUserFen.Self.SetUserCoin(idx, Desk.Players[idx].m_Coin0);
                    UIUserInfo.Self.RefreshCoinInfo(idx, Desk.Players[idx].m_Coin0);
                }
            }
            else
            {
                if (Desk.Players[idx].Enable)
                {
                    ShowUserFen.Self.SetUserCoin(idx, Desk.Players[idx].m_Coin1);
                    UIUserInfo.Self.RefreshCoinInfo(idx, Desk.Players[idx].m_Coin1);
                }
            }
        }
        //游戏左上角信息
        TableInfo.Instace.ShowMJNum(leftNum);
        TableInfo.Instace.RecShowTableInfo(playCount + 1, Desk.TableKey, Desk.BaseRate.ToString(), GameRun.Self.GameJuhao);
        TableTranManager.Self.ShowGamePlay(Room.currRoomInfo.MJPlayType, false);  //房间类型标注
                                                                                  //语音房间连接服务器IM
        UIVoice.Instance.Enter(Desk.TableKey);
        // All parsed state is handed over in one call after the table info, room label and voice
        // room are set.
        GameRun.Self.G_ReConnect(huHandsList, huValues, huTypes, winIndexs, losePlayIndexs, pNum, myCards, leftNum, zhuangIndex, saizi, pizi, laiArr, myLeftCards, robbankerWait, disCards, waitfor, coins, paiList, opt, piziGState, desState, offlinePlayer, link_state, caozuoTime);
        // Clearing IsRecon reopens DealGameMsg to every sub-command; it happens after G_ReConnect,
        // so no other message is dispatched while the snapshot is being applied.
        MessageLogic.MyGameInfo.IsRecon = false;
        if (Desk.Players[0] != null)
        {
            // The local Desk.Me is refreshed from slot 0, which the reconnect may have rewritten.
            Desk.CopyPlayerInfo(Desk.Me, Desk.Players[0]);
        }
        Debug.Log(String.Format("DealMsg_4_60, dachuNum={0},waitfor={1},GameRun.Self.GameJuhao{2}", disCardNum, waitfor, GameRun.Self.GameJuhao));

    }
    //初始化牌信息
    private void DealMsg_4_62(MessageDate msg)
    {
        // Observer snapshot and the one message an observer accepts before ObEnterFinish. The
        // header is game number, total rounds, completed rounds, pizi, pizi state and laizi.
        string juhao = msg.ReadUTf8String(15).TrimEnd('\0');
        GameRun.Self.TotalJuShu = msg.ReadInt32();
        byte completeJuShu = msg.ReadByte();
        // The completed count plus one gives the current round, as in DealMsg_4_60.
        GameRun.Self.GameJuShu = completeJuShu + 1;
        GameRun.Self.Pizi = msg.ReadByte();
        byte piziGState = msg.ReadByte();
        GameRun.Self.Laizi = msg.ReadByte();
        GameRun.Self.GameJuhao = juhao;
        Debug.Log("Laizi = " + GameRun.Self.Laizi + "Pizi = " + GameRun.Self.Pizi);
        Debug.Log("DealMsg_4_62,GameRun.Self.GameJuhao = " + GameRun.Self.GameJuhao);
        byte i;
        // Same coin refresh as DealMsg_4_60, with coinType choosing between the two coin fields;
        // all four Players entries must be non-null.
        for (i = 0; i < 4; i++)
        {
            if (Room.currRoomInfo.coinType == 0)
            {
                if (Desk.Players[i].Enable)
                {
                    ShowUserFen.Self.SetUserCoin(i, Desk.Players[i].m_Coin0);
                    UIUserInfo.Self.RefreshCoinInfo(i, Desk.Players[i].m_Coin0);
                }
            }
            else
            {
                if (Desk.Players[i].Enable)
                {
                    ShowUserFen.Self.SetUserCoin(i, Desk.Players[i].m_Coin1);
                    UIUserInfo.Self.RefreshCoinInfo(i, Desk.Players[i].m_Coin1);
                }
            }
        }

        byte[] siteHandsNum = new byte[4];
        byte[] pNum0 = new byte[4];
        msg.ReadDate(ref siteHandsNum);
        byte index;
        // Hand counts are remapped from seat order to player index.
        for (i = 0; i < 4; i++)
        {
            index = Desk.GetPlayerIndexBySiteId(i);
            pNum0[index] = siteHandsNum[i];
        }


        byte[] saizi = new byte[4];
        msg.ReadDate(ref saizi);
        byte zhaoNum = msg.ReadByte();
        List<byte[]> disCards = new List<byte[]>();
        // zhaoNum discard records of four bytes each.
        for (i = 0; i < zhaoNum; i++)
        {
            byte[] discard = new byte[4];
            msg.ReadDate(ref discard);
            disCards.Add(discard);
        }

        byte leftNum = msg.ReadByte();//剩余的牌
        byte zhuangIndex = Desk.GetPlayerIndexBySiteId(msg.ReadByte());//旁观者自动获取庄家
        long[] coins = new long[4];
        byte[] siteIds = new byte[4];
        byte j;
        for (j = 0; j < 4; j++)
        {
            siteIds[j] = Desk.GetPlayerIndexBySiteId(j);
            Int64 coin = msg.ReadInt64();
            coins[siteIds[j]] = coin;
        }
        byte win = msg.ReadByte();
        List<HuData> huDatas = new List<HuData>();
        // Winner records go into HuData with raw seat ids, without the index mapping used for the
        // other seats here.
        for (i = 0; i < win; i++)
        {
            HuData huData = new HuData();
            huData.siteId = msg.ReadByte();
            huData.piaoSiteId = msg.ReadByte();
            huData.hutype = msg.ReadInt64();
            huData.huvalue = msg.ReadByte();
            byte hunum = msg.ReadByte();
            for (byte hand = 0; hand < hunum; hand++)
            {
                byte hd = msg.ReadByte();
                huData.huHands.Add(hd);
            }
            // As in DealMsg_4_60, types 38 to 41 drop one copy of the winning tile from the shown
            // tiles.
            if (huData.hutype == 38 || huData.hutype == 39 || huData.hutype == 40 || huData.hutype == 41)
            {
                if (huData.huHands.Contains(huData.huvalue))
                {
                    huData.huHands.Remove(huData.huvalue);
                }
            }
            huDatas.Add(huData);
        }
        UserState.Self.Init();
        // The trailing bytes are the seat whose turn it is, its wait time and the desk state.
        byte opt = msg.ReadByte();
        byte waitfor = msg.ReadByte();
        byte state = msg.ReadByte();
        // The table is built first, then the acting seat is highlighted and its timer started with
        // OPER_NULL, and the replay view switcher is shown.
        GameRun.Self.G_EnterOb(zhuangIndex, juhao, leftNum, saizi, coins, pNum0, disCards, huDatas, piziGState, state);
        TableTranManager.Self.ShowOper((Desk.GetPlayerIndexBySiteId(opt)));
        UIDaojishi.Self.StartOptTimer(Desk.GetPlayerIndexBySiteId(opt), waitfor, PaiOper.OPER_NULL);
        UIUserInfo.Self.ShowBgLight(Desk.GetPlayerIndexBySiteId(opt));
        ReplayChangeView.Self.ShowOrHide(true);
        Debug.Log("DealMsg_4_62:currOptSite=" + opt + ",time=" + waitfor + ",currDeskState=" + state);
    }
    private void DealMsg_4_85(MessageDate msg)
    {
        byte ret = msg.ReadByte();
        byte seatId = msg.ReadByte();
        byte playerIndex = Desk.GetPlayerIndexBySiteId(seatId);
        // Only result 2 sets IsWaitAniEnd; every result is shown through StopGame.
        if (ret == 2)//关闭录像
        {
            GameRun.Self.IsWaitAniEnd = true;
        }
        StopGame.Self.ShowStopGameInfo(ret, playerIndex);
        Debug.Log(string.Format("DealMsg_4_85, ret={0},index={1}", ret, playerIndex));
    }
    //服务器出牌
    private void DealMsg_4_90(MessageDate msg)
    {
        // The second and third bytes go to ChuPaiFromServer only when the code is 0; any other
        // code is only logged.
        byte code = msg.ReadByte();
        byte opt = msg.ReadByte();
        byte pizi = msg.ReadByte();
        if (code == 0)
        {
            GameRun.Self.ChuPaiFromServer(opt, pizi);
        }
        else
        { 
            Debug.Log("DealMsg_4_90--->错误，code = "+code);
        }
        Debug.Log(string.Format("DealMsg_4_90, code={0},opt={1},pai={2}", code, opt, pizi));
    }
    private void DealMsg_4_100(MessageDate msg)
    {
        // Reads one byte and logs it as the only handling.
        byte code = msg.ReadByte();
        Debug.Log(string.Format("DealMsg_4_100, cmd={0}", code));
    }
    #endregion
}
