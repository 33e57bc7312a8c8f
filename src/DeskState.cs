// The same byte as MJ_DeskState, so the same numbering; Tou..JieSuanEnd is the hand in progress.
public enum DeskState
{
    D_STATE_WAIT_READY_ALL = 11,
    Tou = 12,
    D_STATE_WAIT_FAPAI = 13,
    D_STATE_WAIT_LAIZI = 14,
    JieSuanEnd = 20,
}
