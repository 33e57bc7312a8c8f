/*
 * Drives a two-tab recharge panel: one tab lists goods that can be bought, the other shows the
 * player's payment records page by page. Show sets a six-month time window, and Request starts
 * both downloads as coroutines. RequestGoods parses the JSON into RechageGoodItem objects and
 * passes them to SetGoods, which reuses or clones rows from a template. RequestRecords signs its
 * query with MD5 and hands the rows to SetRecords. When the records list is dragged near its end,
 * RefreshRecordList asks for the next page. The paging state (IsLoading, IsDragLoad, currPageNo)
 * is shared by these methods and reset by Hide.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class UIRechage : MonoBehaviour
{
    private GameObject closeGo;
    private GameObject SaleIcon;
    private GameObject tempItem1Go;
    private GameObject tempItem2Go;
    private GameObject content1Go;
    private GameObject content2Go;
    private UISprite tab1Sprite;
    private UISprite tab2Sprite;
    private UIScrollView scrollView1;
    private UIScrollView scrollView2;
    private UIGrid grid1;
    private Transform gridTran;

    private List<UIRechageGoodItem> items1 = new List<UIRechageGoodItem>();
    private List<UIRechageRecordItem> items2 = new List<UIRechageRecordItem>();

    public static UIRechage Instance { get; private set; }

    public Vector3 content1ShowPosition;
    public Vector3 content2ShowPosition;
    public Vector3 content1HidePosition;
    public Vector3 content2HidePosition;

    private readonly int pageSize = 8;
    private int currPageNo = 1;
    private bool IsDragLoad = true;
    /// <summary>
    /// Guards against starting a second page request while one, the first page's too, is in flight;
    /// cleared when the request returns, success or error.
    /// </summary>
    private bool IsLoading;

    private string beginTime;
    private string endTime;

    private UILoadWait _UILoadWait;

    /// <summary>
    /// Caches children by fixed paths and wires the click and drag handlers. It ends with Hide, so
    /// the panel starts inactive, and Instance is set before any Show or Hide call from outside.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        closeGo = transform.Find("BtnClose").gameObject;
        SaleIcon = transform.Find("Content1/SaleIcon").gameObject;
        tab1Sprite = transform.Find("tab1/Sprite").GetComponent<UISprite>();
        tab2Sprite = transform.Find("tab2/Sprite").GetComponent<UISprite>();
        content1Go = transform.Find("Content1").gameObject;
        content2Go = transform.Find("Content2").gameObject;
        tempItem1Go = transform.Find("Content1/Item1").gameObject;
        tempItem2Go = transform.Find("Content2/Item2").gameObject;
        scrollView1 = transform.Find("Content1/ScrollView").GetComponent<UIScrollView>();
        scrollView2 = transform.Find("Content2/ScrollView").GetComponent<UIScrollView>();
        grid1 = transform.Find("Content1/ScrollView/Grid").GetComponent<UIGrid>();
        gridTran = transform.Find("Content2/ScrollView/Grid");
        _UILoadWait = transform.Find("LoadWait").GetComponent<UILoadWait>();
        _UILoadWait.Init();
        UIEventListener.Get(tab1Sprite.gameObject).onClick = OnClickTab;
        UIEventListener.Get(tab2Sprite.gameObject).onClick = OnClickTab;
        UIEventListener.Get(closeGo).onClick = OnClickClose;
        scrollView2.onDragFinished = RefreshRecordList;
        Hide();
    }

    /// <summary>
    /// Appends one page of hidden rows, each 60 units below the one before it. Example: with 8 rows
    /// already present, the new rows sit at y = -480 down to -900.
    /// </summary>
    private void InitRecordItems()
    {
        int beginIndex = items2.Count;
        for (int i = 0; i < pageSize; i++)
        {
            GameObject go = Instantiate(tempItem2Go);
            go.transform.parent = gridTran;
            go.transform.localPosition = new Vector3(0, -60 * (beginIndex + i), 0);
            go.transform.localScale = Vector3.one;
            UIRechageRecordItem item = go.GetComponent<UIRechageRecordItem>();
            item.Visible = false;
            items2.Add(item);
        }
    }

    /// <summary>
    /// The window runs from midnight six months back to the last second of today. Both strings go
    /// into the request URL and into the signature.
    /// </summary>
    public void Show()
    {
        var now = System.DateTime.Now;
        beginTime = now.AddMonths(-6).ToString("yyyy-MM-dd 00:00:00");
        endTime = now.ToString("yyyy-MM-dd 23:59:59");
        gameObject.SetActive(true);
        Request();
    }

    /// <summary>
    /// The wait message's 15 value and its callback only hide the message again. IsLoading is set
    /// before the records coroutine so that a drag cannot start a second page request while page 1
    /// is pending.
    /// </summary>
    public void Request()
    {
        _UILoadWait.ShowWaitingMsg("正在加载中...", 15, delegate ()
        {
            _UILoadWait.HideUI();
        });
        StartCoroutine(RequestGoods());
        IsLoading = true;
        StartCoroutine(RequestRecords(true));
    }

    /// <summary>
    /// Does nothing once a short page has turned drag loading off.
    /// </summary>
    private void RefreshRecordList()
    {
        if (!IsDragLoad)
        {
            return;
        }
        // When the y offset needed to constrain the lower bound is at most 50, the list counts as
        // dragged to its end. The page number is advanced before the request, and RequestRecords
        // takes it back if the page fails.
        Vector3 constraint = scrollView2.panel.CalculateConstrainOffset(scrollView2.bounds.min, scrollView2.bounds.min);
        if (constraint.y <= 50f)
        {
            if (!IsLoading)
            {
                IsLoading = true;
                currPageNo++;
                StartCoroutine(RequestRecords(false));
            }
        }
    }

    /// <summary>
    /// StopAllCoroutines cancels pending downloads, which is why IsLoading can be cleared here. The
    /// first pageSize record rows are kept hidden for reuse, and every row past them is destroyed.
    /// Example: 24 rows keeps rows 0–7 and destroys and removes 16. Goods rows are only
    /// deactivated.
    /// </summary>
    public void Hide()
    {
        StopAllCoroutines();
        _UILoadWait.HideUI();
        int total = items2.Count;
        for (int i = 0; i < total; i++)
        {
            if (i < pageSize)
            {
                items2[i].Visible = false;
            }
            else
            {
                Destroy(items2[i].gameObject);
            }
        }
        if (total > pageSize)
        {
            items2.RemoveRange(pageSize, total - pageSize);
        }
        for (int j = 0; j < items1.Count; j++)
        {
            items1[j].gameObject.SetActive(false);
        }
        IsDragLoad = true;
        IsLoading = false;
        currPageNo = 1;
        gameObject.SetActive(false);
    }

    private void OnClickClose(GameObject go)
    {
        Hide();
        SoundHelper.Self.PlayButtonVolume();
    }

    /// <summary>
    /// The selected tab gets the highlighted sprite and depth 0, so it draws above the other tab at
    /// -1. The content panels are moved between the inspector-set show and hide positions rather
    /// than deactivated.
    /// </summary>
    private void OnClickTab(GameObject go)
    {
        if (go == tab1Sprite.gameObject)
        {
            tab1Sprite.spriteName = "bg_recharge_s";
            tab1Sprite.depth = 0;
            tab2Sprite.spriteName = "bg_recharge_nor";
            tab2Sprite.depth = -1;
            content1Go.transform.localPosition = content1ShowPosition;
            content2Go.transform.localPosition = content2HidePosition;
        }
        else if (go == tab2Sprite.gameObject)
        {
            tab2Sprite.spriteName = "bg_recharge_s";
            tab2Sprite.depth = 0;
            tab1Sprite.spriteName = "bg_recharge_nor";
            tab1Sprite.depth = -1;
            content1Go.transform.localPosition = content1HidePosition;
            content2Go.transform.localPosition = content2ShowPosition;
        }
    }

    /// <summary>
    /// The sale icon shows only when the player's agentId is nonzero. Row i reuses items1[i] if it
    /// exists; otherwise a clone is made whose Index is its list position, and that Index picks its
    /// icon.
    /// </summary>
    public void SetGoods(List<RechageGoodItem> goods)
    {
        SaleIcon.SetActive(MessageLogic.MyGameInfo.agentId != 0);
        _UILoadWait.HideUI();
        int beginIndex = 0;
        for (int i = 0; i < goods.Count; i++)
        {
            var item = goods[i];
            GameObject go = null;
            UIRechageGoodItem goodsItem = null;
            if (i < items1.Count)
            {
                goodsItem = items1[i];
                go = goodsItem.gameObject;
            }
            else
            {
                go = Instantiate(tempItem1Go);
                goodsItem = go.GetComponent<UIRechageGoodItem>();
                goodsItem.Index = items1.Count;
                items1.Add(goodsItem);
            }
            go.SetActive(true);
            go.transform.parent = grid1.transform;
            // Every row is placed at zero; the grid's Reposition call below lays them out.
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            goodsItem.Set(item);
            beginIndex++;
        }
        // Drops rows beyond the goods count, walking backward so RemoveAt does not shift indices
        // still to be visited. Example: 5 rows and 3 goods destroys rows 4 and then 3.
        for (int i = items1.Count - 1; i >= beginIndex; i--)
        {
            items1[i].transform.parent = null;
            Destroy(items1[i].gameObject);
            items1.RemoveAt(i);
        }
        grid1.Reposition();
        scrollView1.ResetPosition();
    }

    /// <summary>
    /// Fills the current page's rows: page 1 reuses the rows kept by Hide, a later page appends
    /// them. A short page turns off drag loading; an empty page adds no rows.
    /// </summary>
    public void SetRecords(List<RechageRecordItem> records, bool resetScroll = false)
    {
        if (records.Count < pageSize)
        {
            IsDragLoad = false;
        }
        // Page 3 with pageSize 8 starts at row 16. New rows are created only when that index
        // equals the row count, meaning the page has no rows yet.
        int beginIndex = (currPageNo - 1) * pageSize;
        Debug.Log("SetRecords:beginIndex=" + beginIndex);
        if (records.Count > 0 && beginIndex == items2.Count)
        {
            InitRecordItems();
        }
        Debug.Log("SetRecords:items2.count=" + items2.Count);
        for (int i = 0; i < records.Count; i++)
        {
            int index = beginIndex + i;
            var item = records[i];
            UIRechageRecordItem recordItem = items2[index];
            // The row index's parity, not the record's position in its page, decides which rows
            // get the background.
            recordItem.Set(item, (index % 2) == 0);
        }
        // Only the first-page load (reload true) resets the scroll position, so appending later
        // pages keeps the view where the user dragged it.
        if (resetScroll)
        {
            scrollView2.ResetPosition();
        }
    }

    /// <summary>
    /// On an error, or when the response has no "data" key, SetGoods is not called, so the wait
    /// message stays until its timeout or Hide.
    /// </summary>
    private IEnumerator RequestGoods()
    {
        WWW www = new WWW(GameConfig.URL_GOODS_LIST );
        yield return www;
        if (www.error != null)
        {
            Debug.LogError("RequestGoodsList: error=" + www.error);
        }
        else
        {
            Debug.Log("RequestGoods:" + www.text);
            JsonData json = JsonMapper.ToObject(www.text);
            if (GameSDK.Has(json, "data"))
            {
                List<RechageGoodItem> goodItems = new List<RechageGoodItem>();
                var jsonData = json["data"];
                for (int i = 0; i < jsonData.Count; i++)
                {
                    var good = jsonData[i];
                    var item = new RechageGoodItem();
                    item.productId = good["product_id"].ToString();
                    // Numeric fields are read as text and parsed. "bonus" is optional and gives
                    // saleNum 0 when absent.
                    item.id = int.Parse(good["id"].ToString());
                    item.name = good["name"].ToString();
                    item.description = good["description"].ToString();
                    item.price = int.Parse(good["price"].ToString());
                    item.sort = int.Parse(good["sort"].ToString());
                    item.diamond = int.Parse(good["amount"].ToString());
                    var bonus = GameSDK.Has(good, "bonus") ? good["bonus"] : null;
                    item.saleNum = 0;
                    if (bonus != null)
                    {
                        item.saleNum = int.Parse(bonus.ToString());
                    }
                    goodItems.Add(item);
                }
                SetGoods(goodItems);
            }
        }
    }

    private IEnumerator RequestRecords(bool reload)
    {
        string gameid = GameConfig.GameId.ToString();
        string uid = GameSDK.GetUid(MessageLogic.MyGameInfo.userid);
        // The sign is the MD5 of uid, gameid, the time window, page, size and timestamp
        // concatenated in that order, followed by GameConfig.Md5Key. The same values fill the
        // query, so changing one without the other changes the sign.
        int timestamp = (int)GameSDK.GetTimeByDateTime(System.DateTime.Now);
        string key = uid + gameid + beginTime + endTime + currPageNo + pageSize + timestamp + GameConfig.Md5Key;
        string sign = GameSDK.Md5(key);
        string recordUrl = string.Format(GameConfig.URL_PAY_RECORD+"?username={0}&gameid={1}&begintime={2}&endtime={3}&page={4}&size={5}&timestamp={6}&sign={7}", uid, gameid, beginTime, endTime, currPageNo, pageSize, timestamp, sign);
        Debug.Log("RequestRecords:recordUrl=" + recordUrl);
        // The time strings contain spaces, which EscapeUriString percent-encodes.
        WWW www = new WWW(System.Uri.EscapeUriString(recordUrl));
        yield return www;
        // Cleared as soon as the response arrives, before parsing, so errors also allow another
        // drag to request again.
        IsLoading = false;
        if (www.error != null)
        {
            Debug.LogError("RequestOrderRecords:recordUrl" + recordUrl + ",error=" + www.error);
        }
        else
        {
            Debug.Log("RequestRecords:" + www.text);
            JsonData json = JsonMapper.ToObject(www.text);
            if (GameSDK.Has(json, "data"))
            {
                List<RechageRecordItem> recordItems = new List<RechageRecordItem>();
                var jsonData = json["data"];
                for (int i = 0; i < jsonData.Count; i++)
                {
                    var record = jsonData[i];
                    var item = new RechageRecordItem();
                    item.tradeno = record["tradeno"].ToString();
                    item.amount = record["amount"].ToString();
                    item.coin = int.Parse(record["coin"].ToString());
                    item.pagentid = int.Parse(record["pagentid"].ToString());
                    item.order_status = int.Parse(record["order_status"].ToString());
                    item.dtime = record["dtime"].ToString();
                    recordItems.Add(item);
                }
                SetRecords(recordItems, reload);
                // Only a response that has "data" skips the page rollback below. Errors and
                // responses without "data" both fall through to it.
                yield break;
            }
        }
        // A failed later page gives its number back, so the next drag asks for it again.
        if (!reload)
        {
            currPageNo--;
        }
    }

    /// <summary>
    /// price is in hundredths of the displayed currency unit (the row shows price / 100). diamond
    /// is read from the "amount" field.
    /// </summary>
    public class RechageGoodItem
    {
        public string name;
        public string description;
        public int price;
        public int diamond;
        public int saleNum;
        public int id;
        public string productId;
        public int sort;
    }

    /// <summary>
    /// coin is shown divided by 100. amount and dtime are shown as received.
    /// </summary>
    public class RechageRecordItem
    {
        public string tradeno;
        public string amount;
        public int coin;
        public int pagentid;
        public int order_status;
        public string dtime;
    }
}
