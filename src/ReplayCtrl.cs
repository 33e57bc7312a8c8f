/*
 * Plays back a recorded mahjong round from a protobuf message. LoadReplayData resets state,
 * deserializes the record, sets up seats and table info, and starts the PlayReplay coroutine. That
 * coroutine is a timed state machine over m_state, moving through deal, sort, one recorded
 * operation per tick, hu and scoring, then end. Some steps park in State_Wait until SetReplayState
 * moves them on. The slider and play button, made in Awake, show progress and toggle pause, and a
 * double click cycles the speed. At the end the button restarts the deal on the still-running
 * coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReplayCtrl : MonoBehaviour
{
    private static ReplayCtrl self;
    /// <summary>
    /// Display names indexed by tile value; 42 entries cover values 0–41, and GetMajiangName falls
    /// back for anything larger. Some slots only hold their own index as text.
    /// </summary>
    private string[] CN_Name = new string[42]
    {
    "0",
    "东",
    "南",
    "西",
    "北",
    "中",
    "发",
    "白",
    "8",
    "9",
    "一条",
    "二条",
    "三条",
    "四条",
    "五条",
    "六条",
    "七条",
    "八条",
    "九条",
    "19",
    "20",
    "一万",
    "二万",
    "三万",
    "四万",
    "五万",
    "六万",
    "七万",
    "八万",
    "九万",
    "30",
    "31",
    "一筒",
    "二筒",
    "三筒",
    "四筒",
    "五筒",
    "六筒",
    "七筒",
    "八筒",
    "九筒",
    "花花"
    };
    public string replayJuHao = string.Empty;
    private bool isreplay = false;
    public bool waitShowScene = false;
    /// <summary>
    /// Player index and tile of the latest draw, set in PlayerOpt each time a draw is replayed.
    /// </summary>
    public byte m_MoPaiPlayer;
    public byte m_MoPaiVal;
    private bool IsDrag;
    private bool IsPlaying;
    private bool IsActiveCtrl;
    /// <summary>
    /// Cycled 1 → 2 → 3 → 1 by a double click in Update. Each coroutine wait is divided by it.
    /// </summary>
    private float playSpeed = 1f;
    /// <summary>
    /// Wall count loaded into m_leftPaiNum when the deal is replayed.
    /// </summary>
    private int m_BeginDeskLeftPai = 55;
    private proto.mjvideo.ZhjMessage zjMsg = null;
    /// <summary>
    /// Stage of the PlayReplay state machine; State_Wait holds the loop until something else sets a
    /// new stage.
    /// </summary>
    private ReplayState m_state = ReplayState.State_NotStart;
    /// <summary>
    /// Index into zj_opt of the next operation to replay. showCtrlBar resets it to 0 before the
    /// operation stage begins.
    /// </summary>
    private int m_steps = 0;
    /// <summary>
    /// While positive, the operation stage advances even when paused. Each replayed operation other
    /// than a pass uses up one.
    /// </summary>
    private int m_PlaySteps = 0;
    private byte m_zhuangIndex = 0;
    private byte m_MyServerID = 0;
    /// <summary>
    /// Tiles left in the wall during playback. A draw at zero ends the round.
    /// </summary>
    private int m_leftPaiNum = 0;
    private Transform handsPai0;
    private Transform handsPai1;
    private Transform handsPai2;
    private Transform handsPai3;
    /// <summary>
    /// Time of the first click of a possible double click; 0 means no first click is pending.
    /// </summary>
    private float beginClickTime = 0f;
    private bool isInit = false;
    private UISlider sliderBar = null;
    private UISprite playBG = null;
    public static ReplayCtrl Self
    {
        get
        {
            return ReplayCtrl.self;
        }
    }

    public bool IsReplay
    {
        get
        {
            return this.isreplay;
        }
        set
        {
            this.isreplay = value;
        }
    }

    private void Awake()
    {
        // Only the first instance becomes the shared Self; later instances still build their own
        // controls.
        if (ReplayCtrl.self == null)
            ReplayCtrl.self = this;
        this.InitReplayCtrlUI();
    }

    private void Init()
    {
        // The four hand anchors are looked up once; everything after this block is reset on every
        // load.
        if (!this.isInit)
        {
            this.isInit = true;
            this.handsPai0 = GameRun.Self.playerHandsPai.GetKeyPoint(0);
            this.handsPai1 = GameRun.Self.playerHandsPai.GetKeyPoint(1);
            this.handsPai2 = GameRun.Self.playerHandsPai.GetKeyPoint(2);
            this.handsPai3 = GameRun.Self.playerHandsPai.GetKeyPoint(3);
        }
        this.playSpeed = 1f;
        this.beginClickTime = 0.0f;
        this.IsActiveCtrl = false;
        this.IsPlaying = true;
        this.IsReplay = true;
        Desk.Me.IsOb = false;
        this.m_state = ReplayState.State_NotStart;
        Room.currRoomInfo.coinType = 0;
        MessageLogic.CurrView = CurrGameView.Game;
    }

    private void Update()
    {
        // Only left-button presses during a replay are handled here.
        if (!this.IsReplay || !Input.GetMouseButtonDown(0))
            return;
        if (this.IsActiveCtrl)
        {
            GameObject hoveredObject = UICamera.hoveredObject;
            // A click anywhere except on the play button toggles the button's visibility while the
            // controls are active.
            if (hoveredObject == null || !(hoveredObject == this.playBG.gameObject))
            {
                bool activeSelf = this.playBG.gameObject.activeSelf;
                this.playBG.gameObject.SetActive(!activeSelf);
            }
        }
        // Clicks pair up: the first stores its time, and the second always clears it, whether or
        // not it was quick enough.
        if (this.beginClickTime == 0f)
        {
            this.beginClickTime = Time.time;
        }
        else
        {
            if ((double)Time.time - (double)this.beginClickTime < 0.699999988079071)
            {
                // Next speed is (speed + 1) mod 3, with 0 mapped to 3. For example 1 → 2, 2 → 3, 3
                // → 1.
                this.playSpeed = (this.playSpeed + 1f) % 3f != 0f ? (this.playSpeed + 1f) % 3f : 3f;
                Debug.Log("playSpeed:" + this.playSpeed);
            }
            this.beginClickTime = 0.0f;
        }
    }

    public void LoadReplayData(byte[] data, string juhao)
    {
        this.Init();
        this.replayJuHao = juhao;
        // With null or empty data only a log is written, so no coroutine starts.
        if (data != null && data.Length > 0)
        {
            this.zjMsg = ProtobufWrap.Deserialize<proto.mjvideo.ZhjMessage>(data);
            this.ShowReplayUI();
            this.BeginReplay();
        }
        else
            Debug.Log("LoadReplayData--->data = null");
    }

    private void BeginReplay()
    {
        // Quaternion (1,0,0,0) is a 180° turn about X. It is combined with ±90° turns about Y for
        // the side seats.
        this.handsPai1.localRotation = new Quaternion(1f, 0.0f, 0.0f, 0.0f) * new Quaternion(0.0f, -0.7071f, 0.0f, 0.7071f);
        this.handsPai2.localRotation = new Quaternion(1f, 0.0f, 0.0f, 0.0f);
        this.handsPai3.localRotation = new Quaternion(1f, 0.0f, 0.0f, 0.0f) * new Quaternion(0.0f, 0.7071f, 0.0f, 0.7071f);
        this.handsPai0.transform.localRotation = Quaternion.Euler(90f, 180f, 0.0f);
        this.StartCoroutine(this.PlayReplay());
    }

    private IEnumerator PlayReplay()
    {
        // The one-second pause gives ShowReplayUI's State_Fapai time to be set before the first
        // tick.
        yield return new WaitForSeconds(1f);
        float waittime = 1f;
        while (true)
        {
            switch (this.m_state)
            {
                case ReplayState.State_Fapai:
                    if (this.IsPlaying && !this.waitShowScene)
                    {
                        this.m_leftPaiNum = this.m_BeginDeskLeftPai;
                        this.BeginGame();
                        this.m_state = ReplayState.State_Wait;
                        // Because every wait is later divided by playSpeed, this works out to one
                        // second at any speed.
                        waittime = 1f * this.playSpeed;
                    }
                    break;
                case ReplayState.State_Sort:
                    if (this.IsPlaying && !this.waitShowScene)
                    {
                        // Pizi and Laizi were stored by BeginGame during the deal stage.
                        GameRun.Self.G_Fanlaizi(GameRun.Self.Pizi, GameRun.Self.Laizi);
                        // showCtrlBar also resets m_steps to 0, so the progress set two lines
                        // below starts at zero.
                        this.showCtrlBar();
                        --this.m_leftPaiNum;
                        this.m_state = ReplayState.State_Wait;
                        this.SetSliderVal((float)this.m_steps / (float)this.zjMsg.zj_opt.Count);
                        waittime = 0.5f * this.playSpeed;
                    }
                    break;
                case ReplayState.State_Opt:
                    // While a scene is shown, this stage re-polls every 0.5 s before speed
                    // scaling.
                    if (!this.waitShowScene)
                    {
                        if (this.IsPlaying || this.m_PlaySteps > 0)
                        {
                            Debug.Log("State_Opt:m_steps = " + this.m_steps);
                            // Past the last operation, the step is clamped to the last index, e.g.
                            // 40 operations give 39, and the hu stage follows.
                            if (this.m_steps >= this.zjMsg.zj_opt.Count)
                            {
                                this.m_state = ReplayState.State_Hupai;
                                this.m_steps = this.zjMsg.zj_opt.Count - 1;
                                break;
                            }
                            Debug.Log("State_Opt:,opt = " + (PaiOper)this.zjMsg.zj_opt[this.m_steps].opt + ",m_leftPaiNum = " + this.m_leftPaiNum);
                            this.SetSliderVal((float)this.m_steps / (float)this.zjMsg.zj_opt.Count);
                            int ret = this.PlayerOpt(this.m_steps);
                            // PlayerOpt codes: 0 pass, 1 draw, 2 other operation, 3 round over (hu
                            // or empty wall).
                            switch (ret)
                            {
                                case 0:
                                    ++this.m_steps;
                                    waittime = 0.1f;
                                    break;
                                case 1:
                                    // A draw waits longer when a peng, gang or pizi falls within
                                    // the window checked by FindNextSpecialType.
                                    waittime = !this.FindNextSpecialType(this.m_steps) ? 1f : 3f * this.playSpeed;
                                    ++this.m_steps;
                                    break;
                                case 2:
                                    ++this.m_steps;
                                    waittime = 2f;
                                    break;
                                case 3:
                                    // m_steps is not advanced here, so it still points at the
                                    // operation that ended the round.
                                    this.m_state = ReplayState.State_Hupai;
                                    waittime = 2f;
                                    break;
                                default:
                                    Debug.Log("PlayerOpt Error ret--->ret");
                                    break;
                            }
                            // Passes (ret 0) are not counted against a pending step request.
                            if (this.m_PlaySteps > 0 && ret != 0)
                            {
                                --this.m_PlaySteps;
                                waittime = 0.5f * this.playSpeed;
                            }
                        }
                        // When paused with no steps pending, nothing happens and the previous
                        // waittime is reused.
                        break;
                    }
                    waittime = 0.5f;
                    break;
                case ReplayState.State_Hupai:
                    this.m_state = ReplayState.State_Wait;
                    // Replay_4_49 leaves the state in State_Wait; scoring follows only once
                    // State_Suanfen is set by other code.
                    this.Replay_4_49();
                    waittime = 1f;
                    break;
                case ReplayState.State_Suanfen:
                    this.m_state = ReplayState.State_Wait;
                    this.SetSliderVal((float)this.m_steps / (float)this.zjMsg.zj_opt.Count);
                    // Replay_4_50 itself moves the state on to State_End through SetReplayState.
                    this.Replay_4_50();
                    waittime = 1f;
                    break;
                case ReplayState.State_End:
                    this.m_state = ReplayState.State_NotStart;
                    this.SetSliderVal(1f);
                    waittime = 1f;
                    // The loop keeps running after the end. Setting State_Fapai again, as
                    // ResetReplayUI does, replays the round.
                    this.LoopPlay();
                    break;
                case ReplayState.State_Wait:
                    waittime = 1f;
                    break;
                default:
                    break;
            }
            // HideReplayUI clears IsReplay and stops coroutines, which ends this loop.
            if (!this.IsReplay)
                break;
            yield return new WaitForSeconds(waittime / this.playSpeed);
        }
        yield return null;
    }

    /// <summary>
    /// Acts only when the caller passes State_Wait as Nowstate. That is the argument, not the
    /// current m_state, so the stage is overwritten whatever it is. addSteps moves the operation
    /// index forward first.
    /// </summary>
    public void SetReplayState(ReplayState Nowstate, ReplayState AfterState, int addSteps = 0)
    {
        if (Nowstate == ReplayState.State_Wait)
        {
            this.m_steps += addSteps;
            this.m_state = AfterState;
        }
        Debug.Log("SetReplayState,Nowstate = " + Nowstate + ",m_state = " + this.m_state + ",addSteps = " + addSteps);
    }

    private void ShowReplayUI()
    {
        GameRun.Self.ShowTopLeftAndTopRight();
        UIFrmTop.Self.ReplaySetBtnState();
        // The viewer's seat is found by uid in the record, and it defaults to seat 0 when absent.
        this.m_MyServerID = this.GetMySite();
        this.ShowPlayerInfo();
        Saizi.Self.ShowTouZi(true);
        // The coroutine picks this stage up on its next tick and replays the deal.
        this.m_state = ReplayState.State_Fapai;
        string str = this.zjMsg.zj_deskid.ToString();
        Room.currRoomInfo.MJPlayType = (byte)this.zjMsg.zj_acInfo.desktype;
        // Short desk ids are zero-padded to six digits, e.g. 1234 becomes "001234".
        if (str.Length < 6)
            str = str.PadLeft(6, '0');
        TableInfo.Instace.ShowTableKey(str, this.zjMsg.zj_acInfo.dijin.ToString());
        TableTranManager.Self.ShowGamePlay(Room.currRoomInfo.MJPlayType, true);
        TableTranManager.Self.SetSeatViewInStart();
    }

    private void ShowPlayerInfo()
    {
        if (Desk.Players[0] != null && Desk.Players[0].m_Uid > 0)
        {
            this.m_MyServerID = this.GetMySite();
            Desk.Players[0].Siteid = this.m_MyServerID;
        }
        // Each of the four recorded seats is copied into the player slot mapped from that seat,
        // creating the player if the slot is empty.
        for (int siteId = 0; siteId < 4; ++siteId)
        {
            byte playerIdxBySiteId = Desk.GetPlayerIdxBySiteId((byte)siteId);
            if (Desk.Players[(int)playerIdxBySiteId] == null)
                Desk.Players[(int)playerIdxBySiteId] = new Player();
            Desk.Players[(int)playerIdxBySiteId].Enable = true;
            Desk.Players[(int)playerIdxBySiteId].m_Uid = (int)this.zjMsg.zj_uid[siteId];
            Desk.Players[(int)playerIdxBySiteId].Nick = this.zjMsg.zj_nick[siteId].strNich;
            Desk.Players[(int)playerIdxBySiteId].shortNick = GameSDK.GetShortNick(this.zjMsg.zj_nick[siteId].strNich, 5);
            Desk.Players[(int)playerIdxBySiteId].Usex = (byte)this.zjMsg.zj_sex[siteId];
            Desk.Players[(int)playerIdxBySiteId].Siteid = (byte)siteId;
            Desk.Players[(int)playerIdxBySiteId].m_Coin0 = this.zjMsg.zj_coin[siteId];
            Debug.Log("ShowPlayerInfo:playerindex= " + playerIdxBySiteId + ",siteId=" + siteId + "uid=" + Desk.Players[(int)playerIdxBySiteId].m_Uid + ",nick=" + Desk.Players[(int)playerIdxBySiteId].Nick);
        }
        for (int siteId = 0; siteId < 4; ++siteId)
            UIUserInfo.Self.ShowUserInfo((byte)siteId, true);
        // The dealer is the seat stored first in zj_site.
        this.m_zhuangIndex = Desk.GetPlayerIndexBySiteId((byte)this.zjMsg.zj_site[0]);
        GameRun.Self.ZhuangIndex = this.m_zhuangIndex;
        UIUserInfo.Self.ShowZhuangIcon((byte)this.m_zhuangIndex);
    }

    private void BeginGame()
    {
        // The four recorded dice values are copied as given. Entries 2 and 3 also serve as pizi
        // and laizi.
        byte[] saiziArr = new byte[4];
        saiziArr[0] = (byte)this.zjMsg.zj_saiz[0];
        saiziArr[1] = (byte)this.zjMsg.zj_saiz[1];
        saiziArr[2] = (byte)this.zjMsg.zj_saiz[2];
        saiziArr[3] = (byte)this.zjMsg.zj_saiz[3];
        Debug.Log("pizi=" + saiziArr[2] + ",laizi=" + saiziArr[3]);
        GameRun.Self.Pizi = saiziArr[2];
        GameRun.Self.Laizi = saiziArr[3];
        List<byte>[] handPais = new List<byte>[4];
        this.GetFirstPai(ref handPais);
        for (int index = 0; index < 4; ++index)
        {
            string handStr = string.Empty;
            for (int i = 0; i < handPais[index].Count; ++i)
                handStr = handStr + this.GetMajiangName(handPais[index][i]) + ",";
            Debug.Log("handsPai:playerindex=" + index + ",handStr=" + handStr);
        }
        GameRun.Self.playerDeskPai.SetSaiziArr(this.m_zhuangIndex, saiziArr);
        // Rebuilds the full wall order from the hands and the operation list.
        List<byte> allDeskPai = this.GetAllDeskPai(handPais);
        GameRun.Self.G_Begin(this.m_zhuangIndex, this.replayJuHao, saiziArr, handPais);
    }

    /// <summary>
    /// zj_fapai holds four blocks of 15 slots, one per seat. Zero slots are skipped, e.g. seat 2
    /// slot 3 is read at 2 × 15 + 3 = 33. Each hand is stored at the player index mapped from its
    /// seat.
    /// </summary>
    private void GetFirstPai(ref List<byte>[] paiArr)
    {
        byte slotsPerSite = 15;
        for (int site = 0; site < 4; ++site)
        {
            List<byte> hand = new List<byte>();
            for (int slot = 0; slot < slotsPerSite; ++slot)
            {
                if (this.zjMsg.zj_fapai[site * slotsPerSite + slot] != 0)
                {
                    hand.Add((byte)this.zjMsg.zj_fapai[site * slotsPerSite + slot]);
                }
            }
            paiArr[Desk.GetPlayerIndexBySiteId((byte)site)] = hand;
        }
    }

    /// <summary>
    /// Orders tiles as dealt: three rounds of four tiles per player, then one each, then the
    /// dealer's extra tile, then normal draws in order. Draws that follow a gang or buhua, and the
    /// recorded last tiles, are appended at the end in reverse. In playMj_2 only even player
    /// indices take part.
    /// </summary>
    private List<byte> GetAllDeskPai(List<byte>[] allhandpai)
    {
        List<byte> allDeskPais = new List<byte>();
        List<byte> reverseGangPai = new List<byte>();
        bool afterGang = false;
        int index = 0;
        for (int round = 0; round < 3; ++round)
        {
            for (int offset = 0; offset < allhandpai.Length; ++offset)
            {
                int playerIdx = (offset + (int)this.m_zhuangIndex) % 4;
                // playerIdx is (offset + dealer) % 4. For example, with dealer 3 the order is
                // 3, 0, 1, 2.
                if (Room.currRoomInfo.MJPlayType != (byte)GameMJPlayType.playMj_2 || playerIdx % 2 == 0)
                {
                    for (index = 0; index < 4; ++index)
                        allDeskPais.Add(allhandpai[playerIdx][round * 4 + index]);
                }
            }
        }
        for (int offset = 0; offset < allhandpai.Length; ++offset)
        {
            int playerIdx = (offset + (int)this.m_zhuangIndex) % 4;
            if (Room.currRoomInfo.MJPlayType != (byte)GameMJPlayType.playMj_2 || playerIdx % 2 == 0)
                allDeskPais.Add(allhandpai[playerIdx][12]);
        }
        allDeskPais.Add(allhandpai[(int)this.m_zhuangIndex][13]);
        for (int index1 = 0; index1 < this.zjMsg.zj_opt.Count; ++index1)
        {
            Debug.Log("GetAllDeskPai:siteId=" + this.zjMsg.zj_opt[index1].site + ",outsiteId=" + this.zjMsg.zj_opt[index1].outsite + ",opt=" + (PaiOper)this.zjMsg.zj_opt[index1].opt + ",pai=" + this.zjMsg.zj_opt[index1].pai + ",piziType=" + this.zjMsg.zj_opt[index1].is_cb);
            if (this.zjMsg.zj_opt[index1].opt == (uint)PaiOper.OPER_MOPAI)
            {
                // A draw right after a gang or buhua comes from the other end of the wall, so it
                // is kept apart.
                if (afterGang)
                {
                    reverseGangPai.Add((byte)this.zjMsg.zj_opt[index1].pai);
                    afterGang = false;
                }
                else
                    allDeskPais.Add((byte)this.zjMsg.zj_opt[index1].pai);
            }
            else if (this.zjMsg.zj_opt[index1].opt == (uint)PaiOper.OPER_MGANG || this.zjMsg.zj_opt[index1].opt == (uint)PaiOper.OPER_BGANG || this.zjMsg.zj_opt[index1].opt == (uint)PaiOper.OPER_AGANG || this.zjMsg.zj_opt[index1].opt == (uint)PaiOper.OPER_LAIZIG || this.zjMsg.zj_opt[index1].opt == (uint)PaiOper.OPER_BUHUA)
                afterGang = true;
        }
        if (this.zjMsg.zj_last_pai.Count > 0)
        {
            // Worked order: gang draws g1, g2 and last tiles [a, b] make the kept list g1, g2, b,
            // a, which is appended as a, b, g2, g1.
            for (int index1 = this.zjMsg.zj_last_pai.Count - 1; index1 >= 0; --index1)
            {
                reverseGangPai.Add((byte)this.zjMsg.zj_last_pai[index1]);
            }
        }
        if (reverseGangPai.Count > 0)
        {
            for (int index1 = 0; index1 < reverseGangPai.Count; ++index1)
                allDeskPais.Add(reverseGangPai[reverseGangPai.Count - index1 - 1]);
        }
        Debug.Log("GetAllDeskPai:num = " + allDeskPais.Count);
        return allDeskPais;
    }

    /// <summary>
    /// Replays one recorded operation through GameRun and returns the code that PlayReplay uses to
    /// pick the next stage and delay.
    /// </summary>
    private int PlayerOpt(int step)
    {
        byte playerSite = (byte)this.zjMsg.zj_opt[step].site;
        PaiOper paiOper = (PaiOper)(int)this.zjMsg.zj_opt[step].opt;
        byte pai = (byte)this.zjMsg.zj_opt[step].pai;
        byte operPlayerIndex = Desk.GetPlayerIndexBySiteId(playerSite);
        Debug.Log("PlayerOpt siteId = " + playerSite + "playerindex=" + operPlayerIndex + ",step=" + step + ",paiOper = " + paiOper + ",pai=" + pai);
        if (paiOper == PaiOper.OPER_GUO)
            return 0;
        if (paiOper == PaiOper.OPER_MOPAI || paiOper == PaiOper.OPER_HAIDILAO)
        {
            // Drawing from an empty wall ends the round with code 3 instead of drawing.
            if (this.m_leftPaiNum == 0)
                return 3;
            --this.m_leftPaiNum;
            if (paiOper == PaiOper.OPER_MOPAI)
            {
                paiOper = PaiOper.OPER_FAPAI;
                // A draw that directly follows a gang is passed on with that gang's operation
                // instead of OPER_FAPAI.
                if (step >= 1 && (this.zjMsg.zj_opt[step - 1].opt == (uint)PaiOper.OPER_AGANG || this.zjMsg.zj_opt[step - 1].opt == (uint)PaiOper.OPER_BGANG || this.zjMsg.zj_opt[step - 1].opt == (uint)PaiOper.OPER_LAIZIG || this.zjMsg.zj_opt[step - 1].opt == (uint)PaiOper.OPER_MGANG))
                    paiOper = (PaiOper)(int)this.zjMsg.zj_opt[step - 1].opt;
                GameRun.Self.G_Qipai(operPlayerIndex, paiOper, pai, (byte)this.m_leftPaiNum, 0);
            }
            else
                GameRun.Self.G_Qipai(operPlayerIndex, paiOper, pai, (byte)this.m_leftPaiNum, 0);
            this.m_MoPaiPlayer = operPlayerIndex;
            this.m_MoPaiVal = pai;
            return 1;
        }
        // Gangs and pizi carry coin transfers, shown before the operation itself.
        if (paiOper == PaiOper.OPER_AGANG || paiOper == PaiOper.OPER_BGANG || paiOper == PaiOper.OPER_MGANG || paiOper == PaiOper.OPER_PIZI)
            this.Replay_4_15(step);
        byte playerIndex = 0;
        byte piziType = 0;
        // For these operations the source player is the seat of the nearest discard or laizi gang
        // at or before this step. The dealer is used when there is none.
        if (paiOper == PaiOper.OPER_AGANG || paiOper == PaiOper.OPER_BGANG || (paiOper == PaiOper.OPER_MGANG || paiOper == PaiOper.OPER_PENG) || (paiOper == PaiOper.OPER_RUANLAIYOU || paiOper == PaiOper.OPER_RUANZIMO || (paiOper == PaiOper.OPER_YINGLAIYOU || paiOper == PaiOper.OPER_YINGZIMO)) || (paiOper == PaiOper.OPER_PIZI || paiOper == PaiOper.OPER_LAIZIG))
        {
            if (paiOper == PaiOper.OPER_PIZI)
                piziType = (byte)this.zjMsg.zj_opt[step].is_cb;
            int previousOptId = this.GetPreviousOptId(step);
            playerIndex = previousOptId == -1 ? this.m_zhuangIndex : Desk.GetPlayerIdxBySiteId((byte)this.zjMsg.zj_opt[previousOptId].site);
        }
        Debug.Log("PlayerOpt-->num = " + step + ",m_leftPaiNum = " + this.m_leftPaiNum + ",paiOper = " + paiOper + ",pai = " + pai + "pitype=" + piziType);
        GameRun.Self.G_Oper(operPlayerIndex, playerIndex, piziType, paiOper, pai, null);
        // Any zimo or laiyou win ends the round (3); every other operation returns 2.
        switch (paiOper)
        {
            case PaiOper.OPER_RUANZIMO:
            case PaiOper.OPER_RUANLAIYOU:
                return 3;
            case PaiOper.OPER_YINGZIMO:
            case PaiOper.OPER_YINGLAIYOU:
                return 3;
            default:
                return 2;
        }
    }

    /// <summary>
    /// Collects the coin changes recorded for this step. Sites with a positive change are gainers
    /// and negative are losers, and zero is ignored. The first gainer is shown as the single
    /// winner; with no gainer nothing is shown.
    /// </summary>
    private void Replay_4_15(int step)
    {
        List<byte> self_win = new List<byte>();
        List<long> self_winCoin = new List<long>();
        List<byte> self_lose = new List<byte>();
        List<long> self_loseCoin = new List<long>();
        for (int index = 0; index < this.zjMsg.zj_opt_money.Count; ++index)
        {
            // Every money entry tied to this step is merged. opt_lose_coin is indexed by seat.
            if (step == this.zjMsg.zj_opt_money[index].opt_win_step)
            {
                for (int siteId = 0; siteId < this.zjMsg.zj_opt_money[index].opt_lose_coin.Count; ++siteId)
                {
                    if (this.zjMsg.zj_opt_money[index].opt_lose_coin[siteId] > 0)
                    {
                        self_win.Add(Desk.GetPlayerIndexBySiteId((byte)siteId));
                        self_winCoin.Add((long)this.zjMsg.zj_opt_money[index].opt_lose_coin[siteId]);
                    }
                    else if (this.zjMsg.zj_opt_money[index].opt_lose_coin[siteId] < 0)
                    {
                        self_lose.Add(Desk.GetPlayerIndexBySiteId((byte)siteId));
                        self_loseCoin.Add((long)this.zjMsg.zj_opt_money[index].opt_lose_coin[siteId]);
                    }
                }
            }
        }
        if (self_win.Count != 1)
            Debug.Log("Replay_4_15_Data-->杠数据不对，_winPlayerindexs.Count = " + self_win.Count);
        if (self_win.Count > 0)
            ShowUserFen.Self.ShowOper((PaiOper)(int)this.zjMsg.zj_opt[step].opt, self_win[0], self_winCoin[0], 0L, self_lose, self_loseCoin);
    }

    /// <summary>
    /// Collects each winner's player index, winning tile and hu type, then passes them with the
    /// last tiles to GameRun.
    /// </summary>
    private void Replay_4_49()
    {
        List<byte> self_hupai = new List<byte>();
        List<long> self_fen = new List<long>();
        List<byte>[] self_enddata = new List<byte>[4];
        List<byte> self_ZhuangIndex = new List<byte>();
        byte _nextZhuangIndex = 0;
        // endUser is indexed by site, so each winner's hu type is read at its w_site.
        for (int index = 0; index < this.zjMsg.zj_acInfo.winUser.Count; ++index)
        {
            byte playerIndexBySiteId = Desk.GetPlayerIndexBySiteId((byte)this.zjMsg.zj_acInfo.winUser[index].w_site);
            byte huPai = (byte)this.zjMsg.zj_acInfo.winUser[index].w_hupai;
            byte huType = (byte)this.zjMsg.zj_acInfo.endUser[(int)this.zjMsg.zj_acInfo.winUser[index].w_site].u_hutype;
            self_ZhuangIndex.Add(playerIndexBySiteId);
            self_hupai.Add(huPai);
            // self_fen is filled with the hu type, not a score.
            self_fen.Add(huType);
        }
        if (self_ZhuangIndex.Count == 0)
        {
            // With no winner the round is shown as a draw, and the next dealer index stays 0.
            GameRun.Self.G_Huangzhuang();
        }
        else
        {
            // The next dealer is the player after the first winner, e.g. index 3 gives 0.
            _nextZhuangIndex = (byte)(((int)self_ZhuangIndex[0] + 1) % 4);
        }
        List<byte> lastPai = new List<byte>();
        for (int index = 0; index < this.zjMsg.zj_last_pai.Count; ++index)
        {
            lastPai.Add((byte)this.zjMsg.zj_last_pai[index]);
        }
        // self_enddata is passed with its four entries still null.
        GameRun.Self.G_SetLeftPai(self_enddata, self_ZhuangIndex, self_hupai, lastPai, _nextZhuangIndex, self_fen);
    }

    /// <summary>
    /// Shows final scores. The seat with positive u_fen_hup is the winner; if several have one, the
    /// last of them wins. Every other seat is listed with its u_fen_bhup.
    /// </summary>
    private void Replay_4_50()
    {
        byte _ZhuangIndex = byte.MaxValue;
        long _zhuangfen = 0;
        List<byte> playerindexs = new List<byte>();
        List<long> fen = new List<long>();
        int count = this.zjMsg.zj_acInfo.endUser.Count;
        byte[] playerindex = new byte[count];
        for (byte index = 0; (int)index < count; ++index)
        {
            playerindex[(int)index] = Desk.GetPlayerIndexBySiteId(index);
            long huFen = this.zjMsg.zj_acInfo.endUser[index].u_fen_hup;
            long beiHuFen = this.zjMsg.zj_acInfo.endUser[index].u_fen_bhup;
            if (huFen > 0L)
            {
                _ZhuangIndex = playerindex[(int)index];
                _zhuangfen = huFen;
            }
            else
            {
                playerindexs.Add(playerindex[(int)index]);
                fen.Add(beiHuFen);
            }
            Debug.Log("Replay_4_50 :index= " + playerindex[(int)index] + ",hcoin=" + this.zjMsg.zj_acInfo.endUser[(int)index].u_fen_hup + ",bhcoin=" + this.zjMsg.zj_acInfo.endUser[(int)index].u_fen_bhup);
        }
        // byte.MaxValue marks that no seat had a positive hu score, in which case nothing is
        // shown.
        if (_ZhuangIndex != byte.MaxValue)
            ShowUserFen.Self.ShowOper(PaiOper.OPER_HU, _ZhuangIndex, _zhuangfen, 0L, playerindexs, fen);
        this.SetReplayState(ReplayState.State_Wait, ReplayState.State_End, 0);
    }

    /// <summary>
    /// Checks the given step and the next two, stopping at the end of the list. For example, 10
    /// checks 10, 11 and 12.
    /// </summary>
    private bool FindNextSpecialType(int steps)
    {
        bool found = false;
        for (int index = steps; index < steps + 3; ++index)
        {
            if (index < this.zjMsg.zj_opt.Count && (this.zjMsg.zj_opt[index].opt == (uint)PaiOper.OPER_PENG || this.zjMsg.zj_opt[index].opt == (uint)PaiOper.OPER_PIZI || (this.zjMsg.zj_opt[index].opt == (uint)PaiOper.OPER_LAIZIG || this.zjMsg.zj_opt[index].opt == (uint)PaiOper.OPER_AGANG) || (this.zjMsg.zj_opt[index].opt == (uint)PaiOper.OPER_BGANG || this.zjMsg.zj_opt[index].opt == (uint)PaiOper.OPER_MGANG)))
            {
                found = true;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// Scans backward from the given step, including it, and returns -1 if no discard or laizi gang
    /// is found.
    /// </summary>
    private int GetPreviousOptId(int steps)
    {
        int optId = -1;
        for (int index = steps; index >= 0; --index)
        {
            if (this.zjMsg.zj_opt[index].opt == (uint)PaiOper.OPER_CHUPAI || this.zjMsg.zj_opt[index].opt == (uint)PaiOper.OPER_LAIZIG)
            {
                optId = index;
                break;
            }
        }
        return optId;
    }

    public byte GetMySite()
    {
        // When slot 0 has no uid yet, the local user's uid is used and stored there.
        int playerID = Desk.Players[0].Uid;
        if (playerID == 0)
        {
            playerID = Desk.Me.Uid;
            Desk.Players[0].m_Uid = playerID;
        }
        Debug.Log("GetMySite ----> myUin = " + playerID + ",zjMsg.zj_uid.count = " + this.zjMsg.zj_uid.Count);
        byte mySite = 0;
        for (int index = 0; index < 4; ++index)
        {
            // If no recorded uid matches, mySite stays 0.
            if ((long)playerID == (long)this.zjMsg.zj_uid[index])
            {
                mySite = (byte)index;
                break;
            }
        }
        return mySite;
    }

    public void HideReplayUI()
    {
        // Stops PlayReplay and clears IsReplay so Update ignores clicks.
        this.StopAllCoroutines();
        this.sliderBar.gameObject.SetActive(false);
        this.playBG.gameObject.SetActive(false);
        this.IsReplay = false;
        this.IsPlaying = false;
        this.IsDrag = false;
    }

    /// <summary>
    /// Called once from Awake. Expects children named "slider" and "playBtn"; both stay hidden
    /// until showCtrlBar runs during the sort stage.
    /// </summary>
    private void InitReplayCtrlUI()
    {
        GameObject sliderGo = this.transform.FindChild("slider").gameObject;
        this.sliderBar = sliderGo.GetComponent<UISlider>();
        GameObject playBtnGo = this.transform.FindChild("playBtn").gameObject;
        this.playBG = playBtnGo.GetComponent<UISprite>();
        UIEventListener.Get(playBtnGo).onClick = this.PlayOnClick;
        UIEventListener.Get(sliderGo).onClick = this.SliderOnClick;
        UIEventListener.Get(sliderGo).onDrag = this.SliderOnDrag;
        this.sliderBar.gameObject.SetActive(false);
        this.playBG.gameObject.SetActive(false);
    }

    private void showCtrlBar()
    {
        this.m_steps = 0;
        this.sliderBar.value = 0.0f;
        this.sliderBar.gameObject.SetActive(true);
        this.playBG.gameObject.SetActive(true);
        // Shows the stop icon while playing and the play icon while paused.
        this.playBG.spriteName = !this.IsPlaying ? "bg_huifang_play" : "bg_huifang_stop";
        this.playBG.MakePixelPerfect();
        this.IsActiveCtrl = true;
    }

    /// <summary>
    /// Pauses at the end and stops Update from toggling the button. With the slider at 1, the next
    /// button click calls ResetReplayUI.
    /// </summary>
    private void LoopPlay()
    {
        this.IsPlaying = false;
        this.IsActiveCtrl = false;
        this.playBG.gameObject.SetActive(true);
        this.playBG.spriteName = !this.IsPlaying ? "bg_huifang_play" : "bg_huifang_stop";
        this.playBG.MakePixelPerfect();
    }

    /// <summary>
    /// Clears coins and table pieces and sets State_Fapai. The coroutine is still running after
    /// State_End, so the round replays from the deal.
    /// </summary>
    private void ResetReplayUI()
    {
        for (byte index = 0; (int)index < 4; ++index)
        {
            Desk.Players[(int)index].m_Coin0 = 0L;
            UIUserInfo.Self.ShowUserInfo(index, true);
        }
        GameRun.Self.MJ_TotalNum = 108;
        GameRun.Self.playerDeskPai.Init();
        GameRun.Self.playerHandsPai.Init();
        GameRun.Self.playerDachupai.Init();
        GameRun.Self.playerCpgPai.Init();
        GameRun.Self.playerLzPai.Init();
        UILaizi.Instance.InitLaizi();
        MjIcon.Self.HideIcon();
        TableTranManager.Self.Init();
        UIUserInfo.Self.HideBgLight();
        this.sliderBar.gameObject.SetActive(false);
        this.playBG.gameObject.SetActive(false);
        this.m_state = ReplayState.State_Fapai;
        this.IsPlaying = true;
    }

    private void PlayOnClick(GameObject obj)
    {
        // The slider reaches exactly 1 only through State_End, so a click there restarts instead
        // of toggling pause.
        if (this.sliderBar.value == 1f)
        {
            this.ResetReplayUI();
        }
        else
        {
            // Pausing stops the deal, sort and operation stages from advancing.
            this.IsPlaying = !this.IsPlaying;
            this.playBG.spriteName = !this.IsPlaying ? "bg_huifang_play" : "bg_huifang_stop";
            Debug.Log("IsPlaying=" + this.IsPlaying);
        }
    }

    private void SliderOnClick(GameObject obj)
    {
        Debug.Log("SliderOnclick-->value = " + this.sliderBar.value);
    }

    private void SliderOnDrag(GameObject go, Vector2 delta)
    {
        this.IsDrag = true;
    }

    private void SetSliderVal(float val)
    {
        this.sliderBar.value = val;
    }

    public string GetMajiangName(byte value)
    {
        if ((int)value < this.CN_Name.Length)
            return this.CN_Name[(int)value];
        return "不认识";
    }
}
