using UnityEngine;

/// <summary>
/// 麻将牌数组类
/// </summary>
public class PaiArr : MonoBehaviour
{
    /// <summary>
    /// The cnPlayerNum: 4
    /// 玩家数目
    /// </summary>
    public const int cnPlayerNum = 4;

    /// <summary>
    /// The xoffset.
    /// 两张麻将牌间格子所占横坐标值
    /// </summary>
    public static readonly Vector3 xoffset = new Vector3(0.03f, 0.0f, 0.0f);

    /// <summary>
    /// The dachupai xoffset.
    /// 打出牌横轴左移一个格值坐标(横坐标偏移量)
    /// </summary>
    public static readonly Vector3 dachupaiXoffset = new Vector3(-0.015f, 0.0f, 0.0f);

    /// <summary>
    /// The yoffset.
    /// 两张麻将牌间格子所占竖坐标值
    /// </summary>
    public static readonly Vector3 yoffset = new Vector3(0.0f, 0.02f, 0.0f);

    /// <summary>
    /// The zoffset.
    /// 两张麻将牌间格子所占纵坐标值
    /// </summary>
    public static readonly Vector3 zoffset = new Vector3(0.0f, 0.0f, 0.04f);

    /// <summary>
    /// Flgs the init rnd position.
    /// false: 默认麻将牌均在格局上
    /// true： 麻将牌在格子上均匀浮动
    /// </summary>
    public const bool flgInitRndPos = false;

    /// <summary>
    /// The col_ Huang.
    /// 牌的颜色(黄色)
    /// </summary>
    public static readonly Color32 col_Huang = new Color32(255,255,0,255);

    /// <summary>
    /// The col_ same pai.
    /// 牌的颜色(墨绿色)
    /// </summary>
    public static readonly Color32 col_SamePai = new Color32(0,116,112,255);

    /// <summary>
    /// The col_ oper pai.
    /// 牌的颜色(灰褐色)
    /// </summary>
    public static readonly Color32 col_OperPai = new Color32(128,123,47,255);


    /// <summary>
    /// The pref pai.
    /// </summary>
    public GameObject PrefPai;

    /// <summary>
    /// The curr dachupai.
    /// 当前出牌
    /// </summary>
    protected static Majiang currDachupai = null;

    /// <summary>
    /// Gets the curr dachupai.
    /// </summary>
    /// <value>The curr dachupai.</value>
    public static Majiang CurrDachupai
    {
        // Read-only from outside; only PaiArr and its subclasses can change the current discard,
        // since the field is protected static and shared by every instance.
        get
        {
            return currDachupai;
        }
    }
}
