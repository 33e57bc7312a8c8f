/*
 * Drives the main lobby screen. Start looks up child widgets under fixed paths once and wires each
 * button to a click handler; ShowHallView then switches views and data each time the hall is shown
 * or hidden. Awake stores the first instance in the static Self, and Start must run before
 * ShowHallView because ShowHallView reads the cached fields. Showing the hall resets in-game
 * state, fills the player panel from Desk.Me and may fetch a scroll broadcast over HTTP. It then
 * picks the main menu or the match panel by comparing the current game server id with
 * GameConfig.GameId, while roll-chat events from MessageLogic.event_RollChat reach the banner only
 * while the current view is the hall.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using System.Collections.Generic;
using System.Net;

/// <summary>
/// 大厅逻辑
/// </summary>
public class UIHall : MonoBehaviour
{
    //大厅实例对象
    private static UIHall self;
    /// <summary>
    /// Returns the first UIHall whose Awake ran; later instances never replace it.
    /// </summary>
    public static UIHall Self
    {
        get { return self; }
    }

    //物体Transform
    private Transform selfTran;
    //上侧滚动信息
    private UIRollText _UIRollText;
    //大厅背景
    private GameObject background;
    //好友排行
    private UIFriendRank _UIFriendRank;
    //好友房间
    private UIFriendRoom _UIFriendRoom;
    //比赛场
    private UIMatch _UIMatch;


    //主菜单界面
    private GameObject mainViewObj;
    #region 左侧玩家信息
    //玩家头像
    private UITexture headImg;
    //性别图标
    private UISprite sexSprite;
    //玩家名字
    private UILabel nick;
    //玩家id
    private UILabel id;
    //钻石
    private UILabel yuanbao;
    //充值按钮
    private GameObject btnAdd;
    #endregion



    #region 右侧菜单按钮
    //战绩按钮
    private GameObject btnRecord;
    //分享按钮
    private GameObject btnShare;
    //客服按钮
    private GameObject btnMessage;
    //代理商按钮
    private GameObject btnDaili;
    //菜单按钮
    private GameObject btnMenu;

    //菜单列表
    private GameObject menuObj;
    //返回登录界面按钮
    private GameObject btnBack;
    //规则按钮
    private GameObject btnRule;
    //客服按钮
    private GameObject btnKefu;
    //系统设置按钮
    private GameObject btnSet;
    //常见问题
    private GameObject btnFaQ;
    #endregion

    #region 创建房间，加入房间，比赛场和金币场按钮



    //创建房间
    private GameObject createDeskBtn;
    //加入房间
    private GameObject joinDeskBtn;
    //比赛场
    private GameObject matchBtn;
    //金币场
    private GameObject goldBtn;

    #endregion



    #region 历史战绩和好友房间选项卡
    //历史战绩标签
    private UISprite rankTabSprite;
    //好友房间标签
    private UISprite roomTabSprite;
    #endregion



    void Awake()
    {
        // Only the first instance becomes Self, so a second copy of this component leaves the
        // existing reference in place.
        if (self == null)
        {
            self = this;
        }
        selfTran = transform;
    }

    void Start()
    {
        // The three Init methods run first and need the child paths Left, Right and Center to
        // exist; the hall then stays hidden until ShowHallView(true) is called.
        InitLeftUserInfo();
        InitRightMenus();
        InitCenterInfo();
        background = selfTran.FindChild("background").gameObject;
        _UIRollText = transform.FindChild("Top/rollText").GetComponent<UIRollText>();
        _UIRollText.Init();
        // Clicking the bare background closes the drop-down menu through ClickHallBg.
        UIEventListener.Get(background).onClick = this.ClickHallBg;
        // Subscribes for the lifetime of this object; OnDestroy unsubscribes.
        MessageLogic.event_RollChat += RollMsg;
        selfTran.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        MessageLogic.event_RollChat -= RollMsg;
    }

    /// <summary>
    /// 初始化左侧玩家信息
    /// </summary>
    private void InitLeftUserInfo()
    {
        Transform left = selfTran.FindChild("Left");
        sexSprite = left.FindChild("Sex").GetComponent<UISprite>();
        nick = left.FindChild("Name").GetComponent<UILabel>();
        id = left.FindChild("ID").GetComponent<UILabel>();
        yuanbao = left.FindChild("Yuanbao").GetComponent<UILabel>();
        headImg = left.FindChild("Head").GetComponent<UITexture>();
        btnAdd = left.FindChild("btnAdd").gameObject;

        // Tapping the avatar opens the player info card, and the plus button opens the recharge
        // shop.
        UIEventListener.Get(headImg.gameObject).onClick = this.ClickUserInfo;
        UIEventListener.Get(btnAdd).onClick = this.ClickShop;
    }

    /// <summary>
    /// 初始化右侧菜单按钮
    /// </summary>
    private void InitRightMenus()
    {
        Transform right = selfTran.FindChild("Right");
        btnDaili = right.FindChild("BtnDaili").gameObject;
        btnMessage = right.FindChild("BtnMessage").gameObject;
        btnRecord = right.FindChild("BtnRecord").gameObject;
        btnShare = right.FindChild("BtnShare").gameObject;
        btnMenu = right.FindChild("BtnMenu").gameObject;

        // All five right-side buttons share ClickMenuBtn, which tells them apart by comparing the
        // clicked object with the cached fields.
        UIEventListener.Get(btnMenu).onClick = this.ClickMenuBtn;
        UIEventListener.Get(btnMessage).onClick = this.ClickMenuBtn;
        UIEventListener.Get(btnRecord).onClick = this.ClickMenuBtn;
        UIEventListener.Get(btnShare).onClick = this.ClickMenuBtn;
        UIEventListener.Get(btnDaili).onClick = this.ClickMenuBtn;

        Transform menu = right.FindChild("Menu");
        menuObj = menu.gameObject;
        btnRule = menu.FindChild("BtnRule").gameObject;
        btnSet = menu.FindChild("BtnSet").gameObject;
        btnKefu = menu.FindChild("Btnkefu").gameObject;
        btnBack = menu.FindChild("BtnBack").gameObject;
        btnFaQ = menu.FindChild("BtnFaq").gameObject;
        // The drop-down entries reuse the same dispatcher.
        UIEventListener.Get(btnRule).onClick = this.ClickMenuBtn;
        UIEventListener.Get(btnSet).onClick = this.ClickMenuBtn;
        UIEventListener.Get(btnKefu).onClick = this.ClickMenuBtn;
        UIEventListener.Get(btnBack).onClick = this.ClickMenuBtn;
        UIEventListener.Get(btnFaQ).onClick = this.ClickMenuBtn;
        // The drop-down starts closed; only btnMenu toggles it open, and every other handler
        // closes it.
        menuObj.SetActive(false);
    }

    private void InitCenterInfo()
    {
        Transform center = selfTran.FindChild("Center");
        Transform main = center.FindChild("Main");
        mainViewObj = main.gameObject;

        Transform btns = main.FindChild("Btns");
        createDeskBtn = btns.FindChild("createBtn").gameObject;
        joinDeskBtn = btns.FindChild("joinBtn").gameObject;
        matchBtn = btns.FindChild("matchBtn").gameObject;
        goldBtn = btns.FindChild("goldBtn").gameObject;

        UIEventListener.Get(createDeskBtn).onClick = this.ClickCreateDesk;
        UIEventListener.Get(joinDeskBtn).onClick = this.ClickJoinDesk;
        UIEventListener.Get(matchBtn).onClick = this.ClickMatchBtn;
        UIEventListener.Get(goldBtn).onClick = this.ClickGoldBtn;

        Transform tabs = main.FindChild("Tabs");
        rankTabSprite = tabs.FindChild("rankTab/Sprite").GetComponent<UISprite>();
        roomTabSprite = tabs.FindChild("roomTab/Sprite").GetComponent<UISprite>();

        // Both tab sprites route to TabSelect, which identifies the tab by the clicked object.
        UIEventListener.Get(rankTabSprite.gameObject).onClick = this.TabSelect;
        UIEventListener.Get(roomTabSprite.gameObject).onClick = this.TabSelect;
        // The rank and room panels are initialised once here; ShowHallView later only shows or
        // hides them.
        _UIFriendRank = main.FindChild("Rank").GetComponent<UIFriendRank>(); 
        _UIFriendRank.Init();
        _UIFriendRoom = main.FindChild("Room").GetComponent<UIFriendRoom>();
        _UIFriendRoom.Init();

        GameObject matchObj = center.FindChild("Match").gameObject;
        _UIMatch = matchObj.GetComponent<UIMatch>();
        // The match panel stays hidden until ShowHallView chooses it for a server id other than
        // GameConfig.GameId.
        matchObj.SetActive(false);
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        // Escape, which Unity also raises for the Android back key, opens a confirmation box; the
        // only callback passed exits the app through GameSDK.ExitApp.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UIMsgInfo.ShowMsgBox("[7D2F00FF]是否要退出游戏？[-]", null, () => {
                GameSDK.ExitApp();
            },
            "icon_red1", "btn_green1", "取消", "确定",GameSDK.redColor,GameSDK.greenColor);
        }
    }

    /// <summary>
    /// 是否显示大厅界面
    /// </summary>
    /// <param name="isShow">true展示大厅界面，false隐藏大厅界面</param>
    public void ShowHallView(bool isShow)
    {
        // isDefault records whether the hall was already active before this call, so the negated
        // value makes LoadRollInfo fetch the broadcast only on a hidden-to-shown change and not on
        // repeated show calls.
        bool isDefault = selfTran.gameObject.activeSelf;
        selfTran.gameObject.SetActive(isShow);
        if (isShow)
        {
            // This check must come before CurrView is set to Hall below, otherwise the hall music
            // would never start when returning from a game.
            if (MessageLogic.CurrView != CurrGameView.Hall)
            {
                SoundHelper.Self.PlayBGM("Hall");
            }

            // Entering the hall clears game state: seats are reset, auto-play is turned off, the
            // operation time goes back to 10 and the match flag is cleared.
            TableTranManager.Self.ExitGameResetSeat();

            //主动退出游戏将托管关闭
            GameRun.Self.IsTuoGuan = false;
            GameRun.Self.CaoZuoTime = 10;
            Room.currRoomInfo.IsInMatch = 0;
            MessageLogic.CurrView = CurrGameView.Hall;

            ShowUserInfo();

            LoadRollInfo(!isDefault);

            StartCoroutine(DelPlayerVoices());

            // The server id chooses the lobby. If it equals GameConfig.GameId, the recharge button
            // shows, the rank tab is selected, the match panel is hidden and a URL join may run.
            // Otherwise the recharge button and main view are hidden and the match panel is shown.
            int serverId = GameSDK.GetGameServerId();

            btnAdd.SetActive(serverId == GameConfig.GameId);

            //金币场通知
            if (serverId == GameConfig.GameId)
            {
                mainViewObj.SetActive(true);
                // Selecting the rank tab each time resets any earlier choice of the room tab.
                TabSelect(rankTabSprite.gameObject);
                _UIMatch.Hide(true);

                //自动加入房间
                AutoEnterDesk();
            }
            else
            {
                // Clearing IsUrlLogin here means AutoEnterDesk will not join a room from the URL
                // once the match lobby has been shown.
                MessageLogic.IsUrlLogin = false;
                mainViewObj.SetActive(false);
                _UIMatch.Show();
            }
        }
        else
        {
            // Hiding the hall also closes the share capture and progress overlay, stops the
            // scrolling text and hides all three sub-panels.
            UICaptureShare.Self.SetVisible(false);
            UIFrmProgress.Hide();
            _UIRollText.CloseRoll();
            _UIMatch.Hide(true);
            _UIFriendRank.Hide(true);
            _UIFriendRoom.Hide(true);
        }
    }

    /// <summary>
    /// URL加入房间
    /// </summary>
    private void AutoEnterDesk()
    {
        // Acts only when MessageLogic.IsUrlLogin is set. It clears the image cache, shows a
        // loading message and sends the join request for Desk.TableKey, the same request
        // UIJoinDesk sends for a typed room number.
        if (MessageLogic.IsUrlLogin)
        {
            ImageDownloader.ClearCache();
            SoundHelper.Self.PlayButtonVolume();
            UIFrmProgress.ShowMsg("加载中...");
            MessageLogic.SendOffline_2_106(Desk.TableKey);
        }
    }

    /// <summary>
    /// 显示具体细节
    /// </summary>
    public void ShowMatchDetail(int matchId, int matchcost, int matchState)
    {
        // Match data is forwarded unchanged to UIMatch, which owns its display; UIHall only holds
        // the reference.
        _UIMatch.ShowMatchDetail(matchId,matchcost, matchState);
    }

    /// <summary>
    /// 刷新钻石值
    /// </summary>
    /// <param name="val"></param>
    public void RefreshFangCard(long val)
    {
        // Writes to the same label that ShowUserInfo fills from Desk.Me.FangCard.
        yuanbao.text = val.ToString();
    }

    public void RefreshMatchInfo(List<MatchEntity> matchList)
    {
        _UIMatch.RefreshNowMatch(matchList);
    }

    /// <summary>
    /// 刷新比赛详细信息
    /// </summary>
    public void RefreshMatchDetail(string matchName, int beginTime, int endTime, int applyCost, byte wanfa, string content)
    {
        _UIMatch.RefreshMatchDetail(matchName, beginTime, endTime, applyCost, wanfa, content);
    }

    /// <summary>
    /// 刷新比赛排名情况
    /// </summary>
    public void RefreshMatchRank(MatchRankRecordData myRank, List<MatchRankRecordData> rankList)
    {
        _UIMatch.RefreshMatchRank(myRank, rankList);
    }

    /// <summary>
    /// 刷新比赛奖励
    /// </summary>
    /// <param name="rewardList"></param>
    public void RefreshMatchReward(List<int> beginList, List<int> endList, List<int> rewardList)
    {
        _UIMatch.RefreshMatchReward(beginList,endList,rewardList);
    }

    /// <summary>
    /// 刷新比赛列表数据
    /// </summary>
    public void ReloadMatchInfo()
    {
        _UIMatch.ReloadMatchInfo();
    }

    public void BackToMainView()
    {
        // Only reactivates the main view; the match panel's state is left as it is.
        mainViewObj.SetActive(true);
    }
    /// <summary>
    /// 延时删除语音文件
    /// </summary>
    private IEnumerator DelPlayerVoices()
    {
        // Files are deleted only after the wait for end of frame, not in the frame the hall shows.
        yield return new WaitForEndOfFrame();
        GameSDK.DelVoicesFiles();
    }

    /// <summary>
    /// 滚动信息
    /// </summary>
    /// <param name="type1"></param>
    /// <param name="type2"></param>
    /// <param name="range"></param>
    /// <param name="msg"></param>
    private void RollMsg(int type1, int type2, byte range, string msg)
    {
        // Messages are dropped unless the hall is the current view and either type is 1. For
        // example, type1 0 with type2 1 is shown, while type1 2 with type2 3 is ignored; range is
        // not read.
        if (MessageLogic.CurrView == CurrGameView.Hall)
        {
            if (type1 == 1 || type2 == 1)
            {
                _UIRollText.AddText(msg);
            }
        }
    }

    private void ShowUserInfo()
    {
        // A Usex of 2 or more selects img_nv, and any lower value such as 0 or 1 selects img_nan.
        sexSprite.spriteName = Desk.Me.Usex >= 2 ? "img_nv" : "img_nan";
        nick.text = Desk.Me.Nick;
        id.text = Desk.Me.Uid.ToString();
        yuanbao.text = Desk.Me.FangCard.ToString();
        // The avatar download is attached to the hall object and fills headImg for Desk.Me.Uid.
        ImageDownloader.Get(selfTran.gameObject).DownloadAvatar(Desk.Me.Uid, headImg);
    }

    /// <summary>
    /// 是否重新加载滚动条信息
    /// </summary>
    /// <param name="IsReload"></param>
    private void LoadRollInfo(bool IsReload)
    {
        //请求滚动广播
        if (IsReload)
        {
            // Runs as a coroutine so the HTTP wait does not block showing the hall.
            StartCoroutine(RequestRollInfo());
        }
    }

    /// <summary>
    /// 向服务器请求滚动条广播信息
    /// </summary>
    private IEnumerator RequestRollInfo()
    {
        // The request is signed by hashing the int timestamp concatenated with GameConfig.Md5Key
        // with MD5; the timestamp and the hash go to the server as query parameters.
        int timestamp = (int)GameSDK.GetTimeByDateTime(DateTime.Now);
        string key = timestamp + GameConfig.Md5Key;
        string sign = GameSDK.Md5(key);

        string url = GameConfig.URL_GET_SCROLL_MESSAGE + "?timestamp=" + timestamp + "&sign=" + sign;

        // The whole URL is escaped with Uri.EscapeUriString before the request is made.
        WWW www = new WWW(Uri.EscapeUriString(url));
        yield return www;
        // The body is parsed only when there is no error and the text is not empty, and used only
        // when result equals 200.
        if (www.error == null && !string.IsNullOrEmpty(www.text))
        {
            JsonData json = JsonMapper.ToObject(www.text);
            JsonData resultCode = json["result"];
            if (resultCode != null && int.Parse(resultCode.ToString()) == 200)
            {
                JsonData data = json["data"];
                if (data.IsArray && data.Count > 0)
                {
                    // Only the first element of the data array is used, read from its context
                    // field; an empty array adds nothing.
                    string content = data[0]["context"].ToString();

                    _UIRollText.AddText(content, true);
                }
            }
        }
        Debug.Log("www.text :" + www.text);
    }

    /// <summary>
    /// 选项卡互斥
    /// </summary>
    private void TabSelect(GameObject obj)
    {
        // Both tabs are compared with the clicked object. The chosen tab gets the selected sprite
        // and depth 3 over the other tab's 2, and its panel is shown while the other is hidden. An
        // unrelated object sets both sprites to tab_shu_moren and changes no panel.
        bool isRankSel = Equals(obj, rankTabSprite.gameObject);
        bool isRoomSel = Equals(obj, roomTabSprite.gameObject);

        rankTabSprite.spriteName = isRankSel ? "tab_shu_xuanzhong" : "tab_shu_moren";
        roomTabSprite.spriteName = isRoomSel ? "tab_shu_xuanzhong" : "tab_shu_moren";

        if (isRankSel)
        {
            rankTabSprite.depth = 3;
            roomTabSprite.depth = 2;
            _UIFriendRank.Show();
            _UIFriendRoom.Hide(false);
        }
        else if (isRoomSel)
        {
            rankTabSprite.depth = 2;
            roomTabSprite.depth = 3;
            _UIFriendRoom.Show();
            _UIFriendRank.Hide(false);
        }
    }

    /// <summary>
    /// 点击大厅背景关闭菜单
    /// </summary>
    /// <param name="go"></param>
    private void ClickHallBg(GameObject go)
    {
        menuObj.SetActive(false);
    }

    private void ClickShop(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        menuObj.SetActive(false);
        // The menu is closed before the recharge window opens, so the two never overlap.
        UIRechage.Instance.Show();
    }

    /// <summary>
    /// 点击修改玩家信息按钮
    /// </summary>
    /// <param name="obj"></param>
    private void ClickUserInfo(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        menuObj.SetActive(false);
        string hostIp;
        try
        {
            // addressIP goes through IPAddress.Parse to normalise its text; any parse failure
            // shows 未知 instead.
            hostIp = IPAddress.Parse(Desk.Me.addressIP.ToString()).ToString();
        }
        catch (Exception)
        {
            hostIp = "未知";
        }
        // The game count shown on the card is losses plus wins, for example 3 losses and 5 wins
        // give 8.
        long totalGameCount = Desk.Me.GameLoseNum + Desk.Me.GameWinNum;
        // The stored register time is converted with GameSDK.GetNoralTime and formatted as
        // yyyy/MM/dd.
        string registerDate = GameSDK.GetNoralTime(Desk.Me.RegisterTime.ToString()).ToString("yyyy/MM/dd");
        Debug.Log(registerDate + " , " + Desk.Me.RegisterTime + " , " + Desk.Me.GameLoseNum + " , " + Desk.Me.GameWinNum + " , " + Desk.Me.GameAllNum);

        string address = string.Empty;
        try
        {
            // mylocation is split on '|' and its third field is taken as the address. "a|b|c"
            // gives "c", while "a|b", an empty field or a field containing "null" fall back to
            // 无法获取. A null mylocation throws in Split and lands in the catch with the same
            // fallback.
            string[] addressArray = MessageLogic.mylocation.Split('|');
            if (addressArray.Length > 2)
            {
                address = addressArray[2];
            }
            if (string.IsNullOrEmpty(address) || address.Contains("null"))
            {
                address = "无法获取";
            }
        }
        catch (Exception)
        {
            address = "无法获取";
        }

        UIPlayerInfoCard.Instance.ShowHallInfo(Desk.Me.Uid, Desk.Me.Nick, Desk.Me.Usex, hostIp, address, totalGameCount, Desk.Me.chatLevel, registerDate);
    }

    /// <summary>
    /// 菜单栏按钮单击事件
    /// </summary>
    /// <param name="obj"></param>
    private void ClickMenuBtn(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        // Every branch except btnMenu closes the drop-down before opening its window; btnMenu
        // toggles it.
        if (Equals(obj, btnDaili))
        {
            menuObj.SetActive(false);
            UIAgent.Self.ShowAgentView();
        }
        else if (Equals(obj, btnRecord))
        {
            menuObj.SetActive(false);
            UICombat.Self.Show();
        }
        else if (Equals(obj, btnMessage))
        {
            menuObj.SetActive(false);
            UIMessage.Instance.Show();
        }
        else if (Equals(obj, btnShare))
        {
            menuObj.SetActive(false);
            UIShare.Instance.Show();
        }
        else if (Equals(obj, btnMenu))
        {
            menuObj.SetActive(!menuObj.activeSelf);
        }
        else if (Equals(obj, btnRule))
        {
            menuObj.SetActive(false);
            UIRoomCardRule.Instance.Show();
        }
        else if (Equals(obj, btnKefu))
        {
            menuObj.SetActive(false);
            UIContactUs.Instance.Show();
        }
        else if (Equals(obj, btnFaQ))
        {
            menuObj.SetActive(false);
            // Opens a fixed FAQ address through GameSDK.OpenNewURL.
            GameSDK.OpenNewURL("https://faq.example/hall");
        }
        else if (Equals(obj, btnSet))
        {
            menuObj.SetActive(false);
            UISettings.Instance.ShowHallUI();
        }
        else if (Equals(obj, btnBack))
        {
            menuObj.SetActive(false);
            UIMsgInfo.ShowMsgBox("[7D2F00FF]是否要退出游戏？[-]", null, () =>
            {
                GameSDK.ExitApp();
            },
             "icon_red1", "btn_green1", "取消", "确定", GameSDK.redColor, GameSDK.greenColor);
        }
    }
    #region 按钮点击事件
    /// <summary>
    /// 比赛场按钮点击
    /// </summary>
    /// <param name="go"></param>
    private void ClickMatchBtn(GameObject go)
    {
        // Only stores MatchGameId as the server id and closes the socket; no view is changed in
        // this method.
        menuObj.SetActive(false);
        SoundHelper.Self.PlayButtonVolume();
        GameSDK.SetGameServerId(GameConfig.MatchGameId);
        MessageLogic.CloseSocket();
    }

    /// <summary>
    /// 金币场按钮点击
    /// </summary>
    /// <param name="obj"></param>
    private void ClickGoldBtn(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
    }

    /// <summary>
    /// 点击创建房间按钮
    /// </summary>
    /// <param name="go"></param>
    private void ClickCreateDesk(GameObject go)
    {
        menuObj.SetActive(false);
        SoundHelper.Self.PlayButtonVolume();
        // Closes the menu first so the create-room dialog is not drawn under an open drop-down.
        UICreatDesk.Self.ShowCreatDeskUI(true);
    }

    /// <summary>
    /// 点击加入房间按钮
    /// </summary>
    /// <param name="go"></param>
    private void ClickJoinDesk(GameObject go)
    {
        menuObj.SetActive(false);
        SoundHelper.Self.PlayButtonVolume();
        // Opens the keypad dialog in UIJoinDesk; input and sending are handled there.
        UIJoinDesk.Self.ShowJionDeskUI(true);
    }
    #endregion
}
