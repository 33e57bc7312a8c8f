/*
 * Turns numeric error codes returned to the hall into the text shown to the player. One static
 * method casts the code to ErrCode and picks the matching string from ConstString.Constring. When
 * no case matches, it falls back to a generic message that carries the raw number. It keeps no
 * state, so it can be called from anywhere at any time.
 */
using UnityEngine;

/// <summary>
/// 大厅的消息显示
/// </summary>
public class HallMsgBox
{
	#region 错误码处理

	/// <summary>
	/// 根据错误码获取对应的错误字符串显示
	/// </summary>
	public static string GetErrcodeString(int errcode)
	{
		// Every branch below assigns this, so it is set before the return; a new case that forgets
		// to assign it will not compile.
		string showString;
		
		// Casting any int to ErrCode succeeds even when the value is not a declared member, so
		// unknown codes are not rejected here and reach the default branch. Each case maps one
		// code to the string constant of the same name.
		switch((ErrCode)errcode)
		{
		// Room-state codes come first, then user, desk, match and sign-up codes; the order of the
		// cases has no effect on the result.
		case ErrCode.RET_ROOM_LIMIT_VAL:	showString = ConstString.Constring.RET_ROOM_LIMIT_VAL;break;
		case ErrCode.RET_ROOM_UP_VAL:		showString = ConstString.Constring.RET_ROOM_UP_VAL;break;
		case ErrCode.RET_ROOM_LEVEL:		showString = ConstString.Constring.RET_ROOM_LEVEL;break;
		case ErrCode.RET_ROOM_CANT_ENTER:	showString = ConstString.Constring.RET_ROOM_CANT_ENTER;break;
		case ErrCode.RET_ROOM_CLOSED:		showString = ConstString.Constring.RET_ROOM_CLOSED;break;
		case ErrCode.RET_ROOM_INVALID:		showString = ConstString.Constring.RET_ROOM_INVALID;break;
		case ErrCode.RET_USER_WRONG_OSSTATE:showString = ConstString.Constring.RET_USER_WRONG_OSSTATE;break;
		case ErrCode.RET_USER_IN_ROOM:		showString = ConstString.Constring.RET_USER_IN_ROOM;break;
		case ErrCode.RET_USER_IN_GAME:		showString = ConstString.Constring.RET_USER_IN_GAME;break;
		case ErrCode.RET_USER_NO_IN_DESK:	showString = ConstString.Constring.RET_USER_NO_IN_DESK;break;
		case ErrCode.RET_USER_WRONG_SITE:	showString = ConstString.Constring.RET_USER_WRONG_SITE;break;
		case ErrCode.RET_USER_NO_ENOUGH_CHIP:showString = ConstString.Constring.RET_USER_NO_ENOUGH_CHIP;break;
		case ErrCode.RET_USER_NO_KEY:		showString = ConstString.Constring.RET_USER_NO_KEY;break;
		case ErrCode.RET_USER_NO_STAND_POS:	showString = ConstString.Constring.RET_USER_NO_STAND_POS;break;
		case ErrCode.RET_USER_NO_SEAT:		showString = ConstString.Constring.RET_USER_NO_SEAT;break;
		case ErrCode.RET_USER_PAIRING:		showString = ConstString.Constring.RET_USER_PAIRING;break;
		case ErrCode.RET_DESK_INVALID:		showString = ConstString.Constring.RET_DESK_INVALID;break;
		case ErrCode.RET_DESK_FULL_SEAT:	showString = ConstString.Constring.RET_DESK_FULL_SEAT;break;
		case ErrCode.RET_DESK_PWD_ERROR:	showString = ConstString.Constring.RET_DESK_PWD_ERROR;break;
		case ErrCode.RET_DESK_VIP_FULL:		showString = ConstString.Constring.RET_DESK_VIP_FULL;break;
		case ErrCode.RET_DESK_VIP_NEED_BUY:	showString = ConstString.Constring.RET_DESK_VIP_NEED_BUY;break;
		case ErrCode.RET_DESK_VIP_NEED_HIGH_VIP:showString = ConstString.Constring.RET_DESK_VIP_NEED_HIGH_VIP;break;
		case ErrCode.RET_DESK_VIP_NEED_COUPON:	showString = ConstString.Constring.RET_DESK_VIP_NEED_COUPON;break;
		case ErrCode.RET_DESK_VIP_NEED_VIP:		showString = ConstString.Constring.RET_DESK_VIP_NEED_VIP;break;
		case ErrCode.RET_DESK_CANT_MATCH:		showString = ConstString.Constring.RET_DESK_CANT_MATCH;break;
		case ErrCode.RET_MATCH_GAME_OVER:		showString = ConstString.Constring.RET_MATCH_GAME_OVER;break;
		case ErrCode.RET_MATCH_SIGNUP_OVER:		showString = ConstString.Constring.RET_MATCH_SIGNUP_OVER;break;
		case ErrCode.RET_MATCH_FULL_NUM:		showString = ConstString.Constring.RET_MATCH_FULL_NUM;break;
		case ErrCode.RET_MATCH_SIGN_NOT_BEGINNING: showString = ConstString.Constring.RET_MATCH_SIGN_NOT_BEGINNING;break;
		case ErrCode.RET_INVALID_KEY:			showString = ConstString.Constring.RET_INVALID_KEY;break;
		case ErrCode.RET_OVER_BS_ENTER_TIME:	showString = ConstString.Constring.RET_OVER_BS_ENTER_TIME;break;
		case ErrCode.RET_ALREADY_BAOMING:		showString = ConstString.Constring.RET_ALREADY_BAOMING;break;
		case ErrCode.RET_BSBMCOIN_NO_ENOUGH:	showString = ConstString.Constring.RET_BSBMCOIN_NO_ENOUGH;break;
		case ErrCode.RET_NOT_BAOMING:			showString = ConstString.Constring.RET_NOT_BAOMING;break;
		case ErrCode.RET_DONT_FINISH_ROUND:		showString = ConstString.Constring.RET_DONT_FINISH_ROUND;break;
		case ErrCode.RET_IN_GAME_DONT_EXIT:		showString = ConstString.Constring.RET_IN_GAME_DONT_EXIT;break;


	        // The codes from here on follow the same one-to-one pattern; a new ErrCode member
	        // needs its own case, or it will show the generic unknown-code text.
	        case ErrCode.RET_USER_BORKE:            showString = ConstString.Constring.RET_USER_BORKE; break;
                    case ErrCode.RET_ONLY_ONE_PLAYDESK:     showString = ConstString.Constring.RET_ONLY_ONE_PLAYDESK; break;
		    case ErrCode.RET_NICK_ILLEGAL:          showString = ConstString.Constring.RET_NICK_ILLEGAL; break;
                    case ErrCode.RET_BUYCHIP_REACH_MAX:     showString = ConstString.Constring.RET_BUYCHIP_REACH_MAX; break;
                    case ErrCode.RET_NO_CAN_BUYCHIP:        showString = ConstString.Constring.RET_NO_CAN_BUYCHIP; break;
	
	        case ErrCode.RET_CANT_LEAVE_BEFORE_DEAL:    showString = ConstString.Constring.RET_CANT_LEAVE_BEFORE_DEAL; break;
	        case ErrCode.RET_NO_PLAYING_DESK:           showString = ConstString.Constring.RET_NO_PLAYING_DESK; break;
                    case ErrCode.RET_WAIT_SETTLEMENT:           showString = ConstString.Constring.RET_WAIT_SETTLEMENT; break;
                    case ErrCode.RET_CODE_PAIR_TIMEOUT:         showString = ConstString.Constring.RET_CODE_PAIR_TIMEOUT; break;
                    case ErrCode.RET_USER_INVALID:              showString = ConstString.Constring.RET_USER_INVALID; break;
                    // The enum member RET_SEVER_MAINT and the string constant RET_SERVER_MAINT are
                    // spelled differently, so renaming either one must keep this pair in step.
                    case ErrCode.RET_SEVER_MAINT: showString = ConstString.Constring.RET_SERVER_MAINT; break;

		// Fallback for any code without a case. For example, errcode 9999 yields RET_CODE_UNKNOW
		// followed by ",Errcode:9999", so the raw number still reaches the player.
		default:
			showString = (ConstString.Constring.RET_CODE_UNKNOW + ",Errcode:" + errcode);
			break;
		}
		
		// Never empty on the default path, because ",Errcode:" and the number are always appended.
		return showString;
	}

	#endregion
}
