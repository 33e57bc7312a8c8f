/*
 * Defines the player record that desk and login code fill from server data, plus small holders for
 * input, login and achievement values. Most Player setters compare the new value with the stored
 * one and, when it changes, raise the static event_PlayerChange with a numeric type: 0-7 for the
 * eight coin slots, 8 state, 9 site, 10 nick, 11 wins, 12 losses, 13 sex and 14 title. Because the
 * event is static, one subscriber such as Desk sees changes from every instance, including Desk.Me
 * and observers. Clear resets most fields through these setters, so it raises events too.
 */
using System;
using System.Collections.Generic;
public class InputInfo
{
    public int money;
    public int level;
    public int givetype;
    public long givevalue;
    public long coin;
    public int descindex;
}
public class Player
{
    /// <summary>
    /// Size of m_Coin; GetCoin uses it as its bound, and m_Coin0 to m_Coin7 cover every slot.
    /// </summary>
    private const int CoinTypeNum = 8;

    //玩家的位置
    public byte PlayerIndex = 255;
    public int TouX
    {
        get { return m_TouX; }
        set
        {
            m_TouX = value;
        }
    }
    public string HeadImgName
    {
        get
        {
            // Sex values below 2 select the "m" prefix and all others "f", followed by TouX, so
            // TouX 3 with sex 2 gives "f3".
            if (m_sex < 2)
            {
                return "m" + TouX.ToString();
            }
            else
            { return "f" + TouX.ToString(); }
        }
    }
    public int SoundID
    {
        get
        {
            // The same sex split picks row 0 or 1 of GameConfig.PlayerSoundIndex, and Siteid % 4
            // picks the column, so the unseated site 255 maps to column 3.
            if (m_sex < 2)
            {
                return GameConfig.PlayerSoundIndex[0, Siteid % 4];
            }
            else
            { return GameConfig.PlayerSoundIndex[1, Siteid % 4]; }
        }
    }
    public int Gameid = 0;
    public int Deskid = 0;
    public int Token = 0;
    public int Uid
    {
        get
        {
            // Raw ids above 2000000000 are rebased and offset by the current Desk.Deskid: m_Uid
            // 2000000005 at desk 3 gives 5 + 11110000 + 3 = 11110008. Other ids are returned
            // unchanged, and the result changes whenever Desk.Deskid does.
            if (m_Uid > 2000000000)
            {                
                return (m_Uid - 2000000000 + 11110000 + Desk.Deskid) ;
            }
            else
            {
                return m_Uid;
            }
        }
    }
    public long ApplyChip
    {
        get { return m_applychip; }
        set
        {
            m_applychip = value;
        }
    }
    public int sp = 0;
    public int LoginState = 0;
    public int RoomIndex = -1;
    public string UserAccount
    {
        get
        {
            return m_Account;
        }
        set
        {
            m_Account = value;
        }
    }

    public int Ip = 0;
    public uint addressIP;
    public int GameIP = 0;
    public int GamePort = 0;
    public int m_Uid = 0;

    public int m_Exlever
    {
        get
        {
            return m_exlevel;
        }
        set
        {
            m_exlevel = value;
        }
    }

    public int m_ExValue
    {
        get
        {
            return m_exval;
        }
        set
        {
            m_exval = value;
        }
    }

    public int m_ExFullValue
    {
        get
        {
            return m_exfullval;
        }
        set
        {
            m_exfullval = value;
        }
    }

    public int chatLevel = 0;
    public int playerType = 0;
    public long WinNun = 0;
    public long LoseNum = 0;
    public long DiBao = 0;
    public long FangCard = 0;
    public int PlatformType = 0;

    public int m_Report_Num
    {
        get
        {
            return m_reportnum;
        }
        set
        {
            m_reportnum = value;
        }
    }
    public int m_Reported_Num
    {
        get
        {
            return m_reportednum;
        }
        set
        {
            m_reportednum = value;
        }
    }

    /// <summary>
    /// Coin setters raise types 0-7 only when the value changes. The slot is written first, so both
    /// value arguments carry the new amount.
    /// </summary>
    public long m_Coin0
    {
        get { return m_Coin[0]; }
        set
        {
            if (m_Coin[0] != value)
            {
                m_Coin[0] = value;

                if (event_PlayerChange != null)
                {
                    event_PlayerChange(this, 0, m_Coin[0], m_Coin[0], string.Empty);
                }
            }
        }
    }
    public long m_Coin1
    {
        get { return m_Coin[1]; }
        set
        {
            if (m_Coin[1] != value)
            {
                m_Coin[1] = value;

                if (event_PlayerChange != null)
                {
                    event_PlayerChange(this, 1, m_Coin[1], m_Coin[1], string.Empty);
                }
            }
        }
    }
    public long m_Coin2
    {
        get { return m_Coin[2]; }
        set
        {
            if (m_Coin[2] != value)
            {
                m_Coin[2] = value;

                if (event_PlayerChange != null)
                {
                    event_PlayerChange(this, 2, m_Coin[2], m_Coin[2], string.Empty);
                }
            }
        }
    }
    public long m_Coin3
    {
        get { return m_Coin[3]; }
        set
        {
            if (m_Coin[3] != value)
            {
                m_Coin[3] = value;

                if (event_PlayerChange != null)
                {
                    event_PlayerChange(this, 3, m_Coin[3], m_Coin[3], string.Empty);
                }
            }
        }
    }
    public long m_Coin4
    {
        get { return m_Coin[4]; }
        set
        {
            if (m_Coin[4] != value)
            {
                m_Coin[4] = value;

                if (event_PlayerChange != null)
                {
                    event_PlayerChange(this, 4, m_Coin[4], m_Coin[4], string.Empty);
                }
            }
        }
    }
    public long m_Coin5
    {
        get { return m_Coin[5]; }
        set
        {
            if (m_Coin[5] != value)
            {
                m_Coin[5] = value;

                if (event_PlayerChange != null)
                {
                    event_PlayerChange(this, 5, m_Coin[5], m_Coin[5], string.Empty);
                }
            }
        }
    }
    public long m_Coin6
    {
        get { return m_Coin[6]; }
        set
        {
            if (m_Coin[6] != value)
            {
                m_Coin[6] = value;

                if (event_PlayerChange != null)
                {
                    event_PlayerChange(this, 6, m_Coin[6], m_Coin[6], string.Empty);
                }
            }
        }
    }
    public long m_Coin7
    {
        get { return m_Coin[7]; }
        set
        {
            if (m_Coin[7] != value)
            {
                m_Coin[7] = value;

                if (event_PlayerChange != null)
                {
                    event_PlayerChange(this, 7, m_Coin[7], m_Coin[7], string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Writes the field before raising type 8, so handlers receive the new state in both value
    /// arguments; Siteid below does the same for type 9.
    /// </summary>
    public int State
    {
        get { return m_State; }
        set
        {
            if (m_State != value)
            {
                m_State = value;

                if (event_PlayerChange != null)
                {
                    event_PlayerChange(this, 8, m_State, value, string.Empty);
                }
            }
        }
    }

    public byte Siteid
    {
        get { return m_Siteid; }
        set
        {
            if (m_Siteid != value)
            {
                m_Siteid = value;

                if (event_PlayerChange != null)
                {
                    event_PlayerChange(this, 9, m_Siteid, value, string.Empty);
                }
            }
        }
    }

    public string Nick
    {
        get { return m_Nick; }
        set
        {
            if (m_Nick != value)
            {
                // Trims whitespace first, then NUL, carriage-return and tab characters from both
                // ends. The change check runs before trimming, so a value that differs only by
                // padding still raises type 10 again. A null value that differs from the current
                // nick throws when Trim is called on it.
                value = value.Trim().Trim(new Char[] { '\0' }).Trim(new Char[] { '\0' }).Trim(new Char[] { '\r' }).Trim(new Char[] { '\t' });
                m_Nick = value;
                // shortNick is refreshed only here, from the trimmed nick with a limit argument of
                // 4.
                shortNick = GameSDK.GetShortNick(m_Nick, 4);

                if (event_PlayerChange != null)
                {
                    // Type 10 carries the nick in the string argument and zeros for both numbers.
                    event_PlayerChange(this, 10, 0, 0, m_Nick);
                }
            }
        }
    }
    public string shortNick;

    public long GameWinNum
    {
        get { return m_GameWinNum; }
        set
        {
            if (m_GameWinNum != value)
            {
                m_GameWinNum = value;

                if (event_PlayerChange != null)
                {
                    event_PlayerChange(this, 11, m_GameWinNum, value, string.Empty);
                }
            }
        }
    }

    public long GameLoseNum
    {
        get { return m_GameLoseNum; }
        set
        {
            if (m_GameLoseNum != value)
            {
                m_GameLoseNum = value;

                if (event_PlayerChange != null)
                {
                    event_PlayerChange(this, 12, m_GameLoseNum, value, string.Empty);
                }
            }
        }
    }

    public long GameAllNum
    {
        get { return m_GameAllNum; }
        set
        {
            // GameAllNum raises no event, unlike the win and loss counts.
            m_GameAllNum = value;
        }
    }

    public string fangwei;
    public byte Usex
    {
        get { return m_sex; }
        set
        {
            // Usex has no equality check, so every assignment raises type 13, including those from
            // Clear and Desk.CopyPlayerInfo.
            m_sex = value;

            if (event_PlayerChange != null)
            {
                event_PlayerChange(this, 13, m_sex, value, string.Empty);
            }
        }
    }

    public int Title
    {
        get { return m_Title; }
        set
        {
            if (m_Title != value)
            {
                m_Title = value;

                if (event_PlayerChange != null)
                {
                    event_PlayerChange(this, 14, m_Title, value, string.Empty);
                }
            }
        }
    }

    public int m_State = 0;

    public bool Enable = false;
    public bool IsReConnect = false;
    public bool IsFull = false;
    public bool IsOb = false;

    public UserDefPlayer UserPlayer = new UserDefPlayer();

    public int IsReady
    {
        // Readiness is read straight from State, so any nonzero state reads as a nonzero IsReady.
        get { return State; }
    }

    /// <summary>
    /// Backing store for the eight coin kinds; reach it through GetCoin or the m_Coin0 to m_Coin7
    /// properties.
    /// </summary>
    private long[] m_Coin = new long[CoinTypeNum];
    public long m_ReplayCoin = 0;
    /// <summary>
    /// Shared by all Player instances; Desk.InitDeskPlayer subscribes and re-raises it as a desk
    /// event.
    /// </summary>
    public static event Event_PlayerChange event_PlayerChange;

    private int m_TouX;
    private byte m_sex;
    private string m_Nick = null;
    private string m_Account;
    private long m_GameWinNum = 0;
    private long m_GameLoseNum = 0;
    private long m_GameAllNum = 0;
    private byte m_Siteid;
    private int m_Title = 0;

    private int m_exlevel = 0;
    private int m_exval = 0;
    private int m_exfullval = 0;

    private int m_reportnum = 0;
    private int m_reportednum = 0;
    public int RegisterTime
    {
        get { return m_registTime; }
        set { m_registTime = value; }
    }

    private long m_applychip = 0;
    private string m_logincity;

    private int m_registTime = 0;
    /// <summary>
    /// 登录城市
    /// </summary>
    public string LoginCity
    {
        get { return m_logincity; }
        set { m_logincity = value; }
    }

    public List<achieve> achieve = new List<achieve>();

    public void Clear()
    {
        // Leaves TouX, account, addresses, experience, report counts, IsOb, IsFull, PlayerIndex,
        // ApplyChip, m_ReplayCoin and achievements as they were. The site is reset to 0 rather
        // than the unseated 255, and Desk.ClearDeskPlayers writes 255 afterwards.
        RegisterTime = 0;
        FangCard = 0;
        Gameid = 0;
        Deskid = 0;
        Token = 0;
        sp = 0;
        LoginState = 0;
        State = 0;
        Ip = 0;
        GameIP = 0;
        GamePort = 0;
        m_Uid = 0;
        chatLevel = 0;
        playerType = 0;
        WinNun = 0;
        LoseNum = 0;
        DiBao = 0;

        Enable = false;
        IsReConnect = false;
        RoomIndex = -1;

        UserPlayer.Clear();

        m_Coin0 = 0;
        m_Coin1 = 0;
        m_Coin2 = 0;
        m_Coin3 = 0;
        m_Coin4 = 0;
        m_Coin5 = 0;
        m_Coin6 = 0;
        m_Coin7 = 0;

        State = 0;
        Siteid = 0;
        Nick = string.Empty;
        GameWinNum = 0;
        GameLoseNum = 0;
        GameAllNum = 0;
        LoginCity = string.Empty;
        Usex = 0;
        Title = 0;
    }

    public achieve GetAchieveByID(int id)
    {
        // Linear search that returns the first entry with the given id, or null when no entry
        // matches.
        for (int i = 0; i < achieve.Count; ++i)
        {
            if (achieve[i].id == id)
                return achieve[i];
        }

        return null;
    }

    public long GetCoin(int coinType)
    {
        // Types at or beyond 8 return 0 instead of throwing, but a negative type still indexes the
        // array and throws IndexOutOfRangeException.
        if (coinType >= CoinTypeNum)
        {
            return 0;
        }
        else
        {
            return m_Coin[coinType];
        }
    }
}

public class MyInifo
{
    public int gameid = 0;
    public string userid;
    public string pwd = string.Empty;
    public string nick = string.Empty;
    public int token = 0;
    public int uid = 0;
    public int sp = 0;
    public int pid = 0;
    public long agentId = 0;
    public int ChatLevel = 0;
    public string GameIP;
    public int GamePort = 0;
    public bool IsLogin = false;
    public bool IsRecon = false;
    public bool flgBindIdentity = false;
    public string PhoneNum = string.Empty;
    /// <summary>
    /// Sets userid and GameIP to empty strings, whereas a new instance starts with null in both.
    /// </summary>
    public void Clear()
    {
        gameid = 0;
        userid = string.Empty;
        pwd = string.Empty;
        nick = string.Empty;
        token = 0;
        uid = 0;
        sp = 0;
        pid = 0;
        agentId = 0;
        ChatLevel = 0;
        GameIP = string.Empty;
        GamePort = 0;
        IsLogin = false;
        IsRecon = false;
        PhoneNum = string.Empty;
        flgBindIdentity = false;
    }
}

public class UserDefPlayer
{
    public void Clear()
    { }
}
