/*
 * Runs the client side of a four-seat tile table. It reacts to static Majiang input events and
 * MessageLogic desk events, resets state between rounds, and plays the deal, reveal and
 * end-of-round coroutines. It also rebuilds the whole table after a reconnect or when an observer
 * joins. Server-driven G_* methods write shared fields (Laizi, Pizi, the ting dictionaries and the
 * saved per-seat lists) and forward the work to five per-seat tile components and many singleton
 * UI managers. Seat index 0 is the local player's seat, except when Desk.Me.IsOb marks the client
 * as an observer. G_GameBeginInit must run before G_Begin, because G_BeginInit zeroes Laizi and
 * Pizi and the deal coroutine reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unqualified members used here, such as IsTuoGuan, GameJuShu, CaoZuoTime, MJ_TotalNum,
/// CurrDeskState, InitGlobalConstant and StartCoroutine, are not declared in this class and so come
/// from the GlobalConstant base.
/// </summary>
public class GameRun : GlobalConstant
{
    /// <summary>
    /// Only the first instance to run Awake is stored here; a later instance still subscribes its
    /// handlers but never replaces Self.
    /// </summary>
    private static GameRun self = null;
    public static GameRun Self
    {
        get
        {
            return self;
        }
    }
    /// <summary>
    /// The five player* components hold the wall, hands, discards, melds and the Laizi-gang row.
    /// Every reset, reconnect and action below fans out across them, so none of them may be left
    /// unassigned.
    /// </summary>
    public DeskPai playerDeskPai;
    public HandsPai playerHandsPai;
    public DachuPai playerDachupai;
    public CpgPai playerCpgPai;
    public LaiziPai playerLzPai;
    /// <summary>
    /// Laizi and Pizi use 0 as "not known yet". G_BeginInit zeroes them, and G_Qipai closes the
    /// socket if either is still 0 when the local player's first turn begins.
    /// </summary>
    public byte Laizi;
    public byte Pizi;
    /// <summary>
    /// mjHelper tracks the local player's own tiles. It is only fed when the client is seated and
    /// not replaying, and the ting data in canoutPai and tingHuPai is read back from this state.
    /// </summary>
    public MJHelper mjHelper = new MJHelper();
    /// <summary>
    /// Tiles registered through AddBianSeMajiang. ClearBianSeMajiangs restores them and then
    /// empties the list.
    /// </summary>
    private List<Majiang> MjBianseList = new List<Majiang>();

    /// <summary>
    /// The save* lists are emptied at the start of every round by G_BeginInit. The three arrays
    /// hold one list per seat, allocated in Awake, so nothing may index them before Awake has run.
    /// </summary>
    public List<byte> saveWinSeat = new List<byte>();
    public List<byte>[] savehandsData = new List<byte>[4];
    public List<byte>[] savelansData = new List<byte>[4];
    public List<byte>[] savelansTypeData = new List<byte>[4];

    /// <summary>
    /// Ting data for the local player. A key in tingHuPai is a tile the player may discard, and its
    /// value lists the tiles that would then win. tingHuPaiNum must have the same keys, with lists
    /// of equal length, because both are read by the same index i.
    /// </summary>
    public List<byte> canoutPai = new List<byte>();
    public Dictionary<byte, List<byte>> tingHuPai = new Dictionary<byte, List<byte>>();
    public Dictionary<byte, List<byte>> tingHuPaiNum = new Dictionary<byte, List<byte>>();
    /// <summary>
    /// A copy of the tingHuPai entry (and its counts) for the tile just discarded, which is
    /// refilled before UIHuTips.ShowHuUI(true) is called.
    /// </summary>
    public List<byte> currHupai = new List<byte>();
    public List<byte> currHupaiNum = new List<byte>();
    /// <summary>
    /// Emptied when a round starts and on each tile the local player draws.
    /// </summary>
    public List<byte> louPengList = new List<byte>();
    public List<byte>[] myhandpai = new List<byte>[4];
    /// <summary>
    /// Handles of the running deal, hand-reveal and leftover-reveal coroutines, kept so that
    /// G_BeginInit can stop them before a new round resets the table.
    /// </summary>
    IEnumerator ShowLeftPaiIEnum;
    IEnumerator ShowDaoPaiIEnum;
    IEnumerator FaPaiAniIEnum;
    public GameRun()
        : base()
    {

    }
    /// <summary>
    /// Subscribes to static events. Static events keep a reference to this object, so each += here
    /// has a matching -= in OnDestroy; otherwise a destroyed table would keep receiving clicks and
    /// desk messages.
    /// </summary>
    void Awake()
    {
        if (null == self)
        {
            self = this;
        }
        // The per-seat save lists are created here rather than in their initialisers, so each of
        // the four slots holds an empty list before G_BeginInit clears them.
        for (int i = 0; i < 4; i++)
        {
            savehandsData[i] = new List<byte>();
            savelansData[i] = new List<byte>();
            savelansTypeData[i] = new List<byte>();
        }
       
        Majiang.paiClick += Majiang_paiClick;
        Majiang.paiMouseIn += Majiang_paiMouseIn;
        Majiang.paiMouseOut += Majiang_paiMouseOut;

        MessageLogic.event_Desk += MessageLogic_event_Desk;
        MessageLogic.event_DeskPlayerChangeInfo += MessageLogic_event_DeskPlayerChangeInfo;
        MessageLogic.event_ChangeDeskColor += MessageLogic_event_ChangeDeskColor;
        MessageLogic.event_ClickChuPai += MessageLogic_event_ChangClickChuPai;
        MessageLogic.event_ChangeHuPaiShot +=MessageLogic_event_ChangShot;
        
    }
    /// <summary>
    /// Mirrors Awake's subscriptions one for one. It then asks Unity to unload unreferenced assets
    /// and forces a garbage collection when the table goes away.
    /// </summary>
    void OnDestroy()
    {
        Majiang.paiClick -= Majiang_paiClick;
        Majiang.paiMouseIn -= Majiang_paiMouseIn;
        Majiang.paiMouseOut -= Majiang_paiMouseOut;

        MessageLogic.event_Desk -= MessageLogic_event_Desk;
        MessageLogic.event_DeskPlayerChangeInfo -= MessageLogic_event_DeskPlayerChangeInfo;
        MessageLogic.event_ClickChuPai -= MessageLogic_event_ChangClickChuPai;
        MessageLogic.event_ChangeHuPaiShot -= MessageLogic_event_ChangShot;
        MessageLogic.event_ChangeDeskColor -= MessageLogic_event_ChangeDeskColor;

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Copies the quick-discard switch into the static MessageLogic.isClickChuPai. ApplyGameSetting
    /// also calls this to restore the saved per-user preference.
    /// </summary>
    public void MessageLogic_event_ChangClickChuPai(bool ischeck)
    {
        if (ischeck)
        {
            MessageLogic.isClickChuPai = true;
        }
        else
        {
            MessageLogic.isClickChuPai = false;
        }
    }

    /// <summary>
    /// Same pattern as the quick-discard switch, for the static MessageLogic.isOpenShot flag.
    /// </summary>
    public void MessageLogic_event_ChangShot(bool ischeck)
    {
        if (ischeck)
        {
            MessageLogic.isOpenShot = true;
        }
        else
        {
            MessageLogic.isOpenShot = false;
        }
    }
    /// <summary>
    /// Indices outside 0..3 are ignored. Type 1 recolours the table cloth and the wall elevator
    /// with one of four preset colours, so index 2 picks the third entry. Any other type re-skins
    /// tile backs across every tile component and the UI panels that draw tiles.
    /// </summary>
    public void MessageLogic_event_ChangeDeskColor(byte type, int index)
    {
        if (index < 4 && index > -1)
        {
            if (type == 1)
            {
                // 改变桌布盘匝的材质颜色
                Color32[] DeskColor = new Color32[] { new Color32(6, 76, 71, 255),new Color32(23, 72, 88, 255), new Color32(86, 72, 52, 255), new Color32(71, 64, 93, 255) };
                TableTranManager.Self.ChangeDeskMaterialColor(DeskColor[index]);
                playerDeskPai.SetElevatorColor(DeskColor[index]);
            }
            else
            {
                playerDeskPai.SetBackColor(index);
                playerDachupai.SetBackColor(index);
                playerHandsPai.SetBackColor(index);
                playerCpgPai.SetBackColor(index);
                playerLzPai.SetBackColor(index);
                TouchManager.Self.SetShadowMajiangColor(index);
                UILaizi.Instance.SetBackColor(index);
                UITingPai.Self.SetBackColor(index);
                GamblingSunfen.Self.SetBackColor(index);
            }
        }
    }

    /// <summary>
    /// Seat indices of 4 or more are ignored. Only the READY and NULL state types are handled;
    /// other types fall through the switch with no effect.
    /// </summary>
    void MessageLogic_event_DeskPlayerChangeInfo(Player p, int type)
    {
        if (p.PlayerIndex >= 4)
        {
            return;
        }
        switch (type)
        {
            case (int)MJ_PlayerState.P_STATE_READY:
                // During replay the ready flags and user info are left untouched. Otherwise the
                // flag is shown or cleared to match the player's current State.
                if (!ReplayCtrl.Self.IsReplay)
                {
                    if (p.State == (int)MJ_PlayerState.P_STATE_READY)
                    {
                        ShowUserReadyState.Self.ShowDeskReadyUI(p.PlayerIndex);
                    }
                    else
                    {
                        ShowUserReadyState.Self.ClearReadyFlag(p.PlayerIndex);
                    }
                    UIUserInfo.Self.ShowUserInfo(p.PlayerIndex, true);
                }
                break;
            case (int)MJ_PlayerState.P_STATE_NULL:
                // The seated local player going to the NULL state clears the ready UI for the
                // whole desk. Any other seat, or an observer, clears only that seat, and the
                // seat's user info is hidden only outside replay.
                if (p.PlayerIndex == 0 && !Desk.Me.IsOb)
                {
                    ShowUserReadyState.Self.HideDeskAllReadyUI();
                    UIChat.Instance.HideExpress();
                    UIUserInfo.Self.HideAllUser();
                }
                else
                {
                    UIChat.Instance.HideExpress();
                    ShowUserReadyState.Self.ClearReadyFlag(p.PlayerIndex);
                    if (!ReplayCtrl.Self.IsReplay)
                    {
                        UIUserInfo.Self.HideUser(p.PlayerIndex);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Only the replay-destroy, desk-data-ready and return-room cases do any work; the other listed
    /// event types are ignored.
    /// </summary>
    void MessageLogic_event_Desk(int type, string desc)
    {
        switch (type)
        {
            case (int)Desk_Event.Event_Init:
                break;
            case (int)Desk_Event.Event_Destroy:
                break;
            case (int)Desk_Event.Event_Replay_Destroy:
                // Starts at 1, so the local seat 0 keeps its user info when a replay ends.
                for (byte i = 1; i < 4; i++)
                {
                    UIUserInfo.Self.SetUserInfoExitInReplay(i);
                    ShowUserReadyState.Self.ClearReadyFlag(i);
                }
                break;
            case (int)Desk_Event.Event_GetDeskDataOK:
                // IsNeedFindDesk is set by ClickChangeDesk. When desk data arrives, the table is
                // reset and a request to sit at any desk is sent.
                if (IsNeedFindDesk)
                {
                    G_ChangeDeskInit();
                    ReplayChangeView.Self.ResetPlayingView();
                    MessageLogic.SendMsg_3_1(ClientMsg.MSG_SIT_ANY, 0, 0);
                    ShowPeidui();
                }
                // A separate flag for observers. It sends LastObDeskId with the sit request. If
                // both flags are set, both branches run.
                if (IsNeedFindObDesk)
                {
                    G_ChangeDeskInit();
                    ReplayChangeView.Self.ResetPlayingView();
                    MessageLogic.SendMsg_3_1(ClientMsg.MSG_SIT_OTHERANY_BUT_NOTOBONLY, 0, LastObDeskId);
                }
                break;
            case (int)Desk_Event.Event_ReturnRoom:
                ResetAll();
                break;
            case (int)Desk_Event.Event_Time:
                break;
        }
    }

    /// <summary>
    /// Returns the client to the hall. It clears the desk id and the observer flag, marks the room
    /// index and match id as -1, resets the round counters, and calls G_BeginInit(true) before
    /// switching the visible UI from table to hall.
    /// </summary>
    public void ResetAll()
    {
        Desk.Me.IsOb = false;
        Desk.Me.Deskid = 0;
        IsTuoGuan = false;
        Room.currRoomInfo.roomIndex = -1;
        Room.currRoomInfo.matchId = -1;
        Room.currRoomInfo.IsInMatch = 0;
        G_BeginInit(true);
        UIApplyDisband.Self.HideApplyUI();
        ShowUserReadyState.Self.HideDeskAllReadyUI();
        UIUserInfo.Self.Init();
        UserState.Self.Init();
        UISeatManager.Self.Init();
        TableInfo.Instace.HideSelf();
        UIFrmTop.Self.ShowUI(false);
        UIChat.Instance.ShowChatBtn(false);
        UIHall.Self.ShowHallView(true);
        GamblingSunfen.Self.ShowUI(false);
        GameJuShu = 0;
        TotalJuShu = 0;
        UIRealtimeMatch.Self.Hide();
        UIVoice.Instance.LoginOut();
        UIVoice.Instance.ClearPlayerVoices();
    }
    void ShowShiWan()
    {
    }

    public void ShowPeidui()
    {
    }
    //对内部操作 
    public void ChuPaiFromServer(byte opt, byte pai)
    {
        Debug.Log("ChuPaiFromServer opt :" + (PaiOper)opt + ",pai=" + pai);
        switch ((PaiOper)opt)
        {
            case PaiOper.OPER_CHUPAI:
                {
                    // The discard only proceeds if the hand holds the named tile and CanChupai is
                    // true; otherwise the reason is only logged.
                    Majiang mj = playerHandsPai.GetShouldDachuPai(pai);
                    if (mj)
                    {
                        if (playerHandsPai.CanChupai)
                        {
                            // Restarts the local countdown before the discard.
                            MyDaojiShi.Self.Init();
                            if (tingHuPai.Count > 0)
                            {
                                // Finds the entry whose key is the discarded tile and copies its
                                // winning tiles and counts into currHupai. For example, discarding
                                // tile 5 when tingHuPai[5] holds {3, 6} leaves currHupai as {3,
                                // 6}. The break stops the search at the single matching key.
                                foreach (byte pSourceKey in tingHuPai.Keys)
                                {
                                    if (pai == pSourceKey)
                                    {
                                        currHupai.Clear();
                                        currHupaiNum.Clear();
                                        for (int i = 0; i < tingHuPai[pSourceKey].Count; i++)
                                        {
                                            currHupai.Add(tingHuPai[pSourceKey][i]);
                                            currHupaiNum.Add(tingHuPaiNum[pSourceKey][i]);
                                        }
                                        UIHuTips.Self.ShowHuUI(true);
                                        break;
                                    }
                                }
                            }
                            UITingPai.Self.HideTing();
                            UITingPai.Self.HideUI();
                            // Seat 0 is passed because this always plays the local player's own
                            // tile.
                            DaPaiOpt(0, mj.PaiVal);
                            SoundHelper.Self.PlaySound("give", SoundType.majiangSound);
                            UIOperHelper.Self.Hide();
                            // Restores any tiles highlighted while the pointer hovered, now that
                            // the hand has changed.
                            ClearBianSeMajiangs();
                        }
                        else
                        {
                            Debug.Log("ChuPaiFromServer Error  CanChupai:" + playerHandsPai.CanChupai);
                        }

                    }
                    else
                    {
                        Debug.Log("ChuPaiFromServer Error  no pai:" + pai);
                    }

                }
                break;
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
                break;
            case PaiOper.OPER_PENG:
                UIOperHelper.Self.AutoPengClick((PaiOper)opt, pai);
                break;
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
                UIOperHelper.Self.AutoGangClick((PaiOper)opt, pai);
                break;
            case PaiOper.OPER_HU:
            case PaiOper.OPER_ZIMO:
                UIOperHelper.Self.AutoHuClick((PaiOper)opt, pai);
                break;
            case PaiOper.OPER_GUO:
                UIOperHelper.Self.AutoGuoClick((PaiOper)opt, pai);
                break;
        }
    }

    //打一张牌
    void Majiang_paiClick(Majiang mj)
    {
        if (ReplayCtrl.Self.IsReplay) { return; }
        Debug.Log("playerHandsPai.CanChupai = " + playerHandsPai.CanChupai + " ,mj.EventsEnable = " + mj.EventsEnable);
        MyDaojiShi.Self.Init();

        // Both the hand-level CanChupai switch and the tile's own EventsEnable flag must be true;
        // the TING branch of G_Oper and the hu and end-of-round paths turn EventsEnable off.
        if (playerHandsPai.CanChupai && mj.EventsEnable)
        {
            if (tingHuPai.Count > 0)
            {
                foreach (byte pSourceKey in tingHuPai.Keys)
                {
                    if (mj.PaiVal == pSourceKey)
                    {
                        currHupai.Clear();
                        currHupaiNum.Clear();
                        for (int i = 0; i < tingHuPai[pSourceKey].Count; i++)
                        {
                            currHupai.Add(tingHuPai[pSourceKey][i]);
                            currHupaiNum.Add(tingHuPaiNum[pSourceKey][i]);
                        }
                        UIHuTips.Self.ShowHuUI(true);
                        break;
                    }
                }
            }
            UITingPai.Self.HideTing();
            UITingPai.Self.HideUI();
            // Remembers the clicked tile. When the server plays for this player in a match, G_Oper
            // compares the server's tile with this value and closes the socket on a mismatch.
            // G_Qipai resets it to byte.MaxValue on every draw.
            ClientClickMJVal = mj.PaiVal;
            DaPaiOpt(0, mj.PaiVal);
            SoundHelper.Self.PlaySound("give", SoundType.majiangSound);
            UIOperHelper.Self.Hide();
            ClearBianSeMajiangs();
        }
    }

    //鼠标移入手牌
    void Majiang_paiMouseIn(Majiang mj)
    {
        mj.ISelected = true;
        playerDachupai.FindPaiChangecol(mj.PaiVal);
        playerCpgPai.FindPaiChangecol(mj.PaiVal);
        playerHandsPai.FindPaiChangecol(mj.PaiVal);

        if (mj.isCanting)
        {
            UITingPai.Self.ShowTingPaiInfo(mj,tingHuPai,tingHuPaiNum);
        }
        SoundHelper.Self.PlaySound("mouseIn", SoundType.majiangSound);
    }

    //鼠标离开手牌
    void Majiang_paiMouseOut(Majiang mj)
    {
        mj.ISelected = false;
        ClearBianSeMajiangs();
        if (mj.isCanting)
        {
            UITingPai.Self.HideUI();
        }
    }

    /// <summary>
    /// Resets the table for a new round. resetView false keeps the camera and view as they are
    /// (used when a round starts), and clearhupaiData false keeps the local ting data. The save
    /// lists, Laizi, Pizi and the coroutines are reset in every case.
    /// </summary>
    public void G_BeginInit(bool resetView = true, bool clearhupaiData = true)
    {
        //清除剩余牌动画
        if (ShowLeftPaiIEnum != null)
        {
            // The coroutines are stopped before the components are re-initialised, so a running
            // deal or reveal cannot keep writing into a freshly reset hand.
            StopCoroutine(ShowLeftPaiIEnum);
            ShowLeftPaiIEnum = null;
        }
        //游戏倒牌
        if (ShowDaoPaiIEnum != null)
        {
            StopCoroutine(ShowDaoPaiIEnum);
            ShowDaoPaiIEnum = null;
        }
        //播放发牌动画
        if (FaPaiAniIEnum != null)
        {
            StopCoroutine(FaPaiAniIEnum);
            FaPaiAniIEnum = null;
        }
        // Resets state shared through the base class, so callers such as G_GameBeginInit and
        // G_ReConnect must set CurrDeskState, Laizi, Pizi and the round numbers after this call,
        // not before.
        InitGlobalConstant();
        // UIGameSet is null-checked here, while the other singletons are used directly.
        if (null != UIGameSet.Self)
        {
            UIGameSet.Self.ShowSet(false);
        }
        if (resetView)
        {
            ReplayChangeView.Self.ResetPlayingView();
        }

        TableTranManager.Self.SetNumberVisible(false);
        CameraAni.Self.Init();
        UIChat.Instance.HideDuanyu();
        UIChat.Instance.HideExpress();
        UIHuTips.Self.ShowHuUI(false);
        UILaizi.Instance.InitLaizi();
        UILaizi.Instance.ShowLaizi(false);
        // Clears the frozen coin text and count held on MessageLogic together with the Laizi and
        // Pizi values.
        MessageLogic.frost_Coin = string.Empty;
        MessageLogic.frost_times = 0;
        Laizi = 0;
        Pizi = 0;
        mjHelper.Init();
        UIOperHelper.Self.Hide();
        ShowUserFen.Self.Init();
        GoldAniManage.Self.Init();
        TableTranManager.Self.Init();
        UIDaojishi.Self.Init();
        UITingPai.Self.Init();
        UIUserInfo.Self.HideBgLight();
        TableTranManager.Self.Init();
        UIUserInfo.Self.HideZhuangIcon();

        TouchManager.Self.Init();
        // Each tile component is re-initialised in turn so they all agree on an empty table.
        playerDeskPai.Init();
        playerHandsPai.Init();
        playerDachupai.Init();
        playerCpgPai.Init();
        playerLzPai.Init();

        // The ting data is kept only when the caller asks for that, for example when the table is
        // reset while the local player's waits are still valid.
        if (clearhupaiData)
        {
            tingHuPai.Clear();
            tingHuPaiNum.Clear();
            currHupai.Clear();
            currHupaiNum.Clear();
            canoutPai.Clear();
        }
        saveWinSeat.Clear();
        for (int i = 0; i < 4; i++)
        {
            savehandsData[i].Clear();
            savelansTypeData[i].Clear();
            savelansData[i].Clear();
        }
        MjIcon.Self.HideIcon();
        UISuanFen.Self.Init();
        UIPlayerInfoCard.Instance.HidePlayerInfiUI();
    }

    /// <summary>
    /// Used when switching desks: a full reset with view reset, plus fresh user info and a hidden
    /// table-info panel.
    /// </summary>
    public void G_ChangeDeskInit()
    {
        G_BeginInit();
        UIUserInfo.Self.Init();
        TableInfo.Instace.HideSelf();
    }

    //游戏中玩家准备
    public void G_PlayerReady(byte ret, byte playindex, byte state)
    {
        // Byte.MaxValue as the seat index means no seat to update. Only the READY state is stored
        // and displayed; other states are ignored even when the response succeeds.
        if (ret == (byte)E_ResponseCode.ResponseCode_Succeed)
        {
            if (playindex == Byte.MaxValue)
            {
                return;
            }
            if (state == (byte)MJ_PlayerState.P_STATE_READY)
            {
                Desk.Players[playindex].State = state;
                ShowUserReadyState.Self.ShowDeskReadyUI(playindex);
            }
        }
        else if (ret == (byte)E_ResponseCode.ResponseCode_ServerInHourClose)
        {
            UIMsgInfo.ShowMsgBox("[7D2F00FF]服务器即将进行维护，请您稍事休息。[-]", null, "btn_recharge_hover", "确定", GameSDK.yellowColor);
        }
    }

    //游戏初始化  参数zjPlayerIndex:本地开局庄家索引,saizi:本局骰子数值 2个,gameJuShu:当前局数,totalJuShu:总局数
    public void G_GameBeginInit(byte zjPlayerIndex, byte[] saizi, int gameJuShu, int totalJuShu, byte pizi, byte laizi)
    {
        // Passes false so the view is not reset at the start of a round. Laizi, Pizi and the round
        // numbers are assigned afterwards because G_BeginInit zeroes them.
        G_BeginInit(false);
        //本局结束后显示大结算
        CurrDeskState = (byte)MJ_DeskState.D_STATE_SEND_SCORE;
        Laizi = laizi;
        Pizi = pizi;
        GameJuShu = gameJuShu;
        TotalJuShu = totalJuShu;
        UIFrmTop.Self.BtnReturnClickState();
        UIFrmTop.Self.BtnDisbandClickState();
        // On the last round, such as round 8 of 8, a notice is shown: match players are told the
        // ranking follows, while others are told the room will be settled and dissolved.
        if (GameJuShu == TotalJuShu)
        {
            if (Room.currRoomInfo.IsInMatch == 1)
            {
                UIChat.Instance.ShowMsg("本局为本次参赛最后一局，结束后即进入结算排名");
            }
            else
            {
                UIChat.Instance.ShowMsg("本局结束后，将进行结算并解散房间");
            }
        }
        playerDeskPai.SetSaiziArr(zjPlayerIndex, saizi);
        UIMsgInfo.SetAct(false);
        ShowUserReadyState.Self.HideDeskAllReadyUI();
    }


    //游戏开始，发牌
    public void G_Begin(byte zhuangIdx, string juhao, byte[] saizi, List<byte>[] paiArr)
    {
        FaHandPaiAniEnd = false;
        louPengList.Clear();
        ZhuangIndex = zhuangIdx;
        GameJuhao = juhao;
        TableInfo.Instace.ShowMJNum(MJ_TotalNum);
        TableInfo.Instace.ShowInnings(GameJuShu, GameJuhao);
        for (int i = 0; i < 4; i++)
        {
            // coinType 0 shows each player's m_Coin0 balance, and any other value shows m_Coin1.
            long usercoin = Room.currRoomInfo.coinType == 0 ? Desk.Players[i].m_Coin0 : Desk.Players[i].m_Coin1;
            ShowUserFen.Self.SetUserCoin((byte)i, usercoin);
        }
        //游戏开始
        MessageLogic.OnGameStart();
        Self.IsShowHuFen = false;


        if (!Desk.Me.IsOb)
        {
            mjHelper.AddPai(paiArr[0]);//自动算当前牌型
        }
        //将手牌的状态设置为3D状态
        playerHandsPai.SetAllpaiTo3D();
        // Observers see every seat from the observer angle. Seated players use the default
        // rotation, except during replay, where the rotation is left as it is.
        if (Desk.Me.IsOb)//观察者调整视角
        {
            for (byte i = 0; i < 4; i++)
            {
                playerHandsPai.SetObRotaionPlayer(i);
            }
        }
        else
        {
            if (!ReplayCtrl.Self.IsReplay)
            {
                for (byte i = 0; i < 4; i++)
                {
                    playerHandsPai.SetDefaultRotaionPlayer(i);
                }
            }
        }
        for (int i = 0; i < paiArr.Length; ++i)
        {
            playerHandsPai.SetPlayerHandsPai((byte)i, paiArr[i]);
        }

        UIUserInfo.Self.ShowZhuangIcon(zhuangIdx);

        UILaizi.Instance.ShowLaizi(true);
        
        // mjHelper must know the Laizi value before the deal animation ends and the first turn is
        // checked.
        mjHelper.SetLaizi(Laizi);
        // The handle is kept so that G_BeginInit can stop the deal if the table is reset
        // mid-animation.
        FaPaiAniIEnum = playFapaiAni(zhuangIdx, saizi);
        StartCoroutine(FaPaiAniIEnum);
    }

    /// <summary>
    /// The deal timeline: the start effect, 1 s; the wall rises, 0.5 s; the wall is shown from the
    /// dealer, 1.2 s; the dice roll, 1.5 s; then three passes of 4 tiles to each seat, 0.1 s apart,
    /// and the final single tiles. It finishes by sending SendMsg_4_10, so the server learns when
    /// the animation is over.
    /// </summary>
    IEnumerator playFapaiAni(byte zhuangIdx, byte[] saizi)
    {
        EffectHelper.Self.ShowGameStartEffect();
        SoundHelper.Self.PlaySound("duijukaishi", SoundType.effectSound);
        yield return new WaitForSeconds(1f);
        playerDeskPai.PlayDeskWallAni();
        SoundHelper.Self.PlaySound("machine_raise", SoundType.deskSound);
        yield return new WaitForSeconds(0.5f);
        playerDeskPai.Show(zhuangIdx);

        yield return new WaitForSeconds(1.2f);

        //骰子
        Saizi.Self.ShowTouZi(true);
        Saizi.Self.Play(saizi[0], saizi[1], 1.5f);
        SoundHelper.Self.PlaySound("dice", SoundType.deskSound);
        yield return new WaitForSeconds(1.5f);

        // zhuangIdx is reused as the seat currently receiving tiles, so the real dealer is saved
        // first for the replay hand counts.
        byte TrueZhuangIdx = zhuangIdx;
        float aniDeltaTime = 0.1f;
        // Each of the 3 passes gives 4 tiles to hand slots (i*4)+1 onward, that is 1-4, 5-8 and
        // 9-12, so every dealt seat ends with 12 tiles before the final draw.
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // 两人版默认两人进行发牌
                if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2 && j%2 != 0)
                {
                    continue;
                }


                //亮掉其他牌堆中最上面的牌
                playerDeskPai.Fapai(4, true, true);
                //发牌，每次4张
                playerHandsPai.Fapai(zhuangIdx, (byte)((i * 4) + 1), 4);
                // With four players this takes 48 tiles in the passes. With two players it takes
                // 24.
                MJ_TotalNum -= 4;
                TableInfo.Instace.ShowMJNum(MJ_TotalNum);   //减去已发排
                //切换发牌玩家
                if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2)
                {
                    zhuangIdx = (byte)(2 - zhuangIdx);
                }
                else
                {
                    zhuangIdx = (byte)((zhuangIdx + 1) % 4);
                }
                
                yield return new WaitForSeconds(aniDeltaTime);
            }
        }

        //最后发的两张
        playerDeskPai.Fapai(0);
        if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2)
        {
            playerDeskPai.Fapai(1);
        }
        else
        {
            playerDeskPai.Fapai(3);
        }
        // The dealer takes two more tiles, into slot 13 and slot 0, giving 14. Every other seat
        // then takes one into slot 13, giving 13. With four players the total dealt is 48 + 2 + 3
        // = 53, and with two players it is 24 + 2 + 1 = 27.
        MJ_TotalNum -= 2;
        TableInfo.Instace.ShowMJNum(MJ_TotalNum)   ;//减去已发排
        playerHandsPai.Fapai(zhuangIdx, 13, 1);
        playerHandsPai.Fapai(zhuangIdx, 0, 1);
        int otherPlayerNum = 3;
        if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2)
        {
            zhuangIdx = (byte)(2 - zhuangIdx);
            otherPlayerNum = 1;
        }
        else
        {
            zhuangIdx = (byte)((zhuangIdx + 1) % 4);
        }
        
        yield return new WaitForSeconds(aniDeltaTime);
        // otherPlayerNum is 3 for four seats and 1 for two seats. Because the two-player count is
        // 1, the (zhuangIdx + 1) % 4 step after it is never used to deal.
        for (int i = 0; i < otherPlayerNum; i++)
        {
            playerDeskPai.Fapai(1, true, true);
            playerHandsPai.Fapai(zhuangIdx, 13, 1);
            MJ_TotalNum -= 1;//减去已发排
            TableInfo.Instace.ShowMJNum(MJ_TotalNum);
            zhuangIdx = (byte)((zhuangIdx + 1) % 4);
            yield return new WaitForSeconds(aniDeltaTime);
        }

        // A replay shows 14 tiles for the saved real dealer and 13 for every other seat. It then
        // hands control back to ReplayCtrl instead of flipping the Laizi tile itself.
        if (ReplayCtrl.Self.IsReplay)
        {
            byte[] handsCount = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                if (i == TrueZhuangIdx)
                {
                    handsCount[i] = 14;
                }
                else
                {
                    handsCount[i] = 13;
                }
            }
            playerHandsPai.RecShowHands(handsCount);
            ReplayCtrl.Self.SetReplayState(ReplayState.State_Wait, ReplayState.State_Sort);
        }
        else
        {
            // Outside replay, the Pizi/Laizi tile is flipped on the wall. A seated player's hand
            // is then marked and sorted after 0.5 s, and only then is FaHandPaiAniEnd set.
            playerDeskPai.FanLaiziPi(0,Pizi,Laizi);
            if (!Desk.Me.IsOb)
            {
                yield return new WaitForSeconds(0.5f);
                playerHandsPai.SetLaiziFlg(0,Laizi,Pizi);
                playerHandsPai.SortHandsPai(0, false);
                FaHandPaiAniEnd = true;
                // If G_Qipai arrived while the deal was still running, it set DelayShowHu instead
                // of showing buttons; the deferred buttons are shown here.
                if (DelayShowHu)
                {
                    DelayShowHu = false;
                    Saizi.Self.ShowTouZi(false);
                    TableTranManager.Self.SetNumberVisible(true);
                    UIOperHelper.Self.ShowMyOperBtns(false);
                }
            }
        }
        if (Desk.Me.IsOb)
        {
            ReplayChangeView.Self.ShowOrHide(true);
        }


        //发牌动画播出之后发送给服务器
        GameMsg.Self.SendMsg_4_10();
    }
    //翻癞子皮
    public void G_Fanlaizi(byte pizi, byte laizi)
    {
        if (ReplayCtrl.Self.IsReplay)
        {
            playerDeskPai.FanLaiziPi(0, pizi, laizi);
            for (int i = 0; i < 4; ++i)
            {
                playerHandsPai.SetLaiziFlg((byte)i, laizi, pizi);
                playerHandsPai.SortHandsPai((byte)i, false);
            }
        }
        else
        {
            UILaizi.Instance.ShowLaizi(true);
            playerDeskPai.CheckLaizi(laizi, pizi);
        }

    }

    //结算分数
    public void GangCheckOut(PaiOper opt, byte winPlayerindex, long wincoin, long wintax, long winallcoin, List<byte> lostPlayerIndexs,
        List<long> lostCoin, List<long> lostAllCoin)
    {
        ShowUserFen.Self.ShowOper(opt, winPlayerindex, wincoin, wintax, lostPlayerIndexs, lostCoin);
    }

    //设置玩家状态的UI
    public void G_SetUserStateUI(byte playerindex, byte state)
    {
        if (state == (byte)MJ_PlayerState.P_STATE_EXIT)
        {
            if (playerindex != 0 && Desk.Players[0].State == (byte)MJ_PlayerState.P_STATE_READY && !Desk.Me.IsOb)
            {
                if (!IsShowQuitMsg)
                {
                    IsShowQuitMsg = true;
                }
            }
            else if (Desk.Me.IsOb || playerindex != 0)
            {
                UIUserInfo.Self.SetUserInfoExitInReplay(playerindex);
            }
        }
        else if (state != (byte)MJ_PlayerState.P_STATE_OB)
        {
            UserState.Self.ShowUserStateUI(playerindex, state);
        }
    }

    //左上角显示，开始游戏，牌局剩余牌数，玩家
    public void G_Qipai(byte playerIndex, PaiOper oper, byte pai, byte leftnum, byte huflag = 0)
    {
        // byte.MaxValue means the local player has not clicked a tile since this draw, which turns
        // off G_Oper's check that the click matches the server's discard.
        ClientClickMJVal = byte.MaxValue;
        IsWallEnd = (leftnum <= 0);
        UIDaojishi.Self.StartOptTimer(playerIndex, CaoZuoTime, oper);
        TableTranManager.Self.ShowOper(playerIndex);
        TableInfo.Instace.ShowMJNum(leftnum);
        // pai 0 carries no tile. If the deal animation is still running, DelayShowHu is set so
        // that the coroutine shows the buttons later.
        if(pai == 0)
        {
            DelayShowHu = !FaHandPaiAniEnd;
            Saizi.Self.ShowTouZi(false);
            if (!Desk.Me.IsOb && !ReplayCtrl.Self.IsReplay)
            {
                Debug.Log("checkHandsPai:piz= " +Pizi+",laizi= "+Laizi);
                // A seated live client that still has Laizi or Pizi at 0 cannot judge its own
                // hand, so the connection is closed instead of going on.
                if (Pizi == 0 || Laizi == 0)
                {
                    // 出问题断开链接
                    MessageLogic.CloseSocket();
                    return;
                }
                playerDeskPai.CheckLaizi(Laizi, Pizi, 3f);
                //重新开启所有手牌的点击事件
                for (int i = 0; i < playerHandsPai.MyPaiArr.Count; ++i)
                {
                    Majiang mj = playerHandsPai.MyPaiArr[i];
                    mj.EventsEnable = true;
                }
            }
        }
        if (pai != 0)
        {
            // Only a seated local draw updates mjHelper, and it also registers the tile as Laizi
            // when it matches the Laizi value.
            if (playerIndex == 0 && !Desk.Me.IsOb)
            {
                louPengList.Clear();
                // 加入手牌标记
                mjHelper.AddPai(oper, pai);
                if (pai == Laizi)
                {
                    mjHelper.AddLai(pai);
                }
                MyDaojiShi.Self.StartMyDaojs(CaoZuoTime);

                UIOperHelper.Self.Hide();
                UIHuTips.Self.ShowHuUI(false);
            }
            // Gang and BUHUA draws call the wall's Fapai with false as its second argument, while
            // ordinary and HAIDILAO draws pass true. Any other oper value draws nothing onto the
            // hand.
            switch (oper)
            {
                case PaiOper.OPER_MGANG:
                case PaiOper.OPER_BGANG:
                case PaiOper.OPER_AGANG:
                case PaiOper.OPER_LAIZIG:
                case PaiOper.OPER_BUHUA:
                    playerDeskPai.Fapai(1, false, true);
                    playerHandsPai.Qipai(playerIndex, oper, pai, IsWallEnd, huflag);
                    break;
                case PaiOper.OPER_HAIDILAO:
                case PaiOper.OPER_NULL:
                    playerDeskPai.Fapai(1, true, true);
                    playerHandsPai.Qipai(playerIndex, oper, pai, IsWallEnd,huflag);
                    break;
            }
        }

        // After a pai-0 turn start, the seated live player's operations are checked against hand
        // slot 0, unless the player is in tuoguan. The buttons appear at once only if the deal
        // animation has already ended.
        if (playerIndex == 0 && !Desk.Me.IsOb && pai == 0 && !ReplayCtrl.Self.IsReplay)//发牌后检测操作
        {
            if(IsTuoGuan)
            {
                return;
            }

            MyDaojiShi.Self.StartMyDaojs(CaoZuoTime);
            //自动检测当前的操作，摸到牌之后。
            mjHelper.CheckOperQiPai(oper, playerIndex, playerHandsPai.MyPaiArr[0].PaiVal, IsWallEnd,huflag);
            if (FaHandPaiAniEnd)
            {
                UIOperHelper.Self.ShowMyOperBtns(false);
            }
        }
    }
    //operType:3：打牌 ，pai:牌值
    public void G_Oper(byte playerIndex, byte chupaiIndex, byte pzType, PaiOper oper, byte pai, List<byte> OtherHuPlayer = null)
    {
        if (playerIndex == 0 && !Desk.Me.IsOb && !ReplayCtrl.Self.IsReplay)
        {
            mjHelper.Oper(oper, pai, pzType);

            if (pai == Laizi)
            {
                mjHelper.RemoveLai(pai);
            }
        }
        TableTranManager.Self.ShowOper(playerIndex);
        EffectHelper.Self.ShowOperEffect(playerIndex, oper);
        if (OtherHuPlayer != null && OtherHuPlayer.Count > 0)
        {
            for (int i = 0; i < OtherHuPlayer.Count; i++)
            {
                EffectHelper.Self.ShowOperEffect(OtherHuPlayer[i], oper);
            }
        }
        SoundHelper.Self.OperPaiSound(playerIndex, oper, pai);
        // In a match under tuoguan, the server plays the local player's tiles. A mismatch between
        // that discard and a tile the player clicked since the last draw closes the connection.
        bool IsDachuByServer = (Room.currRoomInfo.IsInMatch == 1 && IsTuoGuan);
        if (IsDachuByServer && playerIndex == 0 && !Desk.Me.IsOb && !ReplayCtrl.Self.IsReplay)
        {
            if (oper == PaiOper.OPER_CHUPAI || oper == PaiOper.OPER_LAIZIG)
            {
                if (ClientClickMJVal != byte.MaxValue)
                {
                    if (ClientClickMJVal != pai)
                    {
                        MessageLogic.CloseSocket();
                    }
                }
            }
        }

        switch (oper)
        {
            case PaiOper.OPER_CHUPAI:
                UIDaojishi.Self.StartOptTimer(playerIndex, CaoZuoTime, oper);
                playerDachupai.AddObDachuIndex(playerIndex);
                // The local player's own discard has already been animated when it was clicked. So
                // the move is only replayed here for other seats, replays, observers, or a discard
                // the server made for the player.
                if (playerIndex != 0 || ReplayCtrl.Self.IsReplay || Desk.Me.IsOb || IsDachuByServer)
                {
                    DaPaiOpt(playerIndex, pai, IsDachuByServer);
                }
                break;
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
            case PaiOper.OPER_PENG:
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
            case PaiOper.OPER_QIANGGANG:
                CpgOpt(playerIndex, chupaiIndex, pzType, oper, pai, IsDachuByServer);
                break;
            case PaiOper.OPER_BUHUA:
                StartCoroutine(playLzgangAni(playerIndex, pzType, oper, pai));
                break;
            case PaiOper.OPER_TING://听牌时候打出的牌
                UIDaojishi.Self.StartOptTimer(playerIndex, CaoZuoTime, oper);
                // After the local player declares ting, every hand tile is greyed out and locked,
                // and the TING discard is then shown like an ordinary discard.
                if (playerIndex == 0 && !Desk.Me.IsOb && !ReplayCtrl.Self.IsReplay)
                {
                    //听牌打的牌改变颜色
                    for (int i = 0; i < playerHandsPai.MyPaiArr.Count; i++)
                    {
                        Majiang m = playerHandsPai.MyPaiArr[i];
                        m.ISelected = false;
                        m.EventsEnable = false;
                        m.ChangeColor(new Color32(72, 72, 72, 255));
                    }
                }
                playerDachupai.AddObDachuIndex(playerIndex);
                if (playerIndex != 0 || ReplayCtrl.Self.IsReplay || Desk.Me.IsOb || IsDachuByServer)
                {
                    DaPaiOpt(playerIndex, pai, IsDachuByServer);
                }
                break;
            case PaiOper.OPER_JIABEI:
                break;
            case PaiOper.OPER_QIANGGANGHU:
            case PaiOper.OPER_YINGLAIYOU:
            case PaiOper.OPER_RUANLAIYOU:
            case PaiOper.OPER_YINGZIMO:
            case PaiOper.OPER_RUANZIMO:

                // Any hu: the hint panels are closed, the local tiles are locked and turned to 3D
                // without their shine, highlights are cleared, and PlayerHu shows the winning
                // hand.
                UIHuTips.Self.ShowHuUI(false);
                UITingPai.Self.HideUI();
                for (int i = 0; i < playerHandsPai.MyPaiArr.Count; ++i)
                {
                    Majiang mj = playerHandsPai.MyPaiArr[i];
                    mj.EventsEnable = false;
                    if (mj.Visible)
                    {
                        mj.To3D = true;
                        mj.PlayShaoguang = false;
                    }
                }
                ClearBianSeMajiangs();
                UIOperHelper.Self.Hide();
                playerHandsPai.PlayerHu(playerIndex, chupaiIndex, pai, oper);
                break;
            case PaiOper.OPER_ZHAHU:
                ClearBianSeMajiangs();
                break;
        }
    }

    /// <summary>
    /// Moves a discarded tile from a hand to the discard area. When the server plays for the local
    /// player and CanChupai is already false, nothing happens. The hand index returned by Chupai is
    /// passed to SortHandsPai, so the sort knows which slot was emptied; an observer's sort is
    /// passed false.
    /// </summary>
    void DaPaiOpt(byte playerIndex, byte val, bool IsDachuByServer = false)
    {
        if (playerIndex == 0)
        {
            if (IsDachuByServer)
            {
                if (!playerHandsPai.CanChupai)
                {
                    return;
                }
            }
            
        }
        int deleteIndex = playerHandsPai.Chupai(playerIndex, val);
        playerDachupai.Chupai(playerIndex, val, IsDachuByServer);
        playerHandsPai.SortHandsPai(playerIndex, !Desk.Me.IsOb, deleteIndex);
    }

    //把表明是皮子的牌放到玩家打出牌区域里（没有排序）
    public void DachuPiziPai(byte playerindex, Majiang LaiziPi)
    {
        playerDachupai.ChuPizi(playerindex,LaiziPi);
    }

    /// <summary>
    /// Shows a meld. A Laizi gang moves the tile to the Laizi row, while every other kind is hidden
    /// from the hand and shown in the melds. PENG, MGANG and the one-tile PIZI kind also mark the
    /// discarder's claimed tile.
    /// </summary>
    void CpgOpt(byte playerIndex, byte chupaiIndex, byte pzType, PaiOper oper, byte pai, bool IsDachuByServer = false)
    {
        if (playerIndex == 0)
        {
            UIHuTips.Self.ShowHuUI(false);
        }
        if (oper == PaiOper.OPER_LAIZIG)
        {
            if (ReplayCtrl.Self.IsReplay)
            {
                // Replay removes the Laizi tile with Chupai, whereas live play hides it with
                // HideOperPai and passes the server-discard flag.
                int deleteIndex = playerHandsPai.Chupai(playerIndex, pai);
                playerLzPai.ShowLaizi(playerIndex, pai);
            }
            else
            {
                playerHandsPai.HideOperPai(playerIndex, pzType, oper, pai, IsDachuByServer);
                playerLzPai.ShowLaizi(playerIndex, pai);
            }
        }
        else
        {
            playerHandsPai.HideOperPai(playerIndex, pzType, oper, pai);
            playerCpgPai.ShowOper(playerIndex, chupaiIndex, oper, pai, byte.MaxValue);
            if (oper == PaiOper.OPER_PIZI && pzType == (byte)PaiKindType.KIND_PZ_1FT)
            {
                //皮子
                MjIcon.Self.HideIcon();
                playerDachupai.SetChuPaiIndex(chupaiIndex);
            }
            else if (oper == PaiOper.OPER_PENG || oper == PaiOper.OPER_MGANG)
            {
                //碰或者明杠，上一家打的牌需要标记
                MjIcon.Self.HideIcon();
                playerDachupai.SetChuPaiIndex(chupaiIndex);
            }
        }
        // After a peng or pizi, if the local player may discard but slot 0 is hidden, the last
        // visible tile is moved into slot 0. For example, with slots 1-10 visible, slot 10 is
        // hidden and its value, with its Laizi and Pizi marks, goes to slot 0 as a 2D tile.
        if (playerIndex == 0 && !Desk.Me.IsOb)
        {
            //碰或者皮子 打出 手牌最后一张改为
            if (oper == PaiOper.OPER_PENG || oper == PaiOper.OPER_PIZI)
            {
                List<Majiang> playerMjArr = playerHandsPai.MyPaiArr;
                Debug.Log("firstVisible=" + playerMjArr[0].Visible + ",canOut=" + playerHandsPai.CanChupai);
                if (playerHandsPai.CanChupai && !playerMjArr[0].Visible)
                {
                    //允许手牌出牌并且没张牌不可见的
                    byte lastMjVal = byte.MaxValue;
                    // The loop stops before index 0, so slot 0 is never its own source. lastMjVal
                    // stays byte.MaxValue when no other tile is visible, and then slot 0 is left
                    // unchanged.
                    for (int i = playerMjArr.Count - 1; i > 0; i--)
                    {
                        if (playerMjArr[i].Visible)
                        {
                            lastMjVal = playerMjArr[i].PaiVal;
                            playerMjArr[i].Visible = false;
                            break;
                        }
                    }
                    //2D手牌显示3D的假牌
                    Debug.Log("lastMjVal=" + lastMjVal);
                    if (lastMjVal != byte.MaxValue)
                    {
                        // The != 0 guards stop an unset Laizi or Pizi from matching a tile value.
                        bool isPiZi = Pizi != 0 && lastMjVal == Pizi;
                        bool isLaiZi = Laizi != 0 && lastMjVal == Laizi;
                        playerMjArr[0].isLaizi = isLaiZi;
                        playerMjArr[0].IsShowPiziFlag = isPiZi;
                        playerMjArr[0].PaiVal = lastMjVal;
                        playerMjArr[0].To2D = true;
                    }
                }
            }
        }
        playerHandsPai.SortHandsPai(playerIndex, false);

        // Only chi, peng and pizi restart the turn timer here; the gang kinds do not.
        if (oper == PaiOper.OPER_CHI_L || oper == PaiOper.OPER_CHI_M || oper == PaiOper.OPER_CHI_R || oper == PaiOper.OPER_PENG || oper == PaiOper.OPER_PIZI)
        {
            UIDaojishi.Self.StartOptTimer(playerIndex, CaoZuoTime, oper);
        }

        if (Desk.Me.IsOb)
        {
            //观察者 操作 不做牌 逻辑计算
            return;
        }
        // After the local player's chi, peng or pizi, the hand is rechecked without allowing a hu,
        // and the ting hint is shown from canoutPai.
        if (playerIndex == 0)
        {

            if (oper == PaiOper.OPER_CHI_L || oper == PaiOper.OPER_CHI_M || oper == PaiOper.OPER_CHI_R || oper == PaiOper.OPER_PENG || oper == PaiOper.OPER_PIZI)
            {
                mjHelper.CheckOperNoHu(playerIndex, pai, IsWallEnd);
                UIOperHelper.Self.ShowMyOperBtns(false);//隐藏操作按钮
                UITingPai.Self.ShowTingPai(canoutPai);
                MyDaojiShi.Self.StartMyDaojs(CaoZuoTime);
            }
        }
    }

    //打倒服务器传过来的牌
    public void PlayXZDaoPai(byte type, List<byte> WinSeat, List<List<byte>> handpai, List<byte> Winhupai, List<byte> LoseSeat, List<List<byte>> Losehandpai, List<long> hutype, List<long> winCoin,List<long> winTax,List<long> lostCoin, List<long> winAllCoin, List<long> lostAllCoin)
    {
        ShowDaoPaiIEnum = XZDaoPaiAni(type, WinSeat,handpai, Winhupai, LoseSeat, Losehandpai, hutype, winCoin, winTax, lostCoin, winAllCoin, lostAllCoin);
        StartCoroutine(ShowDaoPaiIEnum);
        
    }

    /// <summary>
    /// Reveals the end-of-round hands. The lists are parallel by index: WinSeat[i] owns
    /// winhandpai[i], Winhupai[i] and hutype[i], and the same goes for LoseSeat and Losehandpai. It
    /// ends by sending SendMsg_4_16 with type.
    /// </summary>
    IEnumerator XZDaoPaiAni(byte type, List<byte> WinSeat, List<List<byte>> winhandpai, List<byte> Winhupai, List<byte> LoseSeat, List<List<byte>> Losehandpai, List<long> hutype, List<long> winCoin, List<long> winTax,List<long>lostCoin, List<long> winAllCoin, List<long> lostAllCoin)
    {
        // When IsWaitAniEnd is set, seats 1-3 are re-sorted and 1.1 s passes before anything is
        // revealed.
        if (IsWaitAniEnd)
        {
            for (byte i = 1; i < 4; i++)
            {
                playerHandsPai.SortHandsPai(i, false);
            }
            yield return new WaitForSeconds(1.1f);
        }
        for (int i = 0; i < WinSeat.Count; i++)
        {
            //自摸或者接炮状态
            if ((hutype[i] & 16L) > 0 || (hutype[i] & 128L) > 0 || (hutype[i] & 2L) > 0)
            {
                for (int j = 0; j < winhandpai[i].Count; j++)
                {
                    if (Winhupai[i] == winhandpai[i][j])
                    {
                        winhandpai[i].Remove(winhandpai[i][j]);//在倒出来的牌中把赢牌移除
                        break;
                    }
                }
            }
            // The seated local player's own hand already holds the real tiles, so slots 1-13 are
            // rewritten only for other seats or when observing. Slots beyond the list length are
            // hidden.
            if (WinSeat[i] != 0 || Desk.Me.IsOb)
            {
                int n = 0;
                for (int j = 1; j < 14; j++)
                {
                    if (n < winhandpai[i].Count)//倒出来的牌赋值到玩家手牌里
                    {
                        playerHandsPai.GetHandsPai(WinSeat[i], (byte)j).PaiVal = winhandpai[i][n];//手牌的PaiVal改变
                        playerHandsPai.GetHandsPai(WinSeat[i], (byte)j).Visible = true;
                        n++;
                    }
                    else
                    {
                        playerHandsPai.GetHandsPai(WinSeat[i], (byte)j).Visible = false;
                    }
                }
                playerHandsPai.SortHandsPai(WinSeat[i], false);
            }
            playerHandsPai.GetHandsPai(WinSeat[i], 0).PaiVal = Winhupai[i];
            playerHandsPai.GetHandsPai(WinSeat[i], 0).Visible = true;
        }

        yield return new WaitForSeconds(0.1f);

        // The camera is flagged as moving while each winner's hand falls, 0.7 s per winner.
        CameraAni.Self.IsCameraMoving = true;
        for (int i = 0; i < WinSeat.Count; i++)
        {
            if (WinSeat[i] == 0 && !Desk.Me.IsOb)
            {
                //关闭所有2D牌的操作
                for (int j = 0; j < playerHandsPai.MyPaiArr.Count; j++)
                {
                    Majiang mj = playerHandsPai.MyPaiArr[j];
                    mj.EventsEnable = false;
                    if (mj.Visible)
                    {
                        mj.To3D = true;
                    }
                }
                ClearBianSeMajiangs();
            }

            playerHandsPai.playhuDaoPaiAnim(WinSeat[i]);
            yield return new WaitForSeconds(0.7f);
                
        }
        CameraAni.Self.IsCameraMoving = false;

        yield return new WaitForSeconds(0.5f);

        ShowUserFen.Self.ShowXZOper(WinSeat, winCoin, winTax,LoseSeat, lostCoin);
        SoundHelper.Self.PlaySound("dice", SoundType.deskSound);

        // Losing hands are revealed only for the LosePut and LoseShow types. They are filled the
        // same way as the winners' hands, and then all of them fall together after 1.2 s.
        if (type == (byte)XzDDaoType.XZDD_LosePut || type == (byte)XzDDaoType.XZDD_LoseShow)
        {
            for (int i = 0; i < LoseSeat.Count; i++)
            {
                if (LoseSeat[i] != 0 || Desk.Me.IsOb)
                {
                    int n = 0;
                    for (int j = 1; j < 14; j++)
                    {
                        if (Losehandpai[i].Count > n)
                        {
                            playerHandsPai.GetHandsPai(LoseSeat[i], (byte)j).PaiVal = Losehandpai[i][n];
                            playerHandsPai.GetHandsPai(LoseSeat[i], (byte)j).Visible = true;
                            n++;
                        }
                        else
                        {
                            playerHandsPai.GetHandsPai(LoseSeat[i], (byte)j).Visible = false;
                        }
                    }
                    playerHandsPai.SortHandsPai(LoseSeat[i], false);
                }
            }
            yield return new WaitForSeconds(1.2f);
            for (int i = 0; i < LoseSeat.Count; i++)
            {
                if (LoseSeat[i] == 0 && !Desk.Me.IsOb)
                {
                    //关闭所有2D牌的操作
                    for (int j = 0; j < playerHandsPai.MyPaiArr.Count; j++)
                    {
                        Majiang mj = playerHandsPai.MyPaiArr[j];
                        mj.EventsEnable = false;
                        if (mj.Visible)
                        {
                            mj.To3D = true;
                        }
                    }
                    ClearBianSeMajiangs();
                }
                playerHandsPai.playhuDaoPaiAnim(LoseSeat[i]);
            }
        }
        yield return new WaitForSeconds(1.2f);
        //请求下一局或者直接去大结算
        GameMsg.Self.SendMsg_4_16(type);
    }
    //显示剩余牌
    public void ShowLeftpai(List<byte> leftpai, byte chupaiIndex)
    {
        ShowLeftPaiIEnum = G_SetLeftChuPai(leftpai, chupaiIndex);
        StartCoroutine(ShowLeftPaiIEnum);
    }

    IEnumerator G_SetLeftChuPai(List<byte> leftpai, byte chuIndex)
    {
        // The reveal starts at the given seat and moves one seat on for each tile, so the fifth
        // tile returns to the first seat; the two-player layout alternates between seats 0 and 2.
        byte index = chuIndex;//明牌的列表的第一个玩家的chuIndex
        for (int i = 0; i < leftpai.Count; ++i)
        {
            playerDeskPai.Fapai(1, true, false);
            playerDachupai.ShowLeftChuPai(index, leftpai[i]);
            // 0.04 s per tile, so 10 leftover tiles take about 0.4 s before the server is told the
            // reveal has finished.
            yield return new WaitForSeconds(0.04f);
            index = (byte)(Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2 ? 2 - index : (index + 1) % 4);
        }
        GameMsg.Self.SendMsg_4_49();

        // In replay, ReplayCtrl is told to wait and then go to scoring.
        if (ReplayCtrl.Self.IsReplay)
        {
            ReplayCtrl.Self.SetReplayState(ReplayState.State_Wait, ReplayState.State_Suanfen);
        }
    }
    //断线重新连接 playerindex = 0
    public void G_ReConnect(List<List<byte>> winpai, List<byte> hu_pai, List<long> hupaiType, List<byte> winIndexList, List<byte> dianpaosite, byte[] hands, List<byte> mypai,
                            byte leftNum, byte zhuangidx, byte[] saizi, byte pizi, List<byte> laiziArr, List<byte> gangArr, int caifu,
                            List<byte[]> dachuArr,
                            byte waitfor, long[] totalCoin, List<byte> tingList, byte currOptSiteId, byte currPizigState, byte currDeskState, List<byte> offlinePlayer,byte huflag,byte leftOptTime)
    {
        int dachuLen = dachuArr.Count;
        int gangNum = 0;
        CurrDeskState = currDeskState;
        UISeatManager.Self.ResetSeatRotation();
        TableTranManager.Self.SetSeatViewInStart();

        //游戏中，断线玩家
        for (byte k = 0; k < offlinePlayer.Count; k++)
        {
            G_SetUserStateUI(offlinePlayer[k], (byte)MJ_PlayerState.P_STATE_OFFLINE);
        }

        // A desk in the STAY state only restores the top buttons; nothing else is rebuilt.
        if (currDeskState == (byte)MJ_DeskState.D_STATE_STAY)
        {
            UIFrmTop.Self.RecSetBtnState();
            return;
        }
        // Between WAIT_READY_ALL and SYNC, both ends excluded, the round is under way, so the
        // ready markers are hidden.
        if (currDeskState > (byte)MJ_DeskState.D_STATE_WAIT_READY_ALL && currDeskState < (byte)MJ_DeskState.D_STATE_SYNC)
        {
            //准备
            ShowUserReadyState.Self.HideDeskAllReadyUI();
        }
        UIFrmTop.Self.BtnReturnClickState();
        UIFrmTop.Self.BtnDisbandClickState();
        // The Laizi value is taken from the first entry of laiziArr, so the list must not be
        // empty.
        Laizi = laiziArr[0];
        Pizi = pizi;
        MessageLogic.OnGameStart();
        Self.IsShowHuFen = false;

        Saizi.Self.ShowTouZi(false);
        UIUserInfo.Self.ShowZhuangIcon(zhuangidx);

        List<int>[] playerPengIdx = new List<int>[4];
        List<int>[] playerGangIdx = new List<int>[4];             //吃碰杠对应打出牌的索引
        List<byte>[] playerPengArr = new List<byte>[4];           //吃碰杠的出牌玩家
        List<byte>[] playerDachuArr = new List<byte>[4];          //玩家打出的牌
        List<byte>[] playerBuhuaArr = new List<byte>[4];          //玩家补花
        List<byte>[] playerLastPaiArr = new List<byte>[4];        //玩家吃碰杠的上一家打的牌
        List<PaiOper>[] playerCPGOperArr = new List<PaiOper>[4];  //玩家吃碰杠操作
        List<byte>[] playerLaiziGangArr = new List<byte>[4];      //玩家赖子杠
        for (int i = 0; i < 4; i++)
        {
            playerPengIdx[i] = new List<int>();
            playerGangIdx[i] = new List<int>();
            playerPengArr[i] = new List<byte>();
            playerDachuArr[i] = new List<byte>();
            playerBuhuaArr[i] = new List<byte>();
            playerLastPaiArr[i] = new List<byte>();
            playerCPGOperArr[i] = new List<PaiOper>();
            playerLaiziGangArr[i] = new List<byte>();
        }
        // playerTrueside[site] gives the local seat index for a server site, for all four sites.
        byte[] playerTrueside = new byte[4];
        for (int i = 0; i < 4; i++)
        {
            playerTrueside[i] = Desk.GetPlayerIndexBySiteId((byte)i);
        }
        int tmpPiziPos = playerDeskPai.GetPiziPosIndex(zhuangidx, saizi);
        for (int i = 0; i < dachuLen; i++)
        {
            Debug.Log(" server all dachuArr:i=" + i + ",tmpIndex=" + playerTrueside[dachuArr[i][1]] + ",chuIndex=" + playerTrueside[dachuArr[i][3]] + ",tmpPai=" + dachuArr[i][2] + ",tmpOper=" + (PaiOper)dachuArr[i][0]);
            if (dachuArr[i][0] > 0)
            {
                PaiOper tmpOper = (PaiOper)dachuArr[i][0];
                byte tmpIndex = playerTrueside[dachuArr[i][1]];
                byte tmpPai = dachuArr[i][2];
                byte chuIndex = playerTrueside[dachuArr[i][3]];

                // The first history record is always placed at the wall position of the Pizi tile,
                // tmpPiziPos, whatever site it names.
                if (i == 0)
                {
                    tmpIndex = (byte)tmpPiziPos;
                    chuIndex = (byte)tmpPiziPos;
                }
                switch (tmpOper)
                {
                    case PaiOper.OPER_CHUPAI:
                    case PaiOper.OPER_TING:
                        {
                            playerDachuArr[tmpIndex].Add(tmpPai);
                        }
                        break;
                    case PaiOper.OPER_CHI_L:
                    case PaiOper.OPER_CHI_M:
                    case PaiOper.OPER_CHI_R:
                    // For chi or peng, the two following records carry the meld owner's site and
                    // tiles, and the smallest of the three tile values is stored. For example,
                    // tiles 6, 4, 5 store 4. The gang index points at the last tile in the
                    // discarder's list, which is the tile that was claimed.
                    case PaiOper.OPER_PENG:
                        {
                            byte capLoseSite = playerTrueside[dachuArr[i + 1][1]];
                            byte lastPaiMin = tmpPai;
                            if (dachuArr[i + 1][2] < lastPaiMin)
                            {
                                lastPaiMin = dachuArr[i + 1][2];
                            }
                            if (dachuArr[i + 2][2] < lastPaiMin)
                            {
                                lastPaiMin = dachuArr[i + 2][2];
                            }
                            playerCPGOperArr[capLoseSite].Add(tmpOper);
                            playerLastPaiArr[capLoseSite].Add(lastPaiMin);
                            dachuArr[i + 1][0] = 0;
                            dachuArr[i + 2][0] = 0;
                            playerGangIdx[capLoseSite].Add(playerDachuArr[tmpIndex].Count - 1);
                            playerPengArr[capLoseSite].Add(chuIndex);
                        }
                        break;
                    // A melded gang consumes three following records, and its owner is taken from
                    // the first of them.
                    case PaiOper.OPER_MGANG:
                        {
                            byte capLoseSite = playerTrueside[dachuArr[i + 1][1]];
                            playerCPGOperArr[capLoseSite].Add(tmpOper);
                            playerLastPaiArr[capLoseSite].Add(tmpPai);
                            dachuArr[i + 1][0] = 0;
                            dachuArr[i + 2][0] = 0;
                            dachuArr[i + 3][0] = 0;
                            gangNum++;
                            playerGangIdx[capLoseSite].Add(playerDachuArr[tmpIndex].Count - 1);
                            playerPengArr[capLoseSite].Add(chuIndex);
                        }
                        break;
                    // An added gang keeps an index into the player's own discards only when the
                    // next record is a discard. Otherwise the index is -1, as for QIANGGANG.
                    case PaiOper.OPER_BGANG:
                        {
                            playerCPGOperArr[tmpIndex].Add(tmpOper);
                            playerLastPaiArr[tmpIndex].Add(tmpPai);
                            int bGangIndex = -1;
                            if (i + 1 < dachuLen && dachuArr[i + 1][0] == (byte)PaiOper.OPER_CHUPAI)
                            {
                                bGangIndex = playerDachuArr[tmpIndex].Count;
                            }
                            playerGangIdx[tmpIndex].Add(bGangIndex);
                            playerPengArr[tmpIndex].Add(0);
                            gangNum++;
                        }
                        break;
                    case PaiOper.OPER_QIANGGANG:
                        {
                            playerCPGOperArr[tmpIndex].Add(tmpOper);
                            playerLastPaiArr[tmpIndex].Add(tmpPai);
                            playerGangIdx[tmpIndex].Add(-1);
                            playerPengArr[tmpIndex].Add(0);
                            gangNum++;
                        }
                        break;
                    // A concealed gang consumes three records, and its discard index depends on
                    // whether the fourth record after it is a discard.
                    case PaiOper.OPER_AGANG:
                        {
                            playerCPGOperArr[tmpIndex].Add(tmpOper);
                            playerLastPaiArr[tmpIndex].Add(tmpPai);
                            playerPengArr[tmpIndex].Add(0);
                            dachuArr[i + 1][0] = 0;
                            dachuArr[i + 2][0] = 0;
                            dachuArr[i + 3][0] = 0;
                            int agangIndex = -1;
                            if (i + 4 < dachuLen && dachuArr[i + 4][0] == (byte)PaiOper.OPER_CHUPAI)
                            {
                                agangIndex = playerDachuArr[tmpIndex].Count;
                            }
                            playerGangIdx[tmpIndex].Add(agangIndex);
                            gangNum++;
                        }
                        break;
                    // BUHUA, LAIZIG and PIZI all add to gangNum, which the wall component receives
                    // along with the tiles left.
                    case PaiOper.OPER_BUHUA:
                        {
                            playerBuhuaArr[tmpIndex].Add(tmpPai);
                            gangNum++;
                        }
                        break;
                    case PaiOper.OPER_LAIZIG:
                        {
                            playerLaiziGangArr[tmpIndex].Add(tmpPai);
                            gangNum++;
                        }
                        break;
                    case PaiOper.OPER_PIZI:
                        // With currPizigState 1, a pizi is stored like a claimed meld owned by the
                        // next record's site. Otherwise it belongs to the acting seat, with no
                        // claimed discard.
                        if (currPizigState == 1)
                        {
                            byte capLoseSite = playerTrueside[dachuArr[i + 1][1]];
                            playerCPGOperArr[capLoseSite].Add(tmpOper);
                            playerLastPaiArr[capLoseSite].Add(tmpPai);
                            dachuArr[i + 1][0] = 0;
                            dachuArr[i + 2][0] = 0;
                            playerGangIdx[capLoseSite].Add(playerDachuArr[tmpIndex].Count - 1);
                            playerPengArr[capLoseSite].Add(chuIndex);
                        }
                        else
                        {
                            playerCPGOperArr[tmpIndex].Add(tmpOper);
                            playerLastPaiArr[tmpIndex].Add(tmpPai);
                            playerPengArr[tmpIndex].Add(0);
                            dachuArr[i + 1][0] = 0;
                            dachuArr[i + 2][0] = 0;
                            playerGangIdx[tmpIndex].Add(-1);
                        }
                        gangNum++;
                        break;
                }
            }
        }
        // IsMeHu is set when seat 0 is among the winners; it is never cleared here.
        foreach (int item in winIndexList)
        {
            if (item == 0)
            {
                IsMeHu = true; 
            }
        }
        byte tmpdchuIndex = 100;
        PaiOper tmpOperpeng = PaiOper.OPER_NULL;
        //检测当前玩家的提示
        byte lastpai = mypai.Count > 0 ? mypai[mypai.Count - 1] : byte.MaxValue;
        // Above 1, waitfor takes the seat and oper of the last history record for the discard
        // highlight; otherwise the initial values stay.
        if (waitfor > 1)
        {
            tmpdchuIndex = playerTrueside[dachuArr[dachuArr.Count - 1][1]];
            tmpOperpeng = (PaiOper)dachuArr[dachuArr.Count - 1][0];
        }

        UILaizi.Instance.RecShowLaizi(Laizi);


        // mjHelper is rebuilt from the Laizi list, the own tiles and seat 0's melds before the
        // hands are laid out, and the ting data used below comes from mjHelper.
        mjHelper.ReConncet(laiziArr, new List<byte>(), mypai, playerLastPaiArr[0], playerCPGOperArr[0]);
        playerHandsPai.ReConncet(hands, mypai, winIndexList, hupaiType);
        playerCpgPai.ReConnect(playerLastPaiArr, playerPengArr, playerCPGOperArr, playerGangIdx);

        playerHandsPai.XzReConnect(winpai, hu_pai, hupaiType, winIndexList, dianpaosite);

        playerDeskPai.ReConncet(zhuangidx, saizi, leftNum, gangNum, pizi);
        playerLzPai.RecShowLaiziGang(playerLaiziGangArr);
        List<byte> banker = new List<byte>();//皮子
        List<byte> floawer = new List<byte>();//花牌数据
        playerDachupai.ReConncet(playerDachuArr, playerPengIdx, tmpdchuIndex, banker, floawer, tmpOperpeng, tmpPiziPos);

        // If the local player is not the one to act, the hu hint is shown for the first tile in
        // canoutPai. If the local player must act, the ting hint for all of canoutPai is shown
        // instead.
        if (waitfor != (byte)UserState.GETUP)
        {
            if (tingHuPai.Count > 0)
            {
                foreach (byte pSourceKey in tingHuPai.Keys)
                {
                    if (canoutPai.Count > 0 && canoutPai[0] == pSourceKey)
                    {
                        currHupai.Clear();
                        currHupaiNum.Clear();
                        
                        for (int i = 0; i < tingHuPai[pSourceKey].Count; i++)
                        {
                            currHupai.Add(tingHuPai[pSourceKey][i]);
                            currHupaiNum.Add(tingHuPaiNum[pSourceKey][i]);
                        }
                        UIHuTips.Self.ShowHuUI(true);
                        break;
                    }
                }
            }
        }
        else
        {
            UITingPai.Self.ShowTingPai(Self.canoutPai);
        }
        //其他玩家操作
        if (waitfor == (byte)UserState.WAITTING)
        {
            tmpdchuIndex = playerTrueside[currOptSiteId];
            tmpOperpeng = PaiOper.OPER_NULL;
            UIDaojishi.Self.StartOptTimer(tmpdchuIndex, leftOptTime, tmpOperpeng);
            UIUserInfo.Self.ShowBgLight(tmpdchuIndex);
            TableTranManager.Self.ShowOper(tmpdchuIndex);
        }
        //自己操作
        else if (waitfor == (byte)UserState.GETUP)
        {
            UIDaojishi.Self.StartOptTimer(0, leftOptTime, PaiOper.OPER_NULL);
            UIUserInfo.Self.ShowBgLight(0);
            TableTranManager.Self.ShowOper(0);
            MyDaojiShi.Self.StartMyDaojs(0);
            byte playerMindianpaoSiteId = byte.MaxValue;
            PaiOper myLastOper = PaiOper.OPER_NULL;
            if (dachuLen > 0)
            {
                playerMindianpaoSiteId = playerTrueside[dachuArr[dachuArr.Count - 1][1]];
            }
            if (playerMindianpaoSiteId == 0 && dachuLen > 2)
            {
                myLastOper = (PaiOper)dachuArr[dachuArr.Count - 3][0];

            }
            Debug.Log("DecodeMsg_4_60:CheckHu:lastindex=" + playerMindianpaoSiteId + ",myLastOper=" + myLastOper);
            bool isShoudang = myLastOper != PaiOper.OPER_PENG;

            PaiOper myLasAction = PaiOper.OPER_NULL;
            if (dachuLen > 0)
            {
                myLasAction = (PaiOper)dachuArr[dachuArr.Count - 1][0];
            }
            Debug.Log("laigangOper =" + myLasAction + " ,huflag = " + huflag);
            mjHelper.ReconCheckOper(myLasAction, lastpai, IsWallEnd,huflag, isShoudang);
            UIOperHelper.Self.ShowMyOperBtns(false);
        }
        else if (waitfor == (byte)UserState.GETUP_BG)
        {
            UIDaojishi.Self.StartOptTimer(tmpdchuIndex, leftOptTime, tmpOperpeng);
            UIUserInfo.Self.ShowBgLight(tmpdchuIndex);
            TableTranManager.Self.ShowOper(tmpdchuIndex);
        }
        // Outside the in-round range of states, the table is fully reset with G_BeginInit, and
        // SendMsg_4_1(true) is sent.
        if (currDeskState <= (byte)MJ_DeskState.D_STATE_WAIT_READY_ALL || currDeskState >= (byte)MJ_DeskState.D_STATE_SYNC)
        {
            Self.G_BeginInit();
            GameMsg.Self.SendMsg_4_1(true);
            Self.IsShowHuFen = true;
        }
        // A reconnect during ready, deal or Laizi flip re-sends the message that the interrupted
        // step would have sent.
        switch ((DeskState)currDeskState)
        {
            case DeskState.D_STATE_WAIT_READY_ALL:  //游戏正常准备状态
                GameMsg.Self.SendMsg_4_8(0);
                break;
            case DeskState.D_STATE_WAIT_FAPAI:      //等待发牌 
                GameMsg.Self.SendMsg_4_10();
                break;
            case DeskState.D_STATE_WAIT_LAIZI:      //等待赖子翻牌         
                GameMsg.Self.SendMsg_4_11();
                break;
        }
    }

    /// <summary>
    /// 观察者进入 
    /// </summary>
    public void G_EnterOb(byte zjIndex, string juhao, int leftNum, byte[] saizi, long[] totalCoin, byte[] handsnum, List<byte[]> dachuArr
        , List<HuData> hudataList, byte currPiziGState, byte currDeskState)
    {

        // paishu is the number of history records, not the number of tiles.
        int paishu = dachuArr.Count;
        int gangNum = 0;
        GameJuhao = juhao;
        ZhuangIndex = zjIndex;
        TableTranManager.Self.SetSeatViewInStart();
        CurrDeskState = currDeskState;
        TableInfo.Instace.ShowMJNum(leftNum);  //显示剩余牌的数量
        UIFrmTop.Self.BtnDisbandClickState();
        TableInfo.Instace.ShowInnings(GameJuShu, GameJuhao); //显示第几局

        UILaizi.Instance.RecShowLaizi(Laizi);

        //显示玩法信息
        TableTranManager.Self.ShowGamePlay(Room.currRoomInfo.MJPlayType, false);

        UIUserInfo.Self.ShowZhuangIcon(zjIndex);

        Saizi.Self.ShowTouZi(false);

        List<int>[] playerPengIdx = new List<int>[4];
        List<int>[] playerGangIdx = new List<int>[4];      //吃碰杠对应打出牌的索引
        List<byte>[] playerDachuArr = new List<byte>[4];   //玩家打出的牌
        List<byte>[] playerPengArr = new List<byte>[4];    //吃碰杠的出牌玩家
        List<byte>[] playerLastPaiArr = new List<byte>[4]; //玩家吃碰杠的上一家打的牌
        List<PaiOper>[] playerCPGOperArr = new List<PaiOper>[4];//玩家吃碰杠操作
        List<byte>[] playerLaiziGangArr = new List<byte>[4];//玩家赖子杠
        for (int i = 0; i < 4; i++)
        {
            playerPengIdx[i] = new List<int>();
            playerGangIdx[i] = new List<int>();
            playerDachuArr[i] = new List<byte>();
            playerPengArr[i] = new List<byte>();
            playerLastPaiArr[i] = new List<byte>();
            playerCPGOperArr[i] = new List<PaiOper>();
            playerLaiziGangArr[i] = new List<byte>();
        }
        byte recchuIndex = byte.MaxValue;
        byte[] playerTrueside = new byte[4];
        for (int i = 0; i < 4; i++)
        {
            playerTrueside[i] = Desk.GetPlayerIndexBySiteId((byte)i);
        }
        int tmpPiziPos = playerDeskPai.GetPiziPosIndex(zjIndex, saizi);
        for (int i = 0; i < paishu; ++i)
        {
            if (dachuArr[i][0] > 0)
            {
                PaiOper tmpOper = (PaiOper)dachuArr[i][0];
                byte tmpIndex = playerTrueside[dachuArr[i][1]];
                byte tmpSite = dachuArr[i][3];
                byte tmpPai = dachuArr[i][2];

                // As on reconnect, the first record is placed at the Pizi wall position.
                if (i == 0)
                {
                    tmpIndex = (byte)tmpPiziPos;
                    tmpSite = (byte)tmpPiziPos;
                }
                switch (tmpOper)
                {
                    case PaiOper.OPER_CHUPAI:
                        playerDachuArr[tmpIndex].Add(tmpPai);
                        // recchuIndex records the seat of the latest discard found, so that the
                        // discard area can mark it.
                        recchuIndex = tmpIndex;
                        break;
                    case PaiOper.OPER_TING:
                        playerDachuArr[tmpIndex].Add(tmpPai);
                        recchuIndex = tmpIndex;
                        break;
                    case PaiOper.OPER_CHI_L:
                    case PaiOper.OPER_CHI_M:
                    case PaiOper.OPER_CHI_R:
                    case PaiOper.OPER_PENG:
                        {
                            byte capLoseSite = playerTrueside[dachuArr[i + 1][1]];
                            byte lastPaiMin = tmpPai;
                            if (dachuArr[i + 1][2] < lastPaiMin)
                            {
                                lastPaiMin = dachuArr[i + 1][2];
                            }
                            if (dachuArr[i + 2][2] < lastPaiMin)
                            {
                                lastPaiMin = dachuArr[i + 2][2];
                            }
                            playerCPGOperArr[capLoseSite].Add(tmpOper);
                            playerLastPaiArr[capLoseSite].Add(lastPaiMin);
                            dachuArr[i + 1][0] = 0;
                            dachuArr[i + 2][0] = 0;
                            playerGangIdx[capLoseSite].Add(playerDachuArr[tmpIndex].Count - 1);
                            playerPengArr[capLoseSite].Add(Desk.GetPlayerIndexBySiteId(tmpSite));
                        }
                        break;
                    case PaiOper.OPER_MGANG:
                        {
                            byte capLoseSite = playerTrueside[dachuArr[i + 1][1]];
                            playerCPGOperArr[capLoseSite].Add(tmpOper);
                            playerLastPaiArr[capLoseSite].Add(tmpPai);
                            dachuArr[i + 1][0] = 0;
                            dachuArr[i + 2][0] = 0;
                            dachuArr[i + 3][0] = 0;
                            gangNum++;
                            playerGangIdx[capLoseSite].Add(playerDachuArr[tmpIndex].Count - 1);
                            playerPengArr[capLoseSite].Add(Desk.GetPlayerIndexBySiteId(tmpSite));
                        }
                        break;
                    case PaiOper.OPER_BGANG:
                        {
                            playerCPGOperArr[tmpIndex].Add(tmpOper);
                            playerLastPaiArr[tmpIndex].Add(tmpPai);
                            int bGangIndex = -1;
                            if (i + 1 < paishu && dachuArr[i + 1][0] == (byte)PaiOper.OPER_CHUPAI)
                            {
                                bGangIndex = playerDachuArr[tmpIndex].Count;
                            }
                            playerGangIdx[tmpIndex].Add(bGangIndex);
                            playerPengArr[tmpIndex].Add(0);
                            gangNum++;
                        }
                        break;
                    case PaiOper.OPER_QIANGGANG:
                        {
                            playerCPGOperArr[tmpIndex].Add(tmpOper);
                            playerLastPaiArr[tmpIndex].Add(tmpPai);
                            playerGangIdx[tmpIndex].Add(-1);
                            playerPengArr[tmpIndex].Add(0);
                            gangNum++;
                        }
                        break;
                    case PaiOper.OPER_AGANG:
                        {
                            playerCPGOperArr[tmpIndex].Add(tmpOper);
                            playerLastPaiArr[tmpIndex].Add(tmpPai);
                            playerPengArr[tmpIndex].Add(0);
                            dachuArr[i + 1][0] = 0;
                            dachuArr[i + 2][0] = 0;
                            dachuArr[i + 3][0] = 0;
                            int agangIndex = -1;
                            if (i + 4 < paishu && dachuArr[i + 4][0] == (byte)PaiOper.OPER_CHUPAI)
                            {
                                agangIndex = playerDachuArr[tmpIndex].Count;
                            }
                            playerGangIdx[tmpIndex].Add(agangIndex);
                            gangNum++;
                        }
                        break;
                    case PaiOper.OPER_BUHUA:
                        {
                            gangNum++;
                        }
                        break;
                    case PaiOper.OPER_LAIZIG:
                        {
                            playerLaiziGangArr[tmpIndex].Add(tmpPai);
                            gangNum++;
                        }
                        break;
                    case PaiOper.OPER_PIZI:
                        if (currPiziGState == 1)
                        {
                            byte capLoseSite = playerTrueside[dachuArr[i + 1][1]];
                            playerCPGOperArr[capLoseSite].Add(tmpOper);
                            playerLastPaiArr[capLoseSite].Add(tmpPai);
                            dachuArr[i + 1][0] = 0;
                            dachuArr[i + 2][0] = 0;
                            playerGangIdx[capLoseSite].Add(playerDachuArr[tmpIndex].Count - 1);
                            playerPengArr[capLoseSite].Add(Desk.GetPlayerIndexBySiteId(tmpSite));
                        }
                        else
                        {
                            playerCPGOperArr[tmpIndex].Add(tmpOper);
                            playerLastPaiArr[tmpIndex].Add(tmpPai);
                            playerPengArr[tmpIndex].Add(0);
                            dachuArr[i + 1][0] = 0;
                            dachuArr[i + 2][0] = 0;
                            playerGangIdx[tmpIndex].Add(-1);
                        }
                        gangNum++;
                        break;
                    default:
                        break;
                }
            }
        }
        // Every seat uses the observer rotation before the hands, melds, wall and discards are
        // laid out.
        for (byte i = 0; i < 4; i++)
        {
            playerHandsPai.SetObRotaionPlayer(i);
        }
        playerHandsPai.ObEnterShowHands(handsnum, hudataList);
        playerCpgPai.ReConnect(playerLastPaiArr, playerPengArr, playerCPGOperArr, playerGangIdx);
        playerHandsPai.ObEnterShowHuPai(hudataList);
        playerDeskPai.ReConncet(ZhuangIndex, saizi, leftNum, gangNum, 255);
        playerLzPai.RecShowLaiziGang(playerLaiziGangArr);
        playerDachupai.ObEnterShowDachu(playerDachuArr, playerPengIdx, hudataList, recchuIndex,tmpPiziPos);
        ObEnterFinish = true;
    }

    /// <summary>
    /// 显示听牌玩家的手牌
    /// </summary>
    /// <param name="playerindex"></param>
    /// <param name="hands"></param>
    public void G_ShowTingHands(byte playerindex, List<byte> hands)
    {
        int handIdx = 0;
        int plusIndex = 1;
        int tmphandsNum = hands.Count;
        if (tmphandsNum % 3 == 2)
        {
            plusIndex = 0;
        }

        for (int i = plusIndex; i < 14; i++)
        {
            if (handIdx < hands.Count)
            {
                playerHandsPai.GetHandsPai(playerindex, (byte)i).PaiVal = hands[handIdx];
                playerHandsPai.GetHandsPai(playerindex, (byte)i).Visible = true;
                handIdx++;
            }
            else
            {
                playerHandsPai.GetHandsPai(playerindex, (byte)i).Visible = false;
            }
        }
        playerHandsPai.SortHandsPai(playerindex, false);
        playerHandsPai.TingSetOtherRotation(playerindex);
    }

    /// <summary>
    /// Restores per-user settings saved in PlayerPrefs under keys made of the user id plus a
    /// suffix. A stored 0 turns a switch off, and any other value turns it on; the hu display
    /// setting is cast straight to HuPaiSet.
    /// </summary>
    private void ApplyGameSetting()
    {
        //快捷打牌
        if (PlayerPrefs.HasKey(Desk.Me.Uid.ToString() + "ClickChuPai"))
        {
           MessageLogic_event_ChangClickChuPai( !(PlayerPrefs.GetInt(Desk.Me.Uid.ToString() + "ClickChuPai") == 0));
        }
        //胡牌提示
        if (PlayerPrefs.HasKey(Desk.Me.Uid.ToString() + "Shot"))
        {
            MessageLogic_event_ChangShot(!(PlayerPrefs.GetInt(Desk.Me.Uid.ToString() + "Shot") == 0));
        }
        //胡牌表现
        if (PlayerPrefs.HasKey(Desk.Me.Uid.ToString() + "HupaiSetting"))
        {
            MessageLogic.hupaiSet = (HuPaiSet)PlayerPrefs.GetInt(Desk.Me.Uid.ToString() + "HupaiSetting");
        }
    }


    #region 回放逻辑


    public void ReplayXZDaoPai(List<byte> WinSeat, List<long> winCoin,List<long> winTax, List<byte> loseseat, List<long> loseCoin, byte opt1, byte mySite)
    {
        StartCoroutine(ReplayXZDaoPaiAni(WinSeat, winCoin, winTax, loseseat, loseCoin, opt1, mySite));
    }

    /// <summary>
    /// In replay, only a winner matching the seat being viewed has its tiles shown. After 0.3 s the
    /// dice sound plays, and the score display is skipped for the LoseExpose type.
    /// </summary>
    IEnumerator ReplayXZDaoPaiAni(List<byte> WinSeat, List<long> winCoin, List<long> winTax, List<byte> loseseat, List<long> loseCoin, byte opt1, byte mySite)
    {
        for (int i = 0; i < WinSeat.Count; i++)
        {
            if (WinSeat[i] == ReplayChangeView.Self.nowplayerId)
            {
                playerHandsPai.ShowChangeviewPai(WinSeat[i]);
            }
        }
        yield return new WaitForSeconds(0.3f);
        SoundHelper.Self.PlaySound("dice", SoundType.deskSound);

        if (opt1 != (byte)XzDDaoType.XZDD_LoseExpose)
        {
            ShowUserFen.Self.ShowXZOper(WinSeat, winCoin, winTax,loseseat, loseCoin);
        }
    }

    /// <summary>
    /// Must be started with StartCoroutine by the caller. Winners fall 0.2 s apart; in replay, only
    /// a winner who is the viewed seat and seat 0 falls. Then the losing hands fall and the
    /// leftover tiles are revealed.
    /// </summary>
    public IEnumerator GameEndAni(List<byte> WinSeat, List<byte> lefpai, byte chuIndex)
    {
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < WinSeat.Count; i++)
        {
            if (!ReplayCtrl.Self.IsReplay)
            {
                playerHandsPai.playhuDaoPaiAnim(WinSeat[i]);
            }
            else if (ReplayCtrl.Self.IsReplay && WinSeat[i] == ReplayChangeView.Self.nowplayerId && ReplayChangeView.Self.nowplayerId == 0)
            {
                //最后一局结束
                playerHandsPai.playhuDaoPaiAnim(WinSeat[i]);
            }
            yield return new WaitForSeconds(0.2f);
        }

        // The last leftover tile is shown with the Laiyou animation and removed from the caller's
        // list, so ShowLeftpai reveals only the remaining tiles.
        if (lefpai.Count > 0)
        {
            yield return new WaitForSeconds(1.0f);
            playerDeskPai.ShowLaiYouAni(lefpai[lefpai.Count - 1]);
            //去最后一张癞皮
            lefpai.RemoveAt(lefpai.Count - 1);
            yield return new WaitForSeconds(2.0f);
        }

        // In live play, every seat not in WinSeat falls. If there are no winners, that is all four
        // seats.
        if (!ReplayCtrl.Self.IsReplay)
        {
            List<byte> loseSeat = new List<byte>();
            if (WinSeat.Count == 0)
            {
                for (byte i = 0; i < 4; i++)
                {
                    loseSeat.Add(i);
                }
            }
            else
            {
                for (byte i = 0; i < 4; i++)
                {
                    if (!WinSeat.Contains(i))
                    {
                        loseSeat.Add(i);
                    }
                }
            }
            for (byte i = 0; i < loseSeat.Count; i++)
            {
                playerHandsPai.playhuDaoPaiAnim(loseSeat[i]);
            }
        }
        else
        {
            // In replay, the local hand falls only when seat 0 is not a winner.
            bool IsPlayMyDaopai = true;
            for (int i = 0; i < WinSeat.Count; ++i)
            {
                if (WinSeat[i] == 0) { IsPlayMyDaopai = false; }
            }
            if (IsPlayMyDaopai)
            {
                playerHandsPai.PlayMyDaoPaiAnim();
            }
        }
        ShowLeftpai(lefpai, chuIndex);
    }
    #endregion
    //显示左上角和右上角
    public void ShowTopLeftAndTopRight()
    {
        TableInfo.Instace.ShowSelf();//显示左上角
        TableInfo.Instace.ClearMJNum();
        UIFrmTop.Self.ShowUI(true);  //显示右上角
    }
    //流局
    public void G_Huangzhuang()
    {
        for (int i = 0; i < playerHandsPai.MyPaiArr.Count; ++i)
        {
            Majiang mj = playerHandsPai.MyPaiArr[i];
            //重新3D
            if (mj.Visible)
            {
                mj.To3D = true;
            }
        }
        SoundHelper.Self.PlaySound("liuju", SoundType.effectSound);
        EffectHelper.Self.ShowHuangZhuangEffect();
    }

    //关闭所有手牌的闪光
    public void CloseAllSaoguang()
    {
        playerHandsPai.CloseAllSaoguang();
        playerDachupai.CloseAllSaoguang();
        playerCpgPai.CloseAllSaoguang();
    }

    //点击换桌
    void ClickChangeDesk()
    {
        IsNeedFindDesk = true;
        MessageLogic.SendMsg_3_1(ClientMsg.MSG_RETURN_ROOM, Desk.Deskid, 0);

    }
    //返回大厅
    public void ClickReturnHall()
    {
        if (ReplayCtrl.Self.IsReplay) //回放时点击返回大厅
        {
            if (!IsRequestExiting)
            {
                IsRequestExiting = true;
                Room.currRoomInfo.roomIndex = -1;
            }
        }
        else
        {
            if (!IsRequestExiting)
            {
                IsRequestExiting = true;
                if (Desk.Deskid > 0)
                {
                    MessageLogic.SendMsg_3_1(ClientMsg.MSG_RETURN_ROOM, Desk.Deskid, 0);

                }
                MessageLogic.SendMsg_2_11(2, Room.currRoomInfo.roomIndex, 0, 0, 0);
            }
        }
    }

    /// <summary>
    /// 设置左上角操作提示
    /// </summary>
    public void G_SetLeftPai(List<byte>[] PlayerHandpai, List<byte> WinSeat, List<byte> Winhupai, List<byte> leftpai, byte chupaiIndex, List<long> hutype)
    {
        //停止所有手牌的点击事件
        for (int i = 0; i < playerHandsPai.MyPaiArr.Count; ++i)
        {
            Majiang mj = playerHandsPai.MyPaiArr[i];
            mj.EventsEnable = false;
            mj.ShowLaizEffect = false;
            if (mj.Visible)
            {
                mj.To3D = true;
                mj.PlayShaoguang = false;
            }
        }
        playerHandsPai.SetPaiValAndShowAni(PlayerHandpai, WinSeat, Winhupai, leftpai, chupaiIndex);
    }

    /// <summary>
    /// The same seat order as G_SetLeftChuPai, but every tile is placed at once with no delay, no
    /// server message and no replay state change.
    /// </summary>
    public void ReplayShowLeftpai(List<byte> leftpai, byte chupaiIndex)
    {
        byte index = chupaiIndex;
        for (int i = 0; i < leftpai.Count; ++i)
        {
            playerDeskPai.Fapai(1, true, true);
            playerDachupai.ShowLeftChuPai(index, leftpai[i]);
            if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2)
            {
                index = (byte)(2 - index);
            }
            else
            {
                index = (byte)((index + 1) % 4);
            }
        }
    }

    //播放牌的效果
    IEnumerator playLzgangAni(byte playIndex, byte pzType, PaiOper oper, byte pai)
    {
        playerHandsPai.HideOperPai(playIndex, pzType, oper, pai);
        playerHandsPai.SortHandsPai(playIndex, false);
        yield return 1;

    }

    /// <summary>
    /// Returns a seat's label relative to the dealer and also writes it into Desk.Players. For
    /// example, with ZhuangIndex 2, player 1 gives (1 - 2 + 4) % 4 = 3, the fourth label, and
    /// player 2 gives 0, the first. The + 4 keeps the index non-negative. Indices outside 0..3
    /// return an empty string and write nothing.
    /// </summary>
    public string GetFangwei(int playerIdx)
    {
        string[] fangwei = new string[4] { "莊", "南", "西", "北" };
        if (playerIdx < 0 || playerIdx > 3)
        {
            return string.Empty;
        }
        string str = fangwei[(playerIdx - ZhuangIndex + 4) % 4];
        Desk.Players[playerIdx].fangwei = str;
        return str;
    }

    public void AddBianSeMajiang(Majiang mj)
    {
        MjBianseList.Add(mj);
    }
    /// <summary>
    /// Restores every registered tile. Pizi tiles get their Pizi flag shown again, and the rest
    /// return to mid grey, keeping the alpha of their OldColor. The list is then emptied, so each
    /// tile is restored once.
    /// </summary>
    public void ClearBianSeMajiangs()
    {
        for (int i = 0; i < MjBianseList.Count; i++)
        {
            Majiang m = MjBianseList[i];
            if (m.IsPizi)
            {
                m.IsPizi = true;
                m.IsShowPiziFlag = true;
            }
            else
            {
                m.ChangeColor(new Color32(128, 128, 128, m.OldColor.a));
            }
        }
        MjBianseList.Clear();
    }
}
