/*
 * Holds hall-wide settings: desk seat and observer limits, UI feature switches, Android class
 * names, and when the safebox option applies.
 */
using UnityEngine;

public class HallConfig
{
	public static string packageName = "com.galsania.bdguangdmj.bdguangdmjProxyActivity";

	public const int DESK_MINNUM = 4;
	public const int DESK_MAXNUM = 4;
	public const int Desk_MAXOB = 10;

	public static bool UIFrmChat_Enable = true;
	public static bool UIFrmChatBtns_Enable = true;
	public static bool UIFrmTimePrize_Enable = true;

	public const string Android_Msg_Obj = "com.utils.Utils";

	/// <summary>
	/// Mirrors MessageLogic.IsInGameing, so the answer follows the current game state.
	/// </summary>
	public static bool OptSafebox()
	{
		return MessageLogic.IsInGameing;
	}
}
