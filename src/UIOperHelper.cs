/*
 * Drives the in-game action bar that offers the local player hu, gang, peng, chaotian and guo
 * choices for the current tile. ShowOper reads the option list in MJHelper.CurrOper, counts each
 * kind, and lays the matching buttons out leftward from the guo button, switching to a pop-up menu
 * when there are several gang choices. Each click handler finds its entry in that same list and
 * sends it through GameMsg.SendMsg_4_21, either directly or after an optional delay. It then
 * restores the hand's look, hides the bar and resets the countdown. Observer mode, auto-play and
 * replay suppress the bar, and Start must have wired every reference before Hide or ShowOper can
 * run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIOperHelper : MonoBehaviour
{
    /// <summary>
    /// Singleton reference. Awake assigns it only while it is empty, so a second instance never
    /// replaces the first one.
    /// </summary>
    private static UIOperHelper self;
    public static UIOperHelper Self
    {
        get { return self; }
    }
    /// <summary>
    /// ShowOper swaps this sprite's name to pick the hu button's artwork.
    /// </summary>
    private UISprite btnhuSprite;         //胡按钮
    private GameObject btnPeng;             //碰按钮
    private GameObject btnGang;             //杠按钮
    private GameObject btnHu;               //胡按钮
    private GameObject btnGuo;              //过按钮
    private GameObject tuoGuanBtn;          //托管按钮
    private UILabel tuoGuanLabel;           //托管按钮文字
    private GameObject btnChaoTian;         //朝天麻将
    private UISprite gangMenuBg;            //杠菜单背景
    private GameObject[] gangMenus;         //杠菜单
    /// <summary>
    /// Tile widgets inside the three gang menu slots. ShowGangMenu stores in each Owner the index
    /// of its option in MJHelper.CurrOper, and ClickMenuGang and HoverMenuGang read that index
    /// back.
    /// </summary>
    private Majiang[] gangMJs;
    /// <summary>
    /// Container "root/btn" holding every operation button. Its active state is what makes the
    /// whole bar visible or hidden.
    /// </summary>
    private Transform selfTran;
    private GameObject selfObj;

    /// <summary>
    /// Set while the ting selection mode is open and cleared when that mode is cancelled.
    /// </summary>
    private bool clickTing = false;
    public bool ClickTing { get { return clickTing; } set { clickTing = value; } }
    /// <summary>
    /// The colliders are kept separately so IsClickBtn can block clicks without hiding the buttons.
    /// </summary>
    private BoxCollider huCollider;
    private BoxCollider gangCollider;
    private BoxCollider pengCollider;
    private BoxCollider chaotianCollider;
    private BoxCollider guoCollider;

    private void Awake()
    {
        if (self == null)
            self = this;
        // Resolved in Awake because Start and the show/hide methods all look up children under
        // this container.
        selfTran = transform.FindChild("root/btn");
        selfObj = gameObject;
    }

    private void Start()
    {
        // Every button except guo takes clicks on a child named "Btn". Listeners go on that child,
        // while the parent object is what gets shown, hidden and moved.
        btnHu = selfTran.FindChild("hu").gameObject;
        btnhuSprite = selfTran.FindChild("hu/Btn").GetComponent<UISprite>();
        huCollider = btnHu.transform.FindChild("Btn").GetComponent<BoxCollider>();
        UIEventListener.Get(huCollider.gameObject).onClick = ClickHuBtn;

        btnGang = selfTran.FindChild("gang").gameObject;
        gangCollider = btnGang.transform.FindChild("Btn").GetComponent<BoxCollider>();
        UIEventListener.Get(gangCollider.gameObject).onClick = ClickGangBtn;
        UIEventListener.Get(gangCollider.gameObject).onHover = HoverGangBtn;

        btnPeng = selfTran.FindChild("peng").gameObject;
        pengCollider = btnPeng.transform.FindChild("Btn").GetComponent<BoxCollider>();
        UIEventListener.Get(pengCollider.gameObject).onClick = ClickPengBtn;
        UIEventListener.Get(pengCollider.gameObject).onHover = HoverPengBtn;

        btnChaoTian = selfTran.FindChild("chaotian").gameObject;
        chaotianCollider = btnChaoTian.transform.FindChild("Btn").GetComponent<BoxCollider>();
        UIEventListener.Get(chaotianCollider.gameObject).onClick = ClickChaoTianBtn;
        UIEventListener.Get(chaotianCollider.gameObject).onHover = HoverChaoTianBtn;

        // The guo button carries its own collider and listener rather than a "Btn" child.
        btnGuo = selfTran.FindChild("BtnGuo").gameObject;
        guoCollider = btnGuo.GetComponent<BoxCollider>();
        UIEventListener.Get(btnGuo).onClick = ClickGuoBtn;

        Transform _gangMenu = selfTran.FindChild("GangMenu");
        gangMenuBg = _gangMenu.GetComponent<UISprite>();
        // Three menu slots named "Gang0" to "Gang2". The menu handlers recover the slot index from
        // that name.
        gangMenus = new GameObject[3];
        gangMJs = new Majiang[3];
        for (int i = 0; i < gangMenus.Length; i++)
        {
            gangMenus[i] = _gangMenu.FindChild("Gang" + i).gameObject;
            UIEventListener.Get(gangMenus[i]).onClick = ClickMenuGang;
            UIEventListener.Get(gangMenus[i]).onHover = HoverMenuGang;
            gangMJs[i] = _gangMenu.FindChild("Gang" + i + "/mjDesk").GetComponent<Majiang>();
        }

        Transform _tuoGuan = transform.FindChild("root/tuoGuan");
        tuoGuanBtn = _tuoGuan.gameObject;
        GameObject _robotBtn = _tuoGuan.FindChild("robotBtn").gameObject;
        tuoGuanLabel = _tuoGuan.FindChild("robotBtn/Label").GetComponent<UILabel>();
        UIEventListener.Get(_robotBtn).onClick = ClickTuoGuan;
        // The auto-play toggle starts hidden, and Hide keeps the bar hidden until ShowOper is
        // called.
        SetTuoGuanState(false);

        Hide();
    }

    /// <summary>
    /// Sends a hu choice for the given tile via DelaySendMsg_4_21, so the one-second wait applies
    /// when IsDelaySendHu is set. Unlike the other Auto methods, it also resets UIDaojishi
    /// alongside MyDaojiShi.
    /// </summary>
    public void AutoHuClick(PaiOper opt, byte pai)
    {
        if (Desk.Me.IsOb)
            return;
        // Restores the normal look of the hand before the bar goes away, undoing any hover
        // highlighting.
        GameRun.Self.playerHandsPai.FindPaiHuanyuan();

        StartCoroutine(DelaySendMsg_4_21(opt, pai));

        Hide();
        MyDaojiShi.Self.Init();
        UIDaojishi.Self.Init();
    }

    /// <summary>
    /// 自动碰牌，客户端根据规则判定
    /// </summary>
    /// <param name="opt"></param>
    /// <param name="pai"></param>
    public void AutoPengClick(PaiOper opt, byte pai)
    {
        // Sends at once, without the hu delay. ClickPengBtn routes through here as well.
        if (Desk.Me.IsOb)
            return;
        GameRun.Self.playerHandsPai.FindPaiHuanyuan();
        GameMsg.Self.SendMsg_4_21(opt, pai);
        Hide();
        MyDaojiShi.Self.Init();
    }

    /// <summary>
    /// 杠牌
    /// </summary>
    /// <param name="Oper"></param>
    /// <param name="pai"></param>
    public void AutoGangClick(PaiOper Oper, byte pai)
    {
        if (Desk.Me.IsOb)
            return;
        GameRun.Self.playerHandsPai.FindPaiHuanyuan();
        // Same sequence as AutoPengClick: the choice is sent immediately and only MyDaojiShi is
        // reset.
        GameMsg.Self.SendMsg_4_21(Oper, pai);
        Hide();
        MyDaojiShi.Self.Init();
    }

    /// <summary>
    /// 当玩家也未选择任何操作，直接点过，客户端给服务器发送“过”的消息
    /// </summary>
    /// <param name="oper"></param>
    /// <param name="pai"></param>
    public void AutoGuoClick(PaiOper oper, byte pai)
    {
        if (Desk.Me.IsOb)
            return;
        GameRun.Self.playerHandsPai.FindPaiHuanyuan();
        GameMsg.Self.SendMsg_4_21(oper, pai);
        Hide();
        MyDaojiShi.Self.Init();
    }

    /// <summary>
    /// 吃
    /// </summary>
    /// <param name="oper"></param>
    /// <param name="pai"></param>
    public void AutoChiClick(PaiOper oper, byte pai)
    {
        if (Desk.Me.IsOb)
            return;
        GameRun.Self.playerHandsPai.FindPaiHuanyuan();
        GameMsg.Self.SendMsg_4_21(oper, pai);
        Hide();
        MyDaojiShi.Self.Init();
    }

    /// <summary>
    /// 玩家拿到牌，展示可以的操作给玩家
    /// </summary>
    public void ShowMyOperBtns(bool sendGuo = false)
    {
        if (Desk.Me.IsOb)
            return;

        // The list is shared state filled elsewhere. An empty list leaves the bar untouched, and
        // during replay nothing is shown even when options exist.
        List<OPERRet> ret = MJHelper.CurrOper;
        Debug.Log("ShowMyOperBtns:" + "OperCount:  " + ret.Count + ",isReplay=" + ReplayCtrl.Self.IsReplay);
        if (ret.Count > 0)
        {
            if (!ReplayCtrl.Self.IsReplay)
                ShowOper(ret);
        }
    }
    /// <summary>
    /// 按钮是否可点击
    /// </summary>
    /// <param name="isClick"></param>
    public void IsClickBtn(bool isClick)
    {
        // Only the colliders change, so the buttons stay visible but ignore input. The gang menu
        // slots are toggled too.
        huCollider.enabled = isClick;
        gangCollider.enabled = isClick;
        pengCollider.enabled = isClick;
        chaotianCollider.enabled = isClick;
        guoCollider.enabled = isClick;
        for (int i = 0; i < gangMenus.Length; i++)
            gangMenus[i].GetComponent<BoxCollider>().enabled = isClick;
    }
    /// <summary>
    /// 设置托管状态
    /// </summary>
    public void SetTuoGuanState(bool visible)
    {
        tuoGuanBtn.SetActive(visible);
    }

    private void ClickTuoGuan(GameObject obj)
    {
        // Sends message 4_5 with argument 2. The toggle's visibility changes only through
        // SetTuoGuanState.
        GameMsg.Self.SendMsg_4_5(2);
        SoundHelper.Self.PlayButtonVolume();
    }

    /// <summary>
    /// 点击胡按钮
    /// </summary>
    /// <param name="obj"></param>
    private void ClickHuBtn(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        // The click sound plays before the guard, so it is heard even when auto-play or observer
        // mode blocks the action.
        if (GameRun.Self.IsTuoGuan || Desk.Me.IsOb)
            return;
        // Only the first hu entry is sent. The bar is hidden and both countdowns reset even when
        // no hu entry is found.
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            for (int i = 0; i < ret.Count; i++)
            {
                if (ret[i].Oper == PaiOper.OPER_HU)
                {
                    StartCoroutine(DelaySendMsg_4_21(ret[i].Oper, ret[i].Pai));
                    break;
                }
            }
        }
        Hide();
        MyDaojiShi.Self.Init();
        UIDaojishi.Self.Init();
    }

    /// <summary>
    /// 点击杠按钮
    /// </summary>
    /// <param name="obj"></param>
    private void ClickGangBtn(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        if (Desk.Me.IsOb || GameRun.Self.IsTuoGuan)
            return;
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            // Collects the indices of all three gang kinds in the option list.
            List<int> gangList = new List<int>();
            for (int i = 0; i < ret.Count; i++)
            {
                if (ret[i].Oper == PaiOper.OPER_BGANG || ret[i].Oper == PaiOper.OPER_AGANG
                    || ret[i].Oper == PaiOper.OPER_MGANG)
                {
                    gangList.Add(i);
                }
            }
            // With more than one gang option, ShowOper shows the menu instead of this button, so
            // the click acts only when exactly one exists.
            if (gangList.Count == 1)
            {

                GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                StartCoroutine(DelaySendMsg_4_21(ret[gangList[0]].Oper, ret[gangList[0]].Pai));
                Hide();
                MyDaojiShi.Self.Init();
            }
        }
    }
    /// <summary>
    /// 鼠标划过弹出明杠 暗杠mask
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="hover"></param>
    private void HoverGangBtn(GameObject obj, bool hover)
    {
        if (Desk.Me.IsOb || GameRun.Self.IsTuoGuan)
            return;
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            List<int> gangList = new List<int>();
            for (int i = 0; i < ret.Count; i++)
            {
                if (ret[i].Oper == PaiOper.OPER_BGANG || ret[i].Oper == PaiOper.OPER_AGANG
                    || ret[i].Oper == PaiOper.OPER_MGANG)
                {
                    gangList.Add(i);
                }
            }
            // Highlighting is applied only for a single gang option. With several, each menu slot
            // highlights its own tile through HoverMenuGang.
            if (gangList.Count == 1)
            {
                GameRun.Self.playerHandsPai.FindOperPaiChangecol(ret[gangList[0]].Pai, ret[gangList[0]].Oper, hover);
            }
        }
    }

    /// <summary>
    /// 点击碰按钮
    /// </summary>
    /// <param name="obj"></param>
    private void ClickPengBtn(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        if (Desk.Me.IsOb || GameRun.Self.IsTuoGuan)
            return;
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            for (int i = 0; i < ret.Count; i++)
            {
                // Hands the first peng entry to AutoPengClick, which sends it without the hu
                // delay.
                if (ret[i].Oper == PaiOper.OPER_PENG)
                {
                    AutoPengClick(ret[i].Oper, ret[i].Pai);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 鼠标划过碰按钮时标出碰牌
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="hover"></param>
    private void HoverPengBtn(GameObject obj, bool hover)
    {
        if (Desk.Me.IsOb || GameRun.Self.IsTuoGuan)
            return;
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            for (int i = 0; i < ret.Count; i++)
            {
                if (ret[i].Oper == PaiOper.OPER_PENG)
                {
                    // Every peng entry is highlighted, not only the first, so hovering in and out
                    // marks and unmarks all of them.
                    GameRun.Self.playerHandsPai.FindOperPaiChangecol(ret[i].Pai, ret[i].Oper, hover);
                }
            }
        }
    }

    /// <summary>
    /// 点击朝天按钮
    /// </summary>
    /// <param name="obj"></param>
    private void ClickChaoTianBtn(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        if (Desk.Me.IsOb || GameRun.Self.IsTuoGuan)
            return;
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            for (int i = 0; i < ret.Count; i++)
            {
                // The chaotian choice uses the delayed send path, like hu and a single gang.
                if (ret[i].Oper == PaiOper.OPER_PIZI)
                {
                    GameRun.Self.playerHandsPai.FindPaiHuanyuan();
                    StartCoroutine(DelaySendMsg_4_21(ret[i].Oper, ret[i].Pai));
                    Hide();
                    MyDaojiShi.Self.Init();
                    break;
                }
            }
        }
    }

    private void HoverChaoTianBtn(GameObject obj, bool hover)
    {
        if (Desk.Me.IsOb || GameRun.Self.IsTuoGuan)
            return;
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            for (int i = 0; i < ret.Count; i++)
            {
                // Like the peng hover, every chaotian entry gets its tile highlighted or restored.
                if (ret[i].Oper == PaiOper.OPER_PIZI)
                {
                    GameRun.Self.playerHandsPai.FindOperPaiChangecol(ret[i].Pai, ret[i].Oper, hover);
                }
            }
        }
    }

    /// <summary>
    /// 点击吃按钮
    /// </summary>
    /// <param name="obj"></param>
    private void ClickChiBtn(GameObject obj)
    {
        if (Desk.Me.IsOb || GameRun.Self.IsTuoGuan)
            return;
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            List<int> ChiList = new List<int>();
            for (int i = 0; i < ret.Count; i++)
            {
                // Same index collection as for gang, but over the three chi kinds. Only a single
                // chi option is sent.
                if (ret[i].Oper == PaiOper.OPER_CHI_L || ret[i].Oper == PaiOper.OPER_CHI_M
                    || ret[i].Oper == PaiOper.OPER_CHI_R)
                {
                    ChiList.Add(i);
                }
            }
            if (ChiList.Count == 1)
            {
                AutoChiClick(ret[ChiList[0]].Oper, ret[ChiList[0]].Pai);
            }
        }
    }

    private void HoverChiBtn(GameObject obj, bool hover)
    {
        if (Desk.Me.IsOb || GameRun.Self.IsTuoGuan)
            return;
        List<OPERRet> ret = MJHelper.CurrOper;
        if (ret.Count > 0)
        {
            List<int> ChiList = new List<int>();
            for (int i = 0; i < ret.Count; i++)
            {
                if (ret[i].Oper == PaiOper.OPER_CHI_L || ret[i].Oper == PaiOper.OPER_CHI_M
                    || ret[i].Oper == PaiOper.OPER_CHI_R)
                {
                    ChiList.Add(i);
                }
            }
            if (ChiList.Count == 1)
            {
                GameRun.Self.playerHandsPai.FindOperPaiChangecol(ret[ChiList[0]].Pai, ret[ChiList[0]].Oper, hover);
            }
        }
    }
    /// <summary>
    /// 点击听按钮听牌变灰
    /// </summary>
    /// <param name="obj"></param>
    private void ClickTingBtn(GameObject obj)
    {
        if (Desk.Me.IsOb || GameRun.Self.IsTuoGuan)
            return;

        // Clears the choice buttons and the gang menu while leaving the bar container active, then
        // hands control to UITingPai.
        btnHu.SetActive(false);
        btnGang.SetActive(false);
        btnPeng.SetActive(false);
        btnGuo.SetActive(false);
        ClickTing = true;
        for (int i = 0; i < gangMenus.Length; i++)
            gangMenus[i].SetActive(false);
        gangMenuBg.gameObject.SetActive(false);
        UITingPai.Self.TingPaiSetting(true);
    }

    private void ClickCancelTingBtn(GameObject obj)
    {
        if (Desk.Me.IsOb || GameRun.Self.IsTuoGuan)
            return;

        // Leaves ting mode and rebuilds the bar from the current option list, except during
        // replay.
        ClickTing = false;
        UITingPai.Self.TingPaiSetting(false);
        if (!ReplayCtrl.Self.IsReplay)
        {
            List<OPERRet> ret = MJHelper.CurrOper;
            ShowOper(ret);
        }
    }

    private void ClickGuoBtn(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        if (Desk.Me.IsOb || GameRun.Self.IsTuoGuan)
            return;
        Debug.Log("ClickGuoBtn:optCount=" + MJHelper.CurrOper.Count);
        // Acts only when the guo button is actually shown, so an event arriving after Hide does
        // nothing.
        if (btnGuo.activeSelf)
        {
            // The pass message is sent only while the hand cannot discard. Otherwise the bar is
            // just closed locally.
            if (!GameRun.Self.playerHandsPai.CanChupai)
            {
                GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0);
                List<OPERRet> ret = MJHelper.CurrOper;
                if (ret.Count > 0)
                {
                    // 255 marks that no peng was found. A found peng tile goes into louPengList so
                    // ShowOper stops offering that peng; for options peng on tile 12 plus hu, 12
                    // is recorded.
                    byte pai = 255;
                    for (int i = 0; i < ret.Count; i++)
                    {
                        if (ret[i].Oper == PaiOper.OPER_PENG)
                        {
                            pai = ret[i].Pai;
                            break;
                        }
                    }
                    if (pai != 255)
                    {
                        GameRun.Self.louPengList.Add(pai);
                    }
                }
            }

            GameRun.Self.playerHandsPai.FindPaiHuanyuan();
            Hide();
            // When CurrChuIndex is 0 it is left unchanged and the countdown is not reset. Any
            // other value is replaced by 255 before the countdown restarts.
            if (GameRun.Self.CurrChuIndex != 0)
            {
                GameRun.Self.CurrChuIndex = 255;
                MyDaojiShi.Self.Init();
            }
        }
    }

    /// <summary>
    /// 点击杠菜单按钮
    /// </summary>
    /// <param name="obj"></param>
    private void ClickMenuGang(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        if (Desk.Me.IsOb || GameRun.Self.IsTuoGuan)
            return;
        // Slot names are "Gang0" to "Gang2", so Substring(4) leaves the digit. Owner then maps the
        // slot back to its entry in MJHelper.CurrOper, which must still be the list the menu was
        // built from.
        int index = int.Parse(obj.name.Substring(4));
        if (index > -1 && index < 3)
        {
            byte pos = gangMJs[index].Owner;
            GameMsg.Self.SendMsg_4_21(MJHelper.CurrOper[pos].Oper, MJHelper.CurrOper[pos].Pai);
            // Clears the hover highlight on the chosen tile before the bar is hidden.
            GameRun.Self.playerHandsPai.FindOperPaiChangecol(MJHelper.CurrOper[pos].Pai, MJHelper.CurrOper[pos].Oper, false);
            Hide();
            MyDaojiShi.Self.Init();
        }
    }

    private void HoverMenuGang(GameObject obj, bool hover)
    {
        if (Desk.Me.IsOb || GameRun.Self.IsTuoGuan)
            return;
        int index = int.Parse(obj.name.Substring(4));
        if (index > -1 && index < 3)
        {
            byte pos = gangMJs[index].Owner;
            GameRun.Self.playerHandsPai.FindOperPaiChangecol(MJHelper.CurrOper[pos].Pai, MJHelper.CurrOper[pos].Oper, hover);
        }
    }

    /// <summary>
    /// 点击菜单吃按钮
    /// </summary>
    /// <param name="obj"></param>
    private void ClickMenuChi(GameObject obj)
    {
    }

    private void HoverMenuChi(GameObject obj, bool hover)
    {
    }

    /// <summary>
    /// 执行选择的操作
    /// </summary>
    /// <param name="oper"></param>
    /// <param name="value"></param>
    IEnumerator DelaySendMsg_4_21(PaiOper oper, byte value)
    {
        // IsDelaySendHu adds a one-second wait. Otherwise the message goes out in the coroutine's
        // first step.
        if (GameRun.Self.IsDelaySendHu)
        {
            yield return new WaitForSeconds(1.0f);
        }
        GameMsg.Self.SendMsg_4_21(oper, value);
    }


    private void ShowOper(List<OPERRet> ret)
    {
        // nPos is the distance from the guo button to the next free slot. Each button is placed at
        // -nPos and nPos then grows by nWidth, so buttons run leftward in the order guo, hu, gang,
        // chaotian, peng.
        int nPos = 0;
        int nWidth = 160;
        if (ReplayCtrl.Self.IsReplay || Desk.Me.IsOb || GameRun.Self.IsTuoGuan) return;
        if (ret.Count > 0)
        {
            int huCount = 0;
            List<int> gangList = new List<int>();
            int pengCount = 0;
            int chaotianCount = 0;
            for (int i = 0; i < ret.Count; i++)
            {
                // Peng options whose tile is in louPengList were passed earlier and are not
                // counted.
                if (ret[i].Oper == PaiOper.OPER_PENG && !GameRun.Self.louPengList.Contains(ret[i].Pai))//过了的碰牌
                {
                    pengCount++;
                }
                if (ret[i].Oper == PaiOper.OPER_PIZI)
                {
                    chaotianCount++;
                }
                if (ret[i].Oper == PaiOper.OPER_BGANG || ret[i].Oper == PaiOper.OPER_AGANG
                    || ret[i].Oper == PaiOper.OPER_MGANG)
                {
                    gangList.Add(i);
                }
                if (ret[i].Oper == PaiOper.OPER_HU)
                {
                    huCount++;
                }
            }

            // When the only option is such a passed peng, the bar is not shown at all and the
            // counts above are dropped.
            if (ret.Count == 1 && ret[0].Oper == PaiOper.OPER_PENG && GameRun.Self.louPengList.Contains(ret[0].Pai))
                return;

            btnGuo.transform.localPosition = new Vector3(0, 0, 0);
            nPos = nPos + nWidth;
            btnGuo.SetActive(true);

            // Example with hu, one gang and peng: guo at 0, hu at -160, gang at -320 and peng at
            // -480, ending with nPos 640.
            if (huCount > 0)
            {
                btnHu.transform.localPosition = new Vector3(-nPos, 0, 0);
                nPos = nPos + nWidth;
                // The hu artwork depends on GameRun.Self.IsLaiYou.
                btnhuSprite.spriteName = GameRun.Self.IsLaiYou ? "btn_laiyou" : "btn_zimo";
                btnHu.SetActive(true);
            }
            if (gangList.Count > 0)
            {
                if (gangList.Count == 1)
                {
                    btnGang.transform.localPosition = new Vector3(-nPos, 0, 0);
                    btnGang.SetActive(true);
                    nPos = nPos + nWidth;
                }
                else
                {
                    // With several gangs the menu replaces the button: half a slot is taken back,
                    // then ShowGangMenu returns the menu's far edge as the new nPos. Example with
                    // hu and two gangs: nPos 320 becomes 240, the mask is 120 + 2*105 = 330 wide
                    // and sits at -570, and nPos becomes 570.
                    if (nPos > 0) nPos = nPos - nWidth / 2;
                    nPos = ShowGangMenu(gangList, (-nPos));
                }
            }
            if (chaotianCount > 0)
            {
                // After a menu, half a slot is added back as a gap. Continuing the example,
                // chaotian lands at -650.
                if (gangMenuBg.gameObject.activeSelf)
                    nPos = nPos + nWidth / 2;
                btnChaoTian.transform.localPosition = new Vector3(-nPos, 0, 0);

                btnChaoTian.SetActive(true);
                nPos = nPos + nWidth;
            }
            if (pengCount > 0)
            {
                btnPeng.transform.localPosition = new Vector3(-nPos, 0, 0);
                btnPeng.SetActive(true);
                nPos = nPos + nWidth;
            }

            // Activating the container last makes the individually enabled buttons appear
            // together.
            selfTran.gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        // Turns off every button and menu slot so the next ShowOper starts from a blank bar. The
        // container is deactivated last.
        btnHu.SetActive(false);
        btnGang.SetActive(false);
        btnPeng.SetActive(false);
        btnChaoTian.SetActive(false);
        btnGuo.SetActive(false);

        // menu
        for (int i = 0; i < gangMenus.Length; i++)
            gangMenus[i].SetActive(false);
        gangMenuBg.gameObject.SetActive(false);

        selfTran.gameObject.SetActive(false);
    }

    private int ShowGangMenu(List<int> gangList, int leftPos)
    {
        int _padding = 120;   //遮罩大小
        int nWidth = 105;     //杠牌间距
        List<OPERRet> ret = MJHelper.CurrOper;
        int i;
        for (i = 0; i < gangList.Count; i++)
        {
            // Slots are placed left to right, 105 apart starting at 165, relative to the menu
            // background transform that is their parent.
            gangMenus[i].transform.localPosition = new Vector3(165 + i * nWidth, 0, 0);
            gangMenus[i].SetActive(true);
            gangMJs[i].PaiVal = ret[gangList[i]].Pai;
            // Owner keeps the option index as a byte so the menu click can find the entry again.
            gangMJs[i].Owner = ((byte)gangList[i]);
        }
        // The mask is the padding plus one spacing per slot. It is shifted left of leftPos by its
        // full width, and the absolute value of that position becomes the caller's next nPos.
        int nMaskWidth = _padding + nWidth * gangList.Count;
        gangMenuBg.width = nMaskWidth;
        gangMenuBg.transform.localPosition = new Vector3(leftPos - nMaskWidth, 0, 0);
        gangMenuBg.gameObject.SetActive(true);
        return Mathf.Abs(leftPos - nMaskWidth);
    }

    private int ShowChiMenu(List<int> ChiList, int leftPos)
    {
        Debug.Log("leftPos:" + leftPos);
        int _padding = 77;   //遮罩大小
        int nWidth = 115;     //吃牌间距
        // Computes the width a chi menu would take (77 padding plus 115 per slot) and returns the
        // resulting far edge without placing anything. For example, leftPos -240 with one slot
        // gives a width of 192 and returns 432.
        int nMaskWidth = _padding + nWidth * ChiList.Count;
        return Mathf.Abs(leftPos - nMaskWidth);
    }

    private void ShowSampleOpers()
    {
        // Builds four fixed options, one of each shown kind. They lay out as guo 0, hu -160, gang
        // -320, chaotian -480 and peng -640 when that peng tile is not in louPengList.
        List<OPERRet> ret = new List<OPERRet>();
        OPERRet temp = new OPERRet(PaiOper.OPER_AGANG, 28);
        ret.Add(temp);

        temp = new OPERRet(PaiOper.OPER_PENG, 35);
        ret.Add(temp);
        temp = new OPERRet(PaiOper.OPER_PIZI, 22);
        ret.Add(temp);
        temp = new OPERRet(PaiOper.OPER_HU, 35);
        ret.Add(temp);

        // The shared list is replaced because the click handlers read MJHelper.CurrOper rather
        // than the list passed to ShowOper.
        MJHelper.CurrOper = ret;

        ShowOper(ret);
    }
}
