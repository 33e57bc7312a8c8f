/*
 * Keeps four fixed sets of 14 card objects, one per seat, and maps game events onto them: the
 * cards are created once in Start under each seat's key point, and after that only their values,
 * visibility, layer and positions change. Deal, draw, discard and meld calls show or hide slots,
 * SortHandsPai repacks the visible cards into slots 1..n and recomputes positions, and the
 * end-of-round and reconnect paths rebuild whole hands from value lists through SetHand. Per-seat
 * laizi and pizi values are stored so that every later SetPai marks those cards. AllPai[0] is the
 * same list as MyPaiArr, so reordering seat 0 also reorders the public list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 四个玩家的手牌。每人14个牌位：0号位是摸到的牌（第14张），1..13号位是手牌，
/// 可见的牌总是排在1..n号位。牌对象建好后不销毁，每局用Init重置。
/// </summary>
public class HandsPai : PaiArr
{
    /// <summary>
    /// Slots per seat: the drawn slot 0 plus 13 hand slots. SortHandsPai returns early while a seat
    /// holds fewer than this, which is the case before Start has run.
    /// </summary>
    private const int cnHandNum = 14;

    /// <summary>
    /// 自己（0号玩家）的14个牌位；TouchManager在Start之前就会遍历它，所以在字段里创建。
    /// </summary>
    public List<Majiang> MyPaiArr = new List<Majiang>();

    /// <summary>
    /// Per-seat card lists; Awake fills index 0 with MyPaiArr itself, not a copy.
    /// </summary>
    List<Majiang>[] AllPai = new List<Majiang>[4];
    /// <summary>
    /// Parent transforms of each seat's cards; rotating one turns the whole hand, which is how
    /// hands are stood up or laid open.
    /// </summary>
    Transform[] KeyPoint = new Transform[4];
    /// <summary>
    /// Rotation each key point had at load, restored by SetDefaultRotaionPlayer and on reconnect.
    /// </summary>
    Quaternion[] defaultRot = new Quaternion[4];
    // 发牌时每个玩家的牌值（实时只有自己的，回放四家都有）
    List<byte>[] handVals = new List<byte>[4];
    /// <summary>
    /// Laizi and pizi value per seat, as last given to SetLaiziFlg or ReConncet. A value of 0 marks
    /// nothing, because SetPai never flags a card whose value is 0.
    /// </summary>
    byte[] laiziVal = new byte[4];
    byte[] piziVal = new byte[4];

    // 手牌摊开（倒牌）的角度，和回放摊开手牌一样（ReplayCtrl.BeginReplay）
    static readonly Quaternion[] openRot = new Quaternion[]
    {
        Quaternion.Euler(90f, 180f, 0f),
        new Quaternion(1f, 0f, 0f, 0f) * new Quaternion(0f, -0.7071f, 0f, 0.7071f),
        new Quaternion(1f, 0f, 0f, 0f),
        new Quaternion(1f, 0f, 0f, 0f) * new Quaternion(0f, 0.7071f, 0f, 0.7071f)
    };

    Transform selfTran;

    /// <summary>
    /// Runs before Start, so KeyPoint is resolved here; Room.currRoomInfo must already hold the
    /// play type because InitKeyPoint reads it.
    /// </summary>
    void Awake()
    {
        selfTran = transform;
        // Because the list is shared, every slot reassignment SortHandsPai makes for seat 0 is
        // also seen through MyPaiArr.
        AllPai[0] = MyPaiArr;
        for (int i = 1; i < 4; i++)
        {
            AllPai[i] = new List<Majiang>();
        }
        InitKeyPoint();
    }

    void Start()
    {
        // Builds 4 × 14 card objects once; they are never destroyed, only reset by Init.
        for (int i = 0; i < 4; i++)
        {
            for (int k = 0; k < cnHandNum; k++)
            {
                GameObject go = Instantiate(PrefPai) as GameObject;
                go.transform.parent = KeyPoint[i];
                go.transform.localRotation = Quaternion.identity;
                // The initial layout assumes 13 cards: slots 1..13 sit at 0..12 × xoffset and slot
                // 0 at 13.5 × xoffset.
                go.transform.localPosition = SlotPos(k, 13);
                if (i == 0)
                {
                    // Only seat 0's cards get this tag.
                    go.tag = "MyPai";
                }
                Majiang mj = go.GetComponent<Majiang>();
                mj.LocalPos = mj.transform.localPosition;
                mj.Visible = false;
                mj.isCanting = false;
                mj.isLaizi = false;
                mj.IsPizi = false;
                mj.IsShowPiziFlag = false;
                mj.ShowLaizEffect = false;
                AllPai[i].Add(mj);
            }
        }
        // Applies the saved back-colour choice, or 0 when the preference was never stored.
        SetBackColor(PlayerPrefs.GetInt("gahhmajiang_Pai", 0));
    }

    void InitKeyPoint()
    {
        Transform kp;
        // The two-player play type uses a separate anchor object. Whichever anchor is chosen is
        // activated, and it must contain trans_Hands_0..3.
        if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2)
        {
            kp = selfTran.FindChild("keypoint2");
        }
        else
        {
            kp = selfTran.FindChild("keypoint");
        }
        kp.gameObject.SetActive(true);
        for (int i = 0; i < 4; i++)
        {
            KeyPoint[i] = kp.FindChild("trans_Hands_" + i);
            defaultRot[i] = KeyPoint[i].localRotation;
        }
    }

    /// <summary>
    /// 牌位的位置：k号位(1..13)依次排开，0号位在n张手牌之后隔半个牌位
    /// </summary>
    static Vector3 SlotPos(int k, int n)
    {
        // Example with n = 10: slots 1..10 sit at 0..9 × xoffset and slot 0 at 10.5 × xoffset, one
        // and a half units past the last card.
        if (k > 0)
        {
            return xoffset * (k - 1);
        }
        return xoffset * (n + 0.5f);
    }

    /// <summary>
    /// Counts visible cards from slot `from` onward: from = 0 includes the drawn slot, from = 1
    /// counts only slots 1..13.
    /// </summary>
    int VisibleNum(byte playerIndex, int from)
    {
        int n = 0;
        for (int k = from; k < AllPai[playerIndex].Count; k++)
        {
            if (AllPai[playerIndex][k].Visible)
            {
                n++;
            }
        }
        return n;
    }

    /// <summary>
    /// 先设赖子、痞子标记再设牌值（牌面贴图取决于设值时的isLaizi）；0为不知道的牌，显示背面
    /// </summary>
    void SetPai(byte playerIndex, Majiang mj, byte val)
    {
        // A value of 0 never matches, so unknown cards are never flagged, even when a seat's laizi
        // or pizi is 0.
        mj.isLaizi = val != 0 && val == laiziVal[playerIndex];
        mj.IsShowPiziFlag = val != 0 && val == piziVal[playerIndex];
        // The laizi effect is shown only on seat 0's cards.
        mj.ShowLaizEffect = playerIndex == 0 && mj.isLaizi;
        if (val != 0)
        {
            mj.PaiVal = val;
        }
        else if (mj.PaiVal != 0)
        {
            // A blank card is rewritten and retextured only when it currently holds a value; a
            // card already at 0 is left as it is.
            mj.PaiVal = 0;
            mj.ReTexture();
        }
    }

    //自己的手牌在2D层（手牌摄像机），其他人、旁观和回放都在3D桌面上
    void ShowPai(byte playerIndex, Majiang mj)
    {
        // Only the live local player's cards go to the 2D layer; seat 0 seen by an observer or
        // during replay stays 3D.
        if (playerIndex == 0 && !Desk.Me.IsOb && !ReplayCtrl.Self.IsReplay)
        {
            mj.To2D = true;
        }
        else
        {
            mj.To3D = true;
        }
    }

    //还原颜色，赖子保持赖子的颜色
    void RestoreColor(Majiang mj)
    {
        if (mj.isLaizi)
        {
            mj.isLaizi = true;
        }
        else
        {
            mj.ReColor();
        }
    }

    /// <summary>
    /// 找一张要拿走的牌：先找值相同的（优先0号位），找不到（不知道牌值）就拿0号位或最后一张
    /// </summary>
    int FindPai(byte playerIndex, byte val)
    {
        // The search runs upward from slot 0, so a match in the drawn slot wins. Other seats
        // usually hold 0 values, so a real val misses and the fallback takes slot 0 if it is
        // shown, otherwise the highest visible slot. The result is -1 only when the seat has no
        // visible card.
        List<Majiang> arr = AllPai[playerIndex];
        for (int k = 0; k < arr.Count; k++)
        {
            if (arr[k].Visible && arr[k].PaiVal == val)
            {
                return k;
            }
        }
        if (arr[0].Visible)
        {
            return 0;
        }
        for (int k = arr.Count - 1; k > 0; k--)
        {
            if (arr[k].Visible)
            {
                return k;
            }
        }
        return -1;
    }

    /// <summary>
    /// 一个操作从手牌里用掉的牌
    /// </summary>
    public static List<byte> OperPais(PaiOper oper, byte pai, bool isClaimed)
    {
        // The values are what the hand gives up, not the whole meld. For the three chi cases the
        // run is pai, pai+1, pai+2 minus one member: L leaves out pai, M leaves out pai+1, R
        // leaves out pai+2. For example, pai 21 with CHI_M gives 21 and 23. Operations not listed,
        // such as a discard, give an empty list.
        List<byte> vals = new List<byte>();
        int sameCount = 0;
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
                vals.Add((byte)(pai + 1));
                vals.Add((byte)(pai + 2));
                break;
            case PaiOper.OPER_CHI_M:
                vals.Add(pai);
                vals.Add((byte)(pai + 2));
                break;
            case PaiOper.OPER_CHI_R:
                vals.Add(pai);
                vals.Add((byte)(pai + 1));
                break;
            case PaiOper.OPER_PENG:
                sameCount = 2;
                break;
            case PaiOper.OPER_MGANG:
                sameCount = 3;
                break;
            case PaiOper.OPER_AGANG:
                sameCount = 4;
                break;
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_QIANGGANG:
            case PaiOper.OPER_BUHUA:
            case PaiOper.OPER_LAIZIG:
                sameCount = 1;
                break;
            case PaiOper.OPER_PIZI:
                // A claimed pizi takes 2 cards from the hand and a self-made one takes 3; callers
                // derive isClaimed from the turn or from pzType.
                sameCount = isClaimed ? 2 : 3;
                break;
        }
        for (int i = 0; i < sameCount; i++)
        {
            vals.Add(pai);
        }
        return vals;
    }

    /// <summary>
    /// 把牌值摆进手牌：3n+2张时最后一张放0号位，其余从1号位起，多余的牌位隐藏
    /// </summary>
    void SetHand(byte playerIndex, List<byte> vals, bool inPlay)
    {
        List<Majiang> arr = AllPai[playerIndex];
        int n = vals.Count;
        // m is the number of slots 1..m to fill, and a 3n+2 list puts its last value in slot 0.
        // With 14 values, slots 1..13 get vals[0..12] and slot 0 gets vals[13]; with 13 values,
        // slot 0 stays hidden.
        int m = n % 3 == 2 ? n - 1 : n;
        for (int k = 0; k < cnHandNum; k++)
        {
            // Every slot beyond the hand is hidden, so a shorter list shrinks the hand.
            bool show = k == 0 ? m < n : k <= m;
            if (!show)
            {
                arr[k].Visible = false;
                continue;
            }
            SetPai(playerIndex, arr[k], k == 0 ? vals[n - 1] : vals[k - 1]);
            // Outside play, at the end of a round or when showing a win, cards always go to 3D
            // whatever the seat.
            if (inPlay)
            {
                ShowPai(playerIndex, arr[k]);
            }
            else
            {
                arr[k].To3D = true;
            }
        }
    }

    //写上手牌，胡的牌放0号位
    void SetHuHand(byte playerIndex, List<byte> hands, byte hupai)
    {
        // Works on a copy, so the caller's list is not changed.
        List<byte> vals = new List<byte>(hands);
        if (hupai > 0)
        {
            // A 3n+2 hand already contains the winning card, so one copy is removed and re-added
            // at the end, where SetHand puts it in slot 0. A 13-card hand simply gets the card
            // appended, making 14.
            if (vals.Count % 3 == 2)
            {
                vals.Remove(hupai);
            }
            vals.Add(hupai);
        }
        SetHand(playerIndex, vals, false);
        // Marks are reapplied with the round's laizi and pizi after the values are placed, and
        // then the hand is sorted; sorting keeps slot 0 because the hand is 3n+2.
        SetLaiziFlg(playerIndex, GameRun.Self.Laizi, GameRun.Self.Pizi);
        SortHandsPai(playerIndex, false);
    }

    /// <summary>
    /// 胡牌玩家的手牌：胡的牌放0号位，摊开
    /// </summary>
    void ShowHuHand(byte playerIndex, List<byte> hands, byte hupai)
    {
        SetHuHand(playerIndex, hands, hupai);
        if (playerIndex == 0)
        {
            // Once the local player's winning hand is shown, its cards stop taking clicks.
            for (int k = 0; k < MyPaiArr.Count; k++)
            {
                MyPaiArr[k].EventsEnable = false;
            }
        }
        KeyPoint[playerIndex].localRotation = openRot[playerIndex];
    }

    public void Init()
    {
        // Stopping coroutines also cancels a GameEndAni started by SetPaiValAndShowAni. Stored
        // deal values and laizi/pizi marks are cleared, so they must be supplied again for the
        // next round.
        StopAllCoroutines();
        for (int i = 0; i < 4; i++)
        {
            handVals[i] = null;
            laiziVal[i] = 0;
            piziVal[i] = 0;
            for (int k = 0; k < AllPai[i].Count; k++)
            {
                Majiang mj = AllPai[i][k];
                mj.Init();
                mj.ReColor();
                mj.ResetAlpha();
            }
        }
    }

    /// <summary>
    /// Applies the index to all 56 cards, hidden ones included.
    /// </summary>
    public void SetBackColor(int index)
    {
        for (int i = 0; i < 4; i++)
        {
            for (int k = 0; k < AllPai[i].Count; k++)
            {
                AllPai[i][k].BackColorIndex = index;
            }
        }
    }

    public void CloseAllSaoguang()
    {
        for (int i = 0; i < 4; i++)
        {
            for (int k = 0; k < AllPai[i].Count; k++)
            {
                AllPai[i][k].PlayShaoguang = false;
            }
        }
    }

    public Transform GetKeyPoint(byte playerIndex)
    {
        return KeyPoint[playerIndex];
    }

    public Majiang GetHandsPai(byte playerIndex, byte slot)
    {
        // There is no range check: the seat must be 0..3 and the slot 0..13.
        return AllPai[playerIndex][slot];
    }

    /// <summary>
    /// 自己现在该出牌：手牌是3n+2张；旁观者不出牌
    /// </summary>
    public bool CanChupai
    {
        // Slot 0 is counted too. With 14 visible, 14 % 3 = 2, so the result is true; with 13 it is
        // false; after one peng, 11 visible gives true again.
        get { return !Desk.Me.IsOb && VisibleNum(0, 0) % 3 == 2; }
    }

    //服务器代打的牌（优先0号位）
    public Majiang GetShouldDachuPai(byte pai)
    {
        // Returns null when no visible card has that value.
        for (int k = 0; k < MyPaiArr.Count; k++)
        {
            if (MyPaiArr[k].Visible && MyPaiArr[k].PaiVal == pai)
            {
                return MyPaiArr[k];
            }
        }
        return null;
    }

    //手牌中相同的牌变色（赖子不变，以免清除变色时丢掉赖子颜色）
    public void FindPaiChangecol(byte val)
    {
        for (int k = 0; k < MyPaiArr.Count; k++)
        {
            Majiang mj = MyPaiArr[k];
            if (mj.Visible && mj.PaiVal == val && !mj.isLaizi)
            {
                // The same-value tint keeps each card's own alpha, and the card is registered with
                // GameRun so the tint can be cleared later.
                mj.ChangeColor(new Color32(col_SamePai.r, col_SamePai.g, col_SamePai.b, mj.OldColor.a));
                GameRun.Self.AddBianSeMajiang(mj);
            }
        }
    }

    //鼠标在操作按钮上时，标出这个操作要用的手牌
    public void FindOperPaiChangecol(byte pai, PaiOper oper, bool show)
    {
        // When the local hand cannot discard (it is not 3n+2), a pizi operation counts as claimed
        // and uses 2 cards; on the local turn it uses 3.
        List<byte> vals = OperPais(oper, pai, !CanChupai);
        List<Majiang> used = new List<Majiang>();
        // Each needed value is matched to a different card through `used`; for example, PENG on 23
        // marks the first two visible 23s. If the hand lacks a value, fewer cards are marked.
        for (int i = 0; i < vals.Count; i++)
        {
            for (int k = 0; k < MyPaiArr.Count; k++)
            {
                Majiang mj = MyPaiArr[k];
                if (mj.Visible && mj.PaiVal == vals[i] && !used.Contains(mj))
                {
                    used.Add(mj);
                    break;
                }
            }
        }
        for (int i = 0; i < used.Count; i++)
        {
            if (show)
            {
                used[i].ChangeColor(col_OperPai);
            }
            else
            {
                RestoreColor(used[i]);
            }
        }
    }

    /// <summary>
    /// Only visible cards are restored; hidden ones keep whatever colour they had.
    /// </summary>
    public void FindPaiHuanyuan()
    {
        for (int k = 0; k < MyPaiArr.Count; k++)
        {
            if (MyPaiArr[k].Visible)
            {
                RestoreColor(MyPaiArr[k]);
            }
        }
    }

    //开局把所有牌放到3D层，不显示
    public void SetAllpaiTo3D()
    {
        for (int i = 0; i < 4; i++)
        {
            for (int k = 0; k < AllPai[i].Count; k++)
            {
                LayerHelper.SetLayer(AllPai[i][k].transform, false);
            }
        }
    }

    public void SetDefaultRotaionPlayer(byte playerIndex)
    {
        KeyPoint[playerIndex].localRotation = defaultRot[playerIndex];
    }

    //旁观者看四家都是立着的3D手牌
    public void SetObRotaionPlayer(byte playerIndex)
    {
        KeyPoint[playerIndex].localRotation = defaultRot[playerIndex];
    }

    //听牌玩家的手牌摊开
    public void TingSetOtherRotation(byte playerIndex)
    {
        KeyPoint[playerIndex].localRotation = openRot[playerIndex];
    }

    //换视角后正对的玩家：回放中把他的手牌摊开（旁观者看不到牌值，不动）
    public void ShowChangeviewPai(byte nowPlayerId)
    {
        if (ReplayCtrl.Self.IsReplay)
        {
            KeyPoint[nowPlayerId].localRotation = openRot[nowPlayerId];
        }
    }

    public void SetPlayerHandsPai(byte playerIndex, List<byte> pais)
    {
        // Stores the list reference, not a copy; Fapai reads it later.
        handVals[playerIndex] = pais;
    }

    /// <summary>
    /// 发牌：从startSlot起亮count个牌位。牌值表里s号位(1..13)是第s-1张，0号位是第14张。
    /// 自己的牌是2D，点击要等开始消息才打开。
    /// </summary>
    public void Fapai(byte playerIndex, byte startSlot, int count)
    {
        // A missing list, or one too short, gives 0, so the slot shows its back; other seats in
        // live play are dealt this way.
        List<byte> vals = handVals[playerIndex];
        for (int k = startSlot; k < startSlot + count && k < cnHandNum; k++)
        {
            // Example: startSlot 1 with count 4 shows slots 1..4 with vals[0..3]; startSlot 0 with
            // count 1 shows slot 0 with vals[13], the 14th card.
            int vi = k == 0 ? 13 : k - 1;
            Majiang mj = AllPai[playerIndex][k];
            SetPai(playerIndex, mj, vals != null && vi < vals.Count ? vals[vi] : (byte)0);
            // Dealing always lays out for 13 cards, so slot 0 sits at 13.5 × xoffset.
            mj.transform.localPosition = SlotPos(k, 13);
            ShowPai(playerIndex, mj);
        }
    }

    //回放：发完牌后每家亮出的张数（庄家14张）
    public void RecShowHands(byte[] handsCount)
    {
        for (byte i = 0; i < 4 && i < handsCount.Length; i++)
        {
            for (int k = 0; k < cnHandNum; k++)
            {
                // Slot 0 is shown only for 14 or more cards, and slots 1..count otherwise. Only
                // slots that were hidden are dealt, so cards already shown keep their values.
                bool show = k == 0 ? handsCount[i] >= cnHandNum : k <= handsCount[i];
                Majiang mj = AllPai[i][k];
                if (show && !mj.Visible)
                {
                    Fapai(i, (byte)k, 1);
                }
                else if (!show)
                {
                    mj.Visible = false;
                }
            }
        }
    }

    public void SetLaiziFlg(byte playerIndex, byte laizi, byte pizi)
    {
        laiziVal[playerIndex] = laizi;
        piziVal[playerIndex] = pizi;
        // Only visible cards with a known value are refreshed; hidden or blank cards pick up the
        // marks the next time SetPai writes them.
        for (int k = 0; k < AllPai[playerIndex].Count; k++)
        {
            Majiang mj = AllPai[playerIndex][k];
            if (mj.Visible && mj.PaiVal != 0)
            {
                SetPai(playerIndex, mj, mj.PaiVal);
            }
        }
    }

    /// <summary>
    /// 理牌：赖子在前，其余从小到大排到1..n号位。手牌不再是3n+2张时（出过牌），0号位的牌并进来。
    /// </summary>
    public void SortHandsPai(byte playerIndex, bool playAni, int deleteIndex = 0)
    {
        List<Majiang> arr = AllPai[playerIndex];
        if (arr.Count < cnHandNum)
        {
            return;
        }
        Majiang first = arr[0];
        List<Majiang> vis = new List<Majiang>();
        List<Majiang> hid = new List<Majiang>();
        for (int k = 1; k < cnHandNum; k++)
        {
            if (arr[k].Visible)
            {
                vis.Add(arr[k]);
            }
            else
            {
                hid.Add(arr[k]);
            }
        }
        // If slot 0 is shown but the hand is no longer 3n+2 because a card left slots 1..13, the
        // drawn card joins the sortable cards and a hidden card becomes the new slot 0. A hidden
        // card always exists here, because 13 shown in slots 1..13 plus slot 0 makes 14, which is
        // 3n+2.
        if (first.Visible && VisibleNum(playerIndex, 0) % 3 != 2)
        {
            vis.Add(first);
            first = hid[0];
            hid.RemoveAt(0);
        }
        // Laizi come first, then values ascend; List.Sort is not stable, so cards of equal value
        // may end up in any order.
        vis.Sort((a, b) => a.isLaizi != b.isLaizi ? (a.isLaizi ? -1 : 1) : a.PaiVal.CompareTo(b.PaiVal));
        arr[0] = first;
        for (int k = 1; k < cnHandNum; k++)
        {
            // Sorted visible cards fill slots 1..vis.Count and hidden cards fill the rest, which
            // keeps visible hand cards contiguous from slot 1.
            arr[k] = k <= vis.Count ? vis[k - 1] : hid[k - 1 - vis.Count];
        }
        for (int k = 0; k < cnHandNum; k++)
        {
            // Positions use the new visible count, so slot 0 moves to just past the last card.
            // Visible cards go through MoveTo with 0.2 s when playAni is set (0 otherwise); hidden
            // cards are placed directly.
            Vector3 pos = SlotPos(k, vis.Count);
            if (arr[k].Visible)
            {
                arr[k].MoveTo(pos, playAni ? 0.2f : 0f);
            }
            else
            {
                arr[k].transform.localPosition = pos;
            }
        }
    }

    //牌回到自己的位置（去掉鼠标移入时的偏移）
    public void ResetPaiPos(byte playerIndex)
    {
        // n leaves out slot 0, so the drawn card goes just past the last hand card, as in
        // SortHandsPai.
        int n = VisibleNum(playerIndex, 1);
        for (int k = 0; k < AllPai[playerIndex].Count; k++)
        {
            AllPai[playerIndex][k].transform.localPosition = SlotPos(k, n);
        }
    }

    /// <summary>
    /// 摸牌放到0号位；自己摸牌后检测能否胡、杠、朝天并显示按钮，标出能听牌的牌
    /// </summary>
    public void Qipai(byte playerIndex, PaiOper oper, byte pai, bool isWallEnd, byte huflag)
    {
        Majiang mj = AllPai[playerIndex][0];
        bool isMine = playerIndex == 0 && !Desk.Me.IsOb && !ReplayCtrl.Self.IsReplay;
        // In live play another seat's drawn card is blank; its real value is used only for the
        // local player or in replay.
        SetPai(playerIndex, mj, isMine || ReplayCtrl.Self.IsReplay ? pai : (byte)0);
        mj.transform.localPosition = SlotPos(0, VisibleNum(playerIndex, 1));
        ShowPai(playerIndex, mj);
        if (isMine)
        {
            // Only the local player's drawn card takes clicks. The checks, buttons and ting
            // display are skipped while GameRun.Self.IsTuoGuan is set.
            mj.EventsEnable = true;
            if (!GameRun.Self.IsTuoGuan)
            {
                // The player index passed here is always 0, which CheckOperQiPai requires in order
                // to offer anything.
                GameRun.Self.mjHelper.CheckOperQiPai(oper, 0, pai, isWallEnd, huflag);
                UIOperHelper.Self.ShowMyOperBtns(false);
                // 4_25在摸牌消息之前到
                UITingPai.Self.ShowTingPai(GameRun.Self.canoutPai);
            }
        }
    }

    //出牌：拿走一张牌，返回它的牌位
    public int Chupai(byte playerIndex, byte val)
    {
        // When the seat has no visible card, nothing is hidden and 0 is returned, the same value
        // as a discard from slot 0.
        int index = FindPai(playerIndex, val);
        if (index < 0)
        {
            return 0;
        }
        AllPai[playerIndex][index].Visible = false;
        return index;
    }

    /// <summary>
    /// 吃碰杠朝天用掉的手牌。自己点的赖子在出牌时已经拿走了，只有服务器代打时再拿。
    /// </summary>
    public void HideOperPai(byte playerIndex, byte pzType, PaiOper oper, byte pai, bool IsDachuByServer = false)
    {
        // The local player's own laizi operation is skipped because that card was hidden when it
        // was discarded. A server-made move, an observer or a replay still hides the card here.
        if (oper == PaiOper.OPER_LAIZIG && playerIndex == 0 && !Desk.Me.IsOb && !ReplayCtrl.Self.IsReplay && !IsDachuByServer)
        {
            return;
        }
        // Each value is removed through FindPai, so for seats with blank cards the fallback hides
        // slot 0 first and then the highest visible slots; only a seat with nothing visible has
        // nothing hidden.
        List<byte> vals = OperPais(oper, pai, pzType == (byte)PaiKindType.KIND_PZ_1FT);
        for (int i = 0; i < vals.Count; i++)
        {
            int index = FindPai(playerIndex, vals[i]);
            if (index >= 0)
            {
                AllPai[playerIndex][index].Visible = false;
            }
        }
    }

    //胡牌：胡的牌放0号位
    public void PlayerHu(byte playerIndex, byte chupaiIndex, byte pai, PaiOper oper)
    {
        Majiang mj = AllPai[playerIndex][0];
        // The winning value is written to slot 0 for any seat and placed after slots 1..n.
        SetPai(playerIndex, mj, pai);
        mj.transform.localPosition = SlotPos(0, VisibleNum(playerIndex, 1));
        mj.To3D = true;
        // Records the local win in GameRun unless the viewer is an observer.
        if (playerIndex == 0 && !Desk.Me.IsOb)
        {
            GameRun.Self.IsMeHu = true;
        }
    }

    //倒牌：手牌摊开在桌上
    public void playhuDaoPaiAnim(byte playerIndex)
    {
        // Only visible cards change layer; the whole seat is then laid open by rotating its key
        // point.
        for (int k = 0; k < AllPai[playerIndex].Count; k++)
        {
            Majiang mj = AllPai[playerIndex][k];
            if (mj.Visible)
            {
                mj.To3D = true;
            }
        }
        KeyPoint[playerIndex].localRotation = openRot[playerIndex];
    }

    //回放：自己的牌倒下
    public void PlayMyDaoPaiAnim()
    {
        playhuDaoPaiAnim(0);
    }

    /// <summary>
    /// 断线重连：hands是每个玩家的张数；myPai是自己的牌，最后摸的牌在最后
    /// </summary>
    public void ReConncet(byte[] hands, List<byte> myPai, List<byte> winIndexList, List<long> hupaiType)
    {
        for (byte i = 0; i < 4; i++)
        {
            SetDefaultRotaionPlayer(i);
            // The marks are stored before SetHand, so the values it writes are flagged
            // immediately.
            laiziVal[i] = GameRun.Self.Laizi;
            piziVal[i] = GameRun.Self.Pizi;
            // Other seats, and seat 0 for an observer, get hands[i] zero values, which show as
            // that many card backs. The local list is used as given, so its last card lands in
            // slot 0 when the list is 3n+2.
            List<byte> vals = i == 0 && !Desk.Me.IsOb ? myPai : new List<byte>(new byte[hands[i]]);
            SetHand(i, vals, true);
            SortHandsPai(i, false);
        }
        //重连后没有开始消息，自己没胡就打开手牌的点击
        bool meHu = winIndexList.Contains(0);
        // Clicks are enabled for the local hand unless seat 0 is among the winners or the viewer
        // is an observer.
        for (int k = 0; k < MyPaiArr.Count; k++)
        {
            MyPaiArr[k].EventsEnable = !meHu && !Desk.Me.IsOb;
        }
    }

    //血战重连：已胡玩家的牌倒下，胡的牌在0号位
    public void XzReConnect(List<List<byte>> winpai, List<byte> hupai, List<long> hupaiType, List<byte> winIndexList, List<byte> dianpaoSite)
    {
        // The three lists are read in parallel by index, so winpai and hupai must be at least as
        // long as winIndexList.
        for (int i = 0; i < winIndexList.Count; i++)
        {
            ShowHuHand(winIndexList[i], winpai[i], hupai[i]);
        }
    }

    //旁观者进入：每家按张数显示背面
    public void ObEnterShowHands(byte[] handsNum, List<HuData> hudataList)
    {
        for (byte i = 0; i < 4; i++)
        {
            // new byte[k] gives k zeros, shown as card backs; handsNum needs four entries.
            SetHand(i, new List<byte>(new byte[handsNum[i]]), true);
        }
    }

    //旁观者进入：已胡玩家的牌（siteId是服务器座位）
    public void ObEnterShowHuPai(List<HuData> hudataList)
    {
        for (int i = 0; i < hudataList.Count; i++)
        {
            HuData hu = hudataList[i];
            // Server seat ids are converted to local seat indices before use.
            ShowHuHand(Desk.GetPlayerIndexBySiteId(hu.siteId), hu.huHands, hu.huvalue);
        }
    }

    /// <summary>
    /// 一局结束：写上每家的真实手牌（回放时为null，保留现有的牌），胡的牌放0号位，
    /// 然后倒牌、翻最后一张、亮剩余的牌（GameRun.GameEndAni，最后ShowLeftpai回4_49）
    /// </summary>
    public void SetPaiValAndShowAni(List<byte>[] playerHandpai, List<byte> winSeat, List<byte> winHupai, List<byte> leftpai, byte chupaiIndex)
    {
        for (byte i = 0; i < 4; i++)
        {
            // winSeat and winHupai are parallel: a seat found at index w won with winHupai[w], and
            // every other seat gets 0.
            int w = winSeat.IndexOf(i);
            byte hupai = w >= 0 ? winHupai[w] : (byte)0;
            // With a real hand, the whole seat is rewritten. Without one, as in replay, only a
            // winner's slot 0 is set and the cards already shown stay.
            if (playerHandpai != null && playerHandpai[i] != null && playerHandpai[i].Count > 0)
            {
                SetHuHand(i, playerHandpai[i], hupai);
            }
            else if (hupai > 0)
            {
                Majiang mj = AllPai[i][0];
                SetPai(i, mj, hupai);
                mj.transform.localPosition = SlotPos(0, VisibleNum(i, 1));
                mj.To3D = true;
            }
        }
        // The end animation runs as a coroutine of this component, so Init's StopAllCoroutines
        // cancels it.
        StartCoroutine(GameRun.Self.GameEndAni(winSeat, leftpai, chupaiIndex));
    }
}
