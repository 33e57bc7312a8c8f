// 桌子状态 (the byte CurrDeskState): 10 before a round (GlobalConstant), 11 waiting for ready,
// 12..19 a hand in progress (ShowUserReadyState, UIFrmTop), 20 hand over (GameMsg.DealMsg_4_49).
public enum MJ_DeskState
{
    D_STATE_STAY = 10,
    D_STATE_WAIT_READY_ALL = 11,
    D_STATE_SEND_SCORE = 12,
    D_STATE_SYNC = 20,
}
