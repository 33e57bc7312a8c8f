/*
 * Builds and runs the tile wall on the mahjong table. Awake picks the elevator mesh and the four
 * side anchors, and Start clones 128 hidden tiles (4 sides × 16 rows × 2 layers) into a pool plus
 * one spare tile, Laizipi. Each round, Show copies the sides this game uses from the pool into
 * AllPai, and SetSaiziArr turns banker and dice into PaiIndex, the draw order as AllPai indices.
 * Fapai then hides tiles from the head or tail of that order. Show and SetSaiziArr must both run
 * before any draw, and the coroutines that flip the pizi or laiyou tile also remove entries from
 * PaiIndex.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Wall slots are numbered row * cnLayerNum + layer, so within a side an even slot is layer 0 and
/// an odd slot is layer 1 of the same row.
/// </summary>
public class DeskPai :PaiArr
{
    /// <summary>
    /// 16 rows × 2 layers gives the 32 slots per side that allPaiPos and the pool stride in Show
    /// rely on.
    /// </summary>
    private const int cnRowNum = 16;//每排麻将个数
    private const int cnLayerNum = 2;//麻将层数
    int cnXZRowNum = 0;
    /// <summary>
    /// 夹在中间的癞子牌 和body.transform.rotation 有关
    /// </summary>
    Majiang Laizipi;

    //log changing card
    public int QipaiPlayer = 0;
    /// <summary>
    /// Written by SetSaiziArr: the side where head drawing starts (0 or 2 in the LIAN_LIAN_KAN
    /// layout), and twice the smallest positive die.
    /// </summary>
    public int QipaiIndex = 0;
    /// <summary>
    /// The AllPai index where head drawing begins, as computed by SetSaiziArr.
    /// </summary>
    public int m_atIdx = 0;

    /// <summary>
    /// Exposes the spare tile that FanLaiziPi, UpdateLaiziPos and FindPaiChangecol move, show and
    /// recolour.
    /// </summary>
    public Majiang LaiziPi
    {
        get
        {
            return Laizipi;
        }
    }

    /// <summary>
    /// 牌桌的牌
    /// </summary>
    List<Majiang> AllPai = new List<Majiang>();
    /// <summary>
    /// Pool of every tile made in InitDeskMJ, indexed side * 32 + slot; AllPai holds only the
    /// subset Show picks for the current game.
    /// </summary>
    List<Majiang> tempAllPai = new List<Majiang>();

	/// <summary>
	/// 记录麻将的位置
	/// </summary>
	Vector3[] allPaiPos = new Vector3[32];
	

	/// <summary>
	/// 麻将牌的索引
	/// </summary>
	List<int> PaiIndex = new List<int>();

    /// <summary>
    /// 255 marks "not computed"; Init resets it and SetSaiziArr fills in a side number 0-3 from
    /// GetPiziPosIndex.
    /// </summary>
    public int PiziPosIndex = 255;

    /// <summary>
    /// One anchor per table side ("ani1/mj0".."mj3"); wall tiles are parented to these, so a tile's
    /// side can be read back from its parent.
    /// </summary>
    Transform[] KeyPoint = new Transform[4];

    /// <summary>
    /// PaiIndex[0] is the next tile drawn from the head, or null once the wall is empty.
    /// </summary>
    public Majiang Head
    {
        get
        {
            if (PaiIndex.Count > 0)
            {
                return AllPai[PaiIndex[0]];
            }
            return null;
        }
    }

    /// <summary>
    /// Picks the tile the next tail draw takes, using the same rule as the tail branch of Fapai.
    /// </summary>
    public Majiang Tail
    {
        get
        {
            int leftNum = PaiIndex.Count;
            if (leftNum > 0)
            {
                // Example: if the list ends [..., 103, 102], the row is still whole and 103 (its
                // layer-1 tile) is returned; once it is drawn the list ends [..., 104, 102] and
                // 102 is next.
                if ((leftNum - 2) > -1)
                {
                    if (PaiIndex[leftNum - 2] - PaiIndex[leftNum - 1] == 1)//下一张已经发了
                    {
                        return AllPai[PaiIndex[leftNum - 2]];
                    }
                    else
                    {
                        return AllPai[PaiIndex[leftNum - 1]]; //最后一张麻将位置
                    }
                }
                else
                {
                    return AllPai[PaiIndex[leftNum - 1]]; //最后一张麻将位置
                }
            }
            return null;
        }
    }


    Transform selfTran;
    GameObject PiziCamera;

    /// <summary>
    /// Runs before Start, so Room.currRoomInfo must already be set to choose the game layout.
    /// </summary>
    void Awake()
    {
        selfTran = transform;
        InitWallElevator();
        InitKeyPoint();
    }

    /// <summary>
    /// 摆放麻将牌墙
    /// </summary>
    void Start()
    {
        // InitAllPos must run before InitDeskMJ, which reads allPaiPos for every tile.
        PiziCamera = selfTran.FindChild("PiziCamera").gameObject;
        PiziCamera.SetActive(false);
        deskAniMj = selfTran.FindChild("ani1/deskMjAni").GetComponent<Majiang>();
        deskAniMj.Visible = false;
        wallAni = GetComponent<Animation>();
        InitAllPos();
        InitDeskMJ();
        // Four table colours, so the stored "gahhmajiang_Desk" index must be 0-3 or the lookup
        // throws.
        Color32[] colorArr = { new Color32(6, 76, 71, 255), new Color32(23, 72, 88, 255), new Color32(86, 72, 52, 255), new Color32(71, 64, 93, 255) };
        int bgColorIndex = PlayerPrefs.GetInt("gahhmajiang_Desk", 0);
        SetElevatorColor(colorArr[bgColorIndex]);
        // Runs after InitDeskMJ, so the saved back colour reaches every pooled tile and the spare
        // tile.
        SetBackColor(PlayerPrefs.GetInt("gahhmajiang_Pai", 0));
    }

    void InitWallElevator()
    {
        // LIAN_LIAN_KAN tables use a different elevator object; the other one is left as it is.
        if (Room.currRoomInfo.MJPlayType == (byte)MahjongGameType.EM_LIAN_LIAN_KAN)
        {
            wallElevator = selfTran.FindChild("ani1/MJ_Table_Elevator2").gameObject;
        }
        else
        {
            wallElevator = selfTran.FindChild("ani1/MJ_Table_Elevator").gameObject;
        }
        wallElevator.SetActive(true);
    }

    void InitKeyPoint()
    {
        Transform parentTran = selfTran.FindChild("ani1");
        for (int i = 0; i < 4; i++)
        {
            KeyPoint[i] = parentTran.FindChild("mj" + i);
        }
        // In LIAN_LIAN_KAN only sides 0 and 2 hold tiles (Show skips odd sides), and those two
        // anchors are moved to new local positions.
        if (Room.currRoomInfo.MJPlayType == (byte)MahjongGameType.EM_LIAN_LIAN_KAN)
        {
            KeyPoint[0].localPosition = new Vector3(-0.225f, 0.011f, -0.205f);
            KeyPoint[2].localPosition = new Vector3(0.225f, 0.011f, 0.205f);
        }
    }

    /// <summary>
    /// Fills the 32 local slot offsets shared by all sides.
    /// </summary>
    void InitAllPos()
    {
        for (int row = 0; row < cnRowNum; row++)
        {
            for (int layer = 0; layer < cnLayerNum; ++layer)
            {
                // Example: row 3, layer 1 gives slot 7 at xoffset * 3 + yoffset.
                int slot = row * cnLayerNum + layer;
                allPaiPos[slot] = xoffset * row + yoffset * layer;
            }
        }
    }

    /// <summary>
    /// 摆放麻将牌墙
    /// </summary>
    void InitDeskMJ()
	{
        // Creates 4 × 16 × 2 = 128 tiles. Pool index key * 32 + slot lines up with begin = 32 * i
        // in Show.
        for (int key = 0; key < 4; ++key)
        {
            for (int row = 0; row < cnRowNum; row++)
            {
                for (int layer = 0; layer < cnLayerNum; ++layer)
                {
                    int slot = row * cnLayerNum + layer;//第几个
                    GameObject paiObj = Instantiate(PrefPai);
                    paiObj.transform.parent = KeyPoint[key];
                    paiObj.transform.localPosition = allPaiPos[slot];
                    paiObj.transform.localRotation = Quaternion.identity;
                    Majiang cang = paiObj.GetComponent<Majiang>();
                    cang.LocalPos = cang.transform.localPosition;
                    cang.tag = "DeskPai";
                    cang.ShowNormalShadow = false;
                    cang.TurnRound = false;
                    cang.Visible = false;
                    cang.isCanting = false;
                    cang.isLaizi = false;
                    cang.ShowLaizEffect = false;
                    tempAllPai.Add(cang);
                }
            }
        }
        // The spare tile sits directly under this object, not under an anchor, until FanLaiziPi or
        // UpdateLaiziPos moves it.
        GameObject go = Instantiate(PrefPai);
        go.transform.parent = transform;
        go.transform.localRotation = Quaternion.identity;
        Laizipi = go.GetComponent<Majiang>();
        Laizipi.Visible = false;
        Laizipi.isLaizi = false;
        Laizipi.ShowLaizEffect = false;
        Laizipi.isCanting = false;
    }

    /// <summary>
    /// Resets for a new round. StopAllCoroutines cancels pending ShowPizi, delayCheckPizi or
    /// SetLaiYouCameraPos work, and only tiles in the last AllPai are reset.
    /// </summary>
    public void Init()
    {
        StopAllCoroutines();
        delayShowpiziIE = null;
        laiYouIE = null;
        Laizipi.Visible = false;
        PiziPosIndex = 255;
        for (int i = 0; i < AllPai.Count; i++)
        {
            Majiang pai = AllPai[i];
            pai.Init();
            pai.isLaizi = false;
            pai.IsPizi = false;
            pai.IsShowPiziFlag = false;
        }
    }

    /// <summary>
    /// 发牌
    /// </summary>
    /// <param name="zhuang">庄家位置</param>
    public void Show(byte zhuang)
    {
        // Normal mode: sides at rank 0 or 2 from the banker get 28 tiles (14 rows) and the others
        // 26, so 28 + 26 + 28 + 26 = 108. LIAN_LIAN_KAN: sides 0 and 2 get 32 each, 64 in all.
        AllPai.Clear();
        int sideNum = 0;
        int allPaiCount = 0;
        for (int i = 0; i < 4; i++)
        {
            if (Room.currRoomInfo.MJPlayType == (byte)MahjongGameType.EM_LIAN_LIAN_KAN)
            {
                if (i % 2 == 1) continue;
                sideNum = 32;
            }
            else
            {
                // Example: banker 1 gives side 0 rank 3 (26), side 1 rank 0 (28), side 2 rank 1
                // (26) and side 3 rank 2 (28). AllPai then runs side 0 as 0-25, side 1 as 26-53,
                // and so on.
                int rank = (i - zhuang + 4) % 4;
                if (rank % 2 == 0)
                {
                    sideNum = 28;
                }
                else
                {
                    sideNum = 26;
                }
            }

            int begin = 32 * i;
            for (int j = begin; j < begin + sideNum; ++j)
            {
                AllPai.Add(tempAllPai[j]);
                // Reparents each pooled tile to its side anchor, because pooled tiles are reused
                // across layouts.
                AllPai[allPaiCount].transform.parent = KeyPoint[i];
                AllPai[allPaiCount].transform.localPosition = allPaiPos[j - begin];
                AllPai[allPaiCount].transform.localRotation = Quaternion.identity;
                // Every side count is even, so even AllPai indices are always layer-0 slots; only
                // those get the normal shadow.
                AllPai[allPaiCount].ShowNormalShadow = allPaiCount % 2 == 0;
                AllPai[allPaiCount].SetShadowInFace();
                AllPai[allPaiCount].Visible = true;
                allPaiCount++;
            }
        }
    }

    /// <summary>
    /// Rebuilds the wall mid-game. Head draws = total − left − ganpai, and ganpai tiles come off
    /// the tail; e.g. 108 − 50 − 2 = 56 from the head and 2 from the tail.
    /// </summary>
    public void ReConncet(byte zhuangIdx, byte[] saizi, int leftpai, int ganpai, byte laizi)
    {
        int fapaiNum = 0;
        int cardNum = 108;
        if (Room.currRoomInfo.MJPlayType == (byte)MahjongGameType.EM_LIAN_LIAN_KAN)
        {
            cardNum = 64;
        }
        fapaiNum =cardNum-leftpai-ganpai;
        // SetSaiziArr fills PaiIndex and Show fills AllPai; both must exist before the Fapai calls
        // below.
        SetSaiziArr(zhuangIdx, saizi);
        Show(zhuangIdx);
        // Counts above one play no draw animation, so the rebuilt wall appears at once.
        Fapai(fapaiNum, true);
        Fapai(ganpai, false);
    }

    /// <summary>
    /// 发牌
    /// </summary>
    /// <param name="num">发的牌的数量</param>
    /// <param name="ishead">true 头部发牌 false 尾部发牌</param>
    public void Fapai(int num, bool ishead, bool IsSetDeskUIpai = true)
    {
        // Nothing is removed at all if fewer than num entries remain in PaiIndex.
        if (ishead)
        {
            if (PaiIndex.Count >= num)
            {
                for (int i = 0; i < num; i++)
                {
                    // Head draws take PaiIndex[0], which walks down from m_atIdx towards 0 and
                    // then wraps to the highest index.
                    int Indx = PaiIndex[0];
                    if (Indx < AllPai.Count)
                    {
                        AllPai[Indx].Visible = false;

                        PaiIndex.RemoveAt(0);

                        //动画
                        if (num == 1)
                        {
                            deskAniMj.PlayQiPaiAni(AllPai[Indx]);
                        }

                    }
                    else
                    {
                        BuglyAgent.ReportException("ArgumentOutOfRangeException", "Fapai aniIndex=" + Indx, "num=" + num);
                    }
                }
            }
        }
        else
        {
            if (PaiIndex.Count >= num)
            {
                // Each tail draw takes the layer-1 tile of the last row while its layer-0 partner
                // is still present, otherwise the last entry; see the Tail property.
                for (int i = 0; i < num; ++i)
                {
                    int leftNum = PaiIndex.Count;
                    if ((leftNum - 2) > -1)
                    {
                        if (PaiIndex[leftNum - 2] - PaiIndex[leftNum - 1] == 1)//下一张已经发了
                        {
                            int aniIndex = PaiIndex[leftNum - 2];
                            if (aniIndex < AllPai.Count)
                            {
                                AllPai[aniIndex].Visible = false;
                                PaiIndex.RemoveAt(leftNum - 2);

                                //动画
                                if (num == 1)
                                {
                                    deskAniMj.PlayQiPaiAni(AllPai[aniIndex]);

                                }
                            }
                            else
                            {
                                BuglyAgent.ReportException("ArgumentOutOfRangeException", "Fapai aniIndex=" + aniIndex, "num=" + num);
                            }
                        }
                        else
                        {
                            int aniIndex = PaiIndex[leftNum - 1];
                            if (aniIndex < AllPai.Count)
                            {
                                AllPai[aniIndex].Visible = false;
                                PaiIndex.RemoveAt(leftNum - 1);

                                //动画
                                if (num == 1)
                                {
                                    deskAniMj.PlayQiPaiAni(AllPai[aniIndex]);
                                }
                            }
                            else
                            {
                                BuglyAgent.ReportException("ArgumentOutOfRangeException", "Fapai aniIndex=" + aniIndex, "num=" + num);
                            }
                        }
                    }
                    else
                    {
                        int aniIndex = PaiIndex[leftNum - 1]; //最后一张麻将位置
                        if (aniIndex < AllPai.Count)
                        {
                            AllPai[aniIndex].Visible = false;
                            PaiIndex.RemoveAt(leftNum - 1);

                            //动画
                            if (num == 1)
                            {
                                deskAniMj.PlayQiPaiAni(AllPai[aniIndex]);
                            }
                        }
                        else
                        {
                            BuglyAgent.ReportException("ArgumentOutOfRangeException", "Fapai aniIndex=" + aniIndex, "num=" + num);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the entry at position indx in the draw order, not an AllPai index; an out-of-range
    /// position is ignored.
    /// </summary>
    public void Fapai(int indx)
    {
        if (PaiIndex.Count > indx)
        {
            AllPai[PaiIndex[indx]].Visible = false;
            PaiIndex.RemoveAt(indx);
        }
    }

    public void SetSaiziArr(byte zhuangIdx, byte[] saizi)
    {
        PaiIndex.Clear();
        // The sum of positive dice picks the starting side. The smallest positive die (7 if none
        // is positive) sets how many rows in drawing starts.
        byte points = 0;
        byte tempMin = 7;
        int cardNum = 108;
        int fapaiSartIndex = 0;
        int endfaPaiPos = 0;
        int step = 0;
        int count = saizi.Length;
        // In replay only the first two dice are counted.
        if (ReplayCtrl.Self.IsReplay)
        {
            count = 2;
        }
        for (int i = 0; i < count; i++)
        {
            byte tempVal = saizi[i];
            if (tempVal > 0)
            {
                points += tempVal;
                if (tempMin > tempVal)
                {
                    tempMin = tempVal;
                }
            }
        }
        // Counts sides from the banker: e.g. banker 0 with dice 3 and 5 gives points 8 and
        // emptyPos (0 + 8 − 1) % 4 = 3.
        int emptyPos = (zhuangIdx + points - 1) % 4;
        if (Room.currRoomInfo.MJPlayType == (byte)MahjongGameType.EM_LIAN_LIAN_KAN)
        {
            // Here emptyPos becomes 0 or 1 by the parity of points, flipped when the banker is not
            // 0; each of the two sides has 16 rows.
            fapaiSartIndex = 15 - tempMin;
            cardNum = 64;
            if (zhuangIdx == 0)
            {
                emptyPos = points % 2 == 0 ? 1 : 0;
            }
            else
            {
                emptyPos = points % 2 == 0 ? 0 : 1;
            }
        }
        else
        {
            // Rank 0 or 2 means a 14-row side, last row 13; otherwise last row 12. Example: side 3
            // with banker 0 is rank 3, so fapaiSartIndex = 12 − 3 = 9.
            if (emptyPos == zhuangIdx || ((emptyPos - zhuangIdx + 4) % 4) == 2)
            {
                fapaiSartIndex = 13 - tempMin;
            }
            else
            {
                fapaiSartIndex = 12 - tempMin;
            }
        }

        // step is the first AllPai index of side emptyPos, summed with the same side sizes Show
        // used; e.g. 28 + 26 + 28 = 82 for side 3 with banker 0.
        for (int i = 0; i < emptyPos; i++)
        {
            if (Room.currRoomInfo.MJPlayType == (byte)MahjongGameType.EM_LIAN_LIAN_KAN)
            {
                step += 32;
            }
            else if (i == zhuangIdx || ((i - zhuangIdx + 4) % 4) == 2)
            {
                step += 28;
            }
            else
            {
                step += 26;
            }
        }

        // Points at layer 1 of the start row: 82 + 9 * 2 + 1 = 101 in the running example.
        endfaPaiPos = step + fapaiSartIndex * 2 + 1;
        if (Room.currRoomInfo.MJPlayType == (byte)MahjongGameType.EM_LIAN_LIAN_KAN)
        {
            // LIAN_LIAN_KAN's second wall is physical side 2, so QipaiPlayer reports 2; step was
            // already computed from emptyPos 1.
            if (emptyPos == 1)
            {
                emptyPos = 2;
            }
        }
        QipaiPlayer = emptyPos;
        QipaiIndex = tempMin * 2;
        m_atIdx = endfaPaiPos;

        //发牌
        for (int i = endfaPaiPos; i > -1; i--)
        {
            PaiIndex.Add(i);
        }

        for (int i = cardNum - 1; i > endfaPaiPos; i--)
        {
            PaiIndex.Add(i);
        }

        PiziPosIndex = GetPiziPosIndex(zhuangIdx, saizi);
    }

    /// <summary>
    /// Returns the side whose anchor holds AllPai[indx], or 0 if no anchor matches.
    /// </summary>
    int GetLaiYouIndex(int indx)
    {
        int key = 0;
        for (int i = 0; i < KeyPoint.Length; i++)
        {
            if (KeyPoint[i] == AllPai[indx].transform.parent)
            {
                key = i;
                break;
            }
        }
        return key;
    }

    /// <summary>
    /// 获取皮子位置索引，皮子翻在哪
    /// </summary>
    /// <returns></returns>
    public int GetPiziPosIndex(byte zhuangIdx, byte[] saizi)
    {
        byte points = 0;
        byte tempMin = 7;
        int fapaiSartIndex = 0;
        int count = saizi.Length;
        if (ReplayCtrl.Self.IsReplay)
        {
            count = 2;
        }
        for (int i = 0; i < count; i++)
        {
            byte tempVal = saizi[i];
            if (tempVal > 0)
            {
                points += tempVal;
                if (tempMin > tempVal)
                {
                    tempMin = tempVal;
                }
            }
        }
        int emptyPos = (zhuangIdx + points - 1) % 4;
        if (emptyPos == zhuangIdx || ((emptyPos - zhuangIdx + 4) % 4) == 2)
        {
            fapaiSartIndex = 13 - tempMin;
        }
        else
        {
            fapaiSartIndex = 12 - tempMin;
        }
        // Example: emptyPos 3 gives piziPos 2.
        int piziPos = (emptyPos - 1 + 4) % 4;
        int olpai = 13;
        if (piziPos == zhuangIdx || ((piziPos - zhuangIdx + 4) % 4) == 2)
        {
            olpai = 14;
        }
        // Example: fapaiSartIndex 9 on a 14-row side gives (9 + 14) * 2 + 1 = 47, below 54, so
        // side (2 − 1 + 4) % 4 = 1 is returned.
        int allPaiIndex = (fapaiSartIndex + olpai) * 2 + 1;
        if (allPaiIndex < 54)
        {
            return (piziPos - 1 + 4) % 4;
        }
        else
        {
            return piziPos;
        }
    }

    /// <summary>
    /// Moves the pizi camera to a fixed edge coordinate for side PiziPosIndex, following the tile's
    /// x or z only inside a clamped range. PaiIndex must still hold an entry at indx.
    /// </summary>
    private void SetPiziCameraPos(int indx)
    {
        float x = 0, z = 0;
        x = AllPai[PaiIndex[indx]].transform.position.x;
        z = AllPai[PaiIndex[indx]].transform.position.z;
        Debug.Log("PiziPosIndex : " + PiziPosIndex);
        switch (PiziPosIndex)
        {
            case 0:
                // Side 0 keeps z at −0.26 and clamps x to [−0.2, 0.26].
                if (x < -0.2f)
                {
                    PiziCamera.transform.position = new Vector3(-0.2f, 0, -0.26f);
                }
                else if (x > 0.26f)
                {
                    PiziCamera.transform.position = new Vector3(0.26f, 0, -0.26f);
                }
                else
                {
                    PiziCamera.transform.position = new Vector3(x, 0, -0.26f);
                }
                break;
            case 1:
                if (z < -0.2f)
                {
                    PiziCamera.transform.position = new Vector3(0.26f, 0, -0.2f);
                }
                else if (z > 0.26f)
                {
                    PiziCamera.transform.position = new Vector3(0.26f, 0, 0.26f);
                }
                else
                {
                    PiziCamera.transform.position = new Vector3(0.26f, 0, z);
                }
                break;
            case 2:
                if (x < -0.26f)
                {
                    PiziCamera.transform.position = new Vector3(-0.26f, 0, 0.26f);
                }
                else if (x > 0.2f)
                {
                    PiziCamera.transform.position = new Vector3(0.2f, 0, 0.26f);

                }
                else
                {
                    PiziCamera.transform.position = new Vector3(x, 0, 0.26f);
                }
                break;
            case 3:
                if (z < -0.26f)
                {
                    PiziCamera.transform.position = new Vector3(-0.26f, 0, -0.26f);

                }
                else if (z > 0.2f)
                {
                    PiziCamera.transform.position = new Vector3(-0.26f, 0, 0.2f);
                }
                else
                {
                    PiziCamera.transform.position = new Vector3(-0.26f, 0, z);
                }
                break;
        }
    }

    /// <summary>
    /// 翻皮子看体验
    /// </summary>
    /// <param name="indx">皮子位置</param>
    /// <param name="pizi">皮</param>
    /// <param name="laizi">癞子</param>
    public void FanLaiziPi(int indx, byte pizi, byte laizi)
    {
        LaiziPi.transform.parent = AllPai[PaiIndex[indx]].transform.parent;
        LaiziPi.transform.position = AllPai[PaiIndex[indx]].transform.position;
        LaiziPi.transform.rotation = AllPai[PaiIndex[indx]].transform.rotation * Quaternion.Euler(0f, -180f, -180f);
        // Kept in a field so Init can drop it after StopAllCoroutines.
        delayShowpiziIE = ShowPizi(laizi, pizi);
        StartCoroutine(delayShowpiziIE);
    }

    IEnumerator delayShowpiziIE;
    IEnumerator ShowPizi(byte laizi, byte pizi)
    {
        // Drops one tile from the head and from the displayed count before the pizi shows.
        Fapai(1, true);
        GameRun.Self.MJ_TotalNum--;
        TableInfo.Instace.ShowMJNum(GameRun.Self.MJ_TotalNum);

        // Waits 0.2 s before showing the pizi value and its effect. After 0.3 s more it hands the
        // tile to GameRun and moves the laizi marker.
        yield return new WaitForSeconds(0.2f);
        LaiziPi.PaiVal = pizi;
        LaiziPi.Visible = true;

        //皮子特效
        EffectHelper.Self.ShowPiziEffect(LaiziPi.transform);

        yield return new WaitForSeconds(0.3f);
        GameRun.Self.DachuPiziPai((byte)PiziPosIndex, LaiziPi);
        EffectHelper.Self.ShowLaiziEffect(laizi);
        UILaizi.Instance.MoveLaizi(laizi);
    }


    /// <summary>
    /// time &gt; 0 waits that long and then shows the pizi again at once. time ≤ 0 plays the full
    /// flip through FanLaiziPi. Either way it acts only if exactly 55 entries remain in PaiIndex.
    /// </summary>
    public void CheckLaizi(byte laizi, byte pizi, float time = 3.0f)
    {
        StartCoroutine(delayCheckPizi(laizi, pizi, time));
    }

    IEnumerator delayCheckPizi(byte laizi, byte pizi, float time)
    {
        if (time > 0)
        {
            yield return new WaitForSeconds(time);
            Debug.Log("delayCheckPizi:paiIndex.count=" + PaiIndex.Count);
            if (PaiIndex.Count == 55)//55
            {
                Fapai(1, true);
                GameRun.Self.MJ_TotalNum--;
                TableInfo.Instace.ShowMJNum(GameRun.Self.MJ_TotalNum);
                UILaizi.Instance.RecShowLaizi(laizi);
                GameRun.Self.playerDachupai.CheckAndReShowPizi((byte)PiziPosIndex, pizi);

            }
        }
        else
        {
            if (PaiIndex.Count == 55)//55
            {
                FanLaiziPi(0, pizi, laizi);
                // Observers skip the local hand update and the FaHandPaiAniEnd flag.
                if (!Desk.Me.IsOb)
                {
                    yield return new WaitForSeconds(0.5f);
                    GameRun.Self.playerHandsPai.SetLaiziFlg(0, laizi, pizi);
                    GameRun.Self.playerHandsPai.SortHandsPai(0, false);
                    GameRun.Self.FaHandPaiAniEnd = true;
                }
            }
        }
    }
    /// <summary>
    /// 翻游体验
    /// </summary>
    /// <param name="val">牌数值</param>
    public void ShowLaiYouAni(byte val)
    {
        StartCoroutine(SetLaiYouCameraPos(val));
    }

    IEnumerator laiYouIE;
    IEnumerator SetLaiYouCameraPos(byte val)
    {
        int lastIndex = 0;

        // Takes one tail tile by the Tail rule. If PaiIndex is empty, lastIndex stays 0 and
        // AllPai[0] is the one turned over.
        if (PaiIndex.Count >= 1)
        {
            for (int i = 0; i < 1; ++i)
            {
                int leftNum = PaiIndex.Count;
                if ((leftNum - 2) > -1)
                {
                    if (PaiIndex[leftNum - 2] - PaiIndex[leftNum - 1] == 1)//下一张已经发了
                    {
                        lastIndex = PaiIndex[leftNum - 2];
                        PaiIndex.RemoveAt(leftNum - 2);
                    }
                    else
                    {
                        lastIndex = PaiIndex[leftNum - 1]; //最后一张麻将位置
                        PaiIndex.RemoveAt(leftNum - 1);
                    }
                }
                else
                {
                    lastIndex = PaiIndex[leftNum - 1]; //最后一张麻将位置
                    PaiIndex.RemoveAt(leftNum - 1);
                }
            }
        }
        Debug.Log(GameRun.Self.Pizi + " , val = " + val);
        // A pizi match sets both pizi flags. A laizi match sets only isLaizi and leaves the pizi
        // flags as they were. Any other value clears all three.
        if (val == GameRun.Self.Pizi)
        {
            AllPai[lastIndex].IsShowPiziFlag = true;
            AllPai[lastIndex].IsPizi = true;
        }
        else if (val == GameRun.Self.Laizi)
        {
            AllPai[lastIndex].isLaizi = true;
        }
        else
        {
            AllPai[lastIndex].IsShowPiziFlag = false;
            AllPai[lastIndex].IsPizi = false;
            AllPai[lastIndex].isLaizi = false;
        }
        AllPai[lastIndex].PaiVal = val;
        // Same face-up rotation FanLaiziPi uses on the spare tile.
        AllPai[lastIndex].transform.rotation = AllPai[lastIndex].transform.rotation * Quaternion.Euler(0f, -180f, -180f);

        AllPai[lastIndex].ShowNormalShadow = true;
        AllPai[lastIndex].SetShadowInBack();
        AllPai[lastIndex].Visible = true;
        int showlaiyouIndex = GetLaiYouIndex(lastIndex);
        
        // Observers see the table from another seat, so the anchor side is mapped to that view
        // before the effect plays.
        if(Desk.Me.IsOb) 
        {
           showlaiyouIndex = ReplayChangeView.Self.GetChangeViewPlayerId((byte)GetLaiYouIndex(lastIndex));
        }
        EffectHelper.Self.ShowLaiYouEffect(showlaiyouIndex, AllPai[lastIndex].transform);
        yield return 1;
    }

    /// <summary>
    /// Rebuilds the wall with banker 0, then turns AllPai[lastIndex] over and places the pizi
    /// camera as SetPiziCameraPos does. Here the clamp is ±0.26 on every side.
    /// </summary>
    void TestLaiYou(int lastIndex)
    {
        Show(0);
        AllPai[lastIndex].transform.rotation = AllPai[lastIndex].transform.rotation * Quaternion.Euler(0f, -180f, -180f);
        float x = 0, z = 0;
        x = AllPai[lastIndex].transform.position.x;
        z = AllPai[lastIndex].transform.position.z;
        switch (GetLaiYouIndex(lastIndex))
        {
            case 0:
                if (x < -0.26f)
                {
                    PiziCamera.transform.position = new Vector3(-0.26f, 0, -0.26f);
                }
                else if (x > 0.26f)
                {
                    PiziCamera.transform.position = new Vector3(0.26f, 0, -0.26f);
                }
                else
                {
                    PiziCamera.transform.position = new Vector3(x, 0, -0.26f);
                }
                break;
            case 1:
                if (z < -0.26f)
                {
                    PiziCamera.transform.position = new Vector3(0.26f, 0, -0.26f);
                }
                else if (z > 0.26f)
                {
                    PiziCamera.transform.position = new Vector3(0.26f, 0, 0.26f);
                }
                else
                {
                    PiziCamera.transform.position = new Vector3(0.26f, 0, z);
                }
                break;
            case 2:
                if (x < -0.26f)
                {
                    PiziCamera.transform.position = new Vector3(-0.26f, 0, 0.26f);
                }
                else if (x > 0.26f)
                {
                    PiziCamera.transform.position = new Vector3(0.26f, 0, 0.26f);
                }
                else
                {
                    PiziCamera.transform.position = new Vector3(x, 0, 0.26f);
                }
                break;
            case 3:
                if (z < -0.26f)
                {
                    PiziCamera.transform.position = new Vector3(-0.26f, 0, -0.26f);
                }
                else if (z > 0.26f)
                {
                    PiziCamera.transform.position = new Vector3(-0.26f, 0, 0.26f);
                }
                else
                {
                    PiziCamera.transform.position = new Vector3(-0.26f, 0, z);
                }
                break;
        }
        EffectHelper.Self.ShowLaiYouEffect(GetLaiYouIndex(lastIndex), AllPai[lastIndex].transform);
    }

    /// <summary>
    /// 癞子位置实时更新
    /// </summary>
    /// <param name="playanim"></param>
    public void UpdateLaiziPos(bool playanim)
    {
        if (PaiIndex.Count > 0)
        {
            int leftNum = PaiIndex.Count;
            if ((leftNum - 2) > -1)
            {
                if (PaiIndex[leftNum - 2] - PaiIndex[leftNum - 1] == 1)//下一张已经发了
                {
                    Transform tran = Tail.transform;
                    LaiziPi.transform.position = tran.position;
                    LaiziPi.transform.rotation = tran.rotation;
                    if (playanim)
                    {
                        Tail.GetComponent<Animation>().Play("mjNextAni");
                        Tail.GetComponent<Animation>()["mjNextAni"].speed = 2.0f;
                    }
                    else
                    {
                        Tail.GetComponent<Animation>().Play("mjNextAni");
                        Tail.GetComponent<Animation>()["mjNextAni"].time = 1.0f;
                    }
                }
                else
                {
                    // The last row's layer-1 tile is already drawn, so its slot (last index + 1)
                    // still gives the position for the spare tile.
                    Transform tran = AllPai[PaiIndex[leftNum - 1] + 1].transform;
                    LaiziPi.transform.position = tran.position;
                    LaiziPi.transform.rotation = tran.rotation;
                }
            }
        }
    }

    /// <summary>
    /// Recolours the spare tile with col_SamePai when it shows val and registers it with
    /// GameRun.AddBianSeMajiang.
    /// </summary>
    public void FindPaiChangecol(byte val)
    {
        if (Laizipi.PaiVal == val)
        {
            Laizipi.ChangeColor(col_SamePai);
            GameRun.Self.AddBianSeMajiang(Laizipi);
        }
    }

    Animation wallAni;
    GameObject wallElevator;
    public void PlayDeskWallAni()
    {
        // Plays the "DeskAni1" clip on this object's Animation component, which Start must have
        // cached.
        wallAni.Play("DeskAni1");   
    }

    Majiang deskAniMj;

    /// <summary>
    /// Walks the whole 128-tile pool, not only the current AllPai, so tiles keep the back colour
    /// when a later Show reuses them. The null checks cover calls before Start.
    /// </summary>
    public void SetBackColor(int index)
    {
        for (int i = 0; i < tempAllPai.Count; i++)
        {
            Majiang mj = tempAllPai[i];
            mj.BackColorIndex = index;
        }
        if (deskAniMj != null)
        {
            deskAniMj.BackColorIndex = index;
        }
        if (Laizipi!=null)
        {
            Laizipi.BackColorIndex = index;
        }
    }

    /// <summary>
    /// Needs wallElevator from Awake, and Unity's renderer.material gives this renderer its own
    /// material copy to tint.
    /// </summary>
    public void SetElevatorColor(Color32 newColor)
    {
        wallElevator.GetComponent<MeshRenderer>().material.color = newColor;
    }
}
