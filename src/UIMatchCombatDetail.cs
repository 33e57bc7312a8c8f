/*
 * Shows a paged ranking list for one match, fetched over HTTP. Show asks for page 1 unless rows
 * for the same match are already loaded. A drag that ends near the bottom of the list asks for the
 * next page. The coroutine parses the JSON reply into MatchRankRecordData and SetData fills rows,
 * creating pageSize new rows per page. currPageNo, IsLoading and IsDragLoad are shared by these
 * steps. Init must run first, since Show and Hide use the transforms it looks up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
public class UIMatchCombatDetail : MonoBehaviour
{

    private GameObject rankItemPrefab;
    private List<MatchRankRecord> rankItemList = new List<MatchRankRecord>();
    private MatchRankRecord MyRankItem;
    private UIScrollView scrollView;
    /// <summary>
    /// This is both the page size sent in the request and the number of rows created per page.
    /// </summary>
    private readonly int pageSize = 10;
    private int currPageNo = 1;
    /// <summary>
    /// This turns false once a page comes back with fewer than pageSize rows, so further drags ask
    /// for nothing.
    /// </summary>
    private bool IsDragLoad = true;
    private bool isInit = false;
    private Transform selfTran;
    private bool IsLoading = false;
    /// <summary>
    /// A value of -1 means that no match's rows are loaded.
    /// </summary>
    private int loadedMatchId = -1;
    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            selfTran = transform;
            scrollView = selfTran.FindChild("rankList").GetComponent<UIScrollView>();
            rankItemPrefab = selfTran.FindChild("RankItem").gameObject;
            MyRankItem = selfTran.FindChild("myinfo").GetComponent<MatchRankRecord>();
            MyRankItem.Init();
            scrollView.onDragFinished = RefreshRecordList;
        }
        // Init always ends hidden, even when it is called again.
        Hide();
    }

    public void Show(int matchId,MatchRankRecordData rankData)
    {
        selfTran.gameObject.SetActive(true);
        MyRankItem.SetRankInfo(rankData);
        Debug.Log("UIMatchCombatDetail show="+matchId+","+loadedMatchId);
        // Reopening the same match keeps the rows and pages already loaded. Only the player's own
        // row is refreshed. With no row loaded yet (the request was stopped or failed) it asks again.
        if (matchId == loadedMatchId && rankItemList.Count > 0) return;
        ClearDetailItem();
        loadedMatchId = matchId;
        IsDragLoad = true;
        currPageNo = 1;
        UICombat.Self.ShowLoading(15);
        LoadRankList();
    }
    public void Hide(bool ResetAll=false)
    {
        // Stopping the coroutines drops any request still waiting on its reply.
        StopAllCoroutines();
        selfTran.gameObject.SetActive(false);
        // A page stopped while loading is asked for again by the next drag.
        if (IsLoading)
        {
            currPageNo--;
        }
        IsLoading = false;
        if (ResetAll)
        {
            IsDragLoad = true;
            currPageNo = 1;
            loadedMatchId = -1;
            ClearDetailItem();
        }
    }
    private void LoadRankList(bool reload=true)
    {
        // The sign is an MD5 of match id, page, size, timestamp and key, joined with no
        // separators, in the same order as the query. Match 5, page 2 and size 10 start the string
        // as "5210".
        int timestamp = (int)GameSDK.GetTimeByDateTime(System.DateTime.Now);
        string md5Str = loadedMatchId.ToString() + currPageNo + pageSize + timestamp + GameConfig.Md5Key;
        string sign = GameSDK.Md5(md5Str);
        string url = string.Format(GameConfig.URL_GetMatchCombatDetails + "?bsid={0}&page={1}&size={2}&timestamp={3}&sign={4}",
            loadedMatchId, currPageNo, pageSize, timestamp, sign);
        StartCoroutine(MatchRanktIE(url, reload));
    }

    IEnumerator MatchRanktIE(string url,bool reload)
    {
        // EscapeUriString is applied to the whole URL just before it is sent.
        WWW www = new WWW(System.Uri.EscapeUriString(url));
        yield return www;
        UICombat.Self.HideLoading();
        // IsLoading is cleared before the response is checked, so an error or empty reply still
        // allows the next drag to ask for a page. Such a reply takes currPageNo back, so that drag
        // asks for the same page again.
        IsLoading = false;
        Debug.Log("MatchRanktIE result=" + www.text);
        if (string.IsNullOrEmpty(www.error))
        {
            string data = www.text;
            if (!string.IsNullOrEmpty(data))
            {
                JsonData json = JsonMapper.ToObject(data);
                JsonData resultCode = json["result"];
                // Only a "result" of 200 with a non-empty "data" array counts as a page. Every
                // other outcome reaches the decrement at the end.
                if (resultCode != null && int.Parse(resultCode.ToString()) == 200)
                {
                    JsonData recordArray = json["data"];
                    if (recordArray.IsArray && recordArray.Count > 0)
                    {
                        List<MatchRankRecordData> rankDatas = new List<MatchRankRecordData>();
                        for (int i = 0; i < recordArray.Count; i++)
                        {
                            JsonData recordData = recordArray[i];
                            MatchRankRecordData itemData = new MatchRankRecordData();
                            // The reply fields map as follows: apptimes goes to haveJoin as a
                            // byte, maxjifen to jifen, maxtime to jftime, ranknum to rankId and
                            // reward to rewardnum.
                            itemData.uid = int.Parse(recordData["uid"].ToString());
                            itemData.nick = recordData["nick"].ToString();
                            itemData.haveJoin = byte.Parse(recordData["apptimes"].ToString());
                            itemData.jifen = int.Parse(recordData["maxjifen"].ToString());
                            itemData.jftime = int.Parse(recordData["maxtime"].ToString());
                            itemData.rankId = int.Parse(recordData["ranknum"].ToString());
                            itemData.rewardnum = int.Parse(recordData["reward"].ToString());
                            rankDatas.Add(itemData);
                        }
                        SetData(rankDatas, reload);
                        yield break;
                    }
                }
            }
        }
        // A failed or empty page is not counted. If page 3 fails, currPageNo returns to 2, so the
        // next drag asks for 3 again.
        currPageNo--;
    }

    public void SetData(List<MatchRankRecordData> data,bool resetScroll)
    {
        // A short page ends drag loading. For example, 7 rows with a pageSize of 10 means no more
        // pages.
        if (data.Count < pageSize)
            IsDragLoad = false;
        // The count is read before new rows are made, so this page's data starts right after the
        // existing rows. With 10 rows and a second page of 7, indexes 10 to 16 are filled and rows
        // 17 to 19 keep only what Init gave them. The data may hold at most pageSize entries,
        // since only that many rows are added.
        int count = rankItemList.Count;
        if (data.Count > 0)
        {
            InitMatchRecordDetailList();
        }
        for (int i = 0; i < data.Count; i++)
        {
            MatchRankRecordData RankData = data[i];
            int index = count + i;
            MatchRankRecord rankItem = rankItemList[index];
            rankItem.SetRankInfo(RankData);
        }
        if (resetScroll)
            scrollView.ResetPosition();
    }
    private void RefreshRecordList()
    {
        if (!IsDragLoad) return;
        // The panel's constrain offset at the bounds' minimum is treated as "near the bottom" when
        // its y is 30 or less. IsLoading blocks a second request while one is in flight.
        Vector3 constraint = scrollView.panel.CalculateConstrainOffset(scrollView.bounds.min, scrollView.bounds.min);
        if (constraint.y <= 30 && !IsLoading)
        {
            IsLoading = true;
            currPageNo++;
            LoadRankList(false);
        }
    }

    private void InitMatchRecordDetailList()
    {
        int count = rankItemList.Count;
        for (int i = 0; i < pageSize; i++)
        {
            GameObject item = GameObject.Instantiate(rankItemPrefab);
            item.transform.parent = scrollView.transform;
            // Rows are stacked 100 units apart from y 146 down, so the row at index 12 sits at y
            // -1054.
            item.transform.localPosition = new Vector3(0, 146 - 100 * (count + i), 0);
            item.transform.localScale = Vector3.one;
            MatchRankRecord rankItem = item.GetComponent<MatchRankRecord>();
            rankItem.Init();
            rankItemList.Add(rankItem);
        }
    }
    private void ClearDetailItem()
    {
        if (rankItemList.Count > 0)
        {
            for (int i = 0; i < rankItemList.Count; i++)
            {
                GameObject.Destroy(rankItemList[i].gameObject);
            }
            rankItemList.Clear();
        }
    }
}
