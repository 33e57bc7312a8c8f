/*
 * Plain field containers with no behaviour: PLAYBACK holds a list of BACKDATA records, each with
 * seat bytes, an operation code and three byte lists, while HuData is referenced by neither class.
 */
using System.Collections.Generic;

public class HuData
{
    public byte siteId;
    public byte piaoSiteId;
    public long hutype;
    public byte huvalue;
    public List<byte> huHands = new List<byte>();
}

public class BACKDATA
{
    /// <summary>
    /// 出牌玩家位置
    /// </summary>
    public byte out_site;
    /// <summary>
    /// 操作玩家位置
    /// </summary>
    public byte in_site;
    /// <summary>
    ///操作类型
    /// </summary>
    public byte opt;
    public byte step;
    public byte outpai;

    public byte opttype;//动作类型

    public List<byte> handpai = new List<byte>(); //玩家 持有牌
    public List<byte> zuhepai = new List<byte>(); //组合牌 包头牌
    public List<byte> lanpai = new List<byte>(); //拦牌
}

public class PLAYBACK
{
    public byte num;
    public int times;
    public int allstep;

    /// <summary>
    /// Initialized at construction, so a new instance has an empty list rather than null, and
    /// entries keep insertion order.
    /// </summary>
    public List<BACKDATA> pbackList = new List<BACKDATA>();
}
