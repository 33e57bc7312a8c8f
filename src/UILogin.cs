/*
 * Drives the login screen. Start hides the login buttons and requests a signed version config from
 * the server. The reply fills the login host and port lists and then leads either to an update
 * prompt or to login. Login goes straight through when a stored visitor account exists; otherwise
 * it waits for the WeChat button, which is gated by the agreement toggle. The progress display
 * follows MessageLogic's BeginLogin and LoginGame events, and a LoginGame result of 1 hides this
 * screen.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;

public class UILogin : MonoBehaviour
{
    static ExeFunction ie;
    public static UILogin Self
    {
        get;
        private set;
    }

    GameObject wechatBtn;

    //游客登录按钮
    GameObject btnGuest = null;
    //同意条款勾
    UIToggle btnClause;
    GameObject statementObj;
    UIScrollView scrollview;
    private UILabel versionLabel;

    /// <summary>
    /// Registers the singleton, wires the click handlers, subscribes to the login events and hides
    /// both login buttons and the statement panel. Nothing becomes usable until CheckVersion's
    /// reply reaches ShowLoginView.
    /// </summary>
    void Start()
    {
        Self = this;
        btnGuest = transform.FindChild("Bottom/visitor").gameObject;
        Transform btnTr = transform.FindChild("Bottom/wechat");
        versionLabel = transform.FindChild("Bottom/Label").GetComponent<UILabel>();
        wechatBtn = btnTr.gameObject;
        GameObject btnLoginGo = btnTr.FindChild("btnLogin").gameObject;
        btnClause = btnTr.FindChild("btnClause").GetComponent<UIToggle>();
        GameObject btnClauseGo = btnTr.FindChild("btnClause/Label").gameObject;

        statementObj = transform.FindChild("statement").gameObject;
        scrollview = transform.FindChild("statement/ScrollView").GetComponent<UIScrollView>();
        GameObject btnCloseGo = transform.FindChild("statement/BtnClose").gameObject;

        UIEventListener.Get(btnLoginGo).onClick = btnLoginOnClick;
        UIEventListener.Get(btnClauseGo).onClick = clauseLabelOnClick;
        UIEventListener.Get(btnGuest).onClick = GuestLogin;
        UIEventListener.Get(btnCloseGo).onClick = CloseStatement;

        // These static event subscriptions are removed again in OnDestroy.
        MessageLogic.event_BeginLogin += BeginLogin;
        MessageLogic.event_LoginGame += LoginGame;

        btnGuest.SetActive(false);
        wechatBtn.SetActive(false);
        statementObj.SetActive(false);

        versionLabel.text = string.Format("v{0}", GameConfig.AppVersion);

        CheckVersion();
    }

    /// <summary>
    /// Also runs as the 15-second progress timeout; stopping coroutines keeps a late response from
    /// continuing after the retry box is shown. Retrying calls CheckVersion again, which sets the
    /// hosts and ports afresh on success.
    /// </summary>
    private void LoadConfigError()
    {
        StopAllCoroutines();
        UIFrmProgress.Hide();
        UIMsgInfo.ShowMsgBox("[7D2F00FF]网络连接失败，请重试![-]", () =>
        {
            CheckVersion();
        }, false);
    }

    /// <summary>
    /// Starts the 15-second progress timer before the request, so a reply that never arrives still
    /// ends in LoadConfigError. The coroutine hides the progress display as soon as any response
    /// arrives.
    /// </summary>
    public void CheckVersion()
    {
        UIFrmProgress.ShowMsgTimer("加载配置中...", 15f, LoadConfigError);
        const string device = "Android";
        StartCoroutine(LoadVersionConfig(device));
    }

    /// <summary>
    /// Builds a signed query, waits for the response and parses a JSON object whose "result" must
    /// be 200 and whose "data" carries version, update and server fields. On success it fills
    /// GameConfig.loginHosts and loginPorts and hands off to ParseVersion. On failure it shows the
    /// retry box.
    /// </summary>
    IEnumerator LoadVersionConfig(string device)
    {
        int gameId = GameConfig.GameId;
        int timestamp = (int) GameSDK.GetTimeByDateTime(DateTime.Now);
        // The signature input is the plain concatenation gameId, device, timestamp, then the key.
        // For example, gameId 5, "Android" and timestamp 100 give "5Android100" followed by the
        // key, and that string is then hashed with MD5.
        string key = gameId + device + timestamp + GameConfig.Md5Key;
        string sign = GameSDK.Md5(key);

        string url = GameConfig.URL_VERSION_CONFIG + "?device=" + device + "&timestamp=" + timestamp
                     + "&gameid=" + gameId + "&sign=" + sign;


        // The whole URL is escaped with Uri.EscapeUriString before the request is made.
        WWW www = new WWW(Uri.EscapeUriString(url));

        yield return www;
        Debug.Log("LoadVersionConfig:" + www.text + ",error=" + www.error);
        UIFrmProgress.Hide();

        if (www.error == null)
        {
            string configStr = www.text;

            if (!string.IsNullOrEmpty(configStr))
            {
                try
                {
                    JsonData versionData = JsonMapper.ToObject(configStr);

                    // int.Parse throws if "result" is not numeric. A missing key also throws. Both
                    // cases land in the catch below.
                    int result = int.Parse(versionData["result"].ToString());
                    JsonData data = versionData["data"];
                    if (data != null && result == 200)
                    {
                        string currVersion = data["version"].ToString();

                        // When "dversion" is absent, the minimum version defaults to the current
                        // server version.
                        string minVersion = GameSDK.Has(data, "dversion")
                            ? data["dversion"].ToString()
                            : currVersion;

                        string force = data["force"].ToString();
                        string isPush = data["push"].ToString();
                        string downloadURL = data["download"].ToString();

                        // Each server field is optional. An absent field simply adds nothing to
                        // the lists below.
                        JsonData mhost = GameSDK.Has(data, "domain") ? data["domain"] : null;
                        JsonData mport = GameSDK.Has(data, "port") ? data["port"] : null;
                        JsonData bhost = GameSDK.Has(data, "sdomain") ? data["sdomain"] : null;
                        JsonData bport = GameSDK.Has(data, "sport") ? data["sport"] : null;

                        // The lists are cleared first so that a retry does not append a second
                        // copy of each host and port. The "domain"/"port" entries are added before
                        // the "sdomain"/"sport" ones, so the first entry in each list comes from
                        // the former pair. If only one field of a pair is present, the host and
                        // port lists end up with different lengths.
                        GameConfig.loginHosts.Clear();
                        GameConfig.loginPorts.Clear();
                        if (mhost != null)
                        {
                            GameConfig.loginHosts.Add(mhost.ToString());
                        }

                        if (mport != null)
                        {
                            GameConfig.loginPorts.Add(int.Parse(mport.ToString()));
                        }

                        if (bhost != null)
                        {
                            GameConfig.loginHosts.Add(bhost.ToString());
                        }

                        if (bport != null)
                        {
                            GameConfig.loginPorts.Add(int.Parse(bport.ToString()));
                        }

                        // ParseVersion runs inside the try block. A version string that
                        // System.Version cannot parse therefore throws into the catch below
                        // instead of escaping the coroutine.
                        ParseVersion(currVersion, minVersion, force, downloadURL, isPush);
                        //检查版本
                        yield break;
                    }

                    LoadConfigError();
                }
                catch (Exception exp)
                {
                    // After the exception is logged and reported, execution falls out of the if
                    // blocks to the LoadConfigError call at the end.
                    Debug.Log("LoadVersionConfig exp:" + exp.Message);
                    BuglyAgent.ReportException("KeyNotFoundException", configStr, exp.Message);
                }
            }
            else
            {
                LoadConfigError();
            }
        }

        // Reached after a transport error and after any exception caught above.
        LoadConfigError();
    }

    /// <summary>
    /// Compares the app version with the server's current version using System.Version ordering,
    /// field by field. For example, app 1.2.0 against server 1.3.0 takes the "newer on server"
    /// branch. minVersion is parsed, so a bad value still throws, but it plays no part in any
    /// decision.
    /// </summary>
    private void ParseVersion(string currVersion, string minVersion, string forceUpdate,
        string downloadURL, string isPush)
    {
        Version appHV = new Version(GameConfig.AppVersion);
        Version serverCurrHV = new Version(currVersion);
        Version serverMinHV = new Version(minVersion);

        //当前版本高于线上版本
        if (serverCurrHV < appHV)
        {
            // ActiveApplePay is set to true only when the installed app is newer than the server's
            // version. The other two branches set it to false.
            GameConfig.ActiveApplePay = true;
            ShowLoginView();
        }
        else if (serverCurrHV > appHV) //有新版本
        {
            GameConfig.ActiveApplePay = false;
            Debug.Log("isPush=" + isPush);
            //不推送更新时直接进入登录
            if (isPush.Equals("0"))
            {
                ShowLoginView();
                return;
            }

            //强制更新
            if (!forceUpdate.Equals("0"))
            {
                //强制更新
                UIMsgInfo.ShowMsgBox("[7D2F00FF]检测到有新版本，请更新！[-]", () =>
                {
                    GameSDK.OpenNewURL(downloadURL);
                    GameSDK.ExitApp();
                }, false);
            }
            else
            {
                UIMsgInfo.ShowMsgBox("[7D2F00FF]检测到有新版本，请更新！[-]", () =>
                {
                    GameSDK.OpenNewURL(downloadURL);
                    GameSDK.ExitApp();
                }, () =>
                {
                    ShowLoginView();
                }, "确认更新", "暂不更新");
            }
        }
        else if (serverCurrHV == appHV)
        {
            // If neither comparison holds, as with equal versions, the player goes to login with
            // ActiveApplePay set to false.
            GameConfig.ActiveApplePay = false;
            ShowLoginView();
        }
    }

    /// <summary>
    /// A stored visitor account whose first element is neither empty nor null logs in directly with
    /// both stored elements. Otherwise the WeChat button is shown.
    /// </summary>
    void ShowLoginView()
    {
        string[] account = GameSDK.GetVisitorAccount();
        if (!string.Empty.Equals(account[0]) && account[0] != null)
        {
            MessageLogic.instance.Login_server(account[0], account[1]);
        }
        else
        {
            ShowLoginBtn();
            
            // ShowLoginBtn has just activated the WeChat button, so an automatic WeChat login
            // starts here whenever MessageLogic.IsUrlLogin is set.
            if (MessageLogic.IsUrlLogin && CheckWechatBtnIsShow())
            {
                GameBridge.Instance.WeChatLogin();
            }
        }
    }

    void BeginLogin()
    {
        UIFrmProgress.ShowMsg("登录中...");
    }

    /// <summary>
    /// The progress display is hidden for every result. Only ret == 1 hides this screen, through
    /// the bool overload of ShowLoginView.
    /// </summary>
    void LoginGame(int ret, Player p)
    {
        UIFrmProgress.Hide();
        if (ret == 1)
        {
            ShowLoginView(false);
        }
    }

    void CloseStatement(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        statementObj.SetActive(false);
    }

    void clauseLabelOnClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        statementObj.SetActive(true); // 显示
        scrollview.ResetPosition(); // 置顶
    }

    void btnLoginOnClick(GameObject go)
    {
        Debug.Log("btnLoginWechat:btnClause=" + btnClause.value);
        SoundHelper.Self.PlayButtonVolume();
        // WeChat login is blocked until the agreement toggle is checked. An unchecked toggle only
        // shows a message box whose callback does nothing.
        if (!btnClause.value)
        {
            UIMsgInfo.ShowMsgBox("[7D2F00FF]请确认并同意用户协议![-]", () => { }, "btn_recharge_hover", "确定", GameSDK.yellowColor, true);
        }
        else
        {
            GameBridge.Instance.WeChatLogin();
        }
    }

    /// <summary>
    /// Showing the screen marks the login view as current and stops the background sound. Hiding it
    /// also closes the statement panel so that it is not left open.
    /// </summary>
    public void ShowLoginView(bool isShow)
    {
        if (isShow)
        {
            MessageLogic.CurrView = CurrGameView.Login;
            SoundHelper.Self.StopSound(SoundType.backSound);
        }
        else
        {
            statementObj.SetActive(false);
        }
        gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Checks activeSelf, the button's own flag, so the result does not depend on whether a parent
    /// object is active.
    /// </summary>
    public bool CheckWechatBtnIsShow()
    {
        return wechatBtn != null && wechatBtn.activeSelf;
    }

    public void ShowLoginBtn()
    {
        wechatBtn.SetActive(true);
    }

    /// <summary>
    /// Without typed input, the suffix is a random integer from 1 to 4, since Random.Range with int
    /// bounds excludes the maximum. It is padded to four digits, so 3 gives "xxp-30000000003".
    /// Typed input replaces the random number and is padded the same way. PadLeft never truncates,
    /// so longer input is kept whole.
    /// </summary>
    void GuestLogin(GameObject go)
    {
        string useridInt = UnityEngine.Random.Range(1, 5).ToString();
        string userid = "xxp-3000000" + useridInt.PadLeft(4, '0');

        UIInput input = transform.FindChild("Bottom/TestInput/uname").GetComponent<UIInput>();
        string testUID;
        if (!string.IsNullOrEmpty(input.value))
        {
            testUID = input.value;
            userid = "xxp-3000000" + testUID.PadLeft(4, '0');
        }

        // Every guest login uses the same fixed password literal.
        MessageLogic.instance.Login_server(userid, "123456");

        SoundHelper.Self.PlayButtonVolume();
    }

    /// <summary>
    /// Unsubscribes from the static events so that they do not keep calling this destroyed
    /// component.
    /// </summary>
    void OnDestroy()
    {
        MessageLogic.event_BeginLogin -= BeginLogin;
        MessageLogic.event_LoginGame -= LoginGame;
    }
}
