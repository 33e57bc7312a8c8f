/*
 * Tracks the local player's card values and melds separately from the card objects, and recomputes
 * the operations offered after another player's discard, after the local draw or after a meld. The
 * game flow feeds it the dealt hand, draws, the laizi and confirmed operations. Each Check method
 * clears the shared static CurrOper and fills it again, and the button UI then reads it. IsLaiYou
 * decides a winning-shape question with a backtracking search over value counts.
 */
using System.Collections.Generic;

/// <summary>
/// 自己的牌型：手里的牌（含赖子）、赖子、吃碰杠，算出当前能做的操作放到CurrOper。
/// 胡由服务器的huflag决定；这个玩法不吃。
/// 牌值：1..7字牌，10..18条，21..29万，32..40筒（每门相隔11，中间的值不是牌）。
/// </summary>
public class MJHelper
{
    /// <summary>
    /// 当前能做的操作，UIOperHelper读它显示按钮；每次检测都重新算
    /// </summary>
    public static List<OPERRet> CurrOper = new List<OPERRet>();

    // 杠菜单只有三个位置
    const int cnMaxGang = 3;

    /// <summary>
    /// Own card values; AddPai and ReConncet replace this list with copies, so it is never shared
    /// with callers.
    /// </summary>
    List<byte> handPai = new List<byte>();
    /// <summary>
    /// Copies of the laizi currently held. SetLaizi rebuilds the list from the hand, AddLai and
    /// RemoveLai adjust it directly, and IsLaiYou uses its count.
    /// </summary>
    List<byte> laiList = new List<byte>();
    /// <summary>
    /// Melds as (operation, value) pairs; a BGANG or QIANGGANG changes the matching PENG entry in
    /// place.
    /// </summary>
    List<OPERRet> cpgList = new List<OPERRet>();
    byte laizi;

    public void Init()
    {
        handPai.Clear();
        laiList.Clear();
        cpgList.Clear();
        laizi = 0;
        // CurrOper is static, so this also clears what any other instance computed.
        CurrOper.Clear();
    }

    //自动算当前牌型（发到的手牌）
    public void AddPai(List<byte> pais)
    {
        handPai = new List<byte>(pais);
    }

    //摸牌
    public void AddPai(PaiOper oper, byte pai)
    {
        // The operation argument is not used; the value is simply appended.
        handPai.Add(pai);
    }

    public void AddLai(byte pai)
    {
        laiList.Add(pai);
    }

    public void RemoveLai(byte pai)
    {
        laiList.Remove(pai);
    }

    //设赖子，重新数手里已有的赖子
    public void SetLaizi(byte laizi)
    {
        this.laizi = laizi;
        // Call this after the hand is set, because the count is taken from handPai as it is now. A
        // laizi of 0 gives an empty list.
        laiList = handPai.FindAll(v => v != 0 && v == laizi);
    }

    /// <summary>
    /// 服务器确认的自己的操作，从手牌里拿掉用掉的牌
    /// </summary>
    public void Oper(PaiOper oper, byte pai, byte pzType)
    {
        if (oper == PaiOper.OPER_CHUPAI || oper == PaiOper.OPER_TING)
        {
            // A discard or ting removes one copy of pai; OperPais has no case for either, so the
            // loop below removes nothing more.
            handPai.Remove(pai);
        }
        List<byte> used = HandsPai.OperPais(oper, pai, pzType == (byte)PaiKindType.KIND_PZ_1FT);
        for (int i = 0; i < used.Count; i++)
        {
            // List.Remove drops only the first match and ignores values not held, so a short hand
            // raises no error.
            handPai.Remove(used[i]);
        }
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
            case PaiOper.OPER_PENG:
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_AGANG:
            case PaiOper.OPER_PIZI:
                cpgList.Add(new OPERRet(oper, pai));
                break;
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_QIANGGANG:
                // Turns the earlier PENG of the same value into this gang, so CheckSelfOper stops
                // offering BGANG for it.
                for (int i = 0; i < cpgList.Count; i++)
                {
                    if (cpgList[i].Oper == PaiOper.OPER_PENG && cpgList[i].Pai == pai)
                    {
                        cpgList[i].Oper = oper;
                        break;
                    }
                }
                break;
        }
        // Any offered operations are dropped once one is confirmed.
        CurrOper.Clear();
    }

    int PaiNum(byte pai)
    {
        int n = 0;
        for (int i = 0; i < handPai.Count; i++)
        {
            if (handPai[i] == pai)
            {
                n++;
            }
        }
        return n;
    }

    /// <summary>
    /// 别人打出的牌：碰（手里一对）、明杠（手里三张，牌墙没牌了不能杠）、两张皮子可朝天
    /// </summary>
    public void CheckOper(byte chupaiPlayerIndex, Majiang dachupai, bool isWallEnd)
    {
        CurrOper.Clear();
        if (chupaiPlayerIndex == 0 || dachupai == null || Desk.Me.IsOb || ReplayCtrl.Self.IsReplay)
        {
            return;
        }
        byte pai = dachupai.PaiVal;
        // An unknown (0) or laizi discard offers nothing.
        if (pai == 0 || pai == laizi)
        {
            return;
        }
        int inHand = PaiNum(pai);
        // A pizi discard offers only the pizi operation, which needs two in hand, and never a peng
        // or gang.
        if (pai == GameRun.Self.Pizi)
        {
            if (inHand >= 2)
            {
                CurrOper.Add(new OPERRet(PaiOper.OPER_PIZI, pai));
            }
            return;
        }
        // Example: with three 25s in hand, a discarded 25 and the wall not finished, MGANG and
        // then PENG are offered.
        if (inHand >= 3 && !isWallEnd)
        {
            CurrOper.Add(new OPERRet(PaiOper.OPER_MGANG, pai));
        }
        if (inHand >= 2)
        {
            CurrOper.Add(new OPERRet(PaiOper.OPER_PENG, pai));
        }
    }

    /// <summary>
    /// 自己摸牌后：服务器说能胡就给胡，再看暗杠、补杠、朝天
    /// </summary>
    public void CheckOperQiPai(PaiOper oper, byte playerIndex, byte pai, bool isWallEnd, byte huflag)
    {
        CurrOper.Clear();
        if (playerIndex != 0 || Desk.Me.IsOb || ReplayCtrl.Self.IsReplay)
        {
            return;
        }
        // Hu comes only from the server's flag; when the flag is set, GameRun.Self.IsLaiYou is
        // also updated for this drawn card.
        if (huflag != 0)
        {
            CurrOper.Add(new OPERRet(PaiOper.OPER_HU, pai));
            GameRun.Self.IsLaiYou = IsLaiYou(pai);
        }
        CheckSelfOper(isWallEnd);
    }

    //碰或朝天之后要出牌：可以杠、朝天，不能胡
    public void CheckOperNoHu(byte playerIndex, byte pai, bool isWallEnd)
    {
        CurrOper.Clear();
        if (playerIndex != 0 || Desk.Me.IsOb || ReplayCtrl.Self.IsReplay)
        {
            return;
        }
        CheckSelfOper(isWallEnd);
    }

    //重连时轮到自己：上一步是碰就是要出牌，否则当作摸牌
    public void ReconCheckOper(PaiOper lastOper, byte lastPai, bool isWallEnd, byte huflag, bool isShoudang)
    {
        if (isShoudang)
        {
            CheckOperQiPai(lastOper, 0, lastPai, isWallEnd, huflag);
        }
        else
        {
            CheckOperNoHu(0, lastPai, isWallEnd);
        }
    }

    /// <summary>
    /// 暗杠（手里四张）、补杠（碰过的牌手里又有一张）最多三个，牌墙没牌不能杠；手里三张皮子可朝天
    /// </summary>
    void CheckSelfOper(bool isWallEnd)
    {
        int gangNum = 0;
        List<byte> done = new List<byte>();
        for (int i = 0; i < handPai.Count; i++)
        {
            // A finished wall skips the whole gang search, but the pizi check below still runs.
            if (isWallEnd)
            {
                break;
            }
            byte pai = handPai[i];
            // Each value is checked once, laizi never form a gang, and once three gangs are found
            // the remaining values are skipped.
            if (pai == laizi || done.Contains(pai) || gangNum >= cnMaxGang)
            {
                continue;
            }
            done.Add(pai);
            if (PaiNum(pai) >= 4)
            {
                CurrOper.Add(new OPERRet(PaiOper.OPER_AGANG, pai));
                gangNum++;
            }
            else
            {
                for (int j = 0; j < cpgList.Count; j++)
                {
                    if (cpgList[j].Oper == PaiOper.OPER_PENG && cpgList[j].Pai == pai)
                    {
                        CurrOper.Add(new OPERRet(PaiOper.OPER_BGANG, pai));
                        gangNum++;
                        break;
                    }
                }
            }
        }
        // A value with four copies that is also the pizi can be offered both as AGANG and as PIZI.
        byte pizi = GameRun.Self.Pizi;
        if (pizi != 0 && PaiNum(pizi) >= 3)
        {
            CurrOper.Add(new OPERRet(PaiOper.OPER_PIZI, pizi));
        }
    }

    /// <summary>
    /// 来游：摸牌前手里的牌拿掉一张赖子后（其余赖子当任意牌）全是刻子或顺子，赖子单吊任意一张
    /// </summary>
    bool IsLaiYou(byte pai)
    {
        // Requires handPai to already hold the drawn pai. rest drops every laizi and one copy of
        // pai; if pai is the laizi, that Remove finds nothing.
        List<byte> rest = handPai.FindAll(v => v != laizi);
        rest.Remove(pai);
        // laiNum is the number of laizi left as wildcards: the copies held, minus the drawn one if
        // it was a laizi, minus one kept as the single wait. Example: three held and a non-laizi
        // draw give 1.
        int laiNum = laiList.Count - (pai == laizi ? 1 : 0) - 1;
        if (laizi == 0 || laiNum < 0)
        {
            return false;
        }
        // Indexed by value, so every value must be below 64; the 1..40 range fits.
        int[] count = new int[64];
        for (int i = 0; i < rest.Count; i++)
        {
            count[rest[i]]++;
        }
        return IsAllSets(count, laiNum);
    }

    static bool IsAllSets(int[] count, int laiNum)
    {
        // Finds the lowest remaining value v; every set that uses v must have v as its smallest
        // real card, with any lower members filled by wildcards.
        int v = 1;
        while (v < count.Length && count[v] == 0)
        {
            v++;
        }
        if (v >= count.Length)
        {
            // Leftover wildcards must form whole triplets on their own: 0 or 3 left over succeeds,
            // 1 or 2 fails.
            return laiNum % 3 == 0;
        }
        //刻子
        int use = count[v] >= 3 ? 3 : count[v];
        if (3 - use <= laiNum)
        {
            count[v] -= use;
            bool ok = IsAllSets(count, laiNum - 3 + use);
            count[v] += use;
            if (ok)
            {
                return true;
            }
        }
        //含v的顺子（同一门s..s+2，v是最小的牌，缺的用赖子）
        for (int s = v - 2; s <= v; s++)
        {
            // Keeps only runs that start at offsets 0..6 of a suit (10..16, 21..27, 32..38) and
            // lie in v's suit; honours 1..7 always fail s < 10, so they form only triplets.
            // Example: counts {21, 22} with one wildcard: at s = 21 the missing 23 uses the
            // wildcard, nothing is left, and the result is true.
            if (s < 10 || s + 2 > 40 || (s - 10) % 11 > 6 || (s - 10) / 11 != (v - 10) / 11)
            {
                continue;
            }
            int need = 0;
            for (int k = 0; k < 3; k++)
            {
                need += count[s + k] > 0 ? 0 : 1;
            }
            if (need > laiNum)
            {
                continue;
            }
            bool[] has = new bool[3];
            for (int k = 0; k < 3; k++)
            {
                has[k] = count[s + k] > 0;
                if (has[k]) count[s + k]--;
            }
            bool ok = IsAllSets(count, laiNum - need);
            for (int k = 0; k < 3; k++)
            {
                if (has[k]) count[s + k]++;
            }
            if (ok)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 重连：按服务器的牌重建牌型。laiziList[0]是赖子；cpgPai是每个吃碰杠的牌
    /// </summary>
    public void ReConncet(List<byte> laiziList, List<byte> unusedList, List<byte> handPai, List<byte> cpgPai, List<PaiOper> cpgOper)
    {
        // Init also clears the static CurrOper. Only laiziList[0] is used, and melds are paired by
        // index up to the shorter of the two lists.
        Init();
        this.handPai = new List<byte>(handPai);
        SetLaizi(laiziList.Count > 0 ? laiziList[0] : (byte)0);
        for (int i = 0; i < cpgOper.Count && i < cpgPai.Count; i++)
        {
            cpgList.Add(new OPERRet(cpgOper[i], cpgPai[i]));
        }
    }
}
