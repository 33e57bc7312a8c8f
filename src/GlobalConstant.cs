/*
 * Holds the mutable state of the current mahjong table and round (dealer, current discarder, round
 * counters, wall and animation flags) on a MonoBehaviour, exposed through properties. Nearly every
 * property is a plain get/set over a private field; IsTuoGuan is the exception and also pushes its
 * value to the UI through UIOperHelper.Self. InitGlobalConstant puts the per-round subset back to
 * starting values, while round numbering, timers, auto-play and observer bookkeeping survive it.
 */
using UnityEngine;

public class GlobalConstant : MonoBehaviour {
    /// <summary>
    /// Default of 10 for CaoZuoTime; InitGlobalConstant does not touch it.
    /// </summary>
    private int opttime = 10;
    /// <summary>
    /// CurrGameState starts at 1, and InitGlobalConstant writes 1 back; other values come only from
    /// callers.
    /// </summary>
    private int currGameState = 1;
    private string juhao = string.Empty;
    private int jushu = 0;
    /// <summary>
    /// Default of 8; InitGlobalConstant resets neither this nor GameJuShu, so round counting runs
    /// across resets.
    /// </summary>
    private int totaljushu = 8;
    /// <summary>
    /// Byte seat fields here use 255 as 'no seat'; HandManager.ShowHand and HideHand return early
    /// on that value, so keep the sentinel if seat handling changes.
    /// </summary>
    private byte zhuangIndex = 255;
    private byte currChuindex = 255;
    /// <summary>
    /// Set directly here, so the initial false never passes through the IsTuoGuan setter and the UI
    /// learns the state only at the first assignment.
    /// </summary>
    private bool istuoguan = false;
    private byte clientClickMj = 255;
    private bool ispause = false;
    private bool isshowquit = false;
    private bool isFaHandPaiAniEnd = false;
    private bool ismehu = false;
    private bool islaiyou = false;
    private bool iswallend = false;
    private byte maplayerindex = 255;
    private bool isplayMaPaiAni = false;
    private byte mapaivalue = 0;
    private bool isdelaySendHu = false;
    private bool issend_4_55 = false;
    private bool iswaitaniend = false;
    private bool isneedfind = false;
    private bool isneedFindOb = false;
    /// <summary>
    /// Not cleared by InitGlobalConstant, so the observer's last desk id outlives a round reset.
    /// </summary>
    private int lastObdeskId = 0;
    private bool obEnterFinish = false;
    private int currDeskState = (int)MJ_DeskState.D_STATE_STAY;
    private bool delayShowHu=false;
    private bool isRequestExiting = false;
    private bool isdisband = false;
    private bool isShowHuFen = false;
    private bool isliuju = false;
    /// <summary>
    /// Public field, so an Inspector value is possible, but InitGlobalConstant forces it back to
    /// 108 on every reset.
    /// </summary>
    public int MJ_TotalNum = 108;
    #region 属性
    /// <summary>
    /// 操作时间
    /// </summary>
    public int CaoZuoTime {
        get { return opttime; }
        set { opttime = value; }
    }
    /// <summary>
    /// 现在的游戏状态
    /// </summary>
    public int CurrGameState {
        get { return currGameState; }
        set { currGameState = value; }
    }
    /// <summary>
    /// 是否赖游
    /// </summary>
    public bool IsLaiYou {
        get { return islaiyou; }
        set { islaiyou = value; }
    }
    /// <summary>
    /// 牌墙是否空 结束
    /// </summary>
    public bool IsWallEnd {
        get { return iswallend; }
        set { iswallend = value; }
    }
    /// <summary>
    /// 是否延迟发送胡牌
    /// </summary>
    public bool IsDelaySendHu {
        get { return isdelaySendHu; }
        set { isdelaySendHu = value; }
    }
    /// <summary>
    /// 游戏局号  每场牌一个
    /// </summary>
    public string GameJuhao {
        get { return juhao; }
        set { juhao = value; }
    }
    /// <summary>
    /// 游戏 第几圈牌 最多为8圈
    /// </summary>
    public int GameJuShu {
        get { return jushu; }
        set { jushu = value; }
    }
    /// <summary>
    ///  总共圈数 一般为8圈
    /// </summary>
    public int TotalJuShu {
        get { return totaljushu; }
        set { totaljushu = value; }
    }
    /// <summary>
    /// 记录庄家索引
    /// </summary>
    public byte ZhuangIndex {
        get { return zhuangIndex; }
        set { zhuangIndex = value; }
    }
    /// <summary>
    /// 记录当前出牌索引
    /// </summary>
    public byte CurrChuIndex {
        get { return currChuindex; }
        set { currChuindex = value; }
    }
    /// <summary>
    /// 是否托管
    /// </summary>
    public bool IsTuoGuan {
        get { return istuoguan; }
        set
        {
            istuoguan = value;
            // Every assignment, even of an unchanged value, calls into UIOperHelper.Self, so this
            // setter needs that instance to exist; InitGlobalConstant never touches IsTuoGuan, so
            // auto-play state carries into the next round.
            UIOperHelper.Self.SetTuoGuanState(istuoguan);
        }
    }
    /// <summary>
    /// 客户端双击麻将判断
    /// </summary>
    public byte ClientClickMJVal {
        get { return clientClickMj; }
        set { clientClickMj = value; }
    }
    /// <summary>
    /// 游戏是否暂停
    /// </summary>
    public bool IsPause {
        get { return ispause; }
        set { ispause = value; }
    }
    /// <summary>
    /// 是否显示退出消息
    /// </summary>
    public bool IsShowQuitMsg {
        get { return isshowquit; }
        set { isshowquit = value; }
    }
    /// <summary>
    /// 是否发麻将动画结束
    /// </summary>
    public bool FaHandPaiAniEnd {
        get { return isFaHandPaiAniEnd; }
        set { isFaHandPaiAniEnd = value; }
    }

    public bool IsMeHu {
        get { return ismehu; }
        set { ismehu = value; }
    }

    public bool IsPlayMaPaiAni {
        get { return isplayMaPaiAni; }
        set { isplayMaPaiAni = value; }
    }

    public byte MaPlayerIndex {
        get { return maplayerindex; }
        set { maplayerindex = value; }
    }
    public byte MaPaiValue {
        get { return mapaivalue; }
        set { mapaivalue = value; }
    }
    public bool IsSend_4_55 {
        get { return issend_4_55; }
        set { issend_4_55 = value; }
    }
    public bool IsWaitAniEnd {
        get { return iswaitaniend; }
        set { iswaitaniend = value; }
    }
    /// <summary>
	/// 标记是否需要进入的桌面和玩家在同一桌面
	/// true表示需要进入玩家所在的桌面
	/// </summary>
	public bool IsNeedFindDesk
	{
        get { return isneedfind; }
        set { isneedfind = value; }
	}
	/// <summary>
	/// 标记是否需要进入的桌面和观察者所在的桌面
	/// true表示需要进入观察者所在的桌面
	/// </summary>
	public bool IsNeedFindObDesk
	{
        get { return isneedFindOb; }
        set { isneedFindOb = value; }
	}
    /// <summary>
	/// 观察者上次QuickStart进入的桌ID
	/// </summary>
	public int LastObDeskId
	{
        get { return lastObdeskId; }
        set { lastObdeskId = value; }
	}
    /// <summary>
    /// 观察者完成该局所有出牌动画
    /// </summary>
    public bool ObEnterFinish
    {
        get { return obEnterFinish; }
        set { obEnterFinish = value; }
    }

    /// <summary>
    /// 记录当前桌面的状态 开局之前为10
    /// </summary>
    public int CurrDeskState
    {
        get { return currDeskState; }
        set
        {
            // Plain store with no range check; any int is accepted, and InitGlobalConstant writes
            // D_STATE_STAY back.
            currDeskState = value;
        }
    }

    public bool DelayShowHu
    {
        get { return delayShowHu; }
        set { delayShowHu = value; }
    }

    public bool IsRequestExiting {
        get { return isRequestExiting; }
        set { isRequestExiting = value; }
    }

    public bool IsDisband
    {
        get { return isdisband; }
        set { isdisband = value; }
    }

    public bool IsShowHuFen {
        get { return isShowHuFen; }
        set { isShowHuFen = value; }
    }

    public bool IsLiuJu {
        get { return isliuju; }
        set { isliuju = value; }
    }
    #endregion

    /// <summary>
    /// 重新开局
    /// </summary>
    public void InitGlobalConstant()
    {
        // Resets only the per-round fields; CaoZuoTime, GameJuhao, GameJuShu, TotalJuShu,
        // IsTuoGuan, LastObDeskId, ObEnterFinish, IsRequestExiting and IsShowHuFen are left as
        // they are.
        MJ_TotalNum = 108;//麻将总数
        CurrDeskState = (int)MJ_DeskState.D_STATE_STAY;//当前桌子状态
        IsLiuJu = false;
        CurrGameState = 1;// 游戏状态
        // Writes the field directly while the other resets go through properties; IsDisband is a
        // plain setter, so the effect is the same.
        isdisband = false;//解散
        IsLaiYou = false;//是否赖游
        FaHandPaiAniEnd = false;//发麻将动画是否结束
        ZhuangIndex = 255;//庄家索引
        CurrChuIndex = 255;//出牌索引
        ClientClickMJVal = 255;//是否选中麻将
        IsDelaySendHu = false;//延迟发送胡牌消息 
        IsWallEnd = false;//牌墙空了
        IsPause = false;//是否暂停游戏
        IsShowQuitMsg = false;//是否显示退出消息
        DelayShowHu = false;//延迟胡牌判断
        IsMeHu = false;//自己可以胡
        IsPlayMaPaiAni = false;//播放码牌动画
        MaPlayerIndex = 255;//码牌索引
        MaPaiValue = 0;//码牌的值
        IsSend_4_55 = false;//标记是否发送过4_55消息
        IsWaitAniEnd = false;//标记是否玩家播放完等待（客户端）
        IsNeedFindDesk = false;//是否重连，自动寻找到Desk
        IsNeedFindObDesk = false;//判断观察者是否需要自动进入到指定的桌号
    }
}
