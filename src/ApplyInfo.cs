/// <summary>
/// A request to join an arranged-game room, looked up by rid.
/// </summary>
public class ApplyInfo
{
    /// <summary>
    /// 申请ID
    /// </summary>
    public int applyId;
    /// <summary>
    /// 申请人的昵称
    /// </summary>
    public string applyNick;
    /// <summary>
    /// 约牌房间的RID
    /// </summary>
    public int rid;
    /// <summary>
    /// 申请时间
    /// </summary>
    public string applyTime;
}
