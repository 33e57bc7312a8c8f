/// <summary>
/// One seated player on a watched table; siteId is the seat number.
/// </summary>
public class DeskPlayerInfo {
	/// <summary>
	/// Uid
	/// </summary>
	public int uid;

	/// <summary>
	/// 头像
	/// </summary>
	public int head;

	/// <summary>
	/// 昵称
	/// </summary>
	public string nick;

	/// <summary>
	/// 椅子号
	/// </summary>
	public byte siteId;

	/// <summary>
	/// 性别
	/// </summary>
	public byte sex;

    /// <summary>
    /// Lists all five fields on one line, handy for logs.
    /// </summary>
    public override string ToString()
    {
        return string.Format("UID : {0}, head : {1}, nick : {2}, siteid : {3}, sex : {4}", uid, head, nick, siteId, sex);
    }
}
