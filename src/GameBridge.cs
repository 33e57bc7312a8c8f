/*
 * Connects the game to WeChat through ShareSDK and to the Android activity. It authorizes, fetches
 * the WeChat profile, posts it to the login endpoint, then logs into the game server with the
 * returned account. It also builds share content, requests payment orders for native code, and
 * receives native callbacks for payment results, battery, location and launch URLs.
 * IsLoadThirdCode marks a native flow in progress, and its progress mask is cleared when focus
 * returns, a callback arrives or a timer expires. ShareFailCount drops the remote share image
 * after a failed share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cn.sharesdk.unity3d;
using LitJson;

/// <summary>
/// 调用原生插件(安卓，IOS，WebGL)
/// </summary>
public class GameBridge : MonoBehaviour
{
    /// <summary>
    /// Reassigned on every Awake, so the last created instance wins, unlike the first-wins
    /// singletons elsewhere.
    /// </summary>
    public static GameBridge Instance { get; private set; }
    private ShareSDK sdk;

    /// <summary>
    /// True while control has gone to a native flow (login, share or pay). It is cleared by
    /// callbacks, timeouts or the return of focus.
    /// </summary>
    private bool IsLoadThirdCode = false;
    /// <summary>
    /// Counts consecutive failed shares, and while it is nonzero, shares omit the remote icon. As a
    /// byte it wraps to 0 after 255 failures.
    /// </summary>
    private byte ShareFailCount = 0;
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        //初始化ShareSDK
        sdk = GameObject.Find("UnityReciveMsg").GetComponent<ShareSDK>();
        // Needs a scene object named UnityReciveMsg carrying ShareSDK. These three handlers route
        // every SDK result back into this class.
        sdk.authHandler = OnAuthResultHandler;
        sdk.showUserHandler = OnGetUserInfoHandler;
        sdk.shareHandler = OnShareResult;
    }

    void OnApplicationFocus(bool hasFocus)
    {      
        // Coming back from a native screen hides the mask opened for it, even if no callback
        // arrived.
        if (hasFocus && IsLoadThirdCode)
        {
            UIFrmProgress.Hide();
            IsLoadThirdCode = false;
        }
        //如果app从后台进入前台时在游戏中，关闭游戏连接
        if (hasFocus && MessageLogic.CurrView == CurrGameView.Game)
        {
            MessageLogic.CloseSocket();
        }
    }

    /// <summary>
    /// 打开urlscheme后回调
    /// </summary>
    /// <param name="url"></param>
    public void UrlSchemesLogin(string url)
    {
        Debug.Log("url = " + url + ",gameId="+GameSDK.GetGameServerId() + ",view="+MessageLogic.CurrView+",tabkey="+Desk.TableKey+",matchGameId="+GameConfig.MatchGameId);
        try
        {
            // Launch URLs are ignored while in a game view. For text ending in ?TableKey=12345,
            // the key 12345 is used.
            if (MessageLogic.CurrView != CurrGameView.Game)
            {
                // A URL without a TableKey parameter throws KeyNotFoundException here, and the
                // catch below logs it.
                var tablekey = DecodeCallbackUrl(url)["TableKey"].TrimEnd('\0');//去掉字符串后面的空字符
                //判断不是匹配服,才能重连
                if (GameSDK.GetGameServerId() != GameConfig.MatchGameId)
                {
                    MessageLogic.IsUrlLogin = true;
                    
                    // From the hall, the key goes straight to the server. From other views it is
                    // stored in Desk.TableKey, and a WeChat login starts only if the login button
                    // is showing.
                    if (MessageLogic.CurrView == CurrGameView.Hall)
                    {
                        MessageLogic.SendOffline_2_106(tablekey);
                    }
                    else
                    {
                        Desk.TableKey = tablekey;
                        if (UILogin.Self.CheckWechatBtnIsShow())
                        {
                            WeChatLogin();
                        }
                    }
                }
            }
        }
        catch (Exception exp)
        {
            Debug.LogError("UrlSchemesLogin exp=" + exp.Message + ",url=" + url);
        }        
    }

    private Dictionary<string, string> DecodeCallbackUrl(string callbackUrl)
    {
        Dictionary<string, string> query = new Dictionary<string, string>();
        // Splits on "://" and joins everything after the scheme, then takes the text after the
        // first '?' and splits it into '&'-separated key=value pairs with unescaped values. For
        // example, "?TableKey=12%2034&x" yields TableKey "12 34", and x is dropped because it has
        // no '='. A later duplicate key overwrites an earlier one. Text without "://" returns an
        // empty dictionary.
        string[] schemeParts = callbackUrl.Split(new string[] { "://" }, StringSplitOptions.None);
        if (schemeParts.Length >= 2)
        {
            string rest = string.Empty;
            for (int i = 1; i < schemeParts.Length; i++)
            {
                rest += schemeParts[i];
            }
            string[] pathAndQuery = rest.Split('?');
            if (pathAndQuery.Length > 1)
            {
                string[] pairs = pathAndQuery[1].Split('&');
                for (int j = 0; j < pairs.Length; j++)
                {
                    string[] pair = pairs[j].Split('=');
                    if (pair.Length > 1)
                    {
                        query[pair[0]] = WWW.UnEscapeURL(pair[1]);
                    }
                }
            }
        }
        return query;
    }

    //--------------------------微信授权登录----------------------------
    /// <summary>
    /// 请求微信授权
    /// </summary>
    public void WeChatLogin()
    {
        // Set before the SDK call so a focus return can hide the 30-second mask. The timer
        // callback clears the flag if nothing answers.
        IsLoadThirdCode = true;

        UIFrmProgress.ShowMsgTimer("登录中...", 30f, () =>
        {
            UIFrmProgress.Hide();
            IsLoadThirdCode = false;
        });
        //判断是否授权未失效（已登录）
        if (sdk.IsAuthorized(cn.sharesdk.unity3d.PlatformType.WeChat))
        {
            //直接去取用户信息
            Debug.Log("微信授权未失效");
            sdk.GetUserInfo(cn.sharesdk.unity3d.PlatformType.WeChat);
        }
        else //未登录
        {
            Debug.Log("申请微信授权");
            // The authorize result arrives in OnAuthResultHandler, which requests the profile on
            // success, so both branches end in OnGetUserInfoHandler.
            sdk.Authorize(cn.sharesdk.unity3d.PlatformType.WeChat);
        }

    }

    /// <summary>
    /// 取消认证，取消授权（退出登录）
    /// </summary>
    public void CancelAuthorize()
    {
        sdk.CancelAuthorize(cn.sharesdk.unity3d.PlatformType.WeChat);
    }

    void OnAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // When no flow was flagged, a mask is raised here, and its timeout leaves IsLoadThirdCode
        // unchanged.
        if (!IsLoadThirdCode) //重连登录已有进度条
        {
            UIFrmProgress.ShowMsgTimer("登录中...", 30f, () =>
            {
                UIFrmProgress.Hide();
            });
        }
        // Success chains into the profile request. Failure and cancel both clear the mask and
        // flag, and only failure is reported, with the result table flattened into key=value
        // pairs.
        if (state == ResponseState.Success) //成功
        {                 
            sdk.GetUserInfo(type);
        }
        else if (state == ResponseState.Fail) //失败
        {
            UIFrmProgress.Hide();
            IsLoadThirdCode = false;

            var resultStr = string.Empty;//打印回调数据
            if (result != null)
            {
                foreach (DictionaryEntry kv in result)
                {
                    resultStr += kv.Key + "=" + kv.Value + ",";
                }
            }
            BuglyAgent.ReportException("OnAuthFail", "reqID="+reqID, "resultStr="+resultStr);
        }
        else if (state == ResponseState.Cancel)
        {
            UIFrmProgress.Hide();
            IsLoadThirdCode = false;

            MessageLogic.IsUrlLogin = false;//取消登录
            Debug.Log("cancel !");
        }
    }

    private void OnGetUserInfoHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        Debug.Log("GetUserInfo->Callback:" + reqID + ",state=" + state + ",result=" + result);
        // Only success continues to Login. Every other state is reported, and for states other
        // than Fail and Cancel the mask stays up until its timer or a focus return.
        if (state == ResponseState.Success)
        {
            Login(result);
        }
        else
        {
            if (state == ResponseState.Fail)
            {
                UIFrmProgress.Hide();
                IsLoadThirdCode = false;
                //重新授权登录
                sdk.CancelAuthorize(type);
            }
            else if (state == ResponseState.Cancel)
            {
                UIFrmProgress.Hide();
                IsLoadThirdCode = false;
            }

            var resultStr = string.Empty;//打印回调数据
            if (result != null)
            {
                foreach (DictionaryEntry kv in result)
                {
                    resultStr += kv.Key + "=" + kv.Value + ",";
                }
            }
            BuglyAgent.ReportException("GetUserInfoFail", "reqID=" + reqID, "resultStr=" + resultStr);
        }        
    }

    //请求微信授权登录游戏
    private void Login(Hashtable values)
    {
        // Round-trips the SDK Hashtable through JSON so LitJson can map its keys onto
        // WechatAuthInfo properties by name.
        string jsonStr = JsonMapper.ToJson(values);
        Debug.Log("OnGetUserInfoHandler=" + jsonStr);
        WechatAuthInfo auth = JsonMapper.ToObject<WechatAuthInfo>(jsonStr);
        StartCoroutine(Login(auth));
    }
    
    /// <summary>
    /// Property names match the profile keys exactly, because LitJson maps by name. sex is read as
    /// a double and sent as its ToString text.
    /// </summary>
    public class WechatAuthInfo
    {
        public string country { get; set; }
        public string province { get; set; }
        public string city { get; set; }
        public string headimgurl { get; set; }
        public string unionid { get; set; }
        public string openid { get; set; }
        public string nickname { get; set; }
        public double sex { get; set; }
        public string language { get; set; }
    }

    /// <summary>
    /// Posts the profile to the login endpoint. On result 200, the returned username with a prefix
    /// and the returned password are saved as the local account and used for Login_server. HTTP
    /// errors are reported. Any other result code does nothing, so the mask waits for its timer or
    /// a focus return.
    /// </summary>
    IEnumerator Login(WechatAuthInfo info)
    {
        var dev = "1";
        
        WWWForm form = new WWWForm();
        form.AddField("openId", info.openid);
        form.AddField("sex", info.sex.ToString());
        form.AddField("dev", dev);
        form.AddField("nick", info.nickname);
        form.AddField("photoUrl", info.headimgurl);
        // A fresh random number is drawn on every call, so each login posts a different uuid.
        form.AddField("uuid", ((long)UnityEngine.Random.Range(0f, 100000000000000f)).ToString());
        form.AddField("version", GameConfig.VersionId.ToString());
        form.AddField("loginType", 1);

        WWW www = new WWW(GameConfig.URL_WECHAT_LOGIN, form);
        yield return www;
        if (www.error != null)
        {
            BuglyAgent.ReportException("WechatLoginFail", "openId="+info.openid, "error="+www.error);
        }
        else
        {           
            JsonData jsonData = JsonMapper.ToObject(www.text);
            var result = (int)jsonData["result"];

            if (result == 200)//登录成功,进入对应账户游戏
            {
                JsonData recordData = jsonData["record"];
                string username = (string)recordData["username"];
                string password = (string)recordData["password"];
                GameSDK.SetVisitorAccount("xxp-" + username, password);
                MessageLogic.instance.Login_server("xxp-" + username, password);
            }
        }
    }


    //-------------------------------微信分享--------------------------------------------
    /// <summary>
    /// 邀请微信好友
    /// </summary>
    /// <param name="text">房间名字</param>
    /// <param name="playtype">房间玩法</param>
    /// <param name="tablekey">房间key</param>
    public void InviteWeChatFriends(string text, byte playtype, string tablekey)
    {
        // Shares a webpage card linking to the download page with TableKey appended, the same
        // parameter DecodeCallbackUrl reads back. The key is appended unescaped. The title follows
        // the play type, and unlisted types keep the default.
        IsLoadThirdCode = true;
        Debug.Log("InviteWeChatFriends:text=" + text);

        ShareContent content = new ShareContent();
        content.SetText(text);
        // After any failed share the image URL is left off, so a retry sends no remote image.
        if (ShareFailCount == 0)
        {            
            content.SetImageUrl(GameConfig.URL_SHARE_ICON);
        }        
        var title = "<公安晃晃>";
        switch (playtype)
        {
            case (byte)PlayType.YiJiaoLaiYou: title = "<一脚癞油>"; break;
            case (byte)PlayType.Bandlai: title = "<半癞>"; break;
            case (byte)PlayType.WuLai: title = "<无癞到底>"; break;
        }
        content.SetTitle(title);        
        string url = GameConfig.URL_SHARE_DOWNLOAD + "?TableKey="+tablekey;
        content.SetUrl(url);
        content.SetShareType(ContentType.Webpage);
        sdk.ShareContent(cn.sharesdk.unity3d.PlatformType.WeChat, content);
    }


    /// <summary>
    /// 微信分享 好友
    /// </summary>
    public void ShareToWeChatFriends()
    {
        IsLoadThirdCode = true;
        ShareWechat(cn.sharesdk.unity3d.PlatformType.WeChat);
    }

    /// <summary>
    /// 微信分享 朋友圈
    /// </summary>
    public void ShareToWeChatMoments()
    {
        IsLoadThirdCode = true;
        ShareWechat(cn.sharesdk.unity3d.PlatformType.WeChatMoments);       
    }

    /// <summary>
    /// 分享图片
    /// </summary>
    /// <param name="imgPath"></param>
    public void ShareImgToWechat(string imgPath)
    {
        IsLoadThirdCode = true;
        Debug.Log("ShareImgToWechat:imgPath=" + imgPath); 

        // Shares a local image, so imgPath must name a readable file on the device.
        ShareContent content = new ShareContent();
        content.SetText("我的战绩");
        content.SetImagePath(imgPath);
        content.SetTitle("<公安晃晃>");
        content.SetUrl(GameConfig.URL_SHARE_DOWNLOAD);
        content.SetShareType(ContentType.Image);
        sdk.ShareContent(cn.sharesdk.unity3d.PlatformType.WeChat, content);

    }

    /// <summary>
    /// 分享文本
    /// </summary>
    /// <param name="juhao"></param>
    public void ShareTextToWechat(string juhao)
    {
        IsLoadThirdCode = true;

        ShareContent content = new ShareContent();
        // The text embeds the replay code and the player's nick; no link or image is attached.
        var text = "回放码为【" + juhao + "】，" + "【" + Desk.Me.Nick + "】" + "邀请您观看" + "【众乐乐麻将】" + "中牌局回放记录";
        content.SetText(text);
        content.SetShareType(ContentType.Text);
        sdk.ShareContent(cn.sharesdk.unity3d.PlatformType.WeChat, content);
    }

    /// <summary>
    /// Builds the shared content for both friend and moments shares; only the target platform
    /// differs.
    /// </summary>
    private void ShareWechat(cn.sharesdk.unity3d.PlatformType type)
    {
        IsLoadThirdCode = true;

        ShareContent content = new ShareContent();
        content.SetText("湖北公安晃晃麻将，独乐乐不如众乐乐，快邀请好友一起加入游戏吧");
        if (ShareFailCount == 0)
        {
            content.SetImageUrl(GameConfig.URL_SHARE_ICON);
        }        
        content.SetTitle("【公安晃晃】");
        content.SetUrl(GameConfig.URL_SHARE_DOWNLOAD);
        content.SetShareType(ContentType.Webpage);
        sdk.ShareContent(type, content);
    }

    private void OnShareResult(int reqid, ResponseState state, PlatformType type, Hashtable result)
    {
        // Success and cancel reset the failure count so the icon returns, and each failure
        // increments it. The mask is not touched here.
        if (state == ResponseState.Success)
        {
            ShareFailCount = 0;
            Debug.Log("GameBridge  share successfully " + MiniJSON.jsonEncode(result));           
        }
        else if(state == ResponseState.Fail)
        {
            ShareFailCount++;

            var resultStr = string.Empty;//打印回调数据
            if (result != null)
            {
                foreach (DictionaryEntry kv in result)
                {
                    resultStr += kv.Key + "=" + kv.Value + ",";
                }
            }
            BuglyAgent.ReportException("OnShareResultFail", "reqid="+reqid, "resultStr="+resultStr);
        }
        else if (state == ResponseState.Cancel)
        {            
            Debug.Log("cancel !");
            ShareFailCount = 0;
        }
        
    }

    // 请求超时，减少UI遮罩
    void RequestOrderTimeOut()
    {                
        // Runs when the 30-second pay mask expires. It clears the mask and flag and queries
        // orders, just as the pay callbacks do.
        UIFrmProgress.Hide();
        IsLoadThirdCode = false;

        MessageLogic.SendOffline_2_109();
    }
    //-------------------------------微信支付--------------------------------------------
    public void Pay(int goodId,string productId)
    {
        IsLoadThirdCode = true;

        //按需求关闭mask
		UIFrmProgress.ShowMsgTimer("请稍后...", 30f, RequestOrderTimeOut);
        bool t = GameConfig.ActiveApplePay;

        StartCoroutine(RequestPayOrder(goodId));
    }

    IEnumerator RequestPayOrder(int goodId)
    {
        var username = GameSDK.GetUid(MessageLogic.MyGameInfo.userid);
        int timestamp = (int)GameSDK.GetCurrentUnixTimestampSeconds();
        // The MD5 input is username, goodId, timestamp and key joined with no separators. For
        // example, user u1, good 5 and time 1000 hash "u151000" followed by the key.
        string sign = GameSDK.Md5(username + goodId + timestamp + GameConfig.Md5Key);

        WWWForm form = new WWWForm();
        form.AddField("username", username);
        form.AddField("goodid", goodId);
        form.AddField("timestamp", timestamp);
        form.AddField("sign", sign);

        WWW www = new WWW(GameConfig.URL_WECHAT_ORDER, form);
        yield return www;
        // On an HTTP error nothing reaches native code and the mask waits for its timer. Otherwise
        // the raw response body goes to the activity unchanged.
        if (www.error != null)
        {
            BuglyAgent.ReportException("RequestWeixinOrder Fail", "username="+username, "error="+www.error);
        }
        else
        {
            Debug.Log("GameBridge 支付调用平台:jsonOrder=" + www.text);

            DoWeChatPay(www.text);
        }
    }

    void DoWeChatPay(string json)
    {
        // Needs the Android player, and the current activity must define DoWeChatPay taking one
        // string.
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("DoWeChatPay", json);
    }

    /// <summary>
    /// Property names follow the prepay response keys so they can map by name.
    /// </summary>
    public class WeChatPrepayOrder
    {
        public string act { get; set; }
        public int errorCode { get; set; }
        public PrepayData data { get; set; }
    }

    public class PrepayData
    {
        public string appid { get; set; }
        public string mch_id { get; set; }
        public string nonce_str { get; set; }
        public string prepay_id { get; set; }
        public string result_code { get; set; }
        public string return_code { get; set; }
        public string return_msg { get; set; }
        public string sign { get; set; }
        public string trade_type { get; set; }
        public int timestamp { get; set; }
    }

    /// <summary>
    /// 微信支付回调API
    /// </summary>
    /// <param name="json"></param>
    private void OnWeChatPayResult(string json)
    {
        // The json is only logged. Every outcome triggers the order query and clears the mask and
        // flag, as the Apple callback below also does.
        Debug.Log("OnWeChatPayResult :" + json);

        //查询订单
        MessageLogic.SendOffline_2_109();

        UIFrmProgress.Hide();
        IsLoadThirdCode = false;
    }

    //苹果支付回调API
    private void OnApplePayResult(string receipt)
    {
        Debug.Log("OnApplePayResult :" + receipt);
        //查询订单
        MessageLogic.SendOffline_2_109();


        UIFrmProgress.Hide();
        IsLoadThirdCode = false;
    }

    /// <summary>
    /// 调用自定义java方法
    /// </summary>
    /// <param name="method">方法名</param>
    /// <param name="args">参数</param>
    public static void CallAndroidMethod(string method, params object[] args)
    {
        // Static, so it works without an instance. args pass straight to the activity method named
        // by method.
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call(method, args);

    }

    public void SetBattery(string battery)
    {
        Debug.Log("SetBattery = " + battery);
        // int.Parse throws on non-numeric text such as "85%". The value is applied only while a
        // table view exists.
        int bty = int.Parse(battery);
        if (TableInfo.Instace != null)
        {
            TableInfo.Instace.SetBattery(bty);
        }
    }

    public void SetWiFiSignal(string signal)
    {
        int wifiSignal = int.Parse(signal);
    }

    public void SetMyLocation(string location)
    {
        // Null or empty text keeps the previously stored location.
        if (!string.IsNullOrEmpty(location))
        {
            Debug.Log("latitude =" + location);
            MessageLogic.mylocation = location;
        }            
    }

    public bool IsAuthMic()
    {
        return true;
    }

    public class UniFiedOrder
    {
        public int errCode = 0;
        public string errStr = null;
        public string openId = null;
        public string prepayId = null;
        public string extData = null;
        public string returnKey = null;
        public string transaction = null;
    }   
   
    //复制文本到剪贴板
    public void CopyTextToClipboard(string text)
    {        
        // Needs the Android player and the ClipboardTools class in the app. The current activity
        // is passed as the first argument with the text.
        AndroidJavaObject clipboardTools = new AndroidJavaObject("com.pelletix.gahhmajiang.ClipboardTools");
        AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        clipboardTools.Call("copyTextToClipboard", jo, text);

    }
}
