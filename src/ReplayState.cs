/// <summary>
/// Replay phases numbered 0..7 in declaration order, starting at State_NotStart.
/// </summary>
public enum ReplayState
{
    State_NotStart = 0,
    State_Fapai,
    State_Sort,
    State_Opt,
    State_Hupai,
    State_Suanfen,
    State_End,
    State_Wait,
}
