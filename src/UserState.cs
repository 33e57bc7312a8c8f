/*
 * Tracks and displays per-seat status markers for a four-seat table. Awake registers the first
 * instance as the shared Self, looks up four child objects, hides them and creates one CUserState
 * record per seat. Init later hides the same objects and resets those records in place.
 * ShowUserStateUI maps a view index to a seat slot through ReplayChangeView before toggling that
 * slot, and ShowChangeviewHuState hides every slot at once.
 */
using UnityEngine;

public class UserState : MonoBehaviour {
    // 4_60 waitfor (GameRun.G_ReConnect): another seat acts, I act, a seat answers the last record.
    public const byte WAITTING = 0;
    public const byte GETUP = 1;
    public const byte GETUP_BG = 2;

    /// <summary>
    /// Returns the instance stored by the first Awake to run; it is null until then, and later
    /// instances never replace it.
    /// </summary>
    public static UserState Self
    {
        get
        {
            return self;
        }
    }
    /// <summary>
    /// 单例
    /// </summary>
    static UserState self;
    /// <summary>
    /// 玩家状态Obj
    /// </summary>
    GameObject[] userStateObj = new GameObject[4];
    public CUserState[] m_SaveState = new CUserState[4];//4人的数据

    #region
    /// <summary>
    /// 左 中 右 方向向量
    /// </summary>

    Vector3 handpos1 = new Vector3(0.48f, 0, 0);
    Vector3 handpos2 = new Vector3(0, 0, 0.5f);
    Vector3 handpos3 = new Vector3(-0.48f, 0, 0f);

    Vector3 rolepos1 = new Vector3(0.52f, 0, 0);
    Vector3 rolepos2 = new Vector3(0f, 0, 0.65f);
    Vector3 rolepos3 = new Vector3(-0.52f, 0, 0f);

    /// <summary>
    /// 箭头 各个方向 向量
    /// </summary>
    Vector3 jiantouL = new Vector3(0, 0, 270);
    Vector3 jiantouU = new Vector3(0, 0, 180);
    Vector3 jiantouR = new Vector3(0, 0, 90);
    Vector3 jiantouD = new Vector3(0, 0, 0);

    #endregion


    private void Awake()
    {
        if (self == null)
            self = this;
        //获取玩家状态Obj:userState0--3
        for (int i = 0; i < 4; i++)
        {
            // Requires children named userState0 to userState3: FindChild yields null for a
            // missing child, and the .gameObject access then throws.
            userStateObj[i] = transform.FindChild("userState" + i).gameObject;
            userStateObj[i].SetActive(false);

            //初始化
            m_SaveState[i] = new CUserState();
        }
    }

    /// <summary>
    /// 初始化UserState
    /// </summary>
    public void Init()
    {
        // Works on the objects made in Awake, so it must not run before Awake. Records are cleared
        // rather than reallocated, so references to them held elsewhere stay valid.
        for (int i = 0; i < 4; i++)
        {
            userStateObj[i].SetActive(false);
            m_SaveState[i].Clear();
        }

    }
    /// <summary>
    /// 设置玩家状态的显示
    /// </summary>
    /// <param name="index">玩家当前的反向改变过的位置</param>
    /// <param name="state">玩家大厅的状态 3==不显示 其他==显示 </param>
    public void ShowUserStateUI(byte index, byte state)
    {
        //修改index到playerId。
        byte playerId = ReplayChangeView.Self.GetChangeViewPlayerId(index);
        //设置玩家状态
        userStateObj[playerId].SetActive(state != 3);

    }

    public void XZShowHuState(byte index, byte dianpaoindex, long hutype)
    {
    }

    public void ShowChangeviewReadyState(byte nowPlayerId)
    {
    }

    /// <summary>
    /// 隐藏所有玩家的状态
    /// </summary>
    /// <param name="nowPlayerId"></param>
    public void ShowChangeviewHuState(byte nowPlayerId)
    {
        // Only the display objects are hidden; unlike Init, this leaves the CUserState records
        // holding their values.
        for (int i = 0; i < 4; i++)
        {
            userStateObj[i].SetActive(false);
        }

    }


}


public class CUserState
{
    public bool IsHu = false;
    public byte HuPlayer = 0;
    public byte DianpaoPlayer = 0;
    public long Hutype = 0;

    public CUserState()
    {

    }

    /// <summary>
    /// Restores the same values the field initializers give, so a cleared record matches a newly
    /// built one.
    /// </summary>
    public void Clear()
    {
        IsHu = false;
        HuPlayer = 0;
        DianpaoPlayer = 0;
        Hutype = 0;
    }
}
