/*
 * Holds the client's view of one card-table session in static state: desk settings, four seat
 * slots, ten observer slots and the local player Me. InitDeskPlayer must run first, because it
 * fills the slot arrays and subscribes to the static Player change event so that each field change
 * is re-raised as event_DeskPlayerChangeInfo. Update_deskPlayer turns the server's per-seat enable
 * flags into join and leave notifications and desk full or not-full events. The site helpers map
 * absolute seat ids 0-3 onto positions relative to the local seat, which comes from the replay
 * controller while a replay runs.
 */
using UnityEngine;


public class UserDefDesk
{
    public void Clear()
    { }
}

public static class Desk
{
    public static int Deskid = 0;           //牌桌Id        
    public static int DeskType = 0;
    public static int DeskPwd = 0;
    public static int BaseRate = 0;     //底分
    public static int CoinRate = 0;
    public static int Owner = 0;        //房主Id，为0时则为系统创建

    /// <summary>
    /// 桌子密钥
    /// </summary>
    public static string TableKey;
    /// <summary>
    /// 金币类游戏初始值
    /// </summary>
    public static long InitialValue;
    /// <summary> 房卡类游戏玩法 </summary>
    public static string WanFa = null;
    /// <summary> 房卡类游戏支付方式 房主=1 平均=2 大赢家=3 </summary>
    public static int PayType;

    /// <summary>
    /// Seat count used to size Players, for the full-desk check and for the slot loops; the site
    /// arithmetic below uses a literal 4 on its own, so the two have to agree.
    /// </summary>
    public const int DeskPlayerNum = 4;
    public const int DeskMinPlayerNum = 4;
    public const int DeskMaxObNum = 10;

    public const bool IsAutoReady = true;          //登陆直接观战后，是否自动Ready(进入游戏)
    public static UserDefDesk UserDesk = new UserDefDesk();

    /// <summary>
    /// Slot 0 holds the local seat: GetMySiteID reads its Siteid outside replay, and
    /// GetPlayerBySiteId searches it even when it is not enabled.
    /// </summary>
    public static Player[] Players = new Player[DeskPlayerNum];
    public static Player[] ObPlayers = new Player[DeskMaxObNum];    //旁观玩家

    public static Player Me = new Player();
    public static byte DiZhuSiteID = 0;             //发底牌玩家的ID

    public static event Event_Player_Change event_DeskPlayerChangeInfo;
    public static event Event_Desk event_Desk;

    /// <summary>
    /// Allocates a fresh Player for every seat and observer slot. Each call adds another
    /// subscription to the static Player event, so calling it twice forwards every change twice. It
    /// must run before Clear, which calls into every seat slot without a null check.
    /// </summary>
    public static void InitDeskPlayer()
    {
        //初始化游戏里的玩家
        for (int i = 0; i < Players.Length; i++)
        {
            Players[i] = new Player();
            Players[i].PlayerIndex = (byte)i;
            Players[i].IsOb = false;
        }
        //初始化旁观玩家
        for (int i = 0; i < ObPlayers.Length; i++)
        {
            ObPlayers[i] = new Player();
            ObPlayers[i].IsOb = true;
        }

        Player.event_PlayerChange += new Event_PlayerChange(Player_event_PlayerChange);
    }

    /// <summary>
    /// Used on reconnect: unseats every existing slot but keeps its identity and coin data, unlike
    /// ClearDeskPlayers, which wipes the player first. Siteid and State go through their setters,
    /// so change events fire for slots whose values differ.
    /// </summary>
    public static void ReconInitDeskPlayer()
    {
        for (int i = 0; i < Players.Length; i++)
        {
            if (Players[i] != null)
            {
                Players[i].PlayerIndex = (byte)i;
                Players[i].Siteid = 255;
                Players[i].Deskid = 0;
                Players[i].State = 0;
                Players[i].Enable = false;
            }
        }
    }

    /// <summary>
    /// Wipes each slot through Player.Clear and then restores its slot index and marks it unseated.
    /// Player.Clear leaves Siteid at 0, so the 255 written here overrides it and raises a second
    /// site change event.
    /// </summary>
    public static void ClearDeskPlayers()
    {
        //初始化游戏里的玩家
        for (int i = 0; i < Players.Length; i++)
        {
            if (Players[i] != null)
            {
                Players[i].Clear();
                Players[i].PlayerIndex = (byte)i;
                Players[i].Siteid = 255;
                Players[i].Deskid = 0;
                Players[i].State = 0;
                Players[i].Enable = false;
            }
        }
    }

    /// <summary>
    /// Copies p2's fields into p1 one by one, so p1 keeps its own PlayerIndex, Title, TouX,
    /// m_Coin7, LoseNum and achievements. Assigning through p1's notifying setters raises the
    /// static change event for each of those fields whose value differs.
    /// </summary>
    public static void CopyPlayerInfo(Player p1, Player p2)
    {
        p1.RegisterTime = p2.RegisterTime;
        p1.addressIP = p2.addressIP;
        p1.Siteid = p2.Siteid;
        p1.m_Uid = p2.m_Uid;
        p1.UserAccount = p2.UserAccount;
        p1.Nick = p2.Nick;
        p1.Usex = p2.Usex;
        p1.m_Coin0 = p2.m_Coin0;
        p1.m_Coin1 = p2.m_Coin1;
        p1.m_Coin2 = p2.m_Coin2;
        p1.m_Coin3 = p2.m_Coin3;
        p1.m_Coin4 = p2.m_Coin4;
        p1.m_Coin5 = p2.m_Coin5;
        p1.m_Coin6 = p2.m_Coin6;
        p1.GameWinNum = p2.GameWinNum;
        p1.GameLoseNum = p2.GameLoseNum;
        p1.GameAllNum = p2.GameAllNum;
        p1.LoginCity = p2.LoginCity;
        p1.m_Exlever = p2.m_Exlever;
        p1.m_ExValue = p2.m_ExValue;
        p1.m_ExFullValue = p2.m_ExFullValue;
        p1.m_Report_Num = p2.m_Report_Num;
        p1.m_Reported_Num = p2.m_Reported_Num;
        p1.State = p2.State;

        p1.IsReConnect = p2.IsReConnect;
        p1.chatLevel = p2.chatLevel;
        p1.Deskid = p2.Deskid;
        p1.DiBao = p2.DiBao;
        p1.Enable = p2.Enable;
        p1.fangwei = p2.fangwei;
        p1.Gameid = p2.Gameid;
        p1.GameIP = p2.GameIP;
        p1.GamePort = p2.GamePort;
        p1.Ip = p2.Ip;
        p1.IsFull = p2.IsFull;
        p1.IsOb = p2.IsOb;
        p1.m_ReplayCoin = p2.m_ReplayCoin;
        p1.m_Report_Num = p2.m_Report_Num;
        p1.m_Reported_Num = p2.m_Reported_Num;
        p1.WinNun = p2.WinNun;
    }

    /// <summary>
    /// Drops the old value, new value and nick, and passes only the player and the change type on
    /// to desk listeners.
    /// </summary>
    static void Player_event_PlayerChange(Player p, int type, long ovalue, long nvalue, string nick)
    {
        if (event_DeskPlayerChangeInfo != null)
        {
            event_DeskPlayerChangeInfo(p, type);
        }
    }

    //更新游戏桌上的玩家状态
    public static void Update_deskPlayer(bool[] siteEnable)
    {
        // The count is taken before and after the loop so that a move to a full desk can be told
        // apart from a desk that was already full.
        int beforUpdate = currDeskPlayerNum;

        // Each index of siteEnable is used as a Players slot, so the array must not be longer than
        // Players.
        for (int i = 0; i < siteEnable.Length; i++)
        {
            // Type 20 fires after Enable is set, and type 21 below fires before Enable is cleared,
            // so in both cases a handler sees the seat as occupied.
            if (siteEnable[i] && Players[i].Enable == false)
            {
                Players[i].Enable = true;
                if (event_DeskPlayerChangeInfo != null)
                {
                    event_DeskPlayerChangeInfo(Players[i], 20);
                }
            }

            if (siteEnable[i] == false && Players[i].Enable)
            {
                if (event_DeskPlayerChangeInfo != null)
                {
                    event_DeskPlayerChangeInfo(Players[i], 21);
                }
                Players[i].Enable = false;
            }
        }

        int afterUpdate = currDeskPlayerNum;

        Debug.Log("DeskPlayerNum : " + DeskPlayerNum + " ,beforeUpdateNum : " + beforUpdate + "  ,afterUpdateNum : " + afterUpdate);
        // Event 2 fires only on the update that makes the desk full, for example 3 enabled before
        // and 4 after. Event 3 fires on every update that leaves fewer than 4 seats enabled, even
        // when nothing changed.
        if (afterUpdate == Desk.DeskPlayerNum && beforUpdate < afterUpdate && event_Desk !=null)
        {
            event_Desk(2, string.Empty);
        }

        if (afterUpdate < Desk.DeskPlayerNum && event_Desk != null)
        {
            event_Desk(3, string.Empty);
        }
    }

    /// <summary>
    /// Returns the first slot whose site matches, or null if none does. Slot 0 is checked even
    /// while disabled, so the local player can be found before the server enables its seat.
    /// </summary>
    public static Player GetPlayerBySiteId(byte siteid)
    {
        for (int i = 0; i < DeskPlayerNum; i++)
        {
            if (Players[i] != null && (Players[i].Enable || i == 0))
            {
                if (Players[i].Siteid == siteid)
                {
                    return Players[i];
                }
            }
        }
        return null;
    }

    //根据siteid 获取玩家位置
    public static byte GetPlayerIdxBySiteId(byte siteid) 
    {
        // Offset of a seat from the local seat in NextSite order. With the local site at 2, site 1
        // gives (1-2+4)%4 = 3 and site 2 gives 0.
        return (byte)((siteid - GetMySiteID() + 4) % 4);
    }

    public static byte GetPlayerIndexBySiteId(byte siteid)
    {
        // Uses the same formula as GetPlayerIdxBySiteId.
        return (byte)((siteid - GetMySiteID() + 4) % 4);
    }

    //根据玩家site，获取桌子位置【左，上，右，自己】
    public static byte GetSiteIndexBySiteId(byte siteid) 
    {
        if (Players != null)
        {
            // Walks forward from slot 0's site with NextSite and returns the number of steps
            // taken. For example, slot 0 on site 2 and siteid 0 gives 2. Unlike the modulo helpers
            // it reads Players[0].Siteid even during replay, and it returns 255 for a siteid
            // outside 0-3.
            byte firstSiteId = Players[0].Siteid;
            for (byte i = 0; i < DeskPlayerNum; i++)
            {
                if (siteid == firstSiteId) { return i; }
                firstSiteId = NextSite(firstSiteId);
            }
        }
        return 255;
    }

    //获取自身的siteId。此值可能会改变，因为庄在自身的位置。
    //为区分回放与实打。通过修改Desk.Me.Siteid让其保持唯一。
    //寻找siteid情况，是为了快速确但每个玩家的位置，以实现麻将的上下家回碰杠。
    public static byte GetMySiteID()  
    {
        // During a replay the local seat comes from the replay controller, so the
        // relative-position helpers follow the replayed viewpoint instead of slot 0.
        if(ReplayCtrl.Self && ReplayCtrl.Self.IsReplay)
        {
            return ReplayCtrl.Self.GetMySite();
        }
        else
        {
            return Players[0].Siteid;
        }
    }

    //获取玩家在未经修改前的location
    public static byte GetPukeHelperIndexBySite(byte siteid)
    {
        byte idx = GetPlayerIndexBySiteId(siteid);
        // DeskIndex2PukeHelperIndex returns its input unchanged, so this gives the same result as
        // GetPlayerIndexBySiteId.
        return DeskIndex2PukeHelperIndex(idx);
    }

    //判断是否在桌子玩家里 [deskid为0表示 未登录。为255时表示未坐下]
    public static bool IsInDesk()
    {
        // Returns false only when both values are at their unseated defaults; deskid 0 with a real
        // site, or a real desk with site 255, still counts as in the desk.
        if (Desk.Me.Deskid == 0 && Desk.Me.Siteid == 255)
        { return false; }
        else
        { return true; }
    }


    // 获取下一个siteid，注意只能获取siteid。再通过GetSiteIndexBySiteId来确认每个玩家的位置【左，上，右，自己】
    public static byte NextSite(byte site)
    { return (byte)((site + 1) % 4); }

    public static byte currDeskPlayerNum
    {
        get
        {
            // Counts the enabled non-null slots among the first DeskPlayerNum; Update_deskPlayer
            // reads it before and after changing the Enable flags.
            byte count = 0;
            if (Desk.Players != null)
            {
                for (int i = 0; i < DeskPlayerNum; i++)
                {
                    if (Players[i] != null && Players[i].Enable == true)
                    {
                        count++;
                    }
                }
            }
            return count;
        }
    }

    // 将桌子playerList的坐标转换到牌的方向
    public static byte DeskIndex2PukeHelperIndex(byte index)
    {
        return index;
    }

    public static void Clear()
    {
        // Resets per-desk values but leaves DeskType, DeskPwd, WanFa, PayType and the observer
        // slots untouched. Each Player.Clear raises change events that reach desk listeners
        // through the forwarding handler.
        InitialValue = 0;
        TableKey = string.Empty;
        Deskid = 0;
        BaseRate = 0;
        CoinRate = 0;
        Owner = 0;
        DiZhuSiteID = 0;
        UserDesk.Clear();
        for (int i = 0; i < Players.Length; i++)
        {
            Players[i].Clear();
        }
    }
}
/// <summary>
/// Id and value pair, kept in Player.achieve and looked up by Player.GetAchieveByID.
/// </summary>
public class achieve
{
    public int id;
    public long val;
}
