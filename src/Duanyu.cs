using UnityEngine;

/// <summary>
/// 游戏中短语
/// </summary>
public class Duanyu : MonoBehaviour {

    //用于游戏中 UIDeskPanel 的短语部分

    private const string color_myNick = "a3571a";

    public string dunyu;

	void Start () 
	{
        UIEventListener.Get(transform.gameObject).onClick = btnDuanYu;
	}

    void btnDuanYu(GameObject obj)
    {
		// Only sends while in a game; SendChatMsg checks the same state again.
		if(MessageLogic.m_LoginState == (int)EnPlayState.EM_GAMING)
		{
			SendChatMsg(dunyu,(int)ChatType.equickchat, 0);
		}
    }

    /// <summary>
    /// 发言
    /// </summary>
    /// <param name="str"></param>
    /// <param name="type2"></param>
	/// <param name="range">
	/// 
	/// 0 初始值
	/// 1 没有战绩
	/// 2 有战绩
	/// 
	/// </param>
	public static void SendChatMsg(string str, byte type2, int range)
	{
		// An empty phrase is never sent.
		if(str != string.Empty)
		{
			if(MessageLogic.m_LoginState == (int)EnPlayState.EM_GAMING)
			{
				int repoprt = 0;
				// Ranges 1 and 2 both mark the message for recording; range 0 sends 0.
				if(range == 2 || range == 1)
				{
					repoprt = 3;		// 表示录制战绩
				}

				MessageLogic.SendMsg_3_10((byte)ChatType.equickchat, type2, (byte)range, repoprt, str);
			}
		}
	}
}
