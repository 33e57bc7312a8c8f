/*
 * Holds the client's room list and the player's current room, and decides whether a player meets a
 * room's limits. checkCanEnterRoom and checkCanPlayGame compare the player's chatLevel and coin
 * balances with the room's Limit_Level and LimitCoin entries, and GetRoomTip uses the entry check
 * to choose which description to show. GetLimitDesc and GetCoinNumStr build the limit text shown
 * to the user. Lookups scan RoomList for a matching RoomIndex, and Clear resets both the list and
 * the current-room record.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Room
{
    public static List<RoomType> RoomList = new List<RoomType>();
    /// <summary>
    /// Its roomIndex starts at -1, so GetCurrRoomType returns null until it is set to a listed
    /// index.
    /// </summary>
    public static CurrRoomInfo currRoomInfo = new CurrRoomInfo();

    public static bool checkCanEnterRoom(Player p, RoomType room)
    {
        // Entry check that does not add the coin type 2 balance.
        return checkCanEnterRoom(p, room, false);
    }

    public static bool checkCanEnterRoom(Player p, RoomType room, bool IsSafeBox)
    {
        // Fails when the level is too low or any active coin limit is broken. An entry whose min
        // and max are both 0 is skipped, and 0 on one side means no bound on that side. With
        // IsSafeBox, a type 0 limit is checked against the sum of types 0 and 2: 300 + 500 = 800
        // passes a 500 to 1000 limit that 300 alone fails.
        if (p.chatLevel < room.Limit_Level)
        {
            return false;
        }
        for (int i = 0; i < room.LimitCoin.Count; i++)
        {
            if (room.LimitCoin[i].limitMin == 0 && room.LimitCoin[i].limitMax == 0)
            {
                continue;
            }
            
            int type = room.LimitCoin[i].type;
            long userCoin = p.GetCoin(type);
            if (IsSafeBox && type == 0)
            { 
                userCoin += p.GetCoin(2);
            }

            if (
                (room.LimitCoin[i].limitMin > 0 && userCoin < room.LimitCoin[i].limitMin)
                || (room.LimitCoin[i].limitMax > 0 && userCoin > room.LimitCoin[i].limitMax)
                )
            { 
                return false;
            }
        }
        return true;
    }

    public static bool checkCanPlayGame(Player p, RoomType room)
    {
        // Like checkCanEnterRoom, but only each limit's minimum is checked, so a balance above
        // limitMax still passes, and the type 2 balance is never added.
        if (p.chatLevel < room.Limit_Level)
        {
            return false;
        }

        for (int i = 0; i < room.LimitCoin.Count; i++)
        {
            if (room.LimitCoin[i].limitMin == 0 && room.LimitCoin[i].limitMax == 0)
            {
                continue;
            }

            int type = room.LimitCoin[i].type;
            long userCoin = p.GetCoin(type);

            if (room.LimitCoin[i].limitMin > 0 && userCoin < room.LimitCoin[i].limitMin)
            {
                return false;
            }
        }
        return true;
    }

    public static string GetLimitDesc(RoomType room)
    {
        // Starts with the level part and then appends each active coin limit, as "min-max" plus
        // the coin name when limitMax is set, or as the minimum plus the coin name otherwise. The
        // coin name is read from ConstString.CoinName by the limit's type, so the type must be a
        // valid index there.
        string desc = string.Empty;

        if (room.Limit_Level > 0)
        {
            desc = desc + room.Limit_Level.ToString() + ConstString.Constring.strHuiYuan + ConstString.Constring.strYiShang;
        }
        for (int i = 0; i < room.LimitCoin.Count; i++)
        {
            if (room.LimitCoin[i].limitMin == 0 && room.LimitCoin[i].limitMax == 0)
            {
                continue;
            }
           
            if (room.LimitCoin[i].limitMax > 0)
            {
                string coinName = ConstString.CoinName[room.LimitCoin[i].type];
                desc +=GetCoinNumStr(room.LimitCoin[i].limitMin) + "-" + GetCoinNumStr( room.LimitCoin[i].limitMax) + coinName;
                
            }
            else {

                string coinName = ConstString.CoinName[room.LimitCoin[i].type];
                desc += GetCoinNumStr(room.LimitCoin[i].limitMin) + coinName;
            }
        }
        return desc;
    }

    public static string GetRoomDiJingDes(RoomType room)
    {
        string desc = string.Empty;
        string coinName = string.Empty;

        if (room.CoinType == 0)
        {

            coinName = ConstString.Constring.strJin;

        }
        else {
            coinName = ConstString.CoinName[room.CoinType];
        }

        // The result is the stake and double the stake. DiJin 100 gives ToDecimal(100) + "/" +
        // ToDecimal(200), and 2L keeps the product in long.
        desc =  GameSDK.ToDecimal( room.DiJin) + "/" + GameSDK.ToDecimal(room.DiJin*2L); 
        return desc;
    }

    private static string GetCoinNumStr(long num)
    {
        // Splits the count into units of 100000000, 10000 and 1000, each followed by coinScale[8],
        // [4] or [3], and then adds the remainder. 123456789 gives "1" + coinScale[8] + "2345" +
        // coinScale[4] + "6" + coinScale[3] + "789". Units with a zero count are skipped, and a
        // negative number gives an empty string.
        string ret = string.Empty;
        long len = num;
        if (len >= 100000000) {

            long tmpNum = len / 100000000;
            ret += tmpNum + ConstString.coinScale[8];
            len -= tmpNum * 100000000;
        }

        if (len >= 10000)
        {

            long tmpNum = len / 10000;
            ret += tmpNum + ConstString.coinScale[4];
            len -= tmpNum * 10000;
        }

        if (len >= 1000)
        {

            long tmpNum = len / 1000;
            ret += tmpNum + ConstString.coinScale[3];
            len -= tmpNum*1000;
        }

        if (len > 0)
        {
            ret += len;
            
        }

        // Without this, 0 would give an empty string, because every step above is skipped.
        if (num == 0)
        {
            ret = "0";
        }
        return ret;
    
    }


    public static void Clear()
    {
       
        RoomList.Clear();
        // Assigns a fresh object rather than resetting fields, so any reference to the old record
        // keeps its old values.
        currRoomInfo = new CurrRoomInfo();
    }

    public static string GetRoomTip(Player p, RoomType room)
    {
        string tip = string.Empty;
        // Shows roomDesc1 when the player can enter (without the type 2 balance), and roomDesc2
        // otherwise.
        if (Room.checkCanEnterRoom(p, room))
        {
            tip = room.roomDesc1;
        }
        else {
            tip = room.roomDesc2;
        }
        return tip;
    }


    public static RoomType GetCurrRoomType()
    {
        // Same lookup as GetRoomTypeByRoomIndex(currRoomInfo.roomIndex): the first match wins, and
        // null is returned when nothing matches.
        int roomIndex = currRoomInfo.roomIndex;
        for (int i = 0; i < RoomList.Count; i++)
        {
            if (RoomList[i].RoomIndex == roomIndex)
            { 
                return RoomList[i]; 
            }
        }
        return null;
    }

    public static RoomType GetRoomTypeByRoomIndex(int roomindex)
    {
        for (int i = 0; i < RoomList.Count; i++)
        {
            if (RoomList[i].RoomIndex == roomindex)
            {
                return RoomList[i];
            }
        }
        return null;
    }

    public static int GetIndesByRoomIndex(int roomindex)
    {
        // Returns the position in RoomList rather than the room, or -1 when no room matches; with
        // duplicate RoomIndex values, the first one wins.
        for (int i = 0; i < RoomList.Count; i++)
        {
            if (RoomList[i].RoomIndex == roomindex)
            {
                return i;
            }
        }
        return -1;
    }
}
