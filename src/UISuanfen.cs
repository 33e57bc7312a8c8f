/*
 * Shows the per-round mahjong score panel for four seats and handles what follows it. G_Suanfen
 * receives a RETSuanfen result and keeps it in sfSuanfen. It triggers the hu score popup. Unless
 * Desk.Me.IsOb is set or the room is in a match, it also opens the panel and starts
 * playSuanfenAni, which fills each seat's rows and rolls the final totals with numberAni. The
 * panel's two buttons then either ready the next round or pass the kept result to the room-total
 * screen. Init should run before a new result arrives, so that old coroutines stop and old row
 * text is cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UISuanFen : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake becomes Self; later instances still work but cannot be reached
    /// through Self.
    /// </summary>
    private static UISuanFen self;
    /// <summary>
    /// Holds the last result passed to G_Suanfen, which btnTotalOnClick forwards later.
    /// playSuanfenAni may overwrite some of its hufen entries.
    /// </summary>
    private RETSuanfen sfSuanfen;

    /// <summary>
    /// Each array below holds one widget per seat, indexed 0 to 3 in the same order as the arrays
    /// inside RETSuanfen, and is filled once in Awake.
    /// </summary>
    private UISprite[] userKuang = new UISprite[4];
    private UILabel[] userName = new UILabel[4];
    private UILabel[] userID = new UILabel[4];
    private UITexture[] headImg = new UITexture[4];
    private UISprite[] userFangwei = new UISprite[4];
    private UILabel[] userPosition = new UILabel[4];
    private UILabel[] defen = new UILabel[4];
    /// <summary>
    /// In the pairs below, the fields ending in lb hold a row's caption and those ending in Fen
    /// hold its score; playSuanfenAni moves each pair onto whichever row it is given.
    /// </summary>
    private UILabel[] beigangFen = new UILabel[4];
    private UILabel[] beiganglb = new UILabel[4];
    private UILabel[] hupaiFen = new UILabel[4];
    private UILabel[] hupailb = new UILabel[4];
    private UILabel[] fanggangFen = new UILabel[4];
    private UILabel[] fangganglb = new UILabel[4];
    private UILabel[] gangpaiFen = new UILabel[4];
    private UILabel[] gangpailb = new UILabel[4];

    GameObject btnNext = null;
    GameObject btnOver = null;
    GameObject suanfenRoot = null;

    /// <summary>
    /// Positive final scores are drawn in winfen; zero and negative ones in losefen.
    /// </summary>
    Color32 winfen = new Color32(195, 4, 0, 255);
    Color32 losefen = new Color32(59, 77, 114, 255);
    /// <summary>
    /// Static, so the dissolve callback is built once and reused by every later dissolve message.
    /// </summary>
    static ExeFunction hj;

    public static UISuanFen Self { get { return UISuanFen.self; } }
    private void Awake()
    {
        if (UISuanFen.self == null)
        {
            UISuanFen.self = this;
        }

        // Every path looked up below must exist under this object, or the lookup throws and the
        // buttons are never wired.
        suanfenRoot = transform.FindChild("root").gameObject;
        btnNext = transform.FindChild("root/BtnNext").gameObject;
        btnOver = transform.FindChild("root/BtnOver").gameObject;
        //根据名字查找每个座位的一行
        for (int i = 0; i < 4; i++)
        {
            Transform user = suanfenRoot.transform.FindChild("user" + i);
            userKuang[i] = user.GetComponent<UISprite>();
            userName[i] = user.FindChild("lbname").GetComponent<UILabel>();
            userID[i] = user.FindChild("lbid").GetComponent<UILabel>();
            headImg[i] = user.FindChild("head").GetComponent<UITexture>();
            userFangwei[i] = user.FindChild("fangwei").GetComponent<UISprite>();
            userPosition[i] = user.FindChild("fangwei/Label").GetComponent<UILabel>();
            defen[i] = user.FindChild("lbdefen").GetComponent<UILabel>();
            hupailb[i] = user.FindChild("hupailb").GetComponent<UILabel>();
            hupaiFen[i] = user.FindChild("hupaiFen").GetComponent<UILabel>();
            gangpailb[i] = user.FindChild("gangpailb").GetComponent<UILabel>();
            gangpaiFen[i] = user.FindChild("gangpaiFen").GetComponent<UILabel>();
            beiganglb[i] = user.FindChild("beiganglb").GetComponent<UILabel>();
            beigangFen[i] = user.FindChild("beigangFen").GetComponent<UILabel>();
            fangganglb[i] = user.FindChild("fangganglb").GetComponent<UILabel>();
            fanggangFen[i] = user.FindChild("fanggangFen").GetComponent<UILabel>();
        }

        UIEventListener.Get(btnNext).onClick = btnReadyOnClick;
        UIEventListener.Get(btnOver).onClick = btnTotalOnClick;

        btnNext.SetActive(false);
        btnOver.SetActive(false);

        // Starts hidden; G_Suanfen shows the panel when a result arrives.
        ShowJieSuanUI(false);
    }
    void Start()
    {
    }

    public void Init()
    {
        // Stops any numberAni or playSuanfenAni left from a previous result, which would otherwise
        // keep writing into the labels after they are cleared.
        StopAllCoroutines();
        ShowJieSuanUI(false);
        InitData();

    }
    public void InitData()
    {
        // A line the next result leaves out must not keep the last round's text.
        for (int i = 0; i < 4; i++)
        {
            hupailb[i].text = hupaiFen[i].text = string.Empty;
            gangpailb[i].text = gangpaiFen[i].text = string.Empty;
            beiganglb[i].text = beigangFen[i].text = string.Empty;
            fangganglb[i].text = fanggangFen[i].text = string.Empty;
        }
    }

    void ShowJieSuanUI(bool show)
    {
        // Hiding also hides both buttons, so G_Suanfen has to choose the visible one again each
        // time it shows the panel.
        if (!show)
        {
            btnNext.SetActive(false);
            btnOver.SetActive(false);
        }
        suanfenRoot.SetActive(show);       
    }

    void btnTotalOnClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        ShowJieSuanUI(false);
        // Depends on the result stored by the most recent G_Suanfen call.
        GamblingSunfen.Self.ShowRoomJieSuanData(sfSuanfen);        
    }

    void btnReadyOnClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();

        // Local table state is reset and reinitialised before SendMsg_4_1(true) goes out, and the
        // panel closes last.
        TableInfo.Instace.ClearMJNum();
        GameRun.Self.G_BeginInit(true, true);
        GameMsg.Self.SendMsg_4_1(true);
        ShowJieSuanUI(false);
        
    }

    //游戏算分
    public void G_Suanfen(byte type, RETSuanfen sf)                   
    {
        // A type of 1 marks the final round. It shows the Over button instead of Next, sets the
        // top bar button state to false and sets GameRun.Self.IsTuoGuan to false.
        sfSuanfen = sf;
        UIHuTips.Self.ShowHuUI(false);

        // 255 means no seat has a positive hufen. If several seats do, the highest index wins,
        // because each later match overwrites the earlier one. Every other seat, including those
        // at zero, goes into the lose lists with its bhufen.
        byte WinIndexClient = 255;
        long WinBaseFen = 0L;
        List<byte> loseList = new List<byte>();
        List<long> loseBaseFenList = new List<long>();
        for (byte i = 0; i < 4; i++)
        {
            Debug.Log("hufen:" +sf.hufen[i] + ",bhufen:" + sf.bhufen[i]);
            if (long.Parse(sf.hufen[i]) > 0)
            {
                WinIndexClient = i;
                WinBaseFen = long.Parse(sf.hufen[i]);
            }
            else
            {
                loseList.Add(i);
                loseBaseFenList.Add(int.Parse(sf.bhufen[i]));
            }
        }

        // IsShowHuFen keeps the popup from showing again until something resets the flag.
        if (WinBaseFen != 0 && !GameRun.Self.IsShowHuFen)
        {
            ShowUserFen.Self.ShowOper(PaiOper.OPER_HU, WinIndexClient, WinBaseFen, 0, loseList, loseBaseFenList);
            GameRun.Self.IsShowHuFen = true;
        }

        // When Desk.Me.IsOb is set, the score panel is never opened. Only a final result (type 1)
        // produces a message box, whose button runs hj to return to the hall.
        if (Desk.Me.IsOb)
        {
            if (type == 1)
            {
                string dissolveMsg = "[7D2F00FF]房间已解散。[-]";
                if (hj == null)
                {
                    // Resets the table, seats, ready marks, chat, voice and round counters, then
                    // shows the hall.
                    hj = delegate ()
                    {
                        GameRun.Self.G_BeginInit(true, true);
                        TableInfo.Instace.HideSelf();
                        ShowUserReadyState.Self.HideDeskAllReadyUI();
                        UserState.Self.Init();
                        UISeatManager.Self.Init();
                        UIFrmTop.Self.ShowUI(false);
                        UIChat.Instance.ShowChatBtn(false);
                        GamblingSunfen.Self.ShowUI(false);
                        GameRun.Self.GameJuShu = 0;
                        GameRun.Self.TotalJuShu = 0;
                        UIVoice.Instance.LoginOut();
                        UIHall.Self.ShowHallView(true);
                    };
                }
                UIMsgInfo.ShowMsgBox(dissolveMsg, hj, "btn_recharge_hover", "返回大厅", GameSDK.yellowColor, false);
            }            
            return;
        }

        // In a match (IsInMatch equal to 1) the panel and its animation are skipped, but the
        // final-round handling and sound below still run.
        if (Room.currRoomInfo.IsInMatch!=1)
        {
            ShowJieSuanUI(true);
            StartCoroutine(playSuanfenAni(sf, type));
            btnNext.SetActive(type != 1);
            btnOver.SetActive(type == 1);

        }

        //总结算
        if (type == 1)
        {
            UIFrmTop.Self.SetBtnState(false);
            GameRun.Self.IsTuoGuan = false;
        }

        // The sound depends on seat 0's final score, and none is played here in a drawn round
        // (IsLiuJu). When playSuanfenAni runs, it plays win or loss again on its own.
        if (!GameRun.Self.IsLiuJu)
        {
            //播放音效
            if (sf.defenlong[0] > 0)
            {
                SoundHelper.Self.PlaySound("win", SoundType.uiSound);
            }
            else
            {
                SoundHelper.Self.PlaySound("loss", SoundType.uiSound);
            }
        }
    }
    public void StopXzSuanfenAni()
    {
    }

    /// <summary>
    /// Sets the wind labels, waits 0.1 s, then builds an ordered list of row kinds for each seat.
    /// The kinds are 1 for hufen or bhufen, 2 for gangfen, 3 for bgangfen and 4 for fgangfen, each
    /// added only when its value is nonzero. Rows are laid out in that list's order, so a seat with
    /// only a gangfen shows it on the first row.
    /// </summary>
    IEnumerator playSuanfenAni(RETSuanfen sf, byte ret)
    {
        ShowSeatText(GameRun.Self.ZhuangIndex);
        UIHuTips.Self.ShowHuUI(false);
        yield return new WaitForSeconds(0.1f);
        List<byte>[] tempNum = new List<byte>[4];
        for (int i = 0; i < 4; i++)
        {
            tempNum[i] = new List<byte>();
            if (long.Parse(sf.hufen[i]) != 0 || long.Parse(sf.bhufen[i]) != 0)
            {
                tempNum[i].Add(1);
            }
            if (long.Parse(sf.gangfen[i]) != 0)
            {
                tempNum[i].Add(2);
            }
            if (long.Parse(sf.bgangfen[i]) != 0)
            {
                tempNum[i].Add(3);
            }
            if (long.Parse(sf.fgangfen[i]) != 0)
            {
                tempNum[i].Add(4);
            }
        }
        for (int i = 0; i < 4; i++)
        {
            // The row whose user ID string equals Desk.Me.Uid gets the highlighted frame.
            userKuang[i].spriteName = sf.userID[i] == Desk.Me.Uid.ToString() ? "bg_js_info_m" : "bg_js_info";
            userName[i].text = sf.userNames[i];
            userID[i].text = sf.userID[i];
            // The user ID string must parse as an int here.
            ImageDownloader.Get(gameObject).DownloadAvatar(int.Parse(sf.userID[i]), headImg[i]);
            int typeCount = tempNum[i].Count;
            // Row k sits at y = -55 - 35k. The third row (k = 2) lands at -125, with its caption
            // at x = -128 and its score at x = 122.
            int typeHeight = 35;
            int startHeight = -55;
            for (int k = 0; k < typeCount; k++)
            {
                int tempY = startHeight - typeHeight * k;
                Vector3 LabelPos = new Vector3(-128f, tempY, 0f);
                Vector3 fenPos = new Vector3(122f, tempY, 0f);
                byte tempType = tempNum[i][k];
                string tempname = string.Empty;
                string coinstr = string.Empty;
                UILabel tempLabel = null;
                UILabel templbLabel = null;
                switch (tempType)
                {
                    case 1:
                        // hupaiType selects one of four captions; any other value gets the 被胡
                        // caption.
                        if (sf.hupaiType[i] == (long)PaiOper.OPER_YINGLAIYOU)
                        {
                            tempname = "硬癞油";
                        }
                        else if (sf.hupaiType[i] == (long)PaiOper.OPER_RUANLAIYOU)
                        {
                            tempname = "软癞油";
                        }
                        else if (sf.hupaiType[i] == (long)PaiOper.OPER_YINGZIMO)
                        {
                            tempname = "硬自摸";
                        }
                        else if (sf.hupaiType[i] == (long)PaiOper.OPER_RUANZIMO)
                        {
                            tempname = "软自摸";
                        }
                        else
                        {
                            tempname = "被胡";
                            // Writes bhufen into hufen on the passed result, so the score printed
                            // for this row, and anything that reads sf.hufen later, sees that
                            // value.
                            sf.hufen[i] = sf.bhufen[i];
                        }
                        if (sf.LaizGangNum[i] > 0)
                        {
                            // Appends the LaizGangNum count; for example, 2 adds a suffix ending
                            // in (X2).
                            tempname = tempname + "+癞杠(X" + sf.LaizGangNum[i] + ")";
                        }
                        coinstr = sf.hufen[i];
                        templbLabel = hupailb[i];
                        tempLabel = hupaiFen[i];
                        break;

                    case 2:
                        tempname = "杠牌";
                        coinstr = sf.gangfen[i];
                        templbLabel = gangpailb[i];
                        tempLabel = gangpaiFen[i];
                        break;

                    case 3:
                        tempname = "被杠";
                        coinstr = sf.bgangfen[i];
                        templbLabel = beiganglb[i];
                        tempLabel = beigangFen[i];
                        break;
                    case 4:
                        tempname = "点杠";
                        coinstr = sf.fgangfen[i];
                        templbLabel = fangganglb[i];
                        tempLabel = fanggangFen[i];
                        break;
                }
                if (null != templbLabel && null != tempLabel)
                {
                    // Goes through long.Parse, which normalises the text, e.g. "007" shows as 7.
                    // It throws if the score string is not an integer.
                    tempLabel.text = long.Parse(coinstr).ToString();
                    templbLabel.text = tempname;
                    tempLabel.transform.localPosition = fenPos;
                    templbLabel.transform.localPosition = LabelPos;
                }

            }
        }

        SoundHelper.Self.PlaySound("countfan", SoundType.effectSound);
        if (sf.defenlong[0] > 0)
        {
            SoundHelper.Self.PlaySound("win", SoundType.uiSound);
        }
        else
        {
            SoundHelper.Self.PlaySound("loss", SoundType.uiSound);
        }
       

        for (int i = 0; i < 4; i++)
        {
            double tempDouble = 0.00;
            double shortNum = 0.00;
            double b = 0.00;
            string strNum = string.Empty;
            // Positive scores roll up from 0 in winfen with a + prefix. Negative ones roll up
            // their absolute value in losefen with a - prefix. Zero is written at once.
            if (sf.defenlong[i] > 0)
            {
                if (GameSDK.ToDecimal(sf.defenlong[i]).IndexOf('.') >= 0)
                {
                    tempDouble = double.Parse(sf.defenlong[i].ToString());
                    shortNum = System.Math.Floor(tempDouble);
                    // b is the fractional part. ToString("0.00").Substring(1, 3) keeps the dot and
                    // two digits, e.g. 0.25 gives "0.25" and then ".25", which numberAni appends
                    // as a fixed suffix.
                    b = tempDouble - shortNum;
                    strNum = b.ToString("0.00").Substring(1,3);
                }
                else
                {
                    shortNum = double.Parse(sf.defenlong[i].ToString());
                }
                
                // numberAni gets only the whole part, which must be non-negative because it parses
                // each character as a digit; the sign travels separately as Bstr.
                StartCoroutine(numberAni(defen[i], 0, (long)shortNum, "+",strNum, 2.2f));
                defen[i].color = winfen;

            }
            else if (sf.defenlong[i] < 0)
            {
                if (GameSDK.ToDecimal((long)Mathf.Abs(sf.defenlong[i])).IndexOf('.') >= 0)
                {
                    long tempLong = (long)Mathf.Abs(sf.defenlong[i]);
                    tempDouble = double.Parse(tempLong.ToString());
                    shortNum = System.Math.Floor(tempDouble);
                    b = tempDouble - shortNum;
                    strNum = b.ToString("0.00").Substring(1, 3);
                }
                else
                {
                    shortNum = double.Parse(((long)Mathf.Abs(sf.defenlong[i])).ToString());
                }
                StartCoroutine(numberAni(defen[i], 0, (long)shortNum, "-", strNum, 2.2f));
                defen[i].color = losefen;
            }
            else
            {
                defen[i].text = sf.defenlong[i].ToString();
                defen[i].color = losefen;
            }
        }
    }

    /// <summary>
    /// Waits whole seconds, one per iteration, then readies the next round like btnReadyOnClick,
    /// but without ClearMJNum or the button sound. A time of 0 or less acts as soon as the
    /// coroutine starts.
    /// </summary>
    IEnumerator ReadyTime(int time)
    {
        while (time > 0)
        {
            yield return new WaitForSeconds(1f);
            time--;
        }

        GameRun.Self.G_BeginInit(true, true);
        GameMsg.Self.SendMsg_4_1(true);
        ShowJieSuanUI(false);
    }

    /// <summary>
    /// Rotates the four wind labels so seat zhuangindex gets the 莊 sprite and text, and the
    /// following seats, wrapping from 3 back to 0, get 南, 西 and 北. For zhuangindex 2, that is seat
    /// 2 莊, seat 3 南, seat 0 西, seat 1 北. Any value other than 1, 2 or 3 uses the default, with
    /// seat 0 as 莊.
    /// </summary>
    public void ShowSeatText(byte zhuangindex)
    {
        switch (zhuangindex)
        {
            case 3:
                userFangwei[0].GetComponent<UISprite>().spriteName = "bg_fw_nan";
                userFangwei[1].GetComponent<UISprite>().spriteName = "bg_fw_xi";
                userFangwei[2].GetComponent<UISprite>().spriteName = "bg_fw_bei";
                userFangwei[3].GetComponent<UISprite>().spriteName = "bg_fw_zhuang";
                userPosition[0].text = "南";
                userPosition[1].text = "西";
                userPosition[2].text = "北";
                userPosition[3].text = "莊";
                break;
            case 2:
                userFangwei[0].GetComponent<UISprite>().spriteName = "bg_fw_xi";
                userFangwei[1].GetComponent<UISprite>().spriteName = "bg_fw_bei";
                userFangwei[2].GetComponent<UISprite>().spriteName = "bg_fw_zhuang";
                userFangwei[3].GetComponent<UISprite>().spriteName = "bg_fw_nan";
                userPosition[0].text = "西";
                userPosition[1].text = "北";
                userPosition[2].text = "莊";
                userPosition[3].text = "南";
                break;
            case 1:
                userFangwei[0].GetComponent<UISprite>().spriteName = "bg_fw_bei";
                userFangwei[1].GetComponent<UISprite>().spriteName = "bg_fw_zhuang";
                userFangwei[2].GetComponent<UISprite>().spriteName = "bg_fw_nan";
                userFangwei[3].GetComponent<UISprite>().spriteName = "bg_fw_xi";
                userPosition[0].text = "北";
                userPosition[1].text = "莊";
                userPosition[2].text = "南";
                userPosition[3].text = "西";
                break;
            default:
                userFangwei[0].GetComponent<UISprite>().spriteName = "bg_fw_zhuang";
                userFangwei[1].GetComponent<UISprite>().spriteName = "bg_fw_nan";
                userFangwei[2].GetComponent<UISprite>().spriteName = "bg_fw_xi";
                userFangwei[3].GetComponent<UISprite>().spriteName = "bg_fw_bei";
                userPosition[0].text = "莊";
                userPosition[1].text = "南";
                userPosition[2].text = "西";
                userPosition[3].text = "北";
                break;
        }
    }

    /// <summary>
    /// Rolls digits from the last one to the first. Each digit gets time / digit count to spin, and
    /// the first digit spins for 0.4 s. When the last digit has settled, the label shows endNum
    /// exactly.
    /// </summary>
    IEnumerator numberAni(UILabel lable, long beginNum, long endNum, string Bstr, string decimals,float time)
    {
        //数字动画
        string lable_bstr = Bstr;

        float maxNumTime = 0.4f;

        bool bPlayer = false;
        string expresionStr1 = beginNum.ToString();
        string expresionStr2 = endNum.ToString();
        int len1 = expresionStr1.Length;
        int len2 = expresionStr2.Length;
        string preStr = string.Empty;
        int len = 0;
        // Left-pads the shorter number with zeros so both have len digits. For example, begin 0
        // and end 125 become "000" and "125", giving len 3.
        if (len1 > len2)
        {
            len = len1;
            for (int i = 0; i < (len - len2); i++)
            {
                preStr += "0";
            }
            expresionStr2 = preStr + expresionStr2;
        }
        else
        {
            len = len2;
            for (int i = 0; i < (len - len1); i++)
            {
                preStr += "0";
            }
            expresionStr1 = preStr + expresionStr1;
        }
        if (len > 0)
        {
            // Gives the time per digit: the 2.2 s passed by playSuanfenAni, spread over 3 digits,
            // gives about 0.73 s each.
            time = time / len;
        }
        else
        {
            time = 0.3f;
        }
        
        int[] beginInt = new int[len];
        int[] endInt = new int[len];

        for (int i = 0; i < len; i++)
        {
            beginInt[i] = int.Parse(expresionStr1[i] + "");
        }
        for (int i = 0; i < len; i++)
        {
            endInt[i] = int.Parse(expresionStr2[i] + "");
        }
        // The animation starts at the last (units) digit and moves left.
        int currlen = len - 1;

        // When beginNum equals endNum nothing is shown, and the loop just waits out the time.
        if (beginNum != endNum)
        {
            bPlayer = true;
        }

        float passTime = 0;
        float smoothval = 0.0f;
        float midTime = Time.time;

        while (passTime < time)
        {
            passTime = Time.time - midTime;
            if (bPlayer)
            {
                string numStr = string.Empty;
                smoothval = passTime / time;
                if (passTime < time)
                {
                    // Lerps from the start digit to the end digit plus 20 and takes the result mod
                    // 10. The digit therefore cycles about two full turns while smoothval rises
                    // toward 1, and a 0 reached mid-spin is drawn as 1.
                    int tmpstep = (int)Mathf.Lerp(beginInt[currlen], endInt[currlen] + 20, smoothval);
                    tmpstep = tmpstep % 10;
                    if (tmpstep == 0)
                        tmpstep = 1;

                    // Only the displayed string uses the spinning digit. The stored start digit is
                    // restored so the next frame lerps from the same origin.
                    int tempNum = beginInt[currlen];
                    beginInt[currlen] = tmpstep;

                    for (int j = 0; j < beginInt.Length; j++)
                    {
                        numStr = numStr + beginInt[j];
                    }

                    beginInt[currlen] = tempNum;
                }
                else
                {
                    // When a digit's time runs out, it is fixed at its end value and the clock
                    // restarts for the digit to its left. After the leftmost digit, the exact
                    // endNum is shown and the loop ends, because passTime is not reset on that
                    // path.
                    beginInt[currlen] = endInt[currlen];
                    currlen--;

                    if (currlen <= -1)
                    {
                        numStr = endNum.ToString();
                        bPlayer = false;
                    }
                    else
                    {
                        passTime = 0;
                        midTime = Time.time;
                        for (int j = 0; j < beginInt.Length; j++)
                        {
                            numStr = numStr + beginInt[j];
                        }
                    }
                    if (currlen == 0)
                    {
                        time = maxNumTime;
                    }
                }
                long showNum = long.Parse(numStr);
                // decimals is appended unchanged after the whole part; for example, prefix "+", 12
                // and ".25" show "+12.25".
                if (decimals != string.Empty)
                {
                    lable.text = lable_bstr + showNum + decimals;
                }
                else
                {
                    lable.text = lable_bstr + showNum;
                }
                
            }
            // Yielding an ordinary value waits one frame.
            yield return 2;
        }
        yield return 1;
    }
}
