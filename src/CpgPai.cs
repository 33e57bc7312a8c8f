/*
 * Lays out and shows the chow, pung and kong tile groups for four seats, with one row of four
 * groups per seat and four tiles per group. In Awake the component finds the per-seat anchors, and
 * the layout depends on the two-player setting. Start then builds every tile and arrow once, in a
 * fixed order, and hides them all. Callers fill a group with ShowOper, either live or through
 * ReConnect. A filled group is found again by its stored operation type. The nested PlayerOper
 * sets tile values, visibility, arrow direction and effects for one group, and Init hides
 * everything again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 吃碰杠等几个牌
/// </summary>
public class CpgPai : PaiArr
{
    /// <summary>
    /// 吃碰杠牌格子个数
    /// </summary>
    private const int cnOperNum = 4;

    /// <summary>
    /// 箭头obj
    /// </summary>
    public GameObject jintouObj;

    /// <summary>
    /// 4个玩家吃碰杠牌
    /// </summary>
    public List<PlayerOper>[] AllOper = new List<PlayerOper>[cnOperNum];

    /// <summary>
    /// 自身
    /// </summary>
    private Transform selfTran;

    /// <summary>
    /// 所有位置
    /// </summary>
    private Vector3[] allPaiPos = new Vector3[4 * 4];

    private List<int> PaiIndex = new List<int>();

    /// <summary>
    /// 关联位置
    /// </summary>
    private Transform[] KeyPoint = new Transform[4];

    /// <summary>
    /// 每组吃碰杠之间的间隔
    /// </summary>
    private readonly Vector3 Oper_width = 0.2f * xoffset;

    /// <summary>
    /// 箭头
    /// </summary>
    private List<Transform>[] arrowTrans = new List<Transform>[4];


    private void Awake()
    {
        // The transform is cached before InitKeyPoint, because InitKeyPoint searches under it;
        // Start later relies on KeyPoint being filled here.
        selfTran = transform;
        InitKeyPoint();
    }

    private void Start()
    {
        for (int j = 0; j < AllOper.Length; j++)
        {
            AllOper[j] = new List<PlayerOper>();
        }

        InitArrowPos();
        InitAllPos();
        InitCpgPai();

        // Tile backs take the saved style index, or 0 when nothing is saved; this must come after
        // InitCpgPai because it writes to every created tile.
        SetBackColor(PlayerPrefs.GetInt("gahhmajiang_Pai", 0));
    }

    /// <summary>
    /// 每个玩家对应的集合
    /// </summary>
    private void InitKeyPoint()
    {
        Transform tran_keyPoint;
        //如果是二人玩法
        if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2)
        {
            tran_keyPoint = selfTran.FindChild("keypoint2");
        }
        else
        {
            tran_keyPoint = selfTran.FindChild("keypoint");
        }
        tran_keyPoint.gameObject.SetActive(true);
        for (int i = 0; i < 4; i++)
        {
            // A missing child named trans_Oper_i leaves a null anchor here, and InitArrowPos and
            // InitCpgPai would then fail on it.
            KeyPoint[i] = tran_keyPoint.FindChild("trans_Oper_" + i);
        }
    }

    /// <summary>
    /// 箭头位置数组(玩家（箭头顺序上家依次下家）
    /// </summary>
    private void InitArrowPos()
    {
        for (int i = 0; i < 4; i++)
        {
            Transform opertrans = KeyPoint[i];
            arrowTrans[i] = new List<Transform>();
            // One anchor per group slot, so arrowTrans[p][i] pairs with AllOper[p][i].
            for (int j = 0; j < cnOperNum; j++)
            {
                //箭头素组
                Transform tranOper = opertrans.FindChild("mj" + j);
                arrowTrans[i].Add(tranOper);
            }
        }
    }

    /// <summary>
    /// 四个玩家所有杠牌4组位置
    /// </summary>
    private void InitAllPos()
    {
        for (int i = 0; i < cnOperNum; i++)
        {
            // Tiles 0-2 of a group sit in a row, and tile 3 is placed relative to tile 1 instead
            // of continuing the row.
            for (int j = 0; j < 4; j++)
            {
                int iIndex = 4 * i + j;
                if (j == 3)
                {
                    // The fourth (kong) tile copies the middle tile's position (index - 2 is tile
                    // 1) shifted by -yoffset; for group 0 that is 1 * xoffset - yoffset.
                    allPaiPos[iIndex] = allPaiPos[iIndex - 2] - yoffset;
                }
                else
                {
                    // Each group advances three tile widths plus one gap; for example group 1,
                    // tile 0 gives xoffset * 3 + 0.2 * xoffset = 3.2 tile widths.
                    allPaiPos[iIndex] = (xoffset * (i * 3 + j) + Oper_width * i);
                }
            }
        }
    }

    /// <summary>
    /// Creates all 4 seats x 4 groups x 4 tiles once, so later operations only toggle visibility
    /// and values and never instantiate tiles.
    /// </summary>
    private void InitCpgPai()
    {
        //player
        for (int p = 0; p < cnOperNum; p++)
        {
            for (int i = 0; i < cnOperNum; i++)
            {
                PlayerOper pOper = new PlayerOper();
                AllOper[p].Add(pOper);
                //吃碰杠牌数组
                for (int j = 0; j < 4; j++)
                {
                    int index = 4 * i + j;
                    GameObject newobj = Instantiate(PrefPai);
                    Transform PaiTran = newobj.transform;
                    PaiTran.parent = KeyPoint[p];
                    PaiTran.localRotation = Quaternion.identity;
                    // The slot position must already be computed by InitAllPos, otherwise every
                    // tile lands at the anchor origin.
                    PaiTran.localPosition = allPaiPos[index];

                    Majiang PaiScript = newobj.GetComponent<Majiang>();
                    PaiScript.Owner = (byte)p;
                    // Records the resting local position after placement, so the tile remembers
                    // where it belongs in the group.
                    PaiScript.LocalPos = PaiScript.transform.localPosition;
                    AllOper[p][i].paiArr[j] = PaiScript;
                    // Every slot starts hidden, with the special-tile flags cleared; ShowOper
                    // makes only the slots an operation uses visible.
                    AllOper[p][i].paiArr[j].Visible = false;
                    AllOper[p][i].paiArr[j].isCanting = false;
                    AllOper[p][i].paiArr[j].isLaizi = false;
                    AllOper[p][i].paiArr[j].IsPizi = false;
                    AllOper[p][i].paiArr[j].IsShowPiziFlag = false;
                    AllOper[p][i].paiArr[j].ShowLaizEffect = false;
                }

                //表示玩家针对四个吃碰杠牌的箭头
                GameObject jintou = Instantiate(jintouObj);
                jintou.transform.parent = arrowTrans[p][i];
                jintou.transform.localRotation = Quaternion.identity;
                jintou.transform.localPosition = Vector3.zero;
                jintou.SetActive(false);
                // The arrow must be assigned before pOper.Init, because PlayerOper.Init
                // deactivates and repositions AllJianTou and would otherwise hit a null reference.
                AllOper[p][i].AllJianTou = jintou;
                pOper.Init();
            }
        }

    }

    /// <summary>
    /// 清理
    /// </summary>
    public void Init()
    {
        // Stops any PlaySound coroutine still waiting between its two sounds, so a reset round
        // does not play a late "down" effect.
        StopAllCoroutines();
        for (int i = 0; i < AllOper.Length; i++)
        {
            List<PlayerOper> opers = AllOper[i];
            for (int j = 0; j < opers.Count; j++)
            {
                // Resetting sets each group's oper back to OPER_NULL, which makes its slot free
                // again for ShowOper.
                opers[j].Init();
            }
        }
    }

    /// <summary>
    /// 显示一个对象中所有与val相同的牌为(col_haselect)
    /// </summary>
    /// <param name="val"></param>
    public void FindPaiChangecol(byte val)
    {
        for (int p = 0; p < cnOperNum; p++)
        {
            for (int i = 0; i < cnOperNum; i++)
            {
                if (AllOper[p][i] != null)
                {
                    for (int j = 0; j < cnOperNum; j++)
                    {
                        // Hidden slots are skipped, so a value left on an unused slot is never
                        // highlighted; each match is also handed to GameRun so that it can be
                        // tracked there.
                        if (AllOper[p][i].paiArr[j].Visible && AllOper[p][i].paiArr[j].PaiVal == val)
                        {
                            AllOper[p][i].paiArr[j].ChangeColor(PaiArr.col_SamePai);
                            GameRun.Self.AddBianSeMajiang(AllOper[p][i].paiArr[j]);
                        }
                    }
            }

        }
    }
    }

    /// <summary>
    /// 获取某个玩家的吃碰杠操作集合
    /// </summary>
    /// <param name="playindex"></param>
    /// <returns></returns>
    public List<PlayerOper> GetOperListByPlayerindex(byte playindex)
    {
        // playindex must be 0-3, since the array is not range-checked; the live list is returned,
        // not a copy.
        return AllOper[playindex];
    }

    /// <summary>
    /// 获取某个操作对象第几个CPG
    /// </summary>
    /// <param name="playindex"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public PlayerOper GetPlayOper(byte playindex, byte index)
    {
        // Both indices must be 0-3; a seat beyond the array or a slot beyond the list throws.
        return AllOper[playindex][index];
    }

    /// <summary>
    /// 显示玩家的吃碰杠牌
    /// </summary>
    /// <param name="playerIndex">操作对象</param>
    /// <param name="chupaiPlayerIndex">出牌对象</param>
    /// <param name="oper"></param>
    /// <param name="val"></param>
    public void ShowOper(byte playerIndex, byte chupaiPlayerIndex, PaiOper oper, byte val, int recDachuIndex = 255)
    {
        // The same 0.3 s drives the group's move animation and the delay inside PlaySound.
        float time = 0.3f;
        // Operations that open a new group take the first slot whose oper is OPER_NULL; if all
        // four are in use, nothing is shown, but the sound still plays below.
        if (oper == PaiOper.OPER_CHI_L || oper == PaiOper.OPER_CHI_M || oper == PaiOper.OPER_CHI_R ||
            oper == PaiOper.OPER_PENG || oper == PaiOper.OPER_MGANG ||
            oper == PaiOper.OPER_AGANG || oper == PaiOper.OPER_PIZI)
        {
            for (int i = 0; i < AllOper[playerIndex].Count; i++)
            {
                //判断没有过牌记录
                if (AllOper[playerIndex][i].oper == PaiOper.OPER_NULL)
                {
                    AllOper[playerIndex][i].ShowOper(playerIndex, chupaiPlayerIndex, oper, val, time);
                    if (!ReplayCtrl.Self.IsReplay)//不是录像
                    {
                        if (oper == PaiOper.OPER_AGANG)
                        {
                            // For a concealed kong the tile source is the player themself, and the
                            // value from GetDachuIndex is stored unchanged.
                            int dachuIndex = GameRun.Self.playerDachupai.GetDachuIndex(playerIndex);
                            if (recDachuIndex != 255)
                            {
                                dachuIndex = recDachuIndex;
                            }
                            setPgParams(i, playerIndex, playerIndex, dachuIndex);
                        }
                        else
                        {
                            // For a claimed group the value is lowered by one unless it is already
                            // 0; for example 5 is stored as 4 and 0 stays 0. The discarding seat
                            // is recorded as the source.
                            int dachuIndex = GameRun.Self.playerDachupai.GetDachuIndex(playerIndex);
                            if (dachuIndex > 0)
                                dachuIndex--;
                            // A recorded index other than the 255 default overrides the computed
                            // one, as when ReConnect supplies saved values.
                            if (recDachuIndex != 255)
                            {
                                dachuIndex = recDachuIndex;
                            }
                            setPgParams(i, playerIndex, chupaiPlayerIndex, dachuIndex);
                        }
                    }

                    // Only one slot is filled per call.
                    break;
                }
            }
        }
        else if (oper == PaiOper.OPER_BGANG || oper == PaiOper.OPER_QIANGGANG)
        {
            // An added or robbed kong never opens a new slot; it extends the existing pung whose
            // first tile has the same value. If no such pung exists, the call changes nothing
            // apart from the sound.
            for (int i = 0; i < AllOper[playerIndex].Count; i++)
            {
                //自己碰过的牌
                if (AllOper[playerIndex][i].oper == PaiOper.OPER_PENG && AllOper[playerIndex][i].paiArr[0].PaiVal == val)
                {
                    AllOper[playerIndex][i].ShowOper(playerIndex, chupaiPlayerIndex, oper, val, time);
                    //自己碰的牌当摸牌对待
                    PaiArr.currDachupai = AllOper[playerIndex][i].paiArr[3];
                    PaiArr.currDachupai.Owner = playerIndex;
                    int dachuIndex = GameRun.Self.playerDachupai.GetDachuIndex(playerIndex);
                    if (recDachuIndex != 255)
                    {
                        dachuIndex = recDachuIndex;
                    }
                    // Unlike the branch above, this bookkeeping also runs during replay, and the
                    // acting seat is recorded as its own source.
                    setPgParams(i, playerIndex, playerIndex, dachuIndex);
                    if (oper == PaiOper.OPER_QIANGGANG)
                    {
                        for (int j = 0; j < AllOper[playerIndex][i].paiArr.Length; j++)
                        {
                            // For a robbed kong all four tiles get SetAlpha, after
                            // PlayerOper.ShowOper has reset the first three with ResetAlpha.
                            AllOper[playerIndex][i].paiArr[j].SetAlpha();
                        }
                    }

                    // Once shown, the group's oper is no longer OPER_PENG, so a repeated call for
                    // the same value finds no match.
                    break;
                }
            }
        }
        // Sound is skipped only while a replay is waiting to show its scene.
        if (!ReplayCtrl.Self.IsReplay || !ReplayCtrl.Self.waitShowScene)
        {
            StartCoroutine(PlaySound(oper, time));
        }
    }

    /// <summary>
    /// Stamps all four tiles of one group with the source seat and the discard index, including
    /// slots that are not visible.
    /// </summary>
    void setPgParams(int index, byte playerIndex, byte chupaiIndex, int dachuIndex)
    {
        Majiang[] mjs = AllOper[playerIndex][index].paiArr;
        for (int i = 0; i < mjs.Length; i++)
        {
            mjs[i].pgPlayerIndex = chupaiIndex;
            mjs[i].pgPlayerDachu = dachuIndex;
        }
    }

    /// <summary>
    /// Calls CloseSaoguang on every group of every seat, including groups that are not in use.
    /// </summary>
    public void CloseAllSaoguang()
    {
        for (int i = 0; i < cnOperNum; i++)
        {
            for (int j = 0; j < AllOper[i].Count; j++)
            {
                AllOper[i][j].CloseSaoguang();
            }
        }
    }

    private IEnumerator PlaySound(PaiOper oper, float time)
    {
        // Chow, pung and exposed kong play the claim effect, then the tile-down sound 0.05 s
        // before the move ends (0.25 s with the 0.3 s default). Concealed and added kongs play
        // only the tile-down sound, and the pizi and robbed-kong operations play none.
        if (oper == PaiOper.OPER_CHI_L || oper == PaiOper.OPER_CHI_M || oper == PaiOper.OPER_CHI_R ||
            oper == PaiOper.OPER_PENG || oper == PaiOper.OPER_MGANG)
        {
            SoundHelper.Self.PlaySound("effChi", SoundType.effectSound);
            yield return new WaitForSeconds(time - 0.05F);
            SoundHelper.Self.PlaySound("down", SoundType.majiangSound);
        }
        else if (oper == PaiOper.OPER_AGANG)
        {
            SoundHelper.Self.PlaySound("down", SoundType.majiangSound);
        }
        else if (oper == PaiOper.OPER_BGANG)
        {
            SoundHelper.Self.PlaySound("down", SoundType.majiangSound);
        }
    }

    /// <summary>
    /// Rebuilds the table by calling ShowOper again for each seat in recorded order. The lists are
    /// parallel per seat, and opertype[i].Count sets how many entries are read, so each of the
    /// other lists must be at least that long.
    /// </summary>
    public void ReConnect(List<byte>[] operarr, List<byte>[] chupaiIndex, List<PaiOper>[] opertype, List<int>[] pgIndex = null)
    {
        for (int i = 0; i < 4; i++)
        {
            if (pgIndex == null)
            {
                for (int j = 0; j < opertype[i].Count; j++)
                {
                    // Without pgIndex, each call keeps the 255 default, so the discard index is
                    // computed from the current state.
                    ShowOper((byte)i, chupaiIndex[i][j], opertype[i][j], operarr[i][j]);
                }
            }
            else
            {
                for (int j = 0; j < opertype[i].Count; j++)
                {
                    ShowOper((byte)i, chupaiIndex[i][j], opertype[i][j], operarr[i][j], pgIndex[i][j]);
                }
            }
        }
    }

    /// <summary>
    /// 获取某个玩家吃碰杠过的牌
    /// </summary>
    /// <param name="playerindex"></param>
    /// <returns></returns>
    public List<byte> GetPlayerPai(byte playerindex)
    {
        // The result holds four values per group for every group of the seat, with 0 for each
        // hidden slot, so its positions follow the slot layout; for example a pung of value 5
        // contributes 5, 5, 5, 0.
        List<byte> paiVals = new List<byte>();
        for (int i = 0; i < AllOper[playerindex].Count; i++)
        {
            PlayerOper playeroper = AllOper[playerindex][i];
            for (int j = 0; j < 4; j++)
            {
                if (playeroper.paiArr[j].Visible)
                {
                    paiVals.Add(playeroper.paiArr[j].PaiVal);
                }
                else
                {
                    paiVals.Add(0);
                }
            }
        }
        return paiVals;
    }

    public void SetLeftPai(List<byte>[] PlayeragangPai)
    {
    }

    /// <summary>
    /// 获取玩家暗杠牌的索引
    /// </summary>
    /// <param name="playerIndex"></param>
    /// <returns></returns>
    public List<byte> GetAngangIndex(byte playerIndex)
    {
        // Returns the slot indices (0-3) of the seat's concealed kongs; for example kongs in slots
        // 0 and 2 give [0, 2], and no kongs give an empty list.
        List<byte> angangIndex = new List<byte>();
        for (int i = 0; i < cnOperNum; i++)
        {
            if (AllOper[playerIndex][i].oper == PaiOper.OPER_AGANG)
            {
                angangIndex.Add((byte)i);
            }
        }
        return angangIndex;
    }

    public void SetBackColor(int index)
    {
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < cnOperNum; j++)
            {
                for (int k = 0; k < PlayerOper.cnOpersiteNum; k++)
                {
                    // Seats whose list has not been allocated yet are skipped; each allocated seat
                    // must already hold cnOperNum groups, or indexing AllOper[i][j] throws.
                    if (AllOper[i] != null)
                    {
                        AllOper[i][j].paiArr[k].BackColorIndex = index;
                    }
                }
            }
        }
    }
}

/// <summary>
/// 保存其中4个牌的状态
/// </summary>
public class PlayerOper
{
    /// <summary>
    /// Tiles per group: three for a chow or pung, and a fourth slot used only by kongs.
    /// </summary>
    public const int cnOpersiteNum = 4;
    /// <summary>
    /// 操作类型
    /// </summary>
    public PaiOper oper;
    /// <summary>
    /// 吃碰杠方向箭头
    /// </summary>
    public GameObject AllJianTou;
    /// <summary>
    /// 操作的牌
    /// </summary>
    public Majiang[] paiArr = new Majiang[cnOpersiteNum];

    #region 箭头方向
    /// <summary>
    /// Local Euler angles for the claim arrow; only the Y rotation differs, 90, 0 and 270 degrees.
    /// </summary>
    private Vector3 vectL = new Vector3(90, 90, 0);
    private Vector3 vectU = new Vector3(90, 0, 0);
    private Vector3 vectR = new Vector3(90, 270f, 0);
    //杠牌位置向下偏移
    private Vector3 vect = new Vector3(0, -0.02f, 0);
    #endregion

    /// <summary>
    /// Fills this group for one operation and sets the arrow and effects. It then animates the
    /// claimed tile and stores the operation last, so a call with an unhandled operation still
    /// marks the slot with that value.
    /// </summary>
    public void ShowOper(byte playerIndex, byte chupaiIndex, PaiOper oper, byte val, float time)
    {
        byte j;
        // The first three tiles lose any earlier transparency, such as after a discard had made
        // them see-through.
        for (j = 0; j < 3; j++)
        {
            //解决碰牌打牌后牌透明度问题
            paiArr[j].ResetAlpha();
        }
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
                for (j = 0; j < 3; j++)
                {
                    paiArr[j].ShowNormalShadow = true;
                    paiArr[j].SetShadowInBack();
                    paiArr[j].Visible = true;
                }
                // A left chow with val = 3 shows 3, 4, 5.
                paiArr[0].PaiVal = val;
                paiArr[1].PaiVal = (byte)(val + 1);
                paiArr[2].PaiVal = (byte)(val + 2);
                AllJianTou.SetActive(true);
                AllJianTou.transform.localPosition = Vector3.zero;
                ShowCpgArrow(playerIndex, chupaiIndex);
                break;
            case PaiOper.OPER_CHI_M:
                for (j = 0; j < 3; j++)
                {
                    paiArr[j].ShowNormalShadow = true;
                    paiArr[j].SetShadowInBack();
                    paiArr[j].Visible = true;
                }
                // A middle chow with val = 3 shows 4, 3, 5.
                paiArr[0].PaiVal = (byte)(val + 1);
                paiArr[1].PaiVal = val;
                paiArr[2].PaiVal = (byte)(val + 2);
                AllJianTou.SetActive(true);
                AllJianTou.transform.localPosition = Vector3.zero;
                ShowCpgArrow(playerIndex, chupaiIndex);
                break;
            case PaiOper.OPER_CHI_R:
                for (j = 0; j < 3; j++)
                {
                    paiArr[j].ShowNormalShadow = true;
                    paiArr[j].SetShadowInBack();
                    paiArr[j].Visible = true;
                }
                // A right chow with val = 3 shows 5, 3, 4.
                paiArr[0].PaiVal = (byte)(val + 2);
                paiArr[1].PaiVal = val;
                paiArr[2].PaiVal = (byte)(val + 1);
                AllJianTou.SetActive(true);
                AllJianTou.transform.localPosition = Vector3.zero;
                ShowCpgArrow(playerIndex, chupaiIndex);
                break;
            case PaiOper.OPER_PENG:
                for (j = 0; j < 3; j++)
                {
                    paiArr[j].ShowNormalShadow = true;
                    paiArr[j].SetShadowInBack();
                    paiArr[j].Visible = true;
                    paiArr[j].PaiVal = val;
                }
                // The glow goes on the middle tile of a three-tile group, and only during replay
                // (see OpenSaoguang).
                OpenSaoguang(1, val);

                if (!ReplayCtrl.Self.IsReplay || !ReplayCtrl.Self.waitShowScene)
                {
                    EffectHelper.Self.ShowLanPaiEffect(paiArr[2].transform);
                }


                AllJianTou.SetActive(true);
                AllJianTou.transform.localPosition = Vector3.zero;
                ShowCpgArrow(playerIndex, chupaiIndex);
                break;
            case PaiOper.OPER_MGANG:
                for (j = 0; j < 4; j++)
                {
                    paiArr[j].ShowNormalShadow = true;
                    paiArr[j].SetShadowInBack();
                    paiArr[j].Visible = true;
                    paiArr[j].PaiVal = val;
                }
                OpenSaoguang(3, val);
                if (!ReplayCtrl.Self.IsReplay || !ReplayCtrl.Self.waitShowScene)
                {
                    EffectHelper.Self.ShowLanPaiEffect(paiArr[3].transform);
                }

                AllJianTou.SetActive(true);
                // The offset is added rather than assigned, so it builds on the current arrow
                // position.
                AllJianTou.transform.localPosition += vect;
                ShowCpgArrow(playerIndex, chupaiIndex);
                break;
            case PaiOper.OPER_AGANG:
                for (j = 0; j < 4; j++)
                {
                    paiArr[j].ShowNormalShadow = true;
                    paiArr[j].SetShadowInBack();
                    paiArr[j].Visible = true;
                    //暗杠都为暗牌
                    paiArr[j].TurnRound = true;
                    paiArr[j].PaiVal = val;
                }
                OpenSaoguang(3, val);
                paiArr[3].SetShadowInBack();
                paiArr[3].TurnRound = false;
                if (!ReplayCtrl.Self.IsReplay || !ReplayCtrl.Self.waitShowScene)
                {
                    EffectHelper.Self.ShowLanPaiEffect(paiArr[3].transform);
                }
                // A concealed kong shows no arrow, because no other seat supplied the tile.
                break;
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_QIANGGANG:
                // Only the fourth slot is filled, and the three pung tiles keep their values; the
                // arrow is hidden for these operations.
                OpenSaoguang(3, val);
                paiArr[3].ShowNormalShadow = true;
                paiArr[3].SetShadowInBack();
                paiArr[3].Visible = true;
                paiArr[3].PaiVal = val;
                if (!ReplayCtrl.Self.IsReplay || !ReplayCtrl.Self.waitShowScene)
                {
                    EffectHelper.Self.ShowLanPaiEffect(paiArr[2].transform);
                }

                AllJianTou.SetActive(false);
                break;
            case PaiOper.OPER_PIZI:
                for (j = 0; j < 3; j++)
                {
                    paiArr[j].ShowNormalShadow = true;
                    paiArr[j].SetShadowInBack();
                    paiArr[j].Visible = true;
                    paiArr[j].PaiVal = val;
                    // Pizi tiles are flagged so that their special marker is shown.
                    paiArr[j].IsPizi = true;//皮子
                    paiArr[j].IsShowPiziFlag = true;
                }

                OpenSaoguang(1, val);

                if (!ReplayCtrl.Self.IsReplay || !ReplayCtrl.Self.waitShowScene)
                {
                    EffectHelper.Self.ShowLanPaiEffect(paiArr[2].transform);
                }

                // The arrow is shown only when another seat supplied the tile.
                if (playerIndex != chupaiIndex)
                {
                    AllJianTou.SetActive(true);
                    AllJianTou.transform.localPosition = Vector3.zero;
                    ShowCpgArrow(playerIndex, chupaiIndex);
                }

                break;
            default:
                break;
        }

        ShowOperAnim(time);
        this.oper = oper;
    }

    /// <summary>
    /// The arrow's angle depends on where the source seat sits relative to the acting seat: (source
    /// - player) mod 4 equal to 1 gives vectR, 2 gives vectU and 3 gives vectL. For example, player
    /// 1 with source 0 gives 3, so vectL. If source and player are equal, or a seat is outside 0-3,
    /// the angle is left unchanged.
    /// </summary>
    private void ShowCpgArrow(byte playerIndex, byte chupaiIndex)
    {
        switch (playerIndex)
        {
            case 0:
                switch (chupaiIndex)
                {
                    case 1:
                        AllJianTou.transform.localEulerAngles = vectR;
                        break;
                    case 2:
                        AllJianTou.transform.localEulerAngles = vectU;
                        break;
                    case 3:
                        AllJianTou.transform.localEulerAngles = vectL;
                        break;
                    default:
                        break;
                }
                break;
            case 1:
                switch (chupaiIndex)
                {
                    case 0:
                        AllJianTou.transform.localEulerAngles = vectL;
                        break;
                    case 2:
                        AllJianTou.transform.localEulerAngles = vectR;
                        break;
                    case 3:
                        AllJianTou.transform.localEulerAngles = vectU;
                        break;
                    default:
                        break;
                }
                break;
            case 2:
                switch (chupaiIndex)
                {
                    case 1:
                        AllJianTou.transform.localEulerAngles = vectL;
                        break;
                    case 0:
                        AllJianTou.transform.localEulerAngles = vectU;
                        break;
                    case 3:
                        AllJianTou.transform.localEulerAngles = vectR;
                        break;
                    default:
                        break;
                }
                break;
            case 3:
                switch (chupaiIndex)
                {
                    case 2:
                        AllJianTou.transform.localEulerAngles = vectL;
                        break;
                    case 1:
                        AllJianTou.transform.localEulerAngles = vectU;
                        break;
                    case 0:
                        AllJianTou.transform.localEulerAngles = vectR;
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
    }

    private void OpenSaoguang(int id, int val)
    {
        // The glow is used only during replay, and only when the value matches the replay's drawn
        // tile; every other glow is cleared first, so at most one is lit.
        if (ReplayCtrl.Self.IsReplay && val == ReplayCtrl.Self.m_MoPaiVal)
        {
            GameRun.Self.CloseAllSaoguang();
            paiArr[id].PlayShaoguang = true;
        }
    }

    /// <summary>
    /// Slots 1 and 3 are the only slots OpenSaoguang lights.
    /// </summary>
    public void CloseSaoguang()
    {
        paiArr[1].PlayShaoguang = false;
        paiArr[3].PlayShaoguang = false;
    }

    //--------------cpg动画


    private void ShowOperAnim(float time)
    {
        // Looks for the first visible tile in this group that has the current discard's value. It
        // hides the discarded tile and moves the group tile from the discard's transform to its
        // own slot, so at most one tile animates.
        if (PaiArr.CurrDachupai != null)
        {
            for (byte i = 0; i < cnOpersiteNum; i++)
            {
                if (paiArr[i].Visible && paiArr[i].PaiVal == PaiArr.CurrDachupai.PaiVal)
                {
                    //操作的那个牌
                    Transform trans_showscript = paiArr[i].transform;
                    Transform trans_dachuscript = PaiArr.CurrDachupai.transform;
                    //打牌去掉上一个最新出的牌
                    PaiArr.CurrDachupai.Visible = false;
                    paiArr[i].MoveTo(trans_dachuscript, trans_showscript, time);
                    break;
                }
            }
        }
    }

    public void Init()
    {
        // Marks the slot free for CpgPai.ShowOper and restores every tile's state and color.
        oper = PaiOper.OPER_NULL;
        for (int i = 0; i < paiArr.Length; i++)
        {
            Majiang pai = paiArr[i];
            pai.Init();
            pai.ReColor();
        }
        AllJianTou.SetActive(false);
        // Undoes the exposed-kong offset that ShowOper adds with +=.
        AllJianTou.transform.localPosition = Vector3.zero;
    }
}
