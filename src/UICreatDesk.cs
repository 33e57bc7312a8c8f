/*
 * Room-creation form offering play type, base score, round count, pay type and an IP-limit switch.
 * Its options come from '#'-separated strings that LoadDeskConfigIE fetches into static GameSDK
 * fields. SetDefaultDeskConfig splits them into parallel lists and selects the server defaults,
 * and each choice is then kept as an index into its list. CheckSelectedStyle redraws colours and
 * per-payer costs from those indices. CreatDeskOnClick checks the cost against Desk.Me.FangCard,
 * and CreatVIPDesk posts the selection and forwards the returned key through
 * MessageLogic.SendOffline_2_106.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class UICreatDesk : MonoBehaviour
{
    /// <summary>
    /// Array sizes cap what the form can show: three play types, two round counts and two pay
    /// types.
    /// </summary>
    private UIToggle[] gameplayToggles = new UIToggle[3];
    private UIToggle[] jushuToggles = new UIToggle[2];
    private UIToggle[] payTypeToggles = new UIToggle[2];

    private UILabel[] gameplayLabel = new UILabel[3];
    private UILabel[] jushuLabel = new UILabel[2];
    private UILabel[] yuanbaoLabel = new UILabel[2];
    private UILabel[] payLabel = new UILabel[2];
    
    /// <summary>
    /// Filled by SetDefaultDeskConfig. yuanbaoList runs parallel to jushuList, so the cost of round
    /// option i is yuanbaoList[i].
    /// </summary>
    private List<string> difenList = new List<string>();
    private List<string> jushuList = new List<string>();
    private List<string> yuanbaoList = new List<string>();
    private List<string> payList = new List<string>();
    private List<string> ipLimitList = new List<string>();
    private List<string> gamePlayList = new List<string>();

    private GameObject btnOk;
    private GameObject btnClose;
    private GameObject btnReduce;
    private GameObject btnAdd;
    private GameObject btnTips;
    private GameObject TipsContent;

    private GameObject btnPlayTips;
    private GameObject PlayTypeTipsContent;

    private UILabel difenLabel;

    private Color32 selectedColor = new Color32(255, 66, 34,255);
    private Color32 normalColor = new Color32(125, 47, 0, 255);

    public static UICreatDesk Self
    {
        get;
        private set;
    }

    /// <summary>
    /// Positions in the matching lists; yuanbaoList is read with jushuIndex rather than an index of
    /// its own.
    /// </summary>
    private int difenIndex = 0;
    private int jushuIndex = 0;
    private int payIndex = 0;
    private int gameplayIndex = 0;

    /// <summary>
    /// True once the lists are built; after that, reopening the form only restyles it and keeps the
    /// user's last choices.
    /// </summary>
    private bool IsInitConfig = false;
    private bool IsLimitIp = false;
    private GameObject limitIpChecked;
    private UILabel ipLabel;
    private UILoadWait _UILoadWait;

    void Awake()
    {
        Self = this;
        btnOk = this.transform.FindChild("btnCreat").gameObject;
        btnClose = this.transform.FindChild("BtnClose").gameObject;
        btnReduce = this.transform.FindChild("btnReduce").gameObject;
        btnAdd = this.transform.FindChild("btnAdd").gameObject;
        btnTips = this.transform.FindChild("btnTips").gameObject;
        TipsContent = this.transform.FindChild("limitTips").gameObject;

        btnPlayTips = this.transform.FindChild("btnPlayTips").gameObject;
        PlayTypeTipsContent = this.transform.FindChild("PlayTypeTips").gameObject;

        difenLabel = this.transform.FindChild("difenLab").GetComponent<UILabel>();
        // The play-type tips button and the gameplay toggles stay hidden until
        // SetDefaultDeskConfig knows how many play types exist.
        btnPlayTips.SetActive(false);
        GameObject limitGo = this.transform.FindChild("limit").gameObject;
        limitIpChecked = this.transform.FindChild("limit/check").gameObject;
        ipLabel = this.transform.FindChild("limit/Label").GetComponent<UILabel>();

        _UILoadWait = transform.FindChild("LoadWait").GetComponent<UILoadWait>();
        _UILoadWait.Init();

        for (int i = 0; i < 3; i++)
        {
            gameplayToggles[i] = this.transform.FindChild("gameplay" + i).GetComponent<UIToggle>();
            gameplayLabel[i] = this.transform.FindChild("gameplay" + i + "/Label").GetComponent<UILabel>();
            UIEventListener.Get(gameplayToggles[i].gameObject).onClick = ToggleOnClick;
            gameplayToggles[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < 2; i++)
        {
            jushuToggles[i] = this.transform.FindChild("jushu" + i).GetComponent<UIToggle>();
            payTypeToggles[i] = this.transform.FindChild("pay" + i).GetComponent<UIToggle>();
            payLabel[i] = this.transform.FindChild("pay" + i + "/Label").GetComponent<UILabel>();
            jushuLabel[i] = this.transform.FindChild("jushu" + i + "/Label").GetComponent<UILabel>();
            yuanbaoLabel[i] = this.transform.FindChild("jushu" + i + "/yuanbao").GetComponent<UILabel>();
            UIEventListener.Get(payTypeToggles[i].gameObject).onClick = ToggleOnClick;
            UIEventListener.Get(jushuToggles[i].gameObject).onClick = ToggleOnClick;
        }
        
        UIEventListener.Get(limitGo).onClick = ToggleLimitIpOnClick;
        UIEventListener.Get(btnOk).onClick = CreatDeskOnClick;
        UIEventListener.Get(btnClose).onClick = CloseOnClick;
        UIEventListener.Get(btnReduce).onClick = ReduceOnClick;
        UIEventListener.Get(btnAdd).onClick = AddOnClick;
        UIEventListener.Get(btnTips).onClick = TipsOnClick;
        UIEventListener.Get(btnPlayTips).onClick = PlayTypeTipsOnClick;
        IsLimitIp = false;
        limitIpChecked.gameObject.SetActive(false);
        // Called last because hiding touches TipsContent, PlayTypeTipsContent and _UILoadWait,
        // which must already be found.
        ShowCreatDeskUI(false);
    }
    
    public void ShowCreatDeskUI(bool isShow)
    {
        this.gameObject.SetActive(isShow);
        // Closing also stops any pending config or create request and closes both tip popups and
        // the wait overlay.
        if (!isShow)
        {
            StopAllCoroutines();
            TipsContent.SetActive(false);
            PlayTypeTipsContent.SetActive(false);
            _UILoadWait.HideUI();
            return; 
        }
        // An empty GameSDK.defaultList means the config has not loaded yet; once loaded, the form
        // reuses it without a new request, building its lists from it first if it has none yet.
        if (string.IsNullOrEmpty(GameSDK.defaultList))
        {
            LoadDeskConfig();
        }
        else if (!IsInitConfig)
        {
            SetDefaultDeskConfig();
        }
        else
        {
            CheckSelectedStyle();
        }
    }

    void LoadDeskConfig()
    {
        // The overlay is dismissed by LoadDeskConfigIE when the reply arrives, or by this callback
        // on timeout.
        _UILoadWait.ShowWaitingMsg(string.Empty, 30f, delegate{
            _UILoadWait.HideUI();
        });
        StartCoroutine(LoadDeskConfigIE());        
    }

    IEnumerator LoadDeskConfigIE()
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("gameid", GameConfig.GameId);
        WWW www = new WWW(GameConfig.URL_InitDeskConfig, wwwForm);
        yield return www;
        _UILoadWait.HideUI();
         Debug.Log("LoadDeskConfig:" + www.text);
        // On an empty reply or a result other than "200" nothing is stored, so GameSDK.defaultList
        // stays empty and the next opening requests the config again.
        if (!string.IsNullOrEmpty(www.text))
        {
            JsonData json = JsonMapper.ToObject(www.text);
            string result = json["result"].ToString();
            if (result.Equals("200"))
            {
                JsonData jsdList = json["record"];
                if (jsdList != null && jsdList.IsArray && jsdList.Count > 0)
                {
                    for (int i = 0; i < jsdList.Count; i++)
                    {
                        JsonData jsd = jsdList[i];
                        string gameType = jsd["type"].ToString();
                        // Only entries whose type parses to 4 are used; if several match, the last
                        // one's args1 to args7 remain in GameSDK.
                        if (int.Parse(gameType) == 4)
                        {
                            GameSDK.difenList = jsd["args1"].ToString();
                            GameSDK.jushuList = jsd["args2"].ToString();
                            GameSDK.yuanbaoList = jsd["args3"].ToString();
                            GameSDK.payList = jsd["args4"].ToString();
                            GameSDK.iplimitList = jsd["args5"].ToString();
                            GameSDK.defaultList = jsd["args6"].ToString();
                            GameSDK.playTypeList = jsd["args7"].ToString();
                        }
                    }
                    SetDefaultDeskConfig();
                }
            }
        }
    }

    private void SetDefaultDeskConfig()
    {
        // Set first. The lists are cleared so a rebuild does not append to old entries.
        IsInitConfig = true;
      
        gamePlayList.Clear();
        difenList.Clear();
        jushuList.Clear();
        yuanbaoList.Clear();
        payList.Clear();
        ipLimitList.Clear();

        // Each option string is split on '#', one list entry per piece; for example, "10#20#50"
        // gives three base-score options.
        string[] playtypeArr = GameSDK.playTypeList.Split(new char[] { '#' });
        for (int i = 0; i < playtypeArr.Length; i++)
        {
            gamePlayList.Add(playtypeArr[i]);
        }

        string[] difenArr = GameSDK.difenList.Split(new char[] { '#' });
        for (int i = 0; i < difenArr.Length; i++)
        {
            difenList.Add(difenArr[i]);
        }

        string[] jushuArr = GameSDK.jushuList.Split(new char[] { '#' });
        for (int i = 0; i < jushuArr.Length; i++)
        {
            jushuList.Add(jushuArr[i]);
        }

        string[] yuanbaoArr = GameSDK.yuanbaoList.Split(new char[] { '#' });
        for (int i = 0; i < yuanbaoArr.Length; i++)
        {
            yuanbaoList.Add(yuanbaoArr[i]);
        }

        string[] payArr = GameSDK.payList.Split(new char[] { '#' });
        for (int i = 0; i < payArr.Length; i++)
        {
            payList.Add(payArr[i]);
        }

        string[] iplimitArr = GameSDK.iplimitList.Split(new char[] { '#' });
        for (int i = 0; i < iplimitArr.Length; i++)
        {
            ipLimitList.Add(iplimitArr[i]);
        }

        // defaultList holds the defaults in fixed order: play type, base score, round count, cost,
        // pay type, IP limit. With fewer than six fields only CheckSelectedStyle runs, and the
        // current indices are kept.
        string[] defaultArr = GameSDK.defaultList.Split(new char[] { '#' });
        if (defaultArr.Length > 5)
        {
            //玩法类型args7
            string gameplay = defaultArr[0];
            // Each default maps to its list position; default "2" with play types "1#2" selects
            // index 1.
            gameplayIndex = GetIndexByList(gameplay, gamePlayList);

            btnPlayTips.SetActive(gamePlayList.Count > 1);
            for (int i = 0; i < gamePlayList.Count; i++)
            {
                gameplayToggles[i].gameObject.SetActive(true);
                gameplayToggles[i].value = false;
                if (i < gameplayLabel.Length)
                {
                    int playType = int.Parse(gamePlayList[i]);
                    // A value matching none of the three PlayType cases leaves that label's text
                    // unchanged.
                    switch (playType)
                    { 
                        case (int)PlayType.YiJiaoLaiYou:
                            gameplayLabel[i].text = "一脚癞油";
                            break;
                        case (int)PlayType.Bandlai:
                            gameplayLabel[i].text = "半癞";
                            break;
                        case (int)PlayType.WuLai:
                            gameplayLabel[i].text = "无癞到底";
                            break;
                    }
                    if (gameplayIndex == i)
                    {
                        gameplayToggles[i].value = true;
                    }
                }
            }

            //底分
            string difen = defaultArr[1];
            difenIndex = GetIndexByList(difen, difenList);
            difenLabel.text = difen;
            //局数和元宝args2
            string jushu = defaultArr[2];
            string yuanbao = defaultArr[3];
            jushuIndex = GetIndexByList(jushu, jushuList);
            
            for (int i = 0; i < jushuLabel.Length; i++)
            {
                jushuToggles[i].value = false;
                // Round options past jushuList.Count keep their old text. The cost label reads
                // yuanbaoList at the same index.
                if(i <jushuList.Count)
                {
                    jushuLabel[i].text = string.Format("{0}局", jushuList[i]);
                    yuanbaoLabel[i].text = string.Format("({0}个元宝)", yuanbaoList[i]);

                    if (jushuIndex == i)
                    {
                        jushuToggles[i].value = true;
                    }
                }
            }
            //支付方式
            string payType = defaultArr[4];
            payIndex = GetIndexByList(payType, payList);
            // When the default pay value is not 1, shown costs are divided by 4 with integer
            // division, so "40" shows 10 and so does "42". CheckSelectedStyle recomputes these
            // from the selected index anyway.
            if (int.Parse(payType) != 1)
            {
                for (int i = 0; i < yuanbaoLabel.Length; i++)
                {
                    if (i < yuanbaoList.Count)
                    {
                        yuanbaoLabel[i].text = string.Format("({0}个元宝)", int.Parse(yuanbaoList[i]) / 4);
                    }
                }
            }
            for (int i = 0; i < payLabel.Length; i++)
            {
                payTypeToggles[i].value = false;
                if (i < payList.Count)
                {
                    // A pay value of 1 gets one caption and any other value the other. The same
                    // 1-or-not test picks one or four payers for the cost.
                    payLabel[i].text = int.Parse(payList[i]) == 1 ? "房主支付" : "4人支付";
                    if (payIndex == i)
                    {
                        payTypeToggles[i].value = true;
                    }
                }
            }
            //IP限制
            string iplimit = defaultArr[5];
            // Only "1" turns the IP limit on.
            IsLimitIp = int.Parse(iplimit) == 1;
          
        }
        CheckSelectedStyle();
    }

    private int GetIndexByList(string  str,List<string> strList)
    {
        // Linear search returning the first match; an unknown value falls back to index 0,
        // selecting the first option.
        for (int i = 0; i < strList.Count; i++)
        {
            if (str.Equals(strList[i]))
            {
                return i;
            }
        }
        return 0;
    }

    private void ToggleLimitIpOnClick(GameObject obj)
    {
        // Flips the switch and redraws it directly. Like every form control, it also closes both
        // tip popups.
        IsLimitIp = !IsLimitIp;
        ipLabel.color = IsLimitIp ? selectedColor : normalColor;
        limitIpChecked.SetActive(IsLimitIp);
        TipsContent.SetActive(false);
        PlayTypeTipsContent.SetActive(false);
    }
    
    private void ToggleOnClick(GameObject go)
    {

        // One handler serves every toggle. It identifies the clicked one by object identity and
        // sets its group's values by hand, so exactly one per group is on and its index matches.
        if (go == gameplayToggles[0].gameObject)
        {
            gameplayToggles[0].value = true;
            gameplayToggles[1].value = false;
            gameplayToggles[2].value = false;
            gameplayIndex = 0;
        }
        if (go == gameplayToggles[1].gameObject)
        {
            gameplayToggles[1].value = true;
            gameplayToggles[2].value = false;
            gameplayToggles[0].value = false;
            gameplayIndex = 1;
        }
        if (go == gameplayToggles[2].gameObject)
        {
            gameplayToggles[2].value = true;
            gameplayToggles[1].value = false;
            gameplayToggles[0].value = false;
            gameplayIndex = 2;
        }

        if (go == jushuToggles[0].gameObject)
        {
            jushuToggles[0].value = true;
            jushuToggles[1].value = false;
            jushuIndex = 0;
        }
        if (go == jushuToggles[1].gameObject)
        {
            jushuToggles[1].value = true;
            jushuToggles[0].value = false;
            jushuIndex = 1;
        }
        if (go == payTypeToggles[0].gameObject)
        {
            payTypeToggles[0].value = true;
            payTypeToggles[1].value = false;
            payIndex = 0;
        }
        if (go == payTypeToggles[1].gameObject)
        {
            payTypeToggles[1].value = true;
            payTypeToggles[0].value = false;
            payIndex = 1;
        }
        TipsContent.SetActive(false);
        PlayTypeTipsContent.SetActive(false);

        CheckSelectedStyle();
    }

    void CheckSelectedStyle()
    {
        for (int i = 0; i < gameplayToggles.Length; i++)
        {
            gameplayLabel[i].color = gameplayToggles[i].value ? selectedColor : normalColor;
        }
        for (int i = 0; i < payTypeToggles.Length; i++)
        {
            payLabel[i].color = payTypeToggles[i].value ? selectedColor : normalColor;
        }
        // Pay value 1 means one payer and anything else four. Each round option's cost is shown
        // per payer with integer division, so "40" with four payers shows 10. It needs payList and
        // yuanbaoList already built.
        int payerCount = int.Parse(payList[payIndex]) == 1 ? 1 : 4;
        for (int i = 0; i < jushuToggles.Length; i++)
        {
            yuanbaoLabel[i].color = jushuToggles[i].value ? selectedColor : normalColor;
            jushuLabel[i].color = jushuToggles[i].value ? selectedColor : normalColor;
            yuanbaoLabel[i].text = string.Format("({0}个元宝)", int.Parse(yuanbaoList[i]) / payerCount);
        }
        limitIpChecked.SetActive(IsLimitIp);
        ipLabel.color = IsLimitIp ? selectedColor : normalColor;
    }

	private void CreatDeskOnClick(GameObject go)
    {
        // Ignored until the config has loaded, since the lists would otherwise be empty.
        if (string.IsNullOrEmpty(GameSDK.defaultList))
            return;
        
        SoundHelper.Self.PlayButtonVolume();
        int payerCount = int.Parse(payList[payIndex]) == 1 ? 1 : 4;
        // Same per-payer cost the labels show; "40" with a pay value other than 1 needs 10 coins.
        long needCoin = int.Parse(yuanbaoList[jushuIndex]) / payerCount;
        Debug.Log("myCoin： " + Desk.Me.FangCard + "needCoin： " + needCoin + ",payType:" + payList[payIndex] + ",isLimitIp=" + IsLimitIp);
        if (Desk.Me.FangCard >= needCoin)
        {
            _UILoadWait.ShowWaitingMsg(string.Empty, 30f, delegate{
                _UILoadWait.HideUI();
            });
            StartCoroutine(CreatVIPDesk());
        }
        else
        {
            // With too few coins the form closes, and the message box's callback opens UIRechage.
            ShowCreatDeskUI(false);
            UIMsgInfo.ShowMsgBox("[7D2F00FF]您当前元宝不足，无法创建房间。[-]", delegate()
            {
                UIRechage.Instance.Show();
            }, "btn_recharge_hover", "充值", GameSDK.yellowColor, true);
        }
        TipsContent.SetActive(false);
        PlayTypeTipsContent.SetActive(false);
    }

    IEnumerator CreatVIPDesk()
    {
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("gameid", GameConfig.GameId);
        wwwForm.AddField("username", GameSDK.GetUid(MessageLogic.MyGameInfo.userid));
        wwwForm.AddField("groupid", "0");
        wwwForm.AddField("tableName", "0");
		wwwForm.AddField("bnear", "0");
        // Fields follow defaultList's order: play type, base score, rounds, cost, pay type, IP
        // flag. Cost is the full list value, not the per-payer share; for example "1#10#8#40#2#0".
        string arguments = gamePlayList[gameplayIndex]+"#" + difenList[difenIndex] + "#" + jushuList[jushuIndex] + "#" + yuanbaoList[jushuIndex] + "#" + payList[payIndex] + "#" + (IsLimitIp ? "1" : "0");
        wwwForm.AddField("arguments", arguments);
        WWW www = new WWW(GameConfig.URL_CreatDesk, wwwForm);
        yield return www;
        // On a network error only a log is written; the overlay stays until its timeout callback
        // and the form stays open.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("CreatVIPDesk params=" + arguments + ",Error :" + www.text);
        }
        else
        {
            Debug.Log("CreatVIPDesk result=" + www.text);
            JsonData json = JsonMapper.ToObject(www.text);
            string result = json["result"].ToString();
            // On "200" the record is the key passed on, and the form stays open. The two listed
            // error codes show a message and close the form, and any other result does nothing
            // further.
            if (result.Equals("200"))
            {
                string key = json["record"].ToString();
                MessageLogic.SendOffline_2_106(key);
            }
            else if (result.Equals("90003"))
            {
                UIMsgInfo.ShowMsgBox("[7D2F00FF]您创建的牌桌数量已达上限。[-]", null, "btn_recharge_hover", "确定", GameSDK.yellowColor, false);
                ShowCreatDeskUI(false);
            }
            else if (result.Equals("90004"))
            {
                UIMsgInfo.ShowMsgBox("[7D2F00FF]服务器即将进行维护，请您稍事休息。[-]", null, "btn_recharge_hover", "确定", GameSDK.yellowColor, false);
                ShowCreatDeskUI(false);
            }
        }
    }

    private void CloseOnClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        ShowCreatDeskUI(false);
    }

    private void AddOnClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        // Base-score steps stop at the ends of difenList instead of wrapping.
        if (difenIndex < difenList.Count - 1)
        {
            difenIndex++;
            difenLabel.text = difenList[difenIndex];
        }
        TipsContent.SetActive(false);
        PlayTypeTipsContent.SetActive(false);
    }

    private void ReduceOnClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        if (difenIndex > 0)
        {
            difenIndex--;
            difenLabel.text = difenList[difenIndex];
        }
        TipsContent.SetActive(false);
        PlayTypeTipsContent.SetActive(false);
    }

    private void TipsOnClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        // The two tip popups are exclusive: opening one closes the other.
        TipsContent.SetActive(!TipsContent.activeSelf);
        PlayTypeTipsContent.SetActive(false);
    }

    private void PlayTypeTipsOnClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        PlayTypeTipsContent.SetActive(!PlayTypeTipsContent.activeSelf);
        TipsContent.SetActive(false);
    }

}
