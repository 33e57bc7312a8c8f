/*
 * Lays out and drives the discard area for four seats. Each seat gets 27 pre-built tiles under its
 * own anchor, and a per-seat counter points at the next free slot. Awake picks the anchor set;
 * Start then computes slot and icon positions and creates the tiles, so both must run before any
 * placement call. Live play goes through Chupai and ShowChuPai, which fill the next slot, make it
 * PaiArr.currDachupai and advance the counter; Hide undoes that. The reconnect and observer entry
 * methods rebuild the same state in bulk from server lists, and Init resets it for a new round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DachuPai : PaiArr
{
    /// <summary>
    /// Length of the first row; each later row is 3 tiles longer.
    /// </summary>
    int cnRowNum = 6;
    /// <summary>
    /// Number of rows; with rows of 6, 9 and 12 tiles this gives 27 slots per seat.
    /// </summary>
    int cnLineNum = 3;
    /// <summary>
    /// Local slot positions under a seat's KeyPoint anchor, indexed 0..26 row by row; allCoinPos
    /// holds the icon position for the same slot index.
    /// </summary>
    private Vector3[] allPaiPos;
    private Vector3[] allHandPos;
    private Vector3[] allCoinPos;

    /// <summary>
    /// Pre-built discard tiles for each seat, created in Start; slot n of a seat is
    /// AllPai[seat][n].
    /// </summary>
    List<Majiang>[] AllPai = new List<Majiang>[4];
    Vector3 statPos = new Vector3(-0.09f, 0, 0);
    /// <summary>
    /// Filled in InitPoint: DachuPoint from the trans_Mid_i children, KeyPoint from the
    /// trans_Dachu_i children that the tiles are parented to.
    /// </summary>
    Transform[] DachuPoint = new Transform[4];
    Transform[] KeyPoint = new Transform[4];
    /// <summary>
    /// Next free slot per seat; a value of byte.MaxValue makes the placement methods return early.
    /// </summary>
    byte[] DachuIndex = new byte[4];
    /// <summary>
    /// A second per-seat count, set from server lists on observer entry and in the second
    /// reconnect; DelayShowCPGPai uses whichever of the two counts is larger.
    /// </summary>
    byte[] ObDachuIndex = new byte[4];
    /// <summary>
    /// Seat of the last ShowChuPai call; DelayShowCPGPai shows its icon for this seat.
    /// </summary>
    byte currDachuPlayerIndex = 0;

    /// <summary>
    /// The last coroutine started of each kind, kept so Init can clear the references after
    /// StopAllCoroutines.
    /// </summary>
    System.Collections.IEnumerator ShowHandDachuIEnum;
    System.Collections.IEnumerator delayShowIconIEnumerator;
    System.Collections.IEnumerator SetPengPaiAlphaIEnumerator;
    System.Collections.IEnumerator movePiziPaiIE;

    Transform selfTran;
    /// <summary>
    /// Runs before Start, so the anchors exist when Start parents the tiles; selfTran must be set
    /// first because InitPoint searches under it.
    /// </summary>
    void Awake()
    {
        selfTran = transform;
        InitPoint();
    }

    void Start()
    {
        for (int i = 0; i < 4; i++)
        {
            AllPai[i] = new List<Majiang>();
            DachuIndex[i] = 0;
            ObDachuIndex[i] = 0;
        }
        // InitAllPos must run before InitAllDachuPai, which reads allPaiPos for each tile's local
        // position.
        InitAllPos();
        InitAllCoinPos();
        InitAllDachuPai();
        // The stored index defaults to 0 and is applied as the back style of every tile.
        int index = PlayerPrefs.GetInt("gahhmajiang_Pai", 0);
        SetBackColor(index);
    }

    /// <summary>
    /// The playMj_2 play type uses the keypoint2 layout and any other type uses keypoint; the
    /// chosen root is activated and its four anchor pairs are looked up by name.
    /// </summary>
    void InitPoint()
    {
        Transform keypointTran;
        if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2)
        {
            keypointTran = selfTran.FindChild("keypoint2");
        }
        else 
        {
            keypointTran = selfTran.FindChild("keypoint");
        }
        keypointTran.gameObject.SetActive(true);
        for (int i = 0; i < 4; i++)
        {
            KeyPoint[i] = keypointTran.FindChild("trans_Dachu_" + i);
            DachuPoint[i] = keypointTran.FindChild("trans_Mid_" + i);
        }
    }

    void InitAllPos()
    {
        int allNum = 0;
        for (int k = 0; k < cnLineNum; k++)
        {
            // Rows hold 6, 9 and 12 tiles, so allNum ends at 27.
            int lineLen = cnRowNum + k * 3;
            allNum = allNum + lineLen;
        }

        allPaiPos = new Vector3[allNum];

        for (int i = 0; i < cnLineNum; i++)
        {
            int lineLen = cnRowNum + i * 3;

            for (int j = 0; j < lineLen; j++)
            {
                // Flattens row and column into one index: row 0 uses 0..5, row 1 runs from 6
                // (6+0+0) to 14, row 2 from 15 (12+0+3) to 26.
                int prevLineNum = i <= 0 ? 0 : ((i - 1) * 3);
                int index = i * cnRowNum + j + prevLineNum;
                // Each row starts one xoffset step further back (column j - i) and one zoffset
                // step deeper; for example, row 1 column 0 sits at -xoffset + zoffset.
                allPaiPos[index] = xoffset * (j - i) + zoffset * i;
            }
        }

    }

    void InitAllCoinPos()
    {
        int allNum = 0;
        for (int k = 0; k < cnLineNum; k++)
        {
            int lineLen = cnRowNum + k * 3;
            allNum = allNum + lineLen;
        }

        allCoinPos = new Vector3[allNum];

        for (int i = 0; i < cnLineNum; i++)
        {
            int lineLen = cnRowNum + i * 3;

            for (int j = 0; j < lineLen; j++)
            {
                int prevLineNum = i <= 0 ? 0 : ((i - 1) * 3);
                int index = i * cnRowNum + j + prevLineNum;
                // Uses the same columns as the tiles, raised by yoffset and stepping the opposite
                // way along zoffset per row, so ShowIcon can use a slot index directly.
                allCoinPos[index] = xoffset * (j - i) + yoffset + (-zoffset * i);
            }
        }
    }

    /// <summary>
    /// Creates 27 tiles for each of the four seats (108 in all), hidden and with every pizi and
    /// laizi flag cleared; LocalPos records the slot position so later moves can return tiles to
    /// it.
    /// </summary>
    void InitAllDachuPai()
    {
        for (int i = 0; i < 4; i++)
        {
            for (int k = 0; k < cnLineNum; k++)
            {
                int lineLen = cnRowNum + k * 3;

                for (int j = 0; j < lineLen; j++)
                {
                    int prevLineNum = k <= 0 ? 0 : ((k - 1) * 3);
                    int index = k * cnRowNum  + j + prevLineNum;
                    GameObject go = GameObject.Instantiate(PrefPai);
                    go.transform.parent = KeyPoint[i];
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localPosition = allPaiPos[index];
                    go.tag = "MJ";
                    Majiang mj = go.GetComponent<Majiang>();
                    mj.LocalPos = mj.transform.localPosition;
                    mj.ResetAlpha();
                    mj.ShowNormalShadow = false;
                    mj.Visible = false;
                    mj.isCanting = false;
                    mj.isLaizi = false;
                    mj.IsPizi = false;
                    mj.IsShowPiziFlag = false;
                    mj.ShowLaizEffect = false;
                    AllPai[i].Add(mj);
                }
            }
        }
    }

    /// <summary>
    /// Round reset: stops every pending delayed reveal, zeroes both counters and resets each tile's
    /// flags and colour; dachuPaiIdx goes to -1, outside the 0..26 range of real slots.
    /// </summary>
    public void Init()
    {
        StopAllCoroutines();
        ShowHandDachuIEnum = null;
        delayShowIconIEnumerator = null;
        SetPengPaiAlphaIEnumerator = null;
        movePiziPaiIE = null;

        for (int i = 0; i < 4; i++)
        {
            DachuIndex[i] = 0;
            ObDachuIndex[i] = 0;
        }
        currDachuPlayerIndex = 0;

        PaiArr.currDachupai = null;
        for (int j = 0; j < 4; j++)
        {
            for (int i = 0; i < AllPai[j].Count; i++)
            {
                Majiang pai = AllPai[j][i];
                pai.ResetAlpha();
                pai.Init();
                pai.IsPizi = false;
                pai.IsShowPiziFlag = false;
                pai.ReColor();
                pai.bSign = false;
                pai.bComplaint = false;
                pai.dachuPaiIdx = -1;
            }
        }
    }

    /// <summary>
    /// Turns the highlight off on every visible tile that has it on; hidden tiles are left as they
    /// are.
    /// </summary>
    public void CloseAllSaoguang()
    {
        for (int i = 0; i < AllPai.Length; i++)
        {
            for (int j = 0; j < AllPai[i].Count; j++)
            {
                if (AllPai[i][j].Visible && AllPai[i][j].PlayShaoguang)
                {
                    AllPai[i][j].PlayShaoguang = false;
                }
            }
        }
    }

    /// <summary>
    /// Seats are indexed 0..3 with no bound check in these accessors.
    /// </summary>
    public byte GetDachuIndex(byte playerindex)
    {
        return DachuIndex[playerindex];
    }
    public void AddDachuIndex(byte playindex)
    {
        DachuIndex[playindex] += 1;
    }

    public byte GetObDachuIndex(byte playerindex)
    {
        return ObDachuIndex[playerindex];
    }

    public void AddObDachuIndex(byte playindex)
    {
        ObDachuIndex[playindex] += 1;
    }

    /// <summary>
    /// Returns the live list, not a copy, so a caller's changes affect this area.
    /// </summary>
    public List<Majiang> GetDachuListByPlayerindex(byte playindex)
    {
        return AllPai[playindex];
    }

    public Vector3[] GetAllCoinPos()
    {
        return allCoinPos;
    }

    //得到玩家打出去的指定牌
    public Majiang GetDachuPai(byte playindex,byte dachuIndex)
    {
        // dachuIndex must be below 27; hidden slots are returned as well.
        return AllPai[playindex][dachuIndex];
    }

    //--------获取当前的状态显示的数据，包括断线连接-----------
    public void ReConncet(List<byte>[] DacPai, List<int>[] dachuPgIndex, byte player)
    {
        // Rebuilds all four seats from server lists after a reconnect; dachuPgIndex holds, per
        // seat, the slot indices to dim.
        for (int i = 0; i < 4; i++)
        {
            if (player == i)
            {
                // The last discard is placed again by Chupai below; with an empty list the index
                // stays at the first slot.
                DachuIndex[i] = (byte)Math.Max(DacPai[i].Count - 1, 0);
                // Count - 1 leaves out the last discard; with an empty list this loop does not
                // run.
                for (int j = 0; j < DacPai[i].Count - 1; j++)
                {
                    AllPai[i][j].Owner = (byte)i;
                    AllPai[i][j].ShowNormalShadow = true;
                    AllPai[i][j].SetShadowInBack();
                    AllPai[i][j].Visible = true;
                    AllPai[i][j].PaiVal = DacPai[i][j];
                    AllPai[i][j].IsPizi = DacPai[i][j] == GameRun.Self.Pizi ? true : false;
                    AllPai[i][j].IsShowPiziFlag = DacPai[i][j] == GameRun.Self.Pizi ? true : false;
                    AllPai[i][j].dachuPaiIdx = j;
                }
                for (int j = 0; j < dachuPgIndex[i].Count; j++)
                {
                    int k = dachuPgIndex[i][j];
                    AllPai[i][k].SetAlpha();
                }
                // An empty list places nothing. Otherwise Chupai goes on to ShowChuPai, which
                // plays the sound, shows the icon and sets currDachupai, and because of the server
                // flag it runs the operation check instead of sending.
                if (DacPai[i].Count == 0)
                {
                    continue;
                }
                else
                {
                    // The server already has this discard, so it is only shown, never sent again.
                    Chupai(player, DacPai[player][DacPai[i].Count - 1], true);
                }
            }
            else
            {
                // Other seats are placed directly with the counter at the full count; no sound,
                // icon or current discard is set for them.
                DachuIndex[i] = (byte)DacPai[i].Count;
                for (int j = 0; j < DacPai[i].Count; j++)
                {
                    AllPai[i][j].ShowNormalShadow = true;
                    AllPai[i][j].SetShadowInBack();
                    AllPai[i][j].Owner = (byte)i;
                    AllPai[i][j].Visible = true;
                    AllPai[i][j].PaiVal = DacPai[i][j];
                    AllPai[i][j].IsPizi = DacPai[i][j] == GameRun.Self.Pizi ? true : false;
                    AllPai[i][j].IsShowPiziFlag = DacPai[i][j] == GameRun.Self.Pizi ? true : false;
                    AllPai[i][j].dachuPaiIdx = j;
                }
                for (int j = 0; j < dachuPgIndex[i].Count; j++)
                {
                    int k = dachuPgIndex[i][j];
                    AllPai[i][k].SetAlpha();
                }
            }
        }
    }

    public void ObEnterShowDachu(List<byte>[] DacPai, List<int>[] dachuPgIndex, List<HuData> hudataList, byte lastDachuIndex, int piziIndex)
    {
        // Observer entry: every seat is filled from the server lists, with both counters set to
        // the list length.
        for (int i = 0; i < 4; i++)
        {
            DachuIndex[i] = (byte)DacPai[i].Count;
            ObDachuIndex[i] = (byte)DacPai[i].Count;
            for (int j = 0; j < DacPai[i].Count; j++)
            {
                AllPai[i][j].ShowNormalShadow = true;
                AllPai[i][j].SetShadowInBack();
                AllPai[i][j].Owner = (byte)i;
                AllPai[i][j].Visible = true;
                AllPai[i][j].PaiVal = DacPai[i][j];
                AllPai[i][j].IsPizi = DacPai[i][j] == GameRun.Self.Pizi ? true : false;
                AllPai[i][j].IsShowPiziFlag = DacPai[i][j] == GameRun.Self.Pizi ? true : false;
                AllPai[i][j].dachuPaiIdx = j;
            }
            for (int j = 0; j < dachuPgIndex[i].Count; j++)
            {
                int k = dachuPgIndex[i][j];
                AllPai[i][k].SetAlpha();
            }
        }
        // Because of j == 0 only the first slot can match, so this flags the first discard of seat
        // piziIndex when its value equals the pizi; piziIndex must be a valid seat.
        for (int j = 0; j < DacPai[piziIndex].Count; j++)
        {
            if (j == 0 && DacPai[piziIndex][j] == GameRun.Self.Pizi)
            {
                AllPai[piziIndex][j].IsPizi = true;
                AllPai[piziIndex][j].IsShowPiziFlag = true;
                break;
            }
        }
        for (int k = 0; k < hudataList.Count; k++)
 {
            HuData hu = hudataList[k];
            // For entries with bit 8 or bit 1 set in hutype, this dims the first discard of the
            // seat mapped from piaoSiteId whose value equals huvalue; later tiles of the same
            // value stay as they are.
            if (((hu.hutype & 8) > 0) || (hu.hutype & 1) > 0)
{
                byte playerIndex = Desk.GetPlayerIndexBySiteId(hu.piaoSiteId);
                for (int l = 0; l < DacPai[playerIndex].Count; l++)
{
                    if (hu.huvalue == DacPai[playerIndex][l])
{
                        AllPai[playerIndex][l].SetAlpha();
                        break;
                    }
                }
            }
        }
        // 255 means there is no last discarder; otherwise currDachupai points at that seat's last
        // placed tile.
        if (lastDachuIndex != 255)
{
            PaiArr.currDachupai = AllPai[lastDachuIndex][DacPai[lastDachuIndex].Count - 1];
        }
    }

    /// <summary>
    /// 获取当前的状态显示的数据，包括断线连接
    /// </summary>
    /// <param name="DacPai"></param>
    /// <param name="dachuPgIndex"></param>
    /// <param name="player"></param>
    public void ReConncet(List<byte>[] DacPai, List<int>[] dachuPgIndex, byte player, List<byte> dianpaoIndex, List<byte> dianpaoPaiValue,PaiOper lastOper, int piziIndex)
    {
        // Same rebuild as the first overload, but ObDachuIndex is set alongside DachuIndex.
        for (int i = 0; i < 4; i++)
        {
            if (player == i)
            {
                DachuIndex[i] = (byte)Math.Max(DacPai[i].Count - 1, 0);
                ObDachuIndex[i] = (byte)Math.Max(DacPai[i].Count - 1, 0);
                for (int j = 0; j < DacPai[i].Count - 1; j++)
                {
                    AllPai[i][j].ShowNormalShadow = true;
                    AllPai[i][j].SetShadowInBack();
                    AllPai[i][j].Owner = (byte)i;
                    AllPai[i][j].Visible = true;
                    AllPai[i][j].PaiVal = DacPai[i][j];
                    AllPai[i][j].IsPizi = DacPai[i][j] == GameRun.Self.Pizi ? true : false;
                    AllPai[i][j].IsShowPiziFlag = DacPai[i][j] == GameRun.Self.Pizi ? true : false;
                    AllPai[i][j].dachuPaiIdx = j;
                }
                if (DacPai[i].Count == 0)
                {
                    continue;
                }
                else
                {
                    // When the last operation was OPER_BGANG the last discard is not placed, so
                    // its slot stays hidden and the counter stays on it.
                    if (lastOper != PaiOper.OPER_BGANG)
                    {
                        // The server already has this discard, so it is only shown, never sent
                        // again.
                        Chupai(player, DacPai[player][DacPai[i].Count - 1], true);
                    }
                }
            }
            else
            {
                DachuIndex[i] = (byte)DacPai[i].Count;
                ObDachuIndex[i] = (byte)DacPai[i].Count;
                for (int j = 0; j < DacPai[i].Count; j++)
                {
                    AllPai[i][j].ShowNormalShadow = true;
                    AllPai[i][j].SetShadowInBack();
                    AllPai[i][j].Owner = (byte)i;
                    AllPai[i][j].Visible = true;
                    AllPai[i][j].PaiVal = DacPai[i][j];
                    AllPai[i][j].IsPizi = DacPai[i][j] == GameRun.Self.Pizi ? true : false;
                    AllPai[i][j].IsShowPiziFlag = DacPai[i][j] == GameRun.Self.Pizi ? true : false;
                    AllPai[i][j].dachuPaiIdx = j;
                }
            }
        }

        // Same first-slot pizi check as on observer entry.
        for (int j = 0; j < DacPai[piziIndex].Count; j++)
        {
            if (j == 0 && DacPai[piziIndex][j] == GameRun.Self.Pizi)
            {
                AllPai[piziIndex][j].IsPizi = true;
                AllPai[piziIndex][j].IsShowPiziFlag = true;
                break;
            }
        }
    }


    /// <summary>
    /// 显示智能置灰牌和碰杠  过
    /// </summary>
    public void SetPaiAlpha(List<int>[] PGpaiId)
    {
        // Each entry is a slot index for seat i and must be below that seat's tile count; the test
        // skips tiles whose Unity object has been destroyed.
        for (int i = 0; i < PGpaiId.Length; i++)
        {
            for (int j = 0; j < PGpaiId[i].Count; j++)
            {
                if (AllPai[i][PGpaiId[i][j]])
{
                    AllPai[i][PGpaiId[i][j]].SetAlpha();
                }
            }
        }
    }

    public void SetPaiShaoguang(byte PlayId, byte pai)
    {
        // Walks back from the last slot, so only the newest visible tile of the seat gets the
        // highlight.
        for (int i = AllPai[PlayId].Count - 1; i >= 0; i--)
        {
            if (AllPai[PlayId][i] != null && AllPai[PlayId][i].Visible)
            {
                AllPai[PlayId][i].PlayShaoguang = true;
                break;
            }
        }
    }

    public void Chupai(byte playerIndex, byte val, bool IsDachuByServer = false)
    {
        // A laizi discarded by the local seat (0) is not placed here; OPER_LAIZIG is sent to the
        // server instead. Server-driven calls always take the display path.
        if (!IsDachuByServer && playerIndex == 0 && val == GameRun.Self.Laizi)
        {
            GameMsg.Self.SendMsg_4_21(PaiOper.OPER_LAIZIG, val);
        }
        else
        {
            ShowChuPai(playerIndex, val, IsDachuByServer);
        }
    }

    /// <summary>
    /// 躲子出牌显示
    /// </summary>
    /// <param name="playerIndex"></param>
    /// <param name="laziPi"></param>
    public void ChuPizi(byte playerIndex, Majiang laziPi)
    {
        // During replay a seat of 255 is ignored.
        if (playerIndex == 255 && ReplayCtrl.Self.IsReplay)
        {
            return;
        }

        if (DachuIndex[playerIndex] == byte.MaxValue)
        {
            return;
        }

        // A source value of 0 keeps whatever value the slot already holds.
        if (laziPi.PaiVal > 0)
        {
            AllPai[playerIndex][DachuIndex[playerIndex]].PaiVal = laziPi.PaiVal;
        }
        AllPai[playerIndex][DachuIndex[playerIndex]].Owner = playerIndex;
        // The slot tile starts at the source tile's world position; playMovePiZi later moves it to
        // its slot.
        AllPai[playerIndex][DachuIndex[playerIndex]].transform.position = laziPi.transform.position;
        AllPai[playerIndex][DachuIndex[playerIndex]].IsPizi = true;
        AllPai[playerIndex][DachuIndex[playerIndex]].IsShowPiziFlag = true;

        // The slot index is captured before the counter advances, so another discard during the
        // 0.85 s wait takes the next slot.
        byte currIndex = DachuIndex[playerIndex];
        movePiziPaiIE = playMovePiZi(playerIndex,laziPi,currIndex);
        StartCoroutine(movePiziPaiIE);
        DachuIndex[playerIndex]++;
    }

    IEnumerator playMovePiZi(byte playerIndex,Majiang laiziPi,byte dcindex)
    {
        // After 0.85 s the source tile is hidden, and the slot tile is shown and moved by MoveTo
        // toward its LocalPos; the icon follows 0.2 s later through ShowIcon.
        yield return new WaitForSeconds(0.85f);
        laiziPi.Visible = false;
        AllPai[playerIndex][dcindex].ShowNormalShadow = true;
        AllPai[playerIndex][dcindex].SetShadowInBack();
        AllPai[playerIndex][dcindex].Visible = true;
        AllPai[playerIndex][dcindex].MoveTo(AllPai[playerIndex][dcindex].LocalPos, new Vector3(1f, 1f, 1f), 0.4f);
        delayShowIconIEnumerator = ShowIcon(playerIndex, dcindex);
        StartCoroutine(delayShowIconIEnumerator);        
    }

    public void CheckAndReShowPizi(byte piziIndex, byte pizi)
    {
        // Returns when no seat holds the pizi (255), when the counter is blocked, or when slot 0
        // of that seat is already visible; otherwise the pizi fills the next slot at once, without
        // the move ChuPizi uses.
        if (piziIndex == 255)
        {
            return;
        }
        if (DachuIndex[piziIndex] == byte.MaxValue)
        {
            return;
        }
        if (AllPai[piziIndex][0].Visible)
        {
            return;
        }
        AllPai[piziIndex][DachuIndex[piziIndex]].PaiVal = pizi;
        AllPai[piziIndex][DachuIndex[piziIndex]].Owner = piziIndex;
        AllPai[piziIndex][DachuIndex[piziIndex]].IsPizi = true;
        AllPai[piziIndex][DachuIndex[piziIndex]].IsShowPiziFlag = true;
        AllPai[piziIndex][DachuIndex[piziIndex]].ShowNormalShadow = true;
        AllPai[piziIndex][DachuIndex[piziIndex]].SetShadowInBack();
        AllPai[piziIndex][DachuIndex[piziIndex]].Visible = true;
        byte currIndex = DachuIndex[piziIndex];
        DachuIndex[piziIndex]++;
        delayShowIconIEnumerator = ShowIcon(piziIndex, currIndex);
        StartCoroutine(delayShowIconIEnumerator);
    }

    /// <summary>
    /// Main placement path: fills the next slot of the seat, makes it the current discard, advances
    /// the counter, then either sends the discard or checks it for operations.
    /// </summary>
    public void ShowChuPai(byte playerIndex, byte val, bool IsDachuByServer = false)
    {
        if (playerIndex == 255 && ReplayCtrl.Self.IsReplay)
        {
            return;
        }

        if (DachuIndex[playerIndex] == byte.MaxValue)
        {
            return;
        }

        // The pizi flags are set from the value on every placement, so a normal value clears them
        // on this slot.
        AllPai[playerIndex][DachuIndex[playerIndex]].ShowNormalShadow = true;
        AllPai[playerIndex][DachuIndex[playerIndex]].SetShadowInBack();
        AllPai[playerIndex][DachuIndex[playerIndex]].Visible = true;
        AllPai[playerIndex][DachuIndex[playerIndex]].PaiVal = val;
        AllPai[playerIndex][DachuIndex[playerIndex]].IsPizi = val == GameRun.Self.Pizi ? true : false;
        AllPai[playerIndex][DachuIndex[playerIndex]].IsShowPiziFlag = val == GameRun.Self.Pizi ? true : false;
        AllPai[playerIndex][DachuIndex[playerIndex]].Owner = playerIndex;

        PlaySound();

        byte currIndex = DachuIndex[playerIndex];
        //-------延时显示icon-----
        delayShowIconIEnumerator = ShowIcon(playerIndex, currIndex);
        StartCoroutine(delayShowIconIEnumerator);

        if (ReplayCtrl.Self.IsReplay
          && playerIndex == ReplayCtrl.Self.m_MoPaiPlayer
          && val == ReplayCtrl.Self.m_MoPaiVal)
        {
            //如果是回放中自己最后摸的牌，则打牌特效对其进行播放
            GameRun.Self.CloseAllSaoguang();
            AllPai[playerIndex][DachuIndex[playerIndex]].PlayShaoguang = true;
        }

         // Remembered for the icon in DelayShowCPGPai and for Mid2Desk.
         currDachuPlayerIndex =playerIndex;

        // currDachupai is the tile Hide removes and the operation check reads; the counter
        // advances only afterwards, so dachuPaiIdx is the slot index, for example 4 when four
        // discards were already there.
        PaiArr.currDachupai = AllPai[playerIndex][DachuIndex[playerIndex]];
        PaiArr.currDachupai.Owner = playerIndex;
        PaiArr.currDachupai.dachuPaiIdx = DachuIndex[playerIndex];
        DachuIndex[playerIndex]++;
        // Only a local, non-server discard is sent as OPER_CHUPAI. Every other discard, including
        // the local seat's own during reconnect, is checked for operations unless IsMeHu is set.
        if (playerIndex == 0 && !IsDachuByServer) 
        {
            GameMsg.Self.SendMsg_4_21(PaiOper.OPER_CHUPAI, val);
        }
        else
        {
            if (GameRun.Self.IsMeHu)
            {
                return;
            }
            //checkOper 服务器发给每个玩家的牌（包括自己）
            GameRun.Self.mjHelper.CheckOper(playerIndex, PaiArr.CurrDachupai, GameRun.Self.IsWallEnd);

            // When MJHelper.CurrOper has entries, the local operation buttons are shown.
            if (MJHelper.CurrOper.Count > 0)
            {
                //自己是否有需要展开的操作
                bool pengGangAlreadyOenOper = false;
                if (!pengGangAlreadyOenOper)
                { 
                    UIOperHelper.Self.ShowMyOperBtns(false);
                }
                if (GameRun.Self.IsTuoGuan && Room.currRoomInfo.IsInMatch == 1)
                {
                    // 服务器本来就会优先执行胡杠碰吃 自己就不多此一举了
                }
            }
        }
    }  

    public void ShowLeftChuPai(byte playerIndex, byte val) 
    {
        // Bounds-checked placement: an out-of-range seat or a counter at or past the tile count is
        // ignored. The tile is shown dimmed, with no sound, icon, pizi flags or change to the
        // current discard.
        if (playerIndex < AllPai.Length && playerIndex < DachuIndex.Length && DachuIndex[playerIndex] < AllPai[playerIndex].Count)
        {
            AllPai[playerIndex][DachuIndex[playerIndex]].ShowNormalShadow = true;
            AllPai[playerIndex][DachuIndex[playerIndex]].SetShadowInBack();
            AllPai[playerIndex][DachuIndex[playerIndex]].Visible = true;
            AllPai[playerIndex][DachuIndex[playerIndex]].PaiVal = val;
            AllPai[playerIndex][DachuIndex[playerIndex]].SetAlpha();
            AllPai[playerIndex][DachuIndex[playerIndex]].Owner = playerIndex;
            DachuIndex[playerIndex]++;
        }
    }

    public void Mid2Desk()
    {
        //投子特效感觉上没有意义
        int index = DachuIndex[currDachuPlayerIndex] - 1;
        if (index >= 0)
        {
        }
    }

    /// <summary>
    /// Waits 0.2 s, then puts the icon at the coin position of the slot; currIndex must be below
    /// 27.
    /// </summary>
    IEnumerator ShowIcon(byte playerIndex,int currIndex)
    {
        yield return new WaitForSeconds(0.2f);
        MjIcon.Self.ShowIcon(playerIndex, allCoinPos[currIndex]);
    }

    public void ClearDachupai()
    {
        // Drops the current-discard reference without hiding the tile or moving the counter,
        // unlike Hide.
        PaiArr.currDachupai = null;
    }

    void PlaySound()
    {
        SoundHelper.Self.PlaySound("dapai", SoundType.majiangSound);
    }

    /// <summary>
    /// Takes back the current discard: the owner's counter steps back one so the next discard
    /// reuses that slot, and the tile is recoloured, set to value 0 and hidden along with the icon.
    /// </summary>
    public void Hide()
    {
        if (PaiArr.CurrDachupai != null)
        {
            byte owner = PaiArr.CurrDachupai.Owner;
            DachuIndex[owner] -= 1;
            if (DachuIndex[owner] < 0)
            {
                DachuIndex[owner] = 0;
            }
            PaiArr.currDachupai.ReColor();
            PaiArr.currDachupai.PaiVal = 0;
            PaiArr.currDachupai.Visible = false;
            PaiArr.currDachupai = null;
            MjIcon.Self.HideIcon();
        }
    }
    public void SetChuPaiIndex(byte chupaiIndex)
    {
        // Steps the seat's counter back one without touching any tile.
        DachuIndex[chupaiIndex] -= 1;
    }

    public void SetPengPaiAlpha(byte chupaiIndex)
    {
        SetPengPaiAlphaIEnumerator = DelayShowCPGPai(chupaiIndex);
        StartCoroutine(SetPengPaiAlphaIEnumerator);
    }
    IEnumerator DelayShowCPGPai(byte chupaiIndex)
    {
        // The code before the first yield runs inside StartCoroutine, so the slot is chosen from
        // the counters at call time: the last filled slot by whichever counter is further, for
        // example DachuIndex 5 and ObDachuIndex 7 give slot 6.
        int currDachuIndex = DachuIndex[chupaiIndex] - 1;
        int currObDachuIndex = ObDachuIndex[chupaiIndex] - 1;
        if (currDachuIndex < currObDachuIndex)
        {
            currDachuIndex = currObDachuIndex;
        }
        // With both counters at 0 the index is -1 and nothing is shown.
        if (currDachuIndex >= 0)
        {
            // After 0.3 s the tile is made visible, dimmed and returned to its slot position at
            // unit scale; the icon uses currDachuPlayerIndex rather than chupaiIndex.
            yield return new WaitForSeconds(0.3f);
            AllPai[chupaiIndex][currDachuIndex].Visible = true;
            AllPai[chupaiIndex][currDachuIndex].SetAlpha();
            AllPai[chupaiIndex][currDachuIndex].transform.localPosition = AllPai[chupaiIndex][currDachuIndex].LocalPos;
            AllPai[chupaiIndex][currDachuIndex].transform.localScale = Vector3.one;
            delayShowIconIEnumerator = ShowIcon(currDachuPlayerIndex, currDachuIndex);
            StartCoroutine(delayShowIconIEnumerator);
        }
    }

    //颜色是玩家手牌中有这张牌或者打出去有这张牌
    public void FindPaiChangecol(byte val)
    {
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < AllPai[i].Count; j++)
            {
                //碰、杠、亮的牌不算
                Majiang pai = AllPai[i][j];
                // Tints visible discards of the given value that are not marked by bSign. The RGB
                // comes from col_SamePai but the alpha is the tile's old one, so dimmed tiles stay
                // dimmed; each tinted tile is passed to GameRun.Self.AddBianSeMajiang.
                if (pai.Visible && pai.PaiVal == val && !pai.bSign)
                {
                    Color32 col = new Color32(PaiArr.col_SamePai.r, PaiArr.col_SamePai.g, PaiArr.col_SamePai.b, pai.OldColor.a);
                    pai.ChangeColor(col);
                    GameRun.Self.AddBianSeMajiang(pai);
                }
            }
        }
    }

    public void SetBackColor(int index)
    {
        for (int i = 0; i < 4; i++)
        {
            // The lists are null until Start builds them, so a call before Start changes nothing.
            if (AllPai[i] != null)
            {
                for (int m = 0; m < AllPai[i].Count; m++)
                {
                    Majiang majiang = AllPai[i][m];
                    majiang.BackColorIndex = index;
                }
            }
        }
    }
}
