/*
 * A four-seat end-of-room results panel: it shows the table header, each player's seat, name, ID,
 * avatar and total score, and lays out the local player's final hand. Awake caches every child
 * widget and tile slot once, and Start applies the saved tile back colour, resets the panel and
 * hides it. ShowRoomJieSuanData fills the panel from a live result object. ShareJieSuanData fills
 * it from a stored record whose hand is packed in a delimited string. Both routes use FindFen to
 * pick the top and bottom scorers and GetPiziByLaizi to work out which tiles get marked. The
 * return button resets desk, voice and round state, hides the panel and shows the hall.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Exposed as a singleton through Self, which Awake assigns. Hiding the panel moves it off screen
/// instead of deactivating it, so the object stays active.
/// </summary>
public class GamblingSunfen : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so other objects can reach it only after this component has woken.
    /// </summary>
    public static GamblingSunfen Self { get; private set; }

    /// <summary>
    /// These widget fields stay null until Awake, and every other method reads them without
    /// checking.
    /// </summary>
    private GameObject btnReturn;
    private GameObject btnShare;
    private Transform handpaiTran;
    private Transform cpgpaiTran;
    //头部右边
    private UILabel tabkeKeyLabel;
    private UILabel wanfaLabel;
    private UILabel difenUiLabel;
    private UILabel jushuLabel;
    private UILabel creatDateLabel;

    /// <summary>
    /// Tile slot pools with fixed sizes: handarr has 14 slots, where slot 0 is the winning tile and
    /// slots 1 to 13 hold the rest of the hand. cpgarr has 16 slots, four for each meld group.
    /// laiziarr holds 4 slots.
    /// </summary>
    private List<Majiang> handarr = new List<Majiang>();
    private List<Majiang> cpgarr = new List<Majiang>();
    private List<Majiang> laiziarr = new List<Majiang>();

    //---------------------------玩家
    private UILabel[] userName = new UILabel[4];
    private UILabel[] userID = new UILabel[4];
    private UITexture[] headImg = new UITexture[4];
    private UISprite[] userFangwei = new UISprite[4];
    private UILabel[] userPosition = new UILabel[4];
    private UILabel[] totalfen = new UILabel[4];
    private UISprite[] userKuang = new UISprite[4];
    private GameObject[] userWin = new GameObject[4];

    /// <summary>
    /// Score text colour: loseCol is used for totals of zero or less, and winCol for positive
    /// totals.
    /// </summary>
    private Color32 loseCol = new Color32(59, 77, 114, 255);
    private Color32 winCol = new Color32(195, 4, 0, 255);
    /// <summary>
    /// The hand and meld rows shift to x 70 when the laizi row has tiles, and sit at x 0 when it is
    /// empty.
    /// </summary>
    private Vector3 laiziRowsPos = new Vector3(70, -111, -30);
    private Vector3 plainRowsPos = new Vector3(0, -111, -30);
    /// <summary>
    /// Both arrays are indexed by a seat id, so that id must be in the range 0 to 3.
    /// </summary>
    private string[] spriteStr = new string[] { "bg_fw_zhuang", "bg_fw_nan", "bg_fw_xi", "bg_fw_bei" };
    private string[] labelStr = new string[] { "东", "南", "西", "北" };
    /// <summary>
    /// Tint given to ordinary tiles, but only when a laizi value is present. Meld tiles get it
    /// every time.
    /// </summary>
    private Color32 mjCol = new Color32(141, 141, 141, 255);
    /// <summary>
    /// Cached lookups by child path. A missing child makes FindChild return null, and the call
    /// chained on it then throws here.
    /// </summary>
    private void Awake()
    {
        Self = this;
        selfTran = transform;
        tips = selfTran.FindChild("Tips").gameObject;

        btnReturn = selfTran.FindChild("BtnReturn").gameObject;
        btnShare = selfTran.FindChild("BtnShare").gameObject;

        tabkeKeyLabel = selfTran.FindChild("TableKey").GetComponent<UILabel>();
        wanfaLabel = selfTran.FindChild("PlayType").GetComponent<UILabel>();
        difenUiLabel = selfTran.FindChild("difen").GetComponent<UILabel>();
        jushuLabel = selfTran.FindChild("jushu").GetComponent<UILabel>();
        creatDateLabel = selfTran.FindChild("CreateDate").GetComponent<UILabel>();

        handpaiTran = selfTran.FindChild("HandPai");
        cpgpaiTran = selfTran.FindChild("CpgPai");
        //根据名字查找对应的文本组件
        for (int i = 0; i < 4; i++)
        {
            userWin[i] = selfTran.FindChild("user" + i + "/WinTip").gameObject;
            userKuang[i] = selfTran.FindChild("user" + i).GetComponent<UISprite>();
            userName[i] = selfTran.FindChild("user" + i + "/lbname").GetComponent<UILabel>();
            userFangwei[i] = selfTran.FindChild("user" + i + "/fangwei").GetComponent<UISprite>();
            userPosition[i] = selfTran.FindChild("user" + i + "/fangwei/Label").GetComponent<UILabel>();
            userID[i] = selfTran.FindChild("user" + i + "/lbid").GetComponent<UILabel>();
            headImg[i] = selfTran.FindChild("user" + i + "/head").GetComponent<UITexture>();
            totalfen[i] = selfTran.FindChild("user" + i + "/lbdefen").GetComponent<UILabel>();


            // Laizi slot i is cached in the same loop as player i, because there are four of each.
            Majiang majiang = selfTran.FindChild("Laizipai/mj" + i).GetComponent<Majiang>();
            
            laiziarr.Add(majiang);
        }

        for (int i = 0; i < 14; i++)
        {
            Majiang majiang = selfTran.FindChild("HandPai/mj" + i).GetComponent<Majiang>();
            handarr.Add(majiang);
        }

        for (int i = 0; i < 16; i++)
        {
            Majiang majiang = selfTran.FindChild("CpgPai/mj" + i).GetComponent<Majiang>();
            cpgarr.Add(majiang);
        }

        UIEventListener.Get(btnShare).onClick = btnShareOnClick;
        UIEventListener.Get(btnReturn).onClick = btnReturnOnClick;
    }
    /// <summary>
    /// Runs after Awake has cached the widgets. InitData and ShowUI depend on those cached
    /// references.
    /// </summary>
    private void Start()
    {
        // The saved index defaults to 0 when the key is absent and is applied to all 34 tile
        // slots.
        SetBackColor(PlayerPrefs.GetInt("gahhmajiang_Pai", 0));
        InitData();
        ShowUI(false);
    }
    
    //调整界面数据到初始状态
    private void InitData()
    {
        // Sets every label, flag, tint and rotation back to its default. ShowRoomJieSuanData does
        // not call this itself, so it relies on the reset done by the last ShowUI(false).
        StopAllCoroutines();
        tips.SetActive(false);
        tabkeKeyLabel.text = string.Empty;
        wanfaLabel.text = string.Empty;
        difenUiLabel.text = string.Empty;
        jushuLabel.text = string.Empty;
        creatDateLabel.text = string.Empty;

        for (int i = 0; i < 4; i++)
        {
            userWin[i].SetActive(false);
            userName[i].text = string.Empty;
            userID[i].text = string.Empty;
            userPosition[i].text = string.Empty;
            totalfen[i].text = string.Empty;

            // Every tile slot is cleared and hidden, so any slot that a later fill leaves alone
            // stays invisible.
            laiziarr[i].ReTexture();
            laiziarr[i].isLaizi = false;
            laiziarr[i].Visible = false;
            laiziarr[i].ReColor();

            headImg[i].mainTexture = ImageDownloader.DefaultAvatar;
        }

        for (int i = 0; i < 14; i++)
        {
            handarr[i].ReTexture();
            handarr[i].Visible = false;
            handarr[i].isLaizi = false;
            handarr[i].IsShowPiziFlag = false;
            handarr[i].ReColor();
        }

        for (int i = 0; i < 16; i++)
        {
            // Restores the rotation that the concealed-kong branch changes. Without this, a tile
            // slot would keep its turned orientation from the previous result.
            cpgarr[i].transform.localRotation = Quaternion.Euler(90, 0, 0);
            cpgarr[i].ReTexture();
            cpgarr[i].Visible = false;
            cpgarr[i].IsShowPiziFlag = false;
            cpgarr[i].ReColor();
        }
    }

    /// <summary>
    /// Pushes one back colour index to all 4 laizi slots, 14 hand slots and 16 meld slots.
    /// </summary>
    public void SetBackColor(int index)
    {
        for (int i = 0; i < 4; i++)
        {
            laiziarr[i].BackColorIndex = index;
        }
        for (int i = 0; i < 14; i++)
        {
            handarr[i].BackColorIndex = index;
        }
        for (int i = 0; i < 16; i++)
        {
            cpgarr[i].BackColorIndex = index;
        }
    }

    //显示UI
    public void ShowUI(bool isShow)
    {
        
        // Hiding stops coroutines, moves the panel to y 4000 and clears its contents, so the next
        // fill starts from a blank panel.
        if (isShow == false)
        {
            StopAllCoroutines();
            selfTran.localPosition = new Vector3(0, 4000, 100);

            InitData();
        }
        else
            selfTran.localPosition = new Vector3(0, 0, 100);
    }

    /// <summary>
    /// Copies the scores into an ArrayList, sorts it ascending and returns the last element as the
    /// maximum or the first as the minimum. An empty array returns 0. Example: {-30, 10, 5, 15}
    /// gives 15 as the maximum and -30 as the minimum.
    /// </summary>
    private long FindFen(bool isMax, long[] sf)
    {
        if (sf.Length > 0)
        {
            ArrayList alist = new ArrayList(sf);
            alist.Sort();
            if (isMax)
            {
                return Convert.ToInt64(alist[alist.Count - 1]);
            }
            else
            {
                return Convert.ToInt64(alist[0]);
            }
        }
        return 0;
    }

    /// <summary>
    /// Fills the panel from a live result object, reading the table key, base rate and round count
    /// from Desk and GameRun. It assumes four entries in each per-player array of sf, and that
    /// Desk.Players has four players.
    /// </summary>
    public void ShowRoomJieSuanData(RETSuanfen sf)
    {
        tabkeKeyLabel.text = Desk.TableKey;
        wanfaLabel.text = GameSDK.GetGamePlay(Room.currRoomInfo.MJPlayType);
        difenUiLabel.text = Desk.BaseRate.ToString();
        jushuLabel.text = GameRun.Self.GameJuShu.ToString();
        creatDateLabel.text = GameSDK.GetNoralTime(sf.creatDate.ToString()).ToString("yyyy-MM-dd HH:mm:ss");
        // The extremes are taken once and compared per row below. Every row that ties the maximum
        // is highlighted, not just the first one.
        long maxSF = FindFen(true, sf.inDesktotalCoin);
        long minSF = FindFen(false, sf.inDesktotalCoin);
        for (int i = 0; i < 4; i++)
        {
            byte siteid = Desk.Players[i].Siteid;
            userFangwei[i].GetComponent<UISprite>().spriteName = spriteStr[siteid];
            userPosition[i].text = labelStr[siteid];
            // A top-scorer highlight needs a positive total, and a bottom-scorer highlight needs a
            // negative one. If every total is 0, no row is highlighted.
            if (sf.inDesktotalCoin[i] == maxSF && sf.inDesktotalCoin[i] > 0)
            {
                userKuang[i].spriteName = "bg_js_dyj";
                userWin[i].GetComponent<UISprite>().spriteName = "tips_dayingjia";
                userWin[i].SetActive(true);
            }
            else if (sf.inDesktotalCoin[i] == minSF && sf.inDesktotalCoin[i] < 0)
            {
                userKuang[i].spriteName = "bg_js_dyj";
                userWin[i].GetComponent<UISprite>().spriteName = "tips_tuhao";
                userWin[i].SetActive(true);
            }
            else
            {
                userWin[i].SetActive(false);
                // Rows that are not highlighted get the "_m" frame only when the row's ID string
                // equals the local player's uid.
                userKuang[i].spriteName = sf.userID[i] == Desk.Me.Uid.ToString() ? "bg_js_info_m" : "bg_js_info";
            }

            userName[i].text = sf.userNames[i];
            userID[i].text = sf.userID[i];
            totalfen[i].text = sf.inDesktotalCoin[i].ToString();
            // A total of exactly 0 takes the losing colour.
            totalfen[i].color = sf.inDesktotalCoin[i] <= 0 ? loseCol : winCol;

            // Throws if the ID string is not an integer.
            ImageDownloader.Get(headImg[i].gameObject).DownloadAvatar(int.Parse(sf.userID[i]), headImg[i]);
        }

        for (int i = 0; i < 4; i++)
        {
            // Only the local player's hand is drawn. The loop breaks at the first matching row,
            // and nothing is drawn if no row matches.
            if (sf.userID[i] == Desk.Me.Uid.ToString())
            {
                if (sf.myhandpai[i].Count > 0)
                {
                    tips.SetActive(false);

                    // Pizi stays 0 when there is no laizi, so the pizi comparisons below cannot
                    // match a tile value of 0.
                    byte pizi = 0;
                    if(sf.myLaiz[i]>0)
                    {
                        pizi = GetPiziByLaizi(sf.myLaiz[i]);
                    }

                    // Each laizi-kong tile goes into laizi slot j in order. There are only four
                    // slots.
                    for (int j = 0; j < sf.mylaizGang[i].Count; j++)
                    {
                        laiziarr[j].isLaizi = true;
                        laiziarr[j].PaiVal = sf.mylaizGang[i][j];
                        laiziarr[j].Visible = true;
                    }
                    if (sf.mylaizGang[i].Count > 0)
                    {
                        handpaiTran.localPosition = laiziRowsPos;
                        cpgpaiTran.localPosition = laiziRowsPos;
                    }
                    else
                    {
                        handpaiTran.localPosition = plainRowsPos;
                        cpgpaiTran.localPosition = plainRowsPos;
                    }
                    // The winning tile always goes into slot 0. It is marked as laizi, flagged as
                    // pizi or tinted only when a laizi value exists.
                    if (sf.myhupai[i] > 0)
                    {
                        if (sf.myLaiz[i] > 0)
                        {
                            if (sf.myhupai[i] == sf.myLaiz[i])
                            {
                                handarr[0].isLaizi = true;
                            }
                            else if(sf.myhupai[i] == pizi)
                            {
                                if (pizi > 0)
                                {
                                    handarr[0].IsShowPiziFlag = true;
                                }
                            }
                            else
                            {
                                handarr[0].ChangeColor(mjCol);
                            }
                        }

                        handarr[0].PaiVal = sf.myhupai[i];
                        handarr[0].Visible = true;
                    }
                    // Removes one copy of the winning tile from the hand, so it is not drawn
                    // twice. Remove changes sf's own list, so the removal and the sort below stay
                    // in the caller's data.
                    for (int j = 0; j < sf.myhandpai[i].Count; j++)
                    {
                        if(sf.myhupai[i] > 0 && sf.myhupai[i] == sf.myhandpai[i][j])
                        {
                            sf.myhandpai[i].Remove(sf.myhandpai[i][j]);
                            break;
                        }
                    }
                    // Sorts in descending order. Example: {3, 9, 5} becomes {9, 5, 3}, and these
                    // fill slots 1, 2 and 3.
                    sf.myhandpai[i].Sort((x, y) => { return -x.CompareTo(y); });
                    for (int j = 0; j < sf.myhandpai[i].Count; j++)
                    {
                        if (sf.myLaiz[i] > 0)
                        {
                            if (sf.myhandpai[i][j] == sf.myLaiz[i])
                            {
                                handarr[j + 1].isLaizi = true;
                            }
                            else if (sf.myhandpai[i][j] == pizi)
                            {
                                if (pizi > 0)
                                {
                                    handarr[j + 1].IsShowPiziFlag = true;
                                }
                            }
                            else
                            {
                                handarr[j + 1].ChangeColor(mjCol);
                            }
                        }
                        handarr[j + 1].PaiVal = sf.myhandpai[i][j];
                        handarr[j + 1].Visible = true;
                    }
                    // Meld tiles come in runs of four slots. Slot j takes the tile and operation
                    // at the same index, and every meld tile gets the tint.
                    for (int j = 0; j < sf.mycpgpai[i].Count; j++)
                    {
                        cpgarr[j].PaiVal = sf.mycpgpai[i][j];
                        cpgarr[j].ChangeColor(mjCol);
                        switch ((PaiOper)sf.mycpgOpt[i][j])
                        {
                            case PaiOper.OPER_PENG:
                            case PaiOper.OPER_PIZI:
                                if (cpgarr[j].PaiVal == pizi && pizi > 0)
                                {
                                    cpgarr[j].IsShowPiziFlag = true;
                                }
                                // Every fourth slot (j = 3, 7, 11, 15) is hidden for peng and pizi
                                // melds, so these groups show three tiles.
                                if ((j + 1) % 4 == 0)
                                {
                                    cpgarr[j].Visible = false;
                                }
                                else
                                {
                                    cpgarr[j].Visible = true;
                                }
                                break;
                            case PaiOper.OPER_AGANG:
                                // For a concealed kong, the first three tiles of the group are
                                // rotated 180 degrees around Y, and the fourth keeps the default
                                // rotation.
                                if ((j + 1) % 4 == 0)
                                {
                                    cpgarr[j].transform.localRotation = Quaternion.Euler(90, 0, 0);
                                }
                                else
                                {
                                    cpgarr[j].transform.localRotation = Quaternion.Euler(90, 180, 0);
                                }
                                cpgarr[j].Visible = true;
                                break;
                            // Exposed and added kongs show all four tiles as they are. For any
                            // other operation, the slot gets a value and a tint but stays hidden
                            // from the reset.
                            case PaiOper.OPER_MGANG:
                            case PaiOper.OPER_BGANG:
                                cpgarr[j].Visible = true;
                                break;
                        }
                    }
                }
                else
                {
                    // Shown when the local player's hand list is empty.
                    tips.SetActive(true);
                }
                break;
            }
        }
        // Showing the panel is the last step, so it appears only after it has been filled.
        ShowUI(true);
    }

    /// <summary>
    /// Maps a laizi value to its paired pizi value. Three values wrap: 10 gives 18, 21 gives 29 and
    /// 32 gives 40. Any other value gives one less, for example 15 gives 14.
    /// </summary>
    private byte GetPiziByLaizi(byte laizi)
    {
        byte pizi = 0;
        switch (laizi)
        {
            case 10:
                pizi = 18;
                break;
            case 21:
                pizi = 29;
                break;
            case 32:
                pizi = 40;
                break;
            default:
                pizi = (byte)(laizi - 1);
                break;
        }
        return pizi;
    }

    //显示分享的数据
    public void ShareJieSuanData(UICombatItem.CombateItem data)
    {
        // Unlike the live route, this fills the panel from a stored record, so it resets first.
        // Scores and hand data arrive as strings and are parsed here, and a malformed number
        // throws.
        InitData();

        tabkeKeyLabel.text = data.tabkey;
        wanfaLabel.text = GameSDK.GetGamePlay(int.Parse(data.ptype));
        difenUiLabel.text = data.difen.ToString();
        jushuLabel.text = data.rounds.ToString();
        creatDateLabel.text = data.date;

        // Stays 0 if the local uid is not among the four uids, and then the seat-0 row gets the
        // "_m" frame.
        byte siteid = 0;
        //设置玩家信息与分数
        for (int i = 0; i < 4; i++)
        {
            byte dsid = data.siteIds[i];
            if (data.uids[i] == Desk.Me.m_Uid)
            {
                siteid = dsid;
            }
            userFangwei[i].GetComponent<UISprite>().spriteName = spriteStr[dsid];
            userPosition[i].text = labelStr[dsid];
        }

        // Parses the four score strings into numbers so FindFen can compare them as numbers, not
        // as text.
        long[] scoreVals = new long[4];
        for (int i = 0; i < scoreVals.Length; i++)
        {
            scoreVals[i] = long.Parse(data.scores[i]);
        }

        long maxS = FindFen(true, scoreVals);
        long minS = FindFen(false, scoreVals);
        for (int i = 0; i < 4; i++)
        {
            if (long.Parse(data.scores[i]) == maxS && long.Parse(data.scores[i]) > 0)
            {
                userKuang[i].spriteName = "bg_js_dyj";
                userWin[i].GetComponent<UISprite>().spriteName = "tips_dayingjia";
                userWin[i].SetActive(true);
            }
            else if (long.Parse(data.scores[i]) == minS && long.Parse(data.scores[i]) < 0)
            {
                userKuang[i].spriteName = "bg_js_dyj";
                userWin[i].GetComponent<UISprite>().spriteName = "tips_tuhao";
                userWin[i].SetActive(true);
            }
            else
            {
                userWin[i].SetActive(false);
                // Here the "_m" frame is chosen by matching seat id, not by user ID.
                userKuang[i].spriteName = data.siteIds[i] == siteid ? "bg_js_info_m" : "bg_js_info";
            }

            userName[i].text = data.names[i];
            userID[i].text = data.uids[i].ToString();
            totalfen[i].text = data.scores[i];
            // The colour check parses the score as an int, while the extremes above are parsed as
            // long.
            totalfen[i].color = int.Parse(data.scores[i]) <= 0 ? loseCol : winCol;

            ImageDownloader.Get(headImg[i].gameObject).DownloadAvatar(data.uids[i], headImg[i]);
        }

        //显示本局手牌数据
        string bestHuPaiStr = data.bestHuPai;
        // Format: segment 0 holds the laizi value before its first comma, and segment 1 holds the
        // winning tile before its first comma. Both segments must contain a comma, or Substring
        // throws. Segments 2 and on are "tile,operation" pairs.
        if (!string.IsNullOrEmpty(bestHuPaiStr))
        {
            string[] paiStrArr = bestHuPaiStr.Split('|');
            byte laizhiS = byte.Parse(paiStrArr[0].Substring(0, paiStrArr[0].IndexOf(',')));
            byte huPaiS = byte.Parse(paiStrArr[1].Substring(0, paiStrArr[1].IndexOf(',')));
            // Runs even when the laizi value is 0. The result is compared below only when the
            // laizi value is positive, except in the meld branch, which checks the pizi value
            // instead.
            byte piziS = GetPiziByLaizi(laizhiS);
            List<byte> handPaiList = new List<byte>();
            List<byte> laiziList = new List<byte>();
            List<byte> cpgTypeList = new List<byte>();
            List<byte> cpgPaiList = new List<byte>();
            for (int i = 2; i < paiStrArr.Length; i++)
            {
                string paiCpg = paiStrArr[i];
                // Empty segments are skipped, for example the one after a trailing '|'.
                if (!string.IsNullOrEmpty(paiCpg))
                {
                    string[] cpgStrArr = paiCpg.Split(',');
                    byte cpgPai = byte.Parse(cpgStrArr[0]);
                    byte cpgType = 0;
                    // An empty operation field leaves the type at 0, which marks the tile as a
                    // plain hand tile. For example, the segment "9," adds tile 9 to the hand list.
                    if(!string.IsNullOrEmpty(cpgStrArr[1]))
                    {
                        cpgType = byte.Parse(cpgStrArr[1]);
                    }
                    Debug.Log("laizi : " + laizhiS + " ,pai : " + cpgPai + " ,opt :  " + cpgType);

                    // Pairs with tile 0 are dropped. The remaining pairs are sorted into three
                    // lists: hand tiles, laizi-row tiles, and meld tiles kept in step with their
                    // types.
                    if(cpgPai>0)
                    {
                        if (cpgType == 0)
                        {
                            handPaiList.Add(cpgPai);
                        }
                        else if (cpgType == (byte)PaiOper.OPER_LAIZPAI)
                        {
                            laiziList.Add(cpgPai);
                        }
                        else
                        {
                            cpgTypeList.Add(cpgType);
                            cpgPaiList.Add(cpgPai);
                        }
                    }
                }
            }

            // From here on, the drawing matches ShowRoomJieSuanData, with the parsed lists taking
            // the place of sf's per-player lists.
            for (int i = 0; i < laiziList.Count; i++)
            {
                laiziarr[i].isLaizi = true;
                laiziarr[i].PaiVal = laiziList[i];
                laiziarr[i].Visible = true;
            }
            if (laiziList.Count > 0)
            {
                handpaiTran.localPosition = laiziRowsPos;
                cpgpaiTran.localPosition = laiziRowsPos;
            }
            else
            {
                handpaiTran.localPosition = plainRowsPos;
                cpgpaiTran.localPosition = plainRowsPos;
            }
            if (huPaiS > 0)
            {
                if (laizhiS > 0)
                {
                    if (huPaiS == laizhiS)
                    {
                        handarr[0].isLaizi = true;
                    }
                    else if(huPaiS == piziS)
                    {
                        if (piziS > 0)
                        {
                            handarr[0].IsShowPiziFlag = true;
                        }
                    }
                    else
                    {
                        handarr[0].ChangeColor(mjCol);
                    }
                }
                handarr[0].PaiVal = huPaiS;
                handarr[0].Visible = true;
            }
            // Removes one copy of the winning tile from the local list before the descending sort.
            // This list is owned here, so no caller data changes.
            for (int i = 0; i < handPaiList.Count; i++)
            {
                if (huPaiS > 0 && huPaiS == handPaiList[i])
                {
                    handPaiList.Remove(handPaiList[i]);
                    break;
                }
            }
            handPaiList.Sort((x,y)=> { return -x.CompareTo(y); });
            for (int i = 0; i < handPaiList.Count; i++)
            {
                if (laizhiS > 0)
                {
                    if (handPaiList[i] == laizhiS)
                    {
                        handarr[i + 1].isLaizi = true;
                    }
                    else if (handPaiList[i] == piziS)
                    {
                        if (piziS > 0)
                        {
                            handarr[i + 1].IsShowPiziFlag = true;
                        }
                    }
                    else
                    {
                        handarr[i + 1].ChangeColor(mjCol);
                    }
                }
                handarr[i + 1].PaiVal = handPaiList[i];
                handarr[i + 1].Visible = true;
            }
            // Meld slots follow the same four-per-group rules: peng and pizi hide every fourth
            // slot, concealed kongs turn three of the four, and exposed or added kongs show all
            // four.
            for (int i = 0; i < cpgPaiList.Count; i++)
            {
                cpgarr[i].PaiVal = cpgPaiList[i];
                cpgarr[i].ChangeColor(mjCol);
                switch ((PaiOper)cpgTypeList[i])
                {
                    case PaiOper.OPER_PENG:
                    case PaiOper.OPER_PIZI:
                        if (cpgarr[i].PaiVal == piziS && piziS > 0)
                        {
                            cpgarr[i].IsShowPiziFlag = true;
                        }
                        if ((i + 1) % 4 == 0)
                        {
                            cpgarr[i].Visible = false;
                        }
                        else
                        {
                            cpgarr[i].Visible = true;
                        }
                        break;
                    case PaiOper.OPER_AGANG:
                        if ((i + 1) % 4 == 0)
                        {
                            cpgarr[i].transform.localRotation = Quaternion.Euler(90, 0, 0);
                        }
                        else
                        {
                            cpgarr[i].transform.localRotation = Quaternion.Euler(90, 180, 0);
                        }
                        cpgarr[i].Visible = true;
                        break;
                    case PaiOper.OPER_MGANG:
                    case PaiOper.OPER_BGANG:
                        cpgarr[i].Visible = true;
                        break;
                }
            }
        }

        // The empty-hand tip shows exactly when the record carries no hand string. This route
        // never calls ShowUI(true).
        tips.SetActive(string.IsNullOrEmpty(bestHuPaiStr));
    }

    //---------------------------按钮事件

    //分享战绩界面点击分享按钮
    void btnShareOnClick(GameObject go)
    {
        // Plays the click sound, then asks the capture component to share.
        SoundHelper.Self.PlayButtonVolume();
        UICaptureShare.Self.CaptureShare(true);
    }

    //返回按钮
    void btnReturnOnClick(GameObject go)
    {
        // Leaves the room view. It clears the ready markers, reinitialises the game run and apply
        // dialog, and hides and resets this panel. It then hides the chat, table info and top bar,
        // shows the hall, logs out of voice and clears player voices. Finally it zeroes both round
        // counters and clears the desk's players and seats.
        SoundHelper.Self.PlayButtonVolume();
        ShowUserReadyState.Self.HideDeskAllReadyUI();

        GameRun.Self.G_BeginInit(true, true);
        UIApplyDisband.Self.HideApplyUI();

        ShowUI(false);
        UIChat.Instance.ShowChatBtn(false);
        //UI初始化
        TableInfo.Instace.HideSelf();
        UserState.Self.Init();
        UIFrmTop.Self.ShowUI(false);
        UIHall.Self.ShowHallView(true);

        UIVoice.Instance.LoginOut();
        UIVoice.Instance.ClearPlayerVoices();

        GameRun.Self.GameJuShu = 0;
        GameRun.Self.TotalJuShu = 0;

        // Passes four false flags before the player list is cleared.
        Desk.Update_deskPlayer(new bool[4]);
        Desk.ClearDeskPlayers();
        UISeatManager.Self.Init();
    }

    /// <summary>
    /// Declared here but assigned in Awake, like the other cached widgets.
    /// </summary>
    private Transform selfTran;
    private GameObject tips;

}
