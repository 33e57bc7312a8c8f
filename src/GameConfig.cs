/*
 * InitGameConfig reads the gameconfig XML asset into a GameConfigXML and builds a table of player
 * sound numbers from it. Most static properties then read straight through to that object. Using
 * any of them before InitGameConfig runs throws a NullReferenceException, because configxml is
 * still null. The URL properties join the scheme, currLoginHost, a port and a fixed path each time
 * they are read, so a change to currLoginHost shows up in every later URL. isMonitor tests a login
 * SP against the comma-separated MonitorSp list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
public class GameConfig
{
    public const float KeepLiveTime = 15;
    
    public const int Const_OnLine=1800;
    
    //================在线参数配置==================//
    public static int VersionId {
        get{return configxml.VersionId;}
    }
    public static string AppVersion{
        get{return configxml.AppVersion;}
    }
    //---------------游戏配置--------------------//
    
    public static int[,] PlayerSoundIndex;//玩家声音号
    
    /// <summary>
    /// Shared state behind every pass-through property, replaced on each InitGameConfig call.
    /// </summary>
    public static GameConfigXML configxml;
    public static string GameName{
        get{return configxml.GameName;}
    }
    public static int GameId
    {
        get{return configxml.GameId;}
    }

    public static int MatchGameId
    {
        get { return configxml.MatchGameId; }
    }

    public static int GameCurrSP
    {
        get { return configxml.GameCurrSP; }
    }

    public static string MonitorSp
    {
        get { return configxml.MonitorSp; }
    }

    public static int DdSp
    {
        get { return configxml.DdSP; }
    }


    /// <summary>
    /// The setter writes into the loaded config object, so later reads of Cost_PlayGame or
    /// configxml.PlayGameNumPrize see the new value.
    /// </summary>
    public static int Cost_PlayGame {
        get{return configxml.PlayGameNumPrize;}
        set{configxml.PlayGameNumPrize = value;}
    }
    public static bool ActiveApplePay = false;		//激活苹果支付
    public static string Md5Key = "YOUR_MD5_KEY";
    public static int currLoginPort = 4000;
    public static string currLoginHost = "login.example";
    public static string SoundResPath
    {
        get{return configxml.Sound_url;} 
    }

    /// <summary>
    /// Which port a URL gets depends on its path: HttpPort for the Pay, Poker and game paths,
    /// AppHttpPort for the api paths, and WxHttpPort for head images.
    /// </summary>
    private static string HttpType = "https://";
    private static string HttpPort = ":443";
    private static string WxHttpPort = ":850";
    private static string AppHttpPort = ":9089";
    //服务器列表
    public static List<string> loginHosts = new List<string>();
    public static List<int> loginPorts = new List<int>();

    public static void InitGameConfig()
    {   
        TextAsset textAsset = HallResHelper.LoadTexgAsset("Chinese/gameconfig");
        configxml = XMlDesSer.XmlDeserialize<GameConfigXML>(textAsset.text);
        // Split throws if the sound field is absent and left null.
        string[] Player1Sounds = configxml.Player_Sound1.Split(',');
        string[] Player2Sounds = configxml.Player_Sound2.Split(',');
        // Row width comes from the first list only. The second list needs at least as many entries
        // or the loop throws IndexOutOfRangeException, and any extra entries are ignored. For
        // example, "3,5,7" fills row 0 with 3, 5, 7.
        int length = Player1Sounds.Length;
        PlayerSoundIndex = new int[2, length];//声音号
        for (int i = 0; i < length; i++)
        {
            // Convert.ToInt32 throws FormatException on a blank or non-numeric entry, such as one
            // left by a trailing comma.
            PlayerSoundIndex[0,i] = Convert.ToInt32(Player1Sounds[i]);
            PlayerSoundIndex[1,i] = Convert.ToInt32(Player2Sounds[i]);
        }
    }


    /// <summary>
    /// A null MonitorSp gives false. For example, with "2,5", loginSP 5 gives true and 3 gives
    /// false. int.Parse throws on a non-numeric entry that is reached before a match.
    /// </summary>
    public static bool isMonitor(int loginSP)
    {
        bool found = false;
        if (MonitorSp != null)
        {
            string[] sp = MonitorSp.Split(',');
            for (int i = 0; i < sp.Length; i++)
            {
                if (loginSP == int.Parse(sp[i]))
                {
                    found = true;
                    break;
                }
            }
        }
        return found;
    }
    //微信登录
    public static string URL_WECHAT_LOGIN
    {
        get { return HttpType + currLoginHost + AppHttpPort + "/api/account/wechatlogin"; }
    }
    //微信头像
    public static string URL_WECHAT_HEAD
    {
        // {0} is a placeholder to be filled with string.Format before the URL is requested.
        get { return HttpType + currLoginHost + WxHttpPort + "/qlws/images/1/{0}.jpg"; }
    }
    //商品列表
    public static string URL_GOODS_LIST
    {
        get { return HttpType + currLoginHost + HttpPort + "/Api/Pay/getGoodList"; }
    }
    //官方微信下单
    public static string URL_WECHAT_ORDER
    {
        get { return HttpType + currLoginHost + HttpPort + "/Api/Pay/weixinOrder"; }
    }
    //充值记录
    public static string URL_PAY_RECORD
    {
        get { return HttpType + currLoginHost + HttpPort + "/Api/Pay/getPayRecord"; }
    }
    //代理充值
    public static string URL_INSERT_AGENT
    {
        get { return HttpType + currLoginHost + HttpPort + "/Poker/Majiang/insertAgent"; }
    }
    //申请代理
    public static string URL_APPLY_AGENT
    {
        get { return HttpType + currLoginHost + HttpPort + "/Poker/Majiang/insertAgentApply"; }
    }
    //滚动公告
    public static string URL_GET_SCROLL_MESSAGE
    {
        get { return HttpType + currLoginHost + HttpPort + "/Poker/Majiang/getScrollMsg"; }
    }
    //系统消息
    public static string URL_GET_SYSTEM_MESSAGE
    {
        get { return HttpType + currLoginHost + HttpPort + "/Poker/Majiang/getSystemMsg"; }
    }
    //反馈
    public static string URL_FEEDBACK
    {
        get { return HttpType + currLoginHost + HttpPort + "/game/webtool/req/setQuestion.php"; }
    }
    //版本验证
    public static string URL_VERSION_CONFIG
    {
        get { return HttpType + currLoginHost + HttpPort + "/Poker/Game/getVersionConfig"; }
    }
    //分享icon
    public static string URL_SHARE_ICON
    {
        get { return HttpType + currLoginHost + HttpPort + "/game/images/share_icon.png"; }
    }
    //分享下载地址
    public static string URL_SHARE_DOWNLOAD
    {
        // Fixed address that follows neither HttpType nor currLoginHost.
        get { return "http://share.example/mjdl.php"; }
    }
    //获取战绩列表
    public static string URL_GetFriendCombatList
    {
        get { return HttpType + currLoginHost + HttpPort + "/Poker/Majiang/getCombatRecord"; }
    }
    //获取战绩详情
    public static string URL_GetFriendCombatDetails
    {
        get { return HttpType + currLoginHost + HttpPort + "/Poker/Majiang/getCombatDetail"; }
    }
    //获取赛事战绩列表
    public static string URL_GetMatchCombatList
    {
        get { return HttpType + currLoginHost + HttpPort + "/Poker/Majiang/getCombatRace"; }
    }
    //获取赛事战绩详情
    public static string URL_GetMatchCombatDetails
    {
        get { return HttpType + currLoginHost + HttpPort + "/Poker/Majiang/getCombatRaceDetail"; }
    }
    //获取排行排行
    public static string URL_GetFriendRankList
    {
        get { return HttpType + currLoginHost + HttpPort + "/Poker/Majiang/getRank"; }
    }
    //获取录像
    public static string URL_GetReplay
    {
        // Needs string.Format with the game id as {0} and the replay id as {1}.
        get { return HttpType + currLoginHost + HttpPort + "/game/webtool/req/getplayinfo.php?gameid={0}&replayid={1}"; }
    }

    //好友桌配置
    public static string URL_InitDeskConfig
    {
        get { return HttpType + currLoginHost + AppHttpPort + "/api/games/getConfigs"; }
    }
    //好友桌创建
    public static string URL_CreatDesk
    {
        get { return HttpType + currLoginHost + AppHttpPort + "/api/games/createTable"; }
    }
    //好友桌列表
    public static string URL_GetDeskList
    {
        get { return HttpType + currLoginHost + AppHttpPort + "/api/games/tableList"; }
    }

    //手机号验证
    public static string REG_CHECK_MOBILE_URL
    {
        // Carries ten placeholders, {0} through {9}, which must be supplied in the query order
        // shown.
        get { return HttpType + currLoginHost + HttpPort + "/login?gplatform={0}&productid={1}&loginname={2}&nickname={3}&password={4}&actype={5}&oddtype={6}&token={7}&cur={8}&key={9}";}
    }

    public static string REG_URL
    {
        // Port 800 is written into the literal, so this URL and the three registration URLs below
        // follow currLoginHost but no port field.
        get { return HttpType + currLoginHost + ":800/game/webtool/gamereg/reg.php"; }
    }

    public static string REG_CHECK_USERID_URL
    {
        get { return HttpType + currLoginHost + ":800/game/webtool/gamereg/check_user_name.php"; }
    }

    public static string REG_CHECK_NICK_URL
    {
        get { return HttpType + currLoginHost + ":800/game/webtool/gamereg/check_user_nick.php"; }
    }
    public static string REG_GET_PHONE_URL
    {
        get { return HttpType + currLoginHost + ":800/game/webtool/gamereg/sms_reg.php"; }
    }
}

/// <summary>
/// Holds the fields read from the gameconfig asset. Field initializers run when the object is
/// built, so VersionId 258, DdSP -1 and PlayGameNumPrize 30 remain if deserialization does not set
/// those fields.
/// </summary>
public class GameConfigXML {
    public int VersionId = 258;
    public string GameName;
    public string AppVersion;
    public int GameId;
    public int MatchGameId;
    public int GameCurrSP;
    public string MonitorSp;
    public int DdSP = -1;
    public int PlayGameNumPrize = 30;
    public string Sound_url;
    public string Player_Sound1;
    public string Player_Sound2;
}
