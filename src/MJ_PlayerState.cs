// 玩家状态. Ready is sent as 20, not ready as 10 (GameMsg.SendMsg_4_1); a 4_17 state of 3 hides the
// status panel (UserState.ShowUserStateUI), so the shown OFFLINE is not 3.
public enum MJ_PlayerState
{
    P_STATE_NULL = 0,
    P_STATE_OFFLINE = 1,
    P_STATE_EXIT = 2,
    P_STATE_OB = 4,
    P_STATE_READY = 20,
}
