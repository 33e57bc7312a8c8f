/*
 * Shows the player's friend-room records as a scrolling list, filled five at a time from a signed
 * server request, and swaps the list for a detail panel when a record is opened. Show loads page 1
 * only while IsFirstLoad is set. After that, a drag that ends at the bottom asks for the next
 * page, and each non-empty page adds five row objects and binds its records to them. IsLoading,
 * IsFirstLoad, IsDragLoad and currPageNo are shared between Show, the drag handler and the
 * response coroutine, and Hide(true) resets all of them along with the rows. Init wires the child
 * panels once but hides everything on each call, so Show must run Init before activating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;

public class UIFriendCombat : MonoBehaviour
{
    private UICheckReplay _UICheckReplay;
    private UIFriendCombatDetail _UIFriendCombatDetail;

    private GameObject itemPrefab;
    private GameObject tipObj;
    private Transform listTran;
    private UIScrollView scrollView;
    private bool isInit;
    private List<UICombatItem> ConbatItems = new List<UICombatItem>();

    private bool IsLoading;
    private readonly int pageSize = 5;
    private int currPageNo = 1;
    /// <summary>
    /// Cleared when a page returns fewer than pageSize records, which ends drag loading until a
    /// full reset.
    /// </summary>
    private bool IsDragLoad = true;

    private Transform selfTran;
    /// <summary>
    /// Shows load page 1 after a full reset until its answer arrives. Later Shows keep the already
    /// loaded rows.
    /// </summary>
    private bool IsFirstLoad = true;

    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            selfTran = transform;
            tipObj = selfTran.Find("Tips").gameObject;
            
            tipObj.SetActive(false);

            GameObject CheckJuhaoButton = selfTran.Find("Left/BtnCheckJuhao").gameObject;

            itemPrefab = selfTran.Find("Item").gameObject;
            scrollView = selfTran.Find("ScrollView").GetComponent<UIScrollView>();
            listTran = selfTran.Find("ScrollView/Grid");

            _UIFriendCombatDetail = selfTran.Find("detail").GetComponent<UIFriendCombatDetail>();
            _UIFriendCombatDetail.Init();

            _UICheckReplay = selfTran.Find("checkReplay").GetComponent<UICheckReplay>();
            _UICheckReplay.Init();

            UIEventListener.Get(CheckJuhaoButton).onClick = OnClickCheckJuhao;
            // Hooking the drag end is what makes the list page: each finished drag checks whether
            // to load more.
            scrollView.onDragFinished = RefreshRecordList;
        }

        // Runs on every Init, so each Show first stops a pending page request and closes the
        // detail panel.
        Hide(false);
    }

    public void Hide(bool ResetAll = false)
    {
        StopAllCoroutines();
        selfTran.gameObject.SetActive(false);

        IsLoading = false;
        if (ResetAll)
        {
            // A full reset empties the list and forgets paging, so the next Show loads page 1
            // again.
            IsFirstLoad = true;
            IsDragLoad = true;
            currPageNo = 1;
            tipObj.SetActive(false);

            ClearItemList();
        }
        _UIFriendCombatDetail.Hide(ResetAll);
    }

    public void Show()
    {
        Init();

        selfTran.gameObject.SetActive(true);
        scrollView.gameObject.SetActive(true);

        if (IsFirstLoad)
        {
            IsLoading = true;
            // No timeout callback is passed; CombatIE closes the overlay when the answer arrives.
            UICombat.Self.ShowLoading(15,null);
            LoadCombatList(true);
        }
    }

    public void ShowCopyTip()
    {
        _UIFriendCombatDetail.ShowTips();
    }


    private void LoadCombatList(bool reload = true)
    {
        
        int uid = Desk.Me.Uid;
        int timestamp = (int)GameSDK.GetTimeByDateTime(DateTime.Now);
        // Page and size are joined as text for the signature, not added: page 2 with size 5 gives
        // 25.
        string each_page = currPageNo + "" + pageSize;

        // The signature is the MD5 of uid, page-and-size, timestamp and the shared key,
        // concatenated in that order. The query carries the same uid, page, size and timestamp.
        string toMd5Str = uid.ToString() + each_page + timestamp + GameConfig.Md5Key;
        string sign = GameSDK.Md5(toMd5Str);

        String url = string.Format(GameConfig.URL_GetFriendCombatList + "?uid={0}&page={1}&size={2}&timestamp={3}&sign={4}", uid, currPageNo, pageSize, timestamp, sign);
        StartCoroutine(CombatIE(url, reload));
    }

    IEnumerator CombatIE(string url, bool reload)
    {
        WWW www = new WWW(Uri.EscapeUriString(url));
        yield return www;
        UICombat.Self.HideLoading();
        // Any answer, success or failure, ends the loading state and the first load, so Show will
        // not request page 1 again.
        IsLoading = false;
        IsFirstLoad = false;
        Debug.Log("CombatIE result=" + www.text);
        if (string.IsNullOrEmpty(www.error))
        {
            string data = www.text;

            if (!string.IsNullOrEmpty(data))
            {
                JsonData json = JsonMapper.ToObject(data);
                JsonData resultCode = json["result"];
                // Only result 200 with a non-empty data array counts as a page. Everything else
                // falls through to the handling at the end.
                if (resultCode != null && int.Parse(resultCode.ToString()) == 200)
                {
                    JsonData recordArray = json["data"];
                    if (recordArray.IsArray && recordArray.Count > 0)
                    {
                        List<UICombatItem.CombateItem> CombatData = new List<UICombatItem.CombateItem>();
                        for (int i = 0; i < recordArray.Count; i++)
                        {
                            JsonData recordData = recordArray[i];
                            UICombatItem.CombateItem itemData = new UICombatItem.CombateItem();

                            string key =  recordData["tabkey"].ToString();
                            string offlinekey = recordData["offlinekey"].ToString();
                            string date = recordData["dtime"].ToString();
                            string owner = recordData["owner"].ToString();
                            JsonData playerData = recordData["players"];

                            // Each player's nick, balance, uid and seat go to the same index j, so
                            // the four arrays stay aligned per player.
                            for (int j = 0; j < playerData.Count; j++)
                            {
                                string name = (string)playerData[j]["nick"];
                                string score = (string)playerData[j]["balance"];
                                itemData.names[j] = name;
                                itemData.scores[j] = score;
                                itemData.uids[j] = int.Parse(playerData[j]["uid"].ToString());
                                itemData.siteIds[j] = byte.Parse(playerData[j]["siteId"].ToString());
                            }

                            itemData.date = date;
                            itemData.room = owner;
                            itemData.tabkey = key;
                            itemData.offlinekey = offlinekey;


                            itemData.bestHuPai      = recordData["hupai"].ToString();
                            itemData.btsite         = byte.Parse(recordData["btsite"].ToString());
                            itemData.difen          = int.Parse(recordData["difen"].ToString());
                            itemData.ptype          = recordData["ptype"].ToString();
                            itemData.rounds         = byte.Parse(recordData["rounds"].ToString());
                            
                            CombatData.Add(itemData);
                        }
                        tipObj.SetActive(false);
                        SetData(CombatData, reload);
                        yield break;
                    }
                }
            }
        }
        // The "no records" tip appears only when the first page fails or is empty. A failed later
        // page is silent, and currPageNo goes back so the next drag asks for it again.
        if (reload)
        {
            tipObj.SetActive(true);
        }
        else
        {
            currPageNo--;
        }
    }

    public void SetData(List<UICombatItem.CombateItem> data, bool resetScroll)
    {
        // A short page means the server has no more: with pageSize 5, an answer of 3 records stops
        // drag loading. A full page of 5 leaves it on, and a following empty page only steps
        // currPageNo back.
        if (data.Count < pageSize)
        {
            IsDragLoad = false;
        }

        int beginIndex = ConbatItems.Count;
        Debug.Log("SetRecords:beginIndex=" + beginIndex);

        // Five new rows are made per non-empty page even when fewer records came, so rows past
        // data.Count stay unbound.
        if (data.Count > 0)
            InitConbatItems();

        for (int a = 0; a < data.Count; a++)
        {
            UICombatItem.CombateItem DataObj = data[a];
            int toIndex = beginIndex + a;
            UICombatItem Item = ConbatItems[toIndex];
            Item.Bind(DataObj);
        }
        // Only the first page resets the scroll, so appended pages keep the player's place.
        if (resetScroll)
        {
            scrollView.ResetPosition();
        }
    }

    //往上拖动刷新
    private void RefreshRecordList()
    {
        if (!IsDragLoad)
            return;

        // A drag that ends near the bottom edge of the content, within 30 units, requests the next
        // page. IsLoading blocks a second request while one is in flight, the first page's too.
        Vector3 constraint = scrollView.panel.CalculateConstrainOffset(scrollView.bounds.min, scrollView.bounds.min);
        if (constraint.y <= 30 && !IsLoading)
        {
            IsLoading = true;
            currPageNo++;
            LoadCombatList(false);
        }
    }

    public bool IsDetailShow()
    {
        // Returns false while the list is showing. Otherwise it closes the detail panel, brings
        // the list back and returns true.
        if (scrollView.gameObject.activeSelf)
            return false;

        _UIFriendCombatDetail.Hide(false);
        scrollView.gameObject.SetActive(true);

        return true;
    }

    public void ShowDetails(string offlinekey)
    {
        // The list is hidden rather than destroyed, so IsDetailShow can bring it back with the
        // loaded rows.
        scrollView.gameObject.SetActive(false);

        _UIFriendCombatDetail.Show(offlinekey);
    }

    void OnClickCheckJuhao(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        _UICheckReplay.Show();
    }

    private void InitConbatItems()
    {
        int beginIndex = ConbatItems.Count;
        for (int a = 0; a < pageSize; a++)
        {
            GameObject rowGo = Instantiate(itemPrefab);
            rowGo.transform.parent = listTran;
            // Rows stack 240 units apart from the top by their overall index: on the second page
            // beginIndex is 5, so its rows sit at -1200 to -2160.
            rowGo.transform.localPosition = new Vector3(0, -240 * (beginIndex + a), 0);
            rowGo.transform.localScale = Vector3.one;
            UICombatItem item = rowGo.GetComponent<UICombatItem>();
            ConbatItems.Add(item);
        }
    }

    void ClearItemList()
    {
        if (ConbatItems.Count > 0)
        {
            for (int a = 0; a < ConbatItems.Count; a++)
            {
                // The bool cast is false for a row Unity has already destroyed, and such a row is
                // skipped.
                if ((bool)ConbatItems[a])
                {
                    Destroy(ConbatItems[a].gameObject);
                }
            }
            ConbatItems.Clear();
        }
    }
}
