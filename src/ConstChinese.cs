/*
 * Holds the program's display and message text as public, writable instance string fields, grouped
 * by screen or topic: login, registration, desk, room, match, chat, safe box, preferences and
 * server return codes. The class has no constructor, methods or static members, so code has to
 * create an instance and fill its fields before reading them. No field has an initializer, so each
 * starts as null. A caller that concatenates a null field simply gets the other operand, while
 * calling a method on a null field throws.
 */
using UnityEngine;
/// <summary>
/// 常用的字符串数据都在这里定义
/// </summary>
public class ConstChinese
{
    /// <summary>
    /// Login tips numbered 1 to 14. The numbers only tell the fields apart, and tips 15 to 20
    /// continue below in a different order.
    /// </summary>
    public  string strLoginTip1 ;
    public  string strLoginTip2 ;
    public  string strLoginTip3 ;
    public  string strLoginTip4 ;
    public  string strLoginTip5 ;
    public  string strLoginTip6 ;
    public  string strLoginTip7 ;
    public  string strLoginTip8 ;
    public  string strLoginTip9;
    public  string strLoginTip10;
    public  string strLoginTip11;
    public  string strLoginTip12 ;
    public  string strLoginTip13 ;
    public  string strLoginTip14 ;
    
    /// <summary>
    /// Declared as 19 and 20, then 15 to 18. Code that reads these fields by name is unaffected,
    /// but anything relying on declaration order sees this sequence rather than numeric order.
    /// </summary>
    public  string strLoginTip19 ;//the server only the game , didn't open OB room 
    public  string strLoginTip20; //the server is doing more ，please flush again 
    public  string strLoginTip15 ;//can't find your account ，you want to creat it ?
    public  string strLoginTip16 ;//your register information is wrong ，please check again!
    public  string strLoginTip17 ;//your account is not name , it can't empty!
    public  string strLoginTip18 ;//your password has char or number , it can't empty!
    /// <summary>
    /// Validation messages numbered 1 to 6, a set kept apart from the login tips above.
    /// </summary>
    public  string strLoginValid1 ;
    public  string strLoginValid2 ;
    public  string strLoginValid3 ;
    public  string strLoginValid4 ;
    public  string strLoginValid5 ;
    public string strLoginValid6;
    
    /// <summary>
    /// Only two tips in this group, both with the OB prefix.
    /// </summary>
    public  string strOBTip1 ;
    public  string strOBTip2 ;

    /// <summary>
    /// Registration tips drop the str prefix used by most other groups, so callers must use these
    /// exact names, numbered 1 through 24.
    /// </summary>
    public  string RegTip1 ;
    public  string RegTip2 ;
    public  string RegTip3 ;
    public  string RegTip4 ;
    public  string RegTip5 ;
    public  string RegTip6 ;
    public  string RegTip7 ;
    public  string RegTip8 ;
    public  string RegTip9 ;
    public  string RegTip10 ;
    public  string RegTip11 ;
    public  string RegTip12 ;
    public  string RegTip13 ;
    public  string RegTip14 ;
    public  string RegTip15 ;
    public  string RegTip16 ;
    public  string RegTip17 ;
    public  string RegTip18 ;
    public  string RegTip19 ;
    public  string RegTip20 ;
    public  string RegTip21 ;
    public  string RegTip22 ;
    public  string RegTip23 ;
    public  string RegTip24 ;
   
    //DeskFrameView 牌局信息
    public  string totalPlayNum ;
    /// <summary>
    /// Belongs with totalPlayNum under the desk heading above; the pokerDesc fields and applyDesc
    /// follow in the same group.
    /// </summary>
    public  string totalPlayCost ;
    public  string totalPlayScore ;
    public  string pokerDesc1 ;//多添加的一个固定字符串
    public  string pokerDesc2 ;
    public  string pokerDesc3 ;
    public  string applyDesc ;

    public  string strDeskNo ;

    public  string strHuPaiDef ;
    public  string strHuPaiOb ;
    public  string strHuPaiChange ;
    public  string strHuPaiEndedChange;
    public  string strDijin ;
    public  string strJin ;

    public  string strJinRu  ;

    public  string strRoomEnter  ;
    public  string strRoomNotEnter  ;
    public  string strRoomBuFengDing  ;
    public  string strRoomFengDing  ;

    /// <summary>
    /// Failure texts for creating and entering a room, with separate InGame variants after
    /// strComplaintNoMoney.
    /// </summary>
    public  string strRoomCreateFalse  ;
    public  string strRoomEnterFalse  ;
    public  string strComplaintNoMoney  ;
    public  string strRoomInGameCreateFalse  ;
    public  string strRoomInGameEnterFalse  ;
  
    public  string strCongzhiOK ;
    public  string strHuiYuan  ;
    public  string strYiShang  ;
   	
    public  string strJinTian ;
    public  string strMingTian ;
    public  string strYiBaoMing ;
    public  string strWeiBaoMing ;
    public  string strJiZhan  ;
    public  string strBiSaiRenShu  ;
    public  string strJinRuBiSai  ;
    public  string strBaoMingBiSai  ;
    public  string strJuLiKaiSai ;
    public  string strBaoMingChengGong ;

    /// <summary>
    /// Match tips run from 1 to 17 across this group and the next, which are divided only by a
    /// blank line.
    /// </summary>
    public  string strMatchTip1 ;
    public  string strMatchTip2 ;
    public  string strMatchTip3 ;
    public  string strMatchTip4 ;
    public  string strMatchTip5 ;
    public  string strMatchTip6 ;
    public  string strMatchTip7 ;
    public  string strMatchTip8 ;
    
    public  string strMatchTip9 ;
    public  string strMatchTip10 ;
    public  string strMatchTip11 ;
    public  string strMatchTip12 ;
    public  string strMatchTip13 ;
    public  string strMatchTip14 ;
    public  string strMatchTip15 ;
    public  string strMatchTip16 ;
    public  string strMatchTip17;
    public  string strQuXiaoBaoMingChengGong ;
    public  string strGuanJun ;
    public  string strYaJun ;
    public  string strJiJun ;
    public  string strMing ;

   public  string strChatTip1 ;
   public  string strChatTip2 ;
   public  string strChatTip3 ;
	public  string strXiaoShi ;
   public  string strFen ;
    public  string strMiao ;
   
	public  string strDiBaoTip1 ;
	public  string strDiBaoTip2 ;
	public  string strDiBaoTip3 ;

	public  string strQuanPing ;
	public  string strChuanKou ;

	public  string strRoonType1  ;
	public  string strRoonType2  ;
   
	/// <summary>
	/// Each of these four fields holds one string, not a collection, even though three of the names
	/// end in List; any list they carry has to be encoded in that single string.
	/// </summary>
	public  string coinNameList ;
	public  string LevelNameList ;
	public  string coinScale ;
	public  string nameList ;


	// roomview
	public  string strAwardType ;
	/// <summary>
	/// The first of two roomview groups; the second, further down, uses strRoomTip names, and the
	/// two sets do not overlap.
	/// </summary>
	public  string strAwardTip1 ;
	public  string strAwardTip2 ;
	public  string strAwardTip3 ;
	public  string strAwardTip4 ;
	public  string strAwardTip5 ;
	public  string strAwardTip6 ;
	public  string strAwardTip7 ;
	public  string strAwardTip8 ;
	public  string strAwardTip9 ;
	public  string strAwardTip10 ;
	public  string strMianFei ;

	/// <summary>
	/// strAwardTip11 sits apart from tips 1 to 10, after strMianFei, in a group with the error
	/// texts that follow.
	/// </summary>
	public  string strAwardTip11 ;
	public  string strCheckErr ;
	public  string strMoneyErr ;
	public  string strMoneyTooBig ;
	public  string strNoId ;
	public  string strCheckTimeTooShort ;
	public  string strIdErr ;

	//SafeBoxView
	public  string strSafeBoxTip1  ;
	/// <summary>
	/// Safe box tips run from 1 to 16, with the group heading placed just above tip 1.
	/// </summary>
	public  string strSafeBoxTip2 ;
	public  string strSafeBoxTip3 ;
	public  string strSafeBoxTip4 ;
	public  string strSafeBoxTip5 ;
	public  string strSafeBoxTip6 ;
	public  string strSafeBoxTip7 ;
	public  string strSafeBoxTip8 ;
	public  string strSafeBoxTip9 ;
	public  string strSafeBoxTip10 ;
	public  string strSafeBoxTip11 ;
	public  string strSafeBoxTip12 ;
	public  string strSafeBoxTip13 ;
	public  string strSafeBoxTip14 ;
	public  string strSafeBoxTip15 ;
	public  string strSafeBoxTip16 ;
	//preferenceview
	public  string strSoundON ;
	/// <summary>
	/// The on and off states each have their own field, so showing a state means choosing between
	/// two fields rather than formatting one.
	/// </summary>
	public  string strSoundOFF ;
	public  string strMusicON ;
	public  string strMusicOFF ;
	
	//roomview 
	public  string strRoomTip1 ;
	/// <summary>
	/// Room tips 1 to 11, with strTipExitApp closing the same group.
	/// </summary>
	public  string strRoomTip2 ;
	public  string strRoomTip3 ;
	public  string strRoomTip4 ;
	public  string strRoomTip5 ;
	public  string strRoomTip6 ;
	public  string strRoomTip7 ;
	public  string strRoomTip8 ;
	public  string strRoomTip9 ;
	public  string strRoomTip10 ;
	public  string strRoomTip11 ;
	public  string strTipExitApp ;
	//register
	public  string strInputDesc1 ;
	/// <summary>
	/// Input descriptions 1 to 6 under the register heading, a separate set from the RegTip fields.
	/// </summary>
	public  string strInputDesc2 ;
	public  string strInputDesc3 ;
	public  string strInputDesc4 ;
	public  string strInputDesc5 ;
	public  string strInputDesc6 ;

	public  string TryAccountTranfersTips;  // 弹出窗体中提示(帐号转换)
	public  string REAL_COIN_TIPS ;

    #region // 公共返回信息
    /// <summary>
    /// Return-code messages grouped into regions for common, room, player, desk and match results.
    /// Each field holds only text, and no numeric code is stored alongside it.
    /// </summary>
    public string RET_CODE_UNKNOW;
    public string RET_CODE_OK;
    public string RET_CODE_SIDE_OK;
    #endregion

    #region //房间
    public string RET_ROOM_LIMIT_VAL;
    public string RET_ROOM_UP_VAL;
    public string RET_ROOM_LEVEL;
    public string RET_ROOM_CANT_ENTER;
    public string RET_ROOM_CLOSED;
    public string RET_ROOM_INVALID;
    #endregion

    #region //玩家
    /// <summary>
    /// Player results; only RET_USER_NO_STAND_POS carries its own explanatory comment here.
    /// </summary>
    public string RET_USER_WRONG_OSSTATE ;
    public string RET_USER_IN_ROOM ;
    public string RET_USER_IN_GAME ;
    public string RET_USER_NO_IN_DESK ;
    public string RET_USER_WRONG_SITE ;
    public string RET_USER_NO_ENOUGH_CHIP;
    public string RET_USER_NO_KEY;
    public string RET_USER_NO_STAND_POS; //无法离开
    public string RET_USER_NO_SEAT;
    public string RET_USER_PAIRING;
    #endregion

    #region //桌子
    /// <summary>
    /// Desk results; the VIP entries each have a comment giving their text.
    /// </summary>
    public string RET_DESK_INVALID;
    public string RET_DESK_FULL_SEAT;
    public string RET_DESK_PWD_ERROR;
    public string RET_DESK_VIP_FULL;    //VIP桌子数量不够,请换一张或稍后尝试
    public string RET_DESK_VIP_NEED_BUY; //VIP桌,该桌子您需要购买后才可进入
    public string RET_DESK_VIP_NEED_HIGH_VIP; //VIP桌你的VIP等级不够,请换一张或联系客服购买高级VIP
    public string RET_DESK_VIP_NEED_COUPON; //该桌子你的房卡不足,请换一张或稍后再试

    public string RET_DESK_VIP_NEED_VIP ; //需要VIP资格才可游戏
    public string RET_DESK_CANT_MATCH; //桌子不可匹配  桌子已经开始了
    #endregion

    #region //比赛
    /// <summary>
    /// Not every entry in this region concerns matches; by their own comments, several later ones
    /// cover chips, nicknames, settlement, pairing timeouts and server maintenance.
    /// </summary>
    public string RET_MATCH_GAME_OVER;
    public string RET_MATCH_SIGNUP_OVER;
    public string RET_MATCH_FULL_NUM;
    public string RET_MATCH_SIGN_NOT_BEGINNING ; //比赛还未开启 ,请3分钟后重试
    public string RET_INVALID_KEY ; //无效key
    public string RET_OVER_BS_ENTER_TIME;
    public string RET_ALREADY_BAOMING; //已经报名
    public string RET_BSBMCOIN_NO_ENOUGH; //报名费不足,不能报名
    public string RET_NOT_BAOMING; //未参加比赛
    public string RET_DONT_FINISH_ROUND; //还有未完成的回合,不能取消报名
    public string RET_IN_GAME_DONT_EXIT; //游戏中，不能退出
    public string RET_USER_BORKE; //您已经爆机了，请稍后再进
    public string RET_ONLY_ONE_PLAYDESK; //只能有一个对战中的桌子
    public string RET_NICK_ILLEGAL; //非法昵称
    public string RET_BUYCHIP_REACH_MAX; //筹码到达上限,不能购买
    public string RET_NO_CAN_BUYCHIP; //需要筹码小于500w才能购买
    public string RET_CANT_LEAVE_BEFORE_DEAL; //游戏开始前，不能退出结算
    public string RET_NO_PLAYING_DESK; //没有牌局桌子
    public string RET_WAIT_SETTLEMENT; //正在结算
    public string RET_CODE_PAIR_TIMEOUT; //匹配桌子超时
    public string RET_USER_INVALID; //代理无效
    public string RET_SERVER_MAINT; //服务器维护
    #endregion

    /// <summary>
    /// Sits outside every region and, like every field here, stays null until assigned.
    /// </summary>
    public string RET_DEVELOPMENT;
}
