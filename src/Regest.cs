/*
 * Registers accounts and asks the registration server about user names and nicknames, and also
 * checks account, phone, email, password and nickname strings locally. The network methods are
 * coroutines. Each one builds a WWWForm, signs some of its fields into an MD5-style key, waits for
 * the WWW response, maps the reply text to an integer code, and passes that code with the
 * registration type to the RegistResult callback. The local checks return 0 when the string
 * passes, 1 when its length is out of range, and 2 (or 3 for a space in a nickname) when its
 * content fails. No state is kept between calls.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class Regest
{
    /// <summary>
    /// Must run as a coroutine. The callback fires only after the response arrives and is never
    /// called when the response text is empty. Any status outside "0" to "5" leaves Result at -1.
    /// </summary>
    public static IEnumerator IERegistUser(Reg_Type reg_type, string userid, string pwd, string nick,
       RegistResult callBack)
    {
       
       
        // -1 is what the callback receives when the server status is not one of the listed codes.
        int Result = -1;
        WWWForm form = new WWWForm();
        string gplatform = "tst";
        string productid = "tst";
        // Only the value returned by MessageDate.JalrevexPwdMd5 is used after this point; the
        // plain pwd never enters the signature, the form or the URL.
        string md5pwd = MessageDate.JalrevexPwdMd5(pwd);
        string actype = "0";
        string oddtype = "A";
        string cur = "CNY";
        string token = "qsmj";
        nick = str2utf8(nick);

        // The fields are concatenated in a fixed order, with token before cur, unlike the form
        // order, and then a literal suffix is added. Changing the order or any value changes the
        // digest.
        string skey = gplatform + productid + userid
            + nick + md5pwd +
            actype + oddtype + token + cur + "enckey";
        // The digest becomes the key field, which is sent both in the form and in the URL.
        string key = GameMath.getMd5Hash(skey);
        form.AddField("gplatform", gplatform);
        form.AddField("productid", productid);
        form.AddField("loginname", userid);//账号
        form.AddField("nickname",nick );//昵称 
        form.AddField("password", md5pwd);//密码
        form.AddField("actype", actype);//账号类型 1: 使用该产品注册
        form.AddField("oddtype", oddtype);//赔率格式，目前支持：H香港A马来B印尼欧洲C印度
        form.AddField("token", token);//产品标识
        form.AddField("cur", cur);//货币

        form.AddField("key", key);
        string url = GameConfig.REG_CHECK_MOBILE_URL;
        // string.Format fills the template with ten arguments in this order. A template with a
        // placeholder index above 9 would throw FormatException.
        url = string.Format(url, gplatform, productid,
            userid, nick, md5pwd,
            actype, oddtype, token, cur, key);
        WWW www = new WWW(url, form);
        // Yielding the WWW suspends the coroutine until the request has finished.
        yield return www;


        Debug.Log(www.text);
        string ret = www.text.Trim();
        JsonData json = JsonMapper.ToObject(www.text);
		
        if (www.text.Length > 0)
        {
            string status = json["status"].ToString();
            if (status != string.Empty)
            {
                // The status is compared as text. "0" to "5" map to the same integers.
                switch (status)
                {
                    case "0":
                        Result = 0;
                        break;
                    case "1":// 登录名为空或不正确
                        Result = 1;
                        break;
                    case "2"://  昵称为空
                        Result = 2;
                        break;
                    case "3":// 密码为空
                        Result = 3;
                        break;
                    case "4"://  登录名已存在
                        Result = 4;
                        break;
                    case "5"://  昵称已存在
                        Result = 5;
                        break;
                }

            }	
		}
        else
        {
            // Ends the coroutine without calling the callback, so the caller gets no result at
            // all.
            yield break;
        }
        if (callBack != null)
        {
            callBack(reg_type,Result);
        }		
    }

    /// <summary>
    /// Uses the other registration endpoint, which replies in plain text rather than JSON. skey
    /// signs the user name, sp, the hashed password, sex and head id concatenated as text: for
    /// example "abc123", sp 1, sex 0 and head 3 give "abc123" + "1" + hash + "0" + "3" before
    /// hashing. The nickname is sent but not signed. Unlike IERegistUser, the callback also fires
    /// on an empty reply, with -1.
    /// </summary>
    public static IEnumerator RegistUser(Reg_Type reg_type, string userid, string pwd, string nick, int sp, int sex, int headid, string Yzm, RegistResult callBack)
    {
       
        bool IsOk = true;
        int Result = -1;
        if (IsOk)
        {
            WWWForm form = new WWWForm();
            string md5pwd = MessageDate.JalrevexPwdMd5(pwd);
            nick = str2utf8(nick);
			
            string skey = userid + sp + md5pwd + sex + headid;
            // This signature is digested with MessageDate.JalrevexPwdMd5, not with
            // GameMath.getMd5Hash as in IERegistUser.
            skey = MessageDate.JalrevexPwdMd5(skey);
            form.AddField("uname", userid);
            form.AddField("nick", nick);
            form.AddField("sp", sp);
            form.AddField("pwd", md5pwd);
            form.AddField("sex", sex);
            form.AddField("head", headid);
            form.AddField("skey", skey);

            WWW www = null;
            www = new WWW(GameConfig.REG_URL, form);
           
            yield return www;
            string ret = www.text.Trim();
            if (ret != string.Empty)
            {
				
                // Replies must match a whole trimmed string, so "0" matches but "0 ok" leaves
                // Result at -1.
                switch (ret)
                {
                    case "0":
                        Result = 0;
                        break;
                    case "1":// 登录名为空或不正确
                        Result = 1;
                        break;
                    case "2"://  昵称为空
                        Result = 2;
                        break;
                    case "3":// 密码为空
                        Result = 3;
                        break;
                    case "4"://  登录名已存在
                        Result = 4;
                        break;
                    case "5"://  昵称已存在
                        Result = 5;
                        break;
                }
            }
            if (callBack != null)
            {
                callBack(reg_type,Result);
            }
        }
    }

    /// <summary>
    /// Checks a user name with the server, signing only the user name and sp. Replies "0" to "3"
    /// are recognised; anything else, including an empty reply, gives -1. The callback fires in
    /// every case once the request completes.
    /// </summary>
    public static IEnumerator IEcheck_user_is_Exist(Reg_Type reg_type,MonoBehaviour monBhv, string userid, int sp, RegistResult callBack)
    {
        int Result = -1;
        WWWForm form = new WWWForm();
        // sp is appended as its decimal text, so "abc123" with sp 7 signs "abc1237".
        string skey = userid + sp;
        skey = MessageDate.JalrevexPwdMd5(skey);
        form.AddField("uname", userid);
        form.AddField("sp", sp);
        form.AddField("skey", skey);
        WWW www = new WWW(GameConfig.REG_CHECK_USERID_URL, form);
        yield return www;
        string ret = www.text.Trim();
        if (ret != string.Empty)
        {
            switch (ret)
            {
                case "0":
                    Result = 0;
                    break;

                case "1":// 登录名为空或不正确
                    Result = 1;
                    break;

                case "2"://  昵称为空
                    Result = 2;
                    break;

                case "3":// 密码为空
                    Result = 3;
                    break;
            }
        }
        if (callBack != null)
        {
            callBack(reg_type, Result);
        }		
    }

    /// <summary>
    /// Sends only the nickname, with no signature field. Replies "0", "1", "4" and "5" are
    /// recognised; "2", "3" and anything else give -1, and the callback always fires after the
    /// request completes.
    /// </summary>
    public static IEnumerator IEcheck_nick_is_Exist(Reg_Type regType, string nick, int sp, RegistResult callBack)
    {
		
        int Result = -1;
        WWWForm form = new WWWForm();
        nick = str2utf8(nick);
        form.AddField("nick", nick);

        WWW www = new WWW(GameConfig.REG_CHECK_NICK_URL, form);
        yield return www;
        string ret = www.text.Trim();
        if (ret != string.Empty)
        {
			
            switch (ret)
            {
                case "0":
                    Result = 0;
                    break;

                case "1":// 登录名为空或不正确
                    Result = 1;
                    break;

                case "4"://  登录名已存在
                    Result = 4;
                    break;

                case "5"://  昵称已存在
                    Result = 5;
                    break;
            }
        }
        if (callBack != null)
        {
            callBack(regType,Result);
        }		
    }

    /// <summary>
    /// Returns 1 when the length is outside 6 to 20 characters, and 2 when a space appears after
    /// the first character or the pattern fails; otherwise 0. A null userid throws, because Length
    /// is read first.
    /// </summary>
    public static int check_userid(string userid)
    {
        if ((userid.Length < 6) || (userid.Length > 20))
        {
            return 1;

        }
        if (userid.IndexOf(" ") > 0)
        {
            return 2;
        }
        // The pattern is anchored only at the start, so it tests whether the first six characters
        // are ASCII letters or digits: "abcdef" returns 0 and "abc_def" returns 2.
        string pattern = "^[A-Za-z0-9]{6,20}";
        Regex reg1 = new Regex(pattern);

        if (reg1.IsMatch(userid))
        {
            return 0;
        }
        else
        {
            return 2;
        }
    }
	
    /// <summary>
    /// The length gate allows 5 to 30 characters, but the anchored pattern matches only eleven
    /// digits starting with 13, 14, 15 or 18. Every passing value is therefore exactly 11
    /// characters long, for example "13800000000".
    /// </summary>
    public static int check_userid_str_isphone(string userid)
    {
        if ((userid.Length < 5) || (userid.Length > 30))
        {
            return 1;

        }
        if (userid.IndexOf(" ") > 0)
        {
            return 2;
        }
		
        string pattern = "^(13([0-9])|14([0-9])|15([0-9])|18([0-9]))\\d{8}$";
        Regex reg1 = new Regex(pattern);
        if (reg1.IsMatch(userid))
        {
            return 0;
        }
        else
        {
            return 2;
        }
    }

    public static int check_userid_str_isemail(string userid)
    {
        if ((userid.Length < 5) || (userid.Length > 30))
        {
            return 1;
        }
        if (userid.IndexOf(" ") > 0)
        {
            return 2;
        }
        string pattern = @"\w{1,}@\w{1,}\.\w{1,}";
        Regex reg1 = new Regex(pattern);
        if (reg1.IsMatch(userid))
        {
            return 0;
        }
        else
        {
            return 2;
        }
    }

    /// <summary>
    /// Uses the same 6 to 20 length gate as check_userid. The unanchored \w{6,20} then only needs
    /// six consecutive word characters somewhere: "abc123" returns 0, while "ab-cd-ef" returns 2.
    /// </summary>
    public static int check_is_pwd(string pwd)
    {
        if ((pwd.Length < 6) || (pwd.Length > 20))
        {
            return 1;
        }
        if (pwd.IndexOf(" ") > 0)
        {
            return 2;
        }
		
        string pattern = "\\w{6,20}";
        Regex reg1 = new Regex(pattern);
        if (reg1.IsMatch(pwd))
        {
            return 0;
        }
        else
        { 
            return 2; 
        }
    }

    /// <summary>
    /// Length is counted in UTF-8 bytes, not characters, and must be 5 to 15. Five 3-byte CJK
    /// characters (15 bytes) pass, while six (18 bytes) return 1. The checks run in order: length,
    /// then a space after the first character (3), then an ASCII digit as the first character (2).
    /// </summary>
    public static int check_nick_str(string nick)
    {

        int len_nick = Encoding.GetEncoding("utf-8").GetBytes(nick).Length;

        if ((len_nick > 15) || (len_nick < 5))
        {
            return 1;
        }

        if (nick.IndexOf(" ") > 0)
        {
            return 3;
        }
        if (nick[0] >= '0' && nick[0] <= '9')
        {
            return 2;
        }
        return 0;	
    }

    /// <summary>
    /// Encodes the text to UTF-8 bytes and decodes them with Encoding.UTF8, so well-formed text
    /// comes back as the same characters.
    /// </summary>
    private static string str2utf8(string str1)
    {
        Byte[] srcByte = Encoding.GetEncoding("utf-8").GetBytes(str1);
        string utf8 = System.Text.Encoding.UTF8.GetString(srcByte);
        return utf8;
    }


}
