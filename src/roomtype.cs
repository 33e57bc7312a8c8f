/*
 * Describes one room as the client knows it: identity, room kind, coin type, stake, player count,
 * state flags, level requirement, coin limits and three display texts. Room reads Limit_Level and
 * LimitCoin for its checks, DiJin for the stake text, and RoomIndex for lookups.
 */
using System;
using System.Collections.Generic;

public class RoomType
{
    // 房间类型 2 = 比赛房 (GameMsg.DealMsg_4_60), the leave-room action byte of a match desk.
    public const byte Match = 2;

    public List<Limit_RoomCoin> LimitCoin = new List<Limit_RoomCoin>();

    public int RoomIndex;
    public int RoomId;
    public byte roomtype;
    public int CoinType;
    public int MjPlayType;
    public string RoomName;
    public long DiJin;
    public int CurrNum;

    public int RoomPower;
    public bool IsCreate;
    public byte IsFengDing;
    public byte RoomState;
   
    public int max_Dijing = 1;
    public int Limit_Level;
    public string roomDesc1 = String.Empty;
    public string roomDesc2 = String.Empty;
    public string roomDesc3 = String.Empty;


   
}
