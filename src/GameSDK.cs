/*
 * Static helpers for the client, mostly backed by PlayerPrefs. Account methods keep a
 * saved-account list under indexed keys (a count plus one id and one sex entry per slot) beside a
 * separate current-account record. SaveCurrAccount writes the current record and then appends to
 * or updates the list through GetAccountIndex. Visitor records use keys built from the login host
 * and game id, and per-game login records use keys built from the game id, so each keeps its own
 * copy. The rest are stateless: input checks with regular expressions, time and timestamp
 * formatting, VIP level math, string cutting, MD5 hex, JsonData lookups and cleanup of recorded
 * voice files.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using LitJson;
using static ConstString;

/// <summary>
/// 机器管理工具
/// </summary>
public static class GameSDK
{
	/// <summary>
	/// Option list strings shared across screens; they stay null until some caller assigns them.
	/// </summary>
	public static string playTypeList = null;
	public static string difenList = null;
	public static string jushuList = null;
	public static string yuanbaoList = null;
	public static string payList = null;
	public static string iplimitList = null;
	public static string defaultList = null;

	/// <summary>
	/// RGBA bytes; redColor's alpha of 204 makes it about 80% opaque, while the other two are
	/// solid.
	/// </summary>
	public static Color32 redColor = new Color32(118, 0, 0, 204);
	public static Color32 yellowColor = new Color32(153, 73, 12, 255);
	public static Color32 greenColor = new Color32(18, 108, 12, 255);

	private const string ACCOUNT_NUM_KEY = "UID_NUM";				//账号个数
	private const string ACCOUNT_PREFIX_KEY = "UID_";				//用户Id，eg. UID_1 = 123456
	private const string ACCOUNT_SEX_PREFIX_KEY = "SEX_";			//性别
	private const string CURR_ACCOUNT_KEY = "UID";					//当前登录账号
	private const string CURR_ACCOUNT_SEX_KEY = "SEX";				//当前登录账号性别
	private const string CURR_ACCOUNT_TOKEN_KEY = "TOKEN";			//当前登录账号token

	public static int GetAccountNum()
	{
		// Number of saved accounts; slots 0 to count-1 hold UID_i and SEX_i, and nothing in this
		// class removes slots.
		return PlayerPrefs.GetInt(ACCOUNT_NUM_KEY, 0);
	}

	public static string[] GetCurrAccount()
	{
		// Returns id, sex as a decimal string, and token; a missing entry gives an empty string,
		// or "0" for sex.
		string[] userInfo = new string[] { string.Empty, string.Empty,string.Empty };
		userInfo[0] = PlayerPrefs.GetString(CURR_ACCOUNT_KEY, string.Empty);
		userInfo[1] = PlayerPrefs.GetInt(CURR_ACCOUNT_SEX_KEY, 0).ToString();
		userInfo[2] = PlayerPrefs.GetString(CURR_ACCOUNT_TOKEN_KEY, string.Empty);
		return userInfo;
	}

	public static string[] GetAccountInfoByIndex(int index)
	{
		string[] userInfos = new string[] { string.Empty, string.Empty };

		int accoutNum = GetAccountNum();
		// An index at or beyond the count leaves both entries as empty strings.
		if (index < accoutNum)
		{
			userInfos[0] = PlayerPrefs.GetString(ACCOUNT_PREFIX_KEY + index, string.Empty);
			userInfos[1] = PlayerPrefs.GetInt(ACCOUNT_SEX_PREFIX_KEY + index, 0).ToString();
		}

		return userInfos;
	}

	//保存当前账号，退出游戏前调用
	public static void SetCurrAccount(string userid, int sex, string token = "")
	{
		// These writes are not flushed with PlayerPrefs.Save here, and an empty token leaves the
		// previously stored token in place.
		PlayerPrefs.SetString(CURR_ACCOUNT_KEY, userid);
		PlayerPrefs.SetInt(CURR_ACCOUNT_SEX_KEY, sex);
		if(token != string.Empty)
		{
			PlayerPrefs.SetString(CURR_ACCOUNT_TOKEN_KEY, token);
		}
	}

	//保存当前账号登陆信息，同时保存到账号列表
	public static void SaveCurrAccount(string userid, int sex)
	{
		// Flushes the current record before the list update, which flushes again only when it
		// writes something.
		PlayerPrefs.SetString(CURR_ACCOUNT_KEY, userid);
		PlayerPrefs.SetInt(CURR_ACCOUNT_SEX_KEY, sex);
		PlayerPrefs.Save();

		SaveUserAccount(userid, sex);
	}

	//保存账号列表
	private static void SaveUserAccount(string userid, int sex)
	{
		// An existing id only gets its sex refreshed, so the same user never takes a second slot.
		if (UpdateAccountInfo(userid, sex))
		{
			//已存在的账号
			return;
		}

		//新增的账号
		int accoutNum = GetAccountNum();
		// The slot at index count is written before the count is raised, so the new entry is in
		// place before readers see the larger count.
		PlayerPrefs.SetString(ACCOUNT_PREFIX_KEY + accoutNum, userid);
		PlayerPrefs.SetInt(ACCOUNT_SEX_PREFIX_KEY + accoutNum, sex);
		accoutNum = accoutNum + 1;
		PlayerPrefs.SetInt(ACCOUNT_NUM_KEY, accoutNum);
		PlayerPrefs.Save();
	}

	//更新性别
	private static bool UpdateAccountInfo(string userid, int sex)
	{
		bool bUpdate = false;
		// The sex is written only when it differs, so an unchanged login performs no Save.
		int accoutNumIndex = GetAccountIndex(userid);
		if(accoutNumIndex != -1)
		{
			bUpdate = true;
			//更新性别
			int oldSex = PlayerPrefs.GetInt(ACCOUNT_SEX_PREFIX_KEY + accoutNumIndex, 0);
			if(oldSex != sex)
			{
				PlayerPrefs.SetInt(ACCOUNT_SEX_PREFIX_KEY + accoutNumIndex, sex);
				PlayerPrefs.Save();
			}
		}
        Debug.Log("UpdateAccountInfo:userid=" + userid + ",isUpdate=" + bUpdate);
		return bUpdate;
	}

	//查找是否存在该id,存在返回索引，不存在返回-1
	public static int GetAccountIndex(string userid)
	{
		int accoutNumIndex = -1;
		int accoutNum = GetAccountNum();
		for (int i = 0; i < accoutNum; i++)
		{
			// A linear scan returns the first matching slot; trailing NUL characters are trimmed
			// from the query only, so "abc\0\0" matches a stored "abc".
			string strUserid = PlayerPrefs.GetString(ACCOUNT_PREFIX_KEY + i);
			if (strUserid == userid.TrimEnd('\0'))
			{
				accoutNumIndex = i;
				break;
			}
		}
		return accoutNumIndex;
	}

	public static bool isSameRatio()  
	{
		bool res = true;
		// Compares the screen aspect to 16:9 (1.7777778): a 4:3 screen gives 1.333 / 1.778 = 0.75
		// and returns false, while any ratio at or above about 16:9 returns true.
		float r = 1.7777778f;
		float currR = (float)Screen.width / Screen.height;
		float rate = currR / r;
		if( rate < 0.999f )  
		{
			res = false;
		}
		return res;
	}
	
	private static void WebClose() 
	{  
	}

	//退出游戏
	public static void ExitApp()
	{
		// Clears the message logic before ending the Java process with exit code 0 through the
		// Android system class.
		MessageLogic.instance.Clear();
		AndroidJavaObject javaSystem = new AndroidJavaObject("java.lang.System");  
		javaSystem.CallStatic("exit",0); 
	}

	public static string GetInputMoneyKey(string str)
	{
		string key = string.Empty;
		return GameMath.getMd5Hash(str + key);
	}

	public static void OpenNewURL(string url)
	{
		Application.OpenURL(url);
	}

	public static void OpenUpdate()
	{
	}

	public static void  RefreshWeb()
	{

	}
    public static Resolution GetMaxResolution(float WAndHRate)
    {
       // Takes the last entry of Screen.resolutions and crops one side to the requested ratio: at
       // 16/9, 1920x1200 (1.6) becomes 1920x1080 and 2560x1080 becomes 1920x1080; the int cast
       // drops any fraction.
       Resolution[] resolutions = Screen.resolutions;
       Resolution maxresolution = new Resolution();
       maxresolution.width = resolutions[resolutions.Length - 1].width;
       maxresolution.height = resolutions[resolutions.Length - 1].height;
       float rate = (float)maxresolution.width / maxresolution.height;
       if (rate != WAndHRate)
       {
           if (rate < WAndHRate)
           {
               maxresolution.height = (int)(maxresolution.width / WAndHRate);
           }
           else
           {
               maxresolution.width = (int)(maxresolution.height * WAndHRate);
           }
       }
       return maxresolution;
    }

	public static bool GetLauchArg(ref string userid, ref string pwd, ref int sp)
	{

		return false;
	}

	private static int _gameId = 0;
	public static int GetGameServerId()
	{
		// 0 until SetGameServerId stores a value.
		return _gameId;
	}
	public static void SetGameServerId(int gameid)
	{
		_gameId = gameid;
	}

	//保存该次游戏的游客账号
	public static void SetVisitorAccount(string uid, string pwd)
	{
		// The key combines the login host and game id, so visitor records from different servers
		// or games don't overwrite each other.
		string realVisitorUIDKey = GameConfig.currLoginHost + "_" + GameConfig.GameId + "_VISITORUID";
		string strVisitorUID = PlayerPrefs.GetString(realVisitorUIDKey);
		// Writes only when the uid is non-empty and differs from the stored one; the password is
		// saved only together with a new uid.
		if (!uid.Equals(strVisitorUID) && !string.Empty.Equals(uid))
		{
			PlayerPrefs.SetString(realVisitorUIDKey, uid);
			realVisitorUIDKey = GameConfig.currLoginHost + "_" + GameConfig.GameId + "_VISITORPWD";
			PlayerPrefs.SetString(realVisitorUIDKey, pwd);
			PlayerPrefs.Save();
		}
	}

	//获取该次游戏的游客账号
	public static string[] GetVisitorAccount()
	{
		// Entries whose key is missing stay null rather than empty.
		string[] visitorAccount = new string[2];

		string realVisitorUIDKey = GameConfig.currLoginHost + "_" + GameConfig.GameId + "_VISITORUID";
		if (PlayerPrefs.HasKey(realVisitorUIDKey))
		{
			visitorAccount[0] = PlayerPrefs.GetString(realVisitorUIDKey);
		}
		realVisitorUIDKey = GameConfig.currLoginHost + "_" + GameConfig.GameId + "_VISITORPWD";
		if (PlayerPrefs.HasKey(realVisitorUIDKey))
		{
			visitorAccount[1] = PlayerPrefs.GetString(realVisitorUIDKey);
		}

		return visitorAccount;
	}

	//清除游戏的游客账号缓存
	public static void ClearCacheAccount()
	{
		// Removes the same two host-and-game keys that SetVisitorAccount writes, without flushing.
		string realVisitorUIDKey = GameConfig.currLoginHost + "_" + GameConfig.GameId + "_VISITORUID";
		if (PlayerPrefs.HasKey(realVisitorUIDKey))
		{
			PlayerPrefs.DeleteKey(realVisitorUIDKey);
		}
		realVisitorUIDKey = GameConfig.currLoginHost + "_" + GameConfig.GameId + "_VISITORPWD";
		if (PlayerPrefs.HasKey(realVisitorUIDKey))
		{
			PlayerPrefs.DeleteKey(realVisitorUIDKey);
		}
	}

	public static void SavePlayerInfo(int Gameid, string userid, string pwd, int sp)
	{
		// The password and sp keys have no underscore after the prefix, unlike the uid key;
		// GetPlayerInfo uses the identical spellings, so both must change together.
		PlayerPrefs.SetString("QUNL_UID_" + Gameid, userid);
		PlayerPrefs.SetString("QUNL_PWD" + Gameid, pwd);
		PlayerPrefs.SetInt("QUNL_SP" + Gameid, sp);
		PlayerPrefs.Save();
	}
	public static bool GetPlayerInfo(int Gameid, ref string userid, ref string pwd, ref int sp)
	{
		// A missing key leaves the caller's value untouched.
		if (PlayerPrefs.HasKey("QUNL_UID_" + Gameid))
		{
			userid = PlayerPrefs.GetString("QUNL_UID_" + Gameid);
		}
		if (PlayerPrefs.HasKey("QUNL_PWD" + Gameid))
		{
			pwd = PlayerPrefs.GetString("QUNL_PWD" + Gameid);
		}
		if (PlayerPrefs.HasKey("QUNL_SP" + Gameid))
		{
			sp = PlayerPrefs.GetInt("QUNL_SP" + Gameid);
		}

		// True when both strings differ from string.Empty after the reads.
		if(userid != string.Empty && pwd != string.Empty)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 编码密码,返回加密字符串
	/// </summary>
	public static string EncodePwd(string realPwd)
	{
		// Wraps the password between 4 and 6 random characters from GetRandom before encryption,
		// so the plaintext starts at offset 4 and is followed by 6 filler characters.
		string pwdPrefix = GetRandom(4);
		string pwdPostfix= GetRandom(6);
		string tempPwd = pwdPrefix + realPwd + pwdPostfix;
		return DESEncrypt.encrypt(tempPwd);
	}

	/// <summary>
	/// 编码密码,返回加密字符串
	/// </summary>
	public static string CombinationPwd(string realPwd)
	{
		// Same 4 + password + 6 layout as EncodePwd, returned without encryption.
		string pwdPrefix= GetRandom(4);
		string pwdPostfix = GetRandom(6);
		string tempPwd = pwdPrefix + realPwd + pwdPostfix;
		return tempPwd;
	}

	public static string GetUid(string userid)
	{
		string uid = string.Empty;
		if (userid.Contains("-"))
		{
			// Splits on '-' and takes the second piece: "12-345" gives "345", while "1-2-3" gives
			// only "2".
			string[] parts = userid.Split('-');
			uid = parts[1];
			return uid;
		}
		return string.Empty;
	}

	public static string GetPid(string userid)
	{
		string pid = string.Empty;
		if (userid.Contains("-"))
		{
			// First piece of the same split: "12-345" gives "12"; an id without '-' yields an
			// empty string.
			string[] parts = userid.Split('-');
			pid = parts[0];
			return pid;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// 检查整数
	/// </summary>
	/// <param name="num">Number.</param>
	public static bool CheckInteger(string num)
	{
		string inputstr;
		
		// Digits only, with at least one non-zero digit after trimming: "007" passes, while "0",
		// "000" and "" fail.
		string regel = @"^[0-9]*[1-9][0-9]*$";
		
		inputstr = num.Trim();
		
		Match oMatch = Regex.Match(inputstr, regel);
		
		return oMatch.Success;
	}

	/// <summary>
	/// 检查账号
	/// </summary>
	/// <param name="userid">账号</param>
	public static bool CheckUserid(string userid)
	{
		string inputstr;
		
		string regel = @"^[_a-zA-Z0-9@.]{3,32}$";
		
		inputstr = userid.Trim();
		// The length test repeats the {3,32} quantifier; allowed characters are letters, digits,
		// '_', '@' and '.'.
		if (inputstr.Length < 3 || inputstr.Length > 32)
		{
			return false;
		}
		
		Match oMatch = Regex.Match(inputstr, regel);
		
		return oMatch.Success;
	}

	/// <summary>
	/// 检查密码
	/// </summary>
	/// <param name="pwd">密码</param>
	public static bool CheckPwd(string pwd)
	{
		// Accepts any characters for lengths 6 to 30 inclusive; unlike the other checks, it does
		// no trimming.
		if(pwd.Length < 6 || pwd.Length > 30)
		{
			return false;
		}
		return true;
	}

    /// <summary>
    /// 将本地的秒转换成日期
    /// </summary>
    public static DateTime GetNoralTime(string now)
    {
        string strNow = now;
        DateTime toDT;
        DateTime time = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

        // Appending seven zeros multiplies the seconds by 10,000,000, the tick count per second:
        // "60" becomes 600000000 ticks, one minute after the locally converted 1970-01-01.
        // Non-numeric input throws from long.Parse.
        Int64 increaseTime = long.Parse(strNow + "0000000");
        TimeSpan toNow = new TimeSpan(increaseTime);
        toDT = time.Add(toNow);
        return toDT;
    }

    /// <summary>
    /// 离开当前时间
    /// </summary>
    /// <returns>The date time string.</returns>
    public static string GetDateTimeString(string now, string t)
    {
        string tStr = string.Empty;
        DateTime toDT = GetNoralTime(now);
        DateTime timeDT = GetNoralTime(t);
        // Both timestamps go through GetNoralTime and are compared by calendar day.
        if ((toDT.Year == timeDT.Year) &&
            (toDT.Month == timeDT.Month) &&
            (toDT.Day == timeDT.Day))
        {
            tStr = Constring.strJinTian;
        }
        else if ((toDT.AddDays(1).Year == timeDT.Year) &&
            (toDT.AddDays(1).Month == timeDT.Month) &&
            (toDT.AddDays(1).Day == timeDT.Day))
        {
            // Chosen when t falls on the day after now.
            tStr = Constring.strMingTian;
        }
        else
        {
            // Other days show the month unpadded and the day as two digits, e.g. "3-05"; the time
            // then follows as " 9:07" with an unpadded hour.
            tStr = timeDT.ToString("M-dd");
        }

        return tStr + timeDT.ToString(" H:mm");
    }

	/// <summary>
	/// 检查qq号
	/// </summary>
	/// <param name="str">qq号码</param>
	public static bool txtCheckQQ(string str)
	{
		// 5 to 14 digits, the first not zero.
		string pattern = @"^[1-9]\d{4,13}$";
		
		Regex r = new Regex(pattern);

		if (r.IsMatch(str))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// 检查邮编
	/// </summary>
	/// <param name="str">邮编</param>
	public static bool txtCheckBian(string str)
	{
		// Exactly six digits, the first not zero.
		string pattern = @"^[1-9]\d{5}$";
		
		Regex r = new Regex(pattern);
		
		if (r.IsMatch(str))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// 检查手机号
	/// </summary>
	/// <param name="str">手机号</param>
	public static bool txtCheckTel(string str)
	{
		// Eleven digits starting with 13, 15 or 18.
		string pattern = @"^(13([0-9])|15([0-9])|18([0-9]))\d{8}$";
		
		Regex r = new Regex(pattern);
		
		if (r.IsMatch(str))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// 获取游玩内容
	/// </summary>
	/// <returns>The game play.</returns>
	/// <param name="play">Play.</param>
	public static string GetGamePlay(int play)
	{
		switch(play)
		{
			// Cases 0, 1 and 3 are literals; the casted enum values must differ from them and from
			// each other for the switch to compile, and unknown values give an empty string.
			case 0: return "广东麻将";
			case 1: return "血战麻将";
			case (int)GameMJPlayType.playMj_2: return "二人麻将";
			case 3: return string.Empty;
			case (int)PlayType.YiJiaoLaiYou: return "一脚癞油";
			case (int)PlayType.Bandlai: return "半癞";
			case (int)PlayType.WuLai: return "无癞到底";
		}
		return string.Empty;
	}

	/// <summary>
	/// 获取VIP等级
	/// </summary>
	/// <returns>The VI plevel.</returns>
	/// <param name="cpoint">Cpoint.</param>
	public static int GetVIPLevel(long cpoint)
	{
		// Thresholds start at 400 and grow by 1.87 each step; the loop counts how many are
		// exceeded and the result is one less. For 1000: 1000 > 400 (level 1, threshold 748), 1000
		// > 748 (level 2, threshold about 1399), stop, returns 1. Values up to 748 give 0.
		double exp = 400;
		int level = 0;
		while (cpoint > exp)
		{
			exp *= 1.87f;
			level++;
		}

		return level <= 0 ? 0 : level - 1;
	}

	public static int GetVipLevelByCoin6(long Coin6)
	{
		int level = GetVIPLevel(Coin6);
		// Groups levels into bands of five: 0–4 give 0, 12 gives 2, 25–29 give 5, and every level
		// above 29 also gives 5.
		return level <= 29 ? level / 5 : 5;
	}

	public static string GetLevelNameByLevel(int level)
	{
		// Same banding as GetVipLevelByCoin6, so LevelName needs at least six entries.
		int lvl = level <= 29 ? level / 5 : 5;
		return LevelName[lvl];
	}

	public static string GetLevelNameByCoin6(long Coin6)
	{
		int level = GetVIPLevel(Coin6);
		int vipLvl = level <= 29 ? level / 5 : 5;
		return LevelName[vipLvl];
	}

	/// <summary>
	/// 获取简易昵称
	/// </summary>
	/// <param name="nick">昵称</param>
	public static string GetShortNick(string nick, int len)
	{
		string tempNick;
		// Cuts only when the nick exceeds len + 2, so the result with ".." is always shorter than
		// the original: with len 5, seven characters pass unchanged and eight become five plus
		// "..".
		if (nick.Length > len + 2)
		{
			tempNick = nick.Substring(0, len) + "..";
		}
		else
		{
			tempNick = nick;
		}
		return tempNick;
	}

	/// <summary>
	/// 获取时间
	/// </summary>
	/// <param name="tim">Tim.</param>
	public static string GetTime(int tim)
	{
		string ret = string.Empty;
		int h, m, s;

		// 3725 seconds splits into h = 1, m = 2, s = 5; zero parts are skipped, so 3600 shows only
		// hours and 0 returns an empty string.
		h = tim / 3600;
		tim -= h * 3600;
		m = tim / 60;
		s = tim % 60;

		if (h > 0)
		{
			ret += h + Constring.strXiaoShi;
		}
		if (m > 0)
		{
			ret += m + Constring.strFen;
		}
		if (s > 0)
		{
			ret += s + Constring.strMiao;
		}
		return ret;
	}

	public static string GetTime2(int tim)
	{
		string ret = string.Empty;
		int h, m, s;
		
		h = tim / 3600;
		tim -= h * 3600;
		m = tim / 60;
		s = tim % 60;
		
		if (h > 0)
		{
			ret += h + ":";
		}

		// Minutes and seconds are always two digits, while hours appear only when non-zero and
		// unpadded: 3725 gives "1:02:05" and 65 gives "01:05".
		ret += m.ToString("00") + ":";

		ret += s.ToString("00");
		return ret;
	}

	public static bool IsWebPlayer()
	{
		if (Application.platform == RuntimePlatform.OSXWebPlayer ||
		    Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			return true;
		}
		return false;
	}

    public static bool IsWebGL()
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            return true;
        }
        return false;
    }

	public static bool IsPad()
	{
        // The Windows editor counts as well, so editor runs follow the mobile path.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            return true;
        }
        return false;
	}

	public static string GetRandom(int length)
	{
		string randomStr = string.Empty;
		string codeStr = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		for (int i = 0; i < length; i++)
		{
			// Random.Range with int arguments excludes the upper bound, so every index 0–35 of the
			// 36 symbols can be picked; length 0 returns an empty string.
			randomStr += codeStr[UnityEngine.Random.Range(0, codeStr.Length)];
		}
		return randomStr;
	}

    public static string Md5(string strToEncrypt)
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);


        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);


        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte becomes two lowercase hex digits, padded with a leading zero, so the
            // 16-byte hash gives 32 characters and the final PadLeft changes nothing.
            sb.Append(Convert.ToString(hashBytes[i], 16).PadLeft(2, '0'));
        }

        return sb.ToString().PadLeft(32, '0');
    }

	public static string ToStringWithSign(this int i)
	{
		// Zero prints as "0" without a sign; negatives keep their own '-'.
		return i <= 0 ? i.ToString() : "+" + i;
	}

	public static string ToStringWithSign(this double d)
	{
		return d > 0 ? "+" + d : d.ToString();
	}

    public static string CutString(this string str, int length, string emb = "...")
    {
        if (str != null && str.Length > length)
        {
            // Weights characters below 127 as 1 and the rest as 2, and cuts once the running
            // weight reaches length * 2; the character that reaches it is dropped. With length 2,
            // "abcde" becomes "abc..." and "你好吗" becomes "你...". A string longer than length but
            // lighter than length * 2, such as "abc", is returned unchanged.
            int cutLen = 0;
            for (int i = 0; i < str.Length; i++)
            {
                char ch = str[i];

                if (ch < 127)//小于127认为是英文，和数字
                {
                    cutLen++;
                }
                else//汉字
                {
                    cutLen += 2;
                }
                if (cutLen >= length * 2)
                {
                    str = str.Substring(0, i) + emb;
                    break;
                }
            }
        }
        return str;
    }

    public static string ToDecimal(this long num)
    {
        return num.ToString();
    }

    public static string ToDecimal(this int num)
    {
        return num.ToString();
    }

    public static long GetCurrentUnixTimestampMillis()
    {
        // Subtracts the UTC epoch from UtcNow; the cast drops the fraction.
        return (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
    }

    public static DateTime DateTimeFromUnixTimestampMillis(long millis)
    {
        // Results carry DateTimeKind.Utc because UnixEpoch does.
        return UnixEpoch.AddMilliseconds(millis);
    }

    public static long GetCurrentUnixTimestampSeconds()
    {
        return (long)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
    }

    public static DateTime DateTimeFromUnixTimestampSeconds(long seconds)
    {
        return UnixEpoch.AddSeconds(seconds);
    }

    /// <summary>
    /// Static field initializers run before any static field is read, so the methods above can use
    /// this field despite its position.
    /// </summary>
    static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static DateTime GeteDateTimeByTimestamp(long time)
    {
        // Moves the UTC result back by four hours.
        return DateTimeFromUnixTimestampSeconds(time).AddHours(-4);
    }

    #region 通过系统的时间来得到当前的时间戳
    /// <summary>
    /// 通过系统的时间来得到当前的时间戳
    /// </summary>
    /// <param name="datetime">系统的时间</param>
    /// <returns>时间戳</returns>
    public static long GetTimeByDateTime(DateTime datetime)
    {
        DateTime time = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Inverse of GetNoralTime: ticks since the locally converted epoch, divided by 10,000,000
        // ticks per second and truncated to whole seconds.
        long timeTicks = (datetime.Ticks - time.Ticks) / 10000000;
        return timeTicks;
    }
    #endregion

    public static List<Transform> GetChidrenTransforms(this Transform parent)
    {
        List<Transform> transforms = new List<Transform>();
        // Builds a snapshot in sibling order, so callers can reparent or destroy children while
        // walking the list.
        for (int i = 0; i < parent.childCount; i++) {
            transforms.Add(parent.GetChild(i));
        }
        return transforms;
    }

    public static bool IsNullOrEmpty(this JsonData data, string key) {
        // True for a missing key or a value whose text is empty.
        return !((IDictionary)data).Contains(key) || string.IsNullOrEmpty(data[key].ToString());
    }

    public static bool Has(this JsonData data, string key) {
        return ((IDictionary)data).Contains(key);
    }

    public static string String(this JsonData data, string key) {
        // A missing key gives null here; Int gives 0 and Bool gives false.
        return Has(data, key) ? (string)data[key] : null;
    }

    public static bool Bool(this JsonData data, string key) {
        // True only when the key exists and the value's text equals "true".
        return Has(data, key) && (data[key].ToString() == "true");
    }

    public static int Int(this JsonData data, string key) {
        return Has(data, key) ? ((int)data[key]) : 0;
    }

    /// <summary>
    /// 删除语音文件
    /// </summary>
    public static void DelVoicesFiles()
    {
        // Any exception is swallowed, so a failure partway through leaves the remaining files in
        // place.
        try
        {
            string fileExtension = "amr";
            string url = Application.persistentDataPath + "/";
            DirectoryInfo directory = new DirectoryInfo(url);
            Debug.Log("url = " + url + " ,Folder.Exists = " + directory.Exists);
            if (directory.Exists)
            {
                FileInfo[] fileInfoArray = directory.GetFiles();
                foreach (FileInfo fi in fileInfoArray)
                {
                    // The extension is the text after the last '.', compared case-sensitively to
                    // "amr"; a name without a dot is compared whole. Only the folder's top level
                    // is scanned, not its subfolders.
                    string extension = fi.Name.Substring(fi.Name.LastIndexOf('.') + 1);
                    if (extension == fileExtension)
                    {
                        if (fi.Exists)
                        {
                            fi.Delete();
                        }
                    }
                }
            }
            // A second, fixed audio subfolder gets the same deletion pass.
            string myurl = Application.persistentDataPath + "/yunva_audio/";
            DirectoryInfo MyDirectory = new DirectoryInfo(myurl);
            Debug.Log("myurl = " + myurl + " ,MyFolder.Exists = " + MyDirectory.Exists);
            if (MyDirectory.Exists)
            {
                FileInfo[] fileInfoArray = MyDirectory.GetFiles();
                foreach (FileInfo fi in fileInfoArray)
                {
                    string extension = fi.Name.Substring(fi.Name.LastIndexOf('.') + 1);
                    if (extension == fileExtension)
                    {
                        if (fi.Exists)
                        {
                            fi.Delete();
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }
}
