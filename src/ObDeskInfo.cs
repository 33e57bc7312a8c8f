using System.Collections.Generic;

/// <summary>
/// A table open for watching, with the players on it.
/// </summary>
public  class ObDeskInfo {
	/// <summary>
	/// 桌子ID
	/// </summary>
	public int deskId;

	/// <summary>
	/// 玩法(0不能大胡，1能大胡)
	/// </summary>
	public byte playtype = 0;

	/// <summary>
	/// 房间类型
	/// </summary>
	public byte roomtype = 0;

	//玩家
	public  List<DeskPlayerInfo> playerList = new List<DeskPlayerInfo>();

	/// <summary>
	/// 清除
	/// </summary>
	public void Clear(){playerList.Clear();}
}
