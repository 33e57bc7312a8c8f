/*
 * Runs the in-match ranking panel for a realtime match. The first instance becomes the static
 * Self, starts hidden, and only looks up its children when Show runs during a match. Rank pages
 * are asked for with SendMsg_2_203, and LoadMoreRankList takes each page, filling rows pageSize at
 * a time. ShowMatchResult opens the rank view with the player's own result and offers apply (reset
 * the table and send SendMsg_2_204) or back (reset the table and return to the hall). Rows are
 * pooled: closing the view keeps the first pageSize rows and resets them, and Hide destroys every
 * row.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
public class UIRealtimeMatch : MonoBehaviour {

    /// <summary>
    /// Only the first instance that runs Awake is kept; later instances leave self unchanged.
    /// </summary>
    private static UIRealtimeMatch self;
    public static UIRealtimeMatch Self
    {
        get
        {
            return self;
        }
    }
    private Transform selfTran;
    private UILabel applyCostLabel;
    private UITexture headTexture;
    private UILabel nickLabel;
    private UILabel currJfLabel;
    private UILabel bestJfLabel;
    private UILabel rankLabel;
    private UILabel joinLabel;
    private GameObject tipObj;
    private GameObject rankObj;
    private GameObject matchBtn;
    private GameObject applyBtn;
    private GameObject backBtn;
    private GameObject closeBtn;

    private bool IsLoading = false;
    private GameObject rankItemPrefab;
    private List<RealtimeRankItem> rankItemList = new List<RealtimeRankItem>();
    private UIScrollView scrollView;
    private readonly int pageSize = 10;
    private int currPageNo = 1;
    private bool IsDragLoad = true;

    private bool isInit = false;
    private void Awake()
    {
        if (self == null)
            self = this;
        selfTran = transform;
        // The panel starts inactive. Its children are looked up in Init, which first runs from
        // Show.
        selfTran.gameObject.SetActive(false);
    }
    /// <summary>
    /// ShowMatchResult and LoadMoreRankList use fields set here without checking isInit, so Show
    /// must have run before them. Hide and HideRankView return early until then.
    /// </summary>
    private void Init()
    {
        if (!isInit)
        {
            isInit = true;
            rankObj = selfTran.FindChild("rank").gameObject;
            rankObj.SetActive(false);

            Transform myRankTran = rankObj.transform.FindChild("myinfo");
            headTexture = myRankTran.FindChild("head").GetComponent<UITexture>();
            nickLabel = myRankTran.FindChild("nick").GetComponent<UILabel>();
            currJfLabel = myRankTran.FindChild("currJf").GetComponent<UILabel>();
            bestJfLabel = myRankTran.FindChild("bestJf").GetComponent<UILabel>();
            rankLabel = myRankTran.FindChild("currRank").GetComponent<UILabel>();
            joinLabel = myRankTran.FindChild("joinNum").GetComponent<UILabel>();
            Transform rankPanel = rankObj.transform.FindChild("list");
            rankItemPrefab = rankPanel.FindChild("RankItem").gameObject;
            scrollView = rankPanel.FindChild("rankList").GetComponent<UIScrollView>();
            scrollView.onDragFinished = OnDragLoadRank;


            closeBtn = rankObj.transform.FindChild("closeBtn").gameObject;
            UIEventListener.Get(closeBtn).onClick = ClickCloseBtn;

            Transform applyBtnTran = rankObj.transform.FindChild("applyBtn");
            applyBtn = applyBtnTran.gameObject;
            applyCostLabel = applyBtnTran.FindChild("cost").GetComponent<UILabel>();
            backBtn = rankObj.transform.FindChild("backBtn").gameObject;
            UIEventListener.Get(applyBtn).onClick = ClickApplyBtn;
            UIEventListener.Get(backBtn).onClick = ClickBackBtn;



            tipObj = rankObj.transform.FindChild("desc").gameObject;

            matchBtn = selfTran.FindChild("anchor/matchBtn").gameObject;
            UIEventListener.Get(matchBtn).onClick = ClickMatchBtn;

        }

    }
    public void Show()
    {
        // The panel opens only when the current room reports IsInMatch as 1; otherwise Show does
        // nothing.
        if (Room.currRoomInfo.IsInMatch == 1)
        {
            Init();
            selfTran.gameObject.SetActive(true);
        }

    }
    public void ShowMatchResult(MatchRankRecordData myRank)
    {
        // If the rank view is already open, its list is trimmed back to pageSize reset rows and
        // paging restarts at page 1, so the next page 1 refills from the top.
        if (rankObj.activeSelf)
        {
            ClearMatchRankList();
            currPageNo = 1;
            IsDragLoad = true;
            IsLoading = false;
        }

        rankObj.SetActive(true);
        closeBtn.SetActive(false);
        tipObj.SetActive(false);
        applyCostLabel.text = myRank.nextApplyCost.ToString();
        ImageDownloader.Get(rankObj).DownloadAvatar(myRank.uid, headTexture);
        nickLabel.text = myRank.nick;
        currJfLabel.text = myRank.currMatchJf.ToString();
        bestJfLabel.text = myRank.jifen.ToString();
        rankLabel.text = myRank.rankId.ToString();
        joinLabel.text = myRank.totalJoinPlayer.ToString();
        // When haveJoin equals canJoin, only the back button shows, centred at x 0. Otherwise back
        // sits at x -150 and apply at x 144.
        if (myRank.haveJoin==myRank.canJoin)
        {
            backBtn.SetActive(true);
            applyBtn.SetActive(false);
            backBtn.transform.localPosition = new Vector3(0, -220, 0);
        }
        else
        {
            applyBtn.SetActive(true);
            backBtn.SetActive(true);
            backBtn.transform.localPosition = new Vector3(-150, -220, 0);
            applyBtn.transform.localPosition = new Vector3(144, -220, 0);
        }
    }
    /// <summary>
    /// This receives a page of ranking data from the server. Page n fills the rows from
    /// (n-1)*pageSize on, reusing rows already there (kept when the view closed, or a page asked
    /// for again) and adding pageSize rows when none are left. The scroll is reset only for page 1.
    /// The call is ignored while the rank view is closed.
    /// </summary>
    public void LoadMoreRankList(List<MatchRankRecordData> dataList,MatchRankRecordData myRank=null)
    {
        if (!rankObj.activeSelf) return;
        if (myRank!=null)
        {
            ImageDownloader.Get(rankObj).DownloadAvatar(myRank.uid, headTexture);
            nickLabel.text = myRank.nick;
            currJfLabel.text = myRank.currMatchJf.ToString();
            bestJfLabel.text = myRank.jifen.ToString();
            rankLabel.text = myRank.rankId.ToString();
            joinLabel.text = myRank.totalJoinPlayer.ToString();
        }
        // Receiving any page, even an empty one, clears IsLoading, so the next drag can ask again.
        IsLoading = false;
        if (dataList.Count < pageSize)
            IsDragLoad = false;
        // With currPageNo at 3, this page starts at row 20. If exactly 20 rows exist,
        // InitMatchRankList adds rows 20 to 29. If rows are left over from an earlier open, they
        // are reused instead.
        int count = (currPageNo - 1) * pageSize;
        if (dataList.Count > 0 && rankItemList.Count <= count)
        {
            InitMatchRankList();
        }
        for (int i = 0; i < dataList.Count; i++)
        {
            MatchRankRecordData itemData = dataList[i];
            int index = count + i;
            RealtimeRankItem rankItem = rankItemList[index];
            rankItem.SetRankInfo(itemData.rankId,itemData.nick,itemData.jifen);
        }
        if(currPageNo==1)
            scrollView.ResetPosition();
    }
    public void Hide()
    {
        if (!isInit) return;
        // Hide destroys every row through HideRankView(true). Closing only the rank view keeps
        // pooled rows.
        StopAllCoroutines();
        selfTran.gameObject.SetActive(false);
        HideRankView(true);
    }
    public void HideRankView(bool IsDestroy=false)
    {
        if (!isInit) return;
        // By default the first pageSize rows are kept and reset; IsDestroy removes all of them.
        ClearMatchRankList(IsDestroy);
        rankObj.SetActive(false);
        applyBtn.SetActive(false);
        backBtn.SetActive(false);
        tipObj.SetActive(true);
        closeBtn.SetActive(true);
        currPageNo = 1;
        IsDragLoad = true;
        IsLoading = false;
    }
    private void OnDragLoadRank()
    {
        if (!IsDragLoad) return;
        Vector3 constraint = scrollView.panel.CalculateConstrainOffset(scrollView.bounds.min, scrollView.bounds.min);
        // The same bottom test as the match detail list is used here: a y offset of 30 or less
        // with no request in flight.
        if (constraint.y <= 30 && !IsLoading)
        {
            IsLoading = true;
            currPageNo++;
            // IsLoading stays set until LoadMoreRankList runs. No page rollback is shown here, so
            // a page that never arrives leaves drag loading blocked until the view is reset.
            MessageLogic.SendMsg_2_203(2, Room.currRoomInfo.matchId, currPageNo);
        }
    }

    private void ClickCloseBtn(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        HideRankView();
    }
    private void ClickMatchBtn(GameObject obj)
    {
        // The rank view is activated before the request is sent, because LoadMoreRankList ignores
        // data while the view is inactive. After HideRankView, currPageNo is 1, so this asks for
        // the first page.
        rankObj.SetActive(true);
        SoundHelper.Self.PlayButtonVolume();
        MessageLogic.SendMsg_2_203(2,Room.currRoomInfo.matchId, currPageNo);
    }
    private void ClickApplyBtn(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        // The table is reset for a new entry: game state, ready marks, table info, top bar, round
        // counters and all four seats. SendMsg_2_204 is sent last, with the match id.
        GameRun.Self.G_BeginInit(true,true);
        ShowUserReadyState.Self.HideDeskAllReadyUI();
        TableInfo.Instace.HideSelf();
        UserState.Self.Init();
        UIFrmTop.Self.ShowUI(false);
        GameRun.Self.GameJuShu = 0;
        GameRun.Self.TotalJuShu = 0;
        // All four seats are marked disabled before the desk players are cleared.
        bool[] seatEnable = new bool[] { false, false, false, false };
        Desk.Update_deskPlayer(seatEnable);
        Desk.ClearDeskPlayers();
        UISeatManager.Self.Init();
        MessageLogic.SendMsg_2_204(1,Room.currRoomInfo.matchId);
    }
    private void ClickBackBtn(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        // Hide runs first and destroys the rank rows. The reset that follows matches the apply
        // path, plus hiding the disband and chat UI and showing the hall.
        Hide();
        ShowUserReadyState.Self.HideDeskAllReadyUI();
        GameRun.Self.G_BeginInit(true,true);
        UIApplyDisband.Self.HideApplyUI();
        UIChat.Instance.ShowChatBtn(false);
        TableInfo.Instace.HideSelf();
        UserState.Self.Init();
        UIFrmTop.Self.ShowUI(false);
        UIHall.Self.ShowHallView(true);
        GameRun.Self.GameJuShu = 0;
        GameRun.Self.TotalJuShu = 0;
        bool[] seatEnable = new bool[] { false, false, false, false };
        Desk.Update_deskPlayer(seatEnable);
        Desk.ClearDeskPlayers();
        UISeatManager.Self.Init();
    }
    private void ClearMatchRankList(bool ClearAll=false)
    {
        if (ClearAll)
        {
            for (int i = 0; i < rankItemList.Count; i++)
            {
                // The Unity object test skips rows whose GameObject was already destroyed
                // elsewhere.
                if (rankItemList[i].gameObject)
                    GameObject.Destroy(rankItemList[i].gameObject);
            }
            rankItemList.Clear();
        }
        else
        {
            // The list is walked backwards so that RemoveAt never shifts an index not yet visited.
            // With 25 rows, indexes 0 to 9 are reset through Init and 10 to 24 are destroyed.
            for (int i = rankItemList.Count - 1; i >= 0; i--)
            {
                if (i < pageSize)
                {
                    rankItemList[i].Init();
                }
                else
                {
                    if (rankItemList[i].gameObject)
                        GameObject.Destroy(rankItemList[i].gameObject);
                    rankItemList.RemoveAt(i);
                }
            }
        }

    }
    private void InitMatchRankList()
    {
        int count = rankItemList.Count;
        for (int i = 0; i < pageSize; i++)
        {
            GameObject item = GameObject.Instantiate(rankItemPrefab);
            item.transform.parent = scrollView.transform;
            // Rows are stacked 87 units apart from y 110 down, so index 10 sits at y -760.
            item.transform.localPosition = new Vector3(0, 110 - 87 * (count + i), 0);
            item.transform.localScale = Vector3.one;
            RealtimeRankItem rankItem=item.GetComponent<RealtimeRankItem>();
            rankItem.Init();
            rankItemList.Add(rankItem);
        }
    }
}
