/*
 * Shows the rounds of one friend-room record as a list of UIDetailsItem rows, under a header of
 * four player names; the rounds are fetched by the record's offlinekey through a signed request.
 * When asked for the key last loaded, Show reuses the rows already built. Otherwise it clears them
 * and starts a download under the shared loading overlay. A successful answer caches the key and
 * builds one row per round, and Hide(true) drops both the cache and the rows. ShowTips flashes a
 * one-second tip over the list.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIFriendCombatDetail : MonoBehaviour
{
    private GameObject ItemGo;
    private UIGrid grid;
    private UIScrollView scrollView;
    private System.Collections.IEnumerator replayEnumerator;

    private bool isInit;
    private Transform selfTran;
    private GameObject tipObj;
    private UILabel[] nameLabel = new UILabel[4];
    private List<UIDetailsItem> DetailsItems = new List<UIDetailsItem>();
    /// <summary>
    /// Key whose rows are on screen; empty means none are cached.
    /// </summary>
    private string loadedOfflinekey = string.Empty;

    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            selfTran = transform;
            ItemGo = selfTran.Find("Item").gameObject;
            scrollView = selfTran.Find("ScrollView").GetComponent<UIScrollView>();
            tipObj = scrollView.transform.FindChild("tip").gameObject;
            tipObj.SetActive(false);
            grid = selfTran.Find("ScrollView/Grid").GetComponent<UIGrid>();

            for (int i = 0; i < 4; i++)
            {
                nameLabel[i] = selfTran.FindChild("player" + i).GetComponent<UILabel>();
            }
        }

        Hide(false);
    }


    public void Hide(bool ResetAll = false)
    {
        if (ResetAll)
        {
            loadedOfflinekey = string.Empty;
            ClearDetailItem();
        }
        // Stopping coroutines here also cancels a pending detail request. The key is cached only
        // when an answer arrives, so the next Show of that key asks again.
        StopAllCoroutines();
        tipObj.SetActive(false);
        selfTran.gameObject.SetActive(false);
    }

    public void Show(string offlinekey)
    {
        
        selfTran.gameObject.SetActive(true);

        // Same key as the shown rows: the panel just reappears with them, and no request is made.
        if (offlinekey.Equals(loadedOfflinekey))
            return;
        
        // The key is cleared before the rows, so if this request is cancelled or fails, the empty
        // list is not later taken for that key's rows.
        loadedOfflinekey = string.Empty;
        ClearDetailItem();
        int timestamp = (int)GameSDK.GetTimeByDateTime(DateTime.Now);
        // The signature is the MD5 of the key, the timestamp and the shared key joined as text.
        // The query repeats the key and timestamp.
        string toMd5Str = offlinekey + timestamp + GameConfig.Md5Key;
        string sign = GameSDK.Md5(toMd5Str);

        String url = string.Format(GameConfig.URL_GetFriendCombatDetails + "?offlinekey={0}&timestamp={1}&sign={2}", offlinekey , timestamp, sign);
        UICombat.Self.ShowLoading(15,null);
        StartCoroutine(DetailsIE(url, offlinekey));
        
    }

    public void ShowTips()
    {
        StartCoroutine(tipIE());
    }

    IEnumerator tipIE()
    {
        tipObj.SetActive(true);
        yield return new WaitForSeconds(1);
        tipObj.SetActive(false);
    }

    IEnumerator DetailsIE(string url, string offlinekey)
    {
        WWW www = new WWW(Uri.EscapeUriString(url));
        yield return www;
        UICombat.Self.HideLoading();
        Debug.Log("DetailsIE result=" + www.text);
        if (string.IsNullOrEmpty(www.error))
        {
            string data = www.text;
            if (!string.IsNullOrEmpty(data))
            {
                JsonData json = JsonMapper.ToObject(data);
                JsonData resultCode = json["result"];
                if (resultCode != null && int.Parse(resultCode.ToString()) == 200)
                {
                    // Only a successful answer is kept; a failed one is asked again on the next Show.
                    loadedOfflinekey = offlinekey;
                    JsonData recordArray = json["data"];
                    // A successful answer with no rounds still caches the key, so the panel stays
                    // empty for that key and makes no new request.
                    if (recordArray.IsArray && recordArray.Count > 0)
                    {
                        List<UIDetailsItem.DetailsItem> DetailsData = new List<UIDetailsItem.DetailsItem>();
                        for (int i = 0; i < recordArray.Count; i++)
                        {
                            UIDetailsItem.DetailsItem itemData = new UIDetailsItem.DetailsItem();
                            JsonData recordData = recordArray[i];
                            // Server fields map by name. round becomes juhao, the id a row
                            // replays, shares and copies. roundid becomes the round number shown,
                            // and dtime the time string that UIDetailsItem cuts up.
                            string juhao = (string)recordData["round"];
                            string jushu = (string)recordData["roundid"];
                            string date = (string)recordData["dtime"];
                            JsonData playerData = recordData["players"];

                            for (int j = 0; j < playerData.Count; j++)
                            {
                                string name = (string)playerData[j]["nick"];
                                string score = (string)playerData[j]["balance"];
                                itemData.names[j] = name;
                                itemData.scores[j] = score;
                            }

                            itemData.juhao = juhao;
                            itemData.jushu = jushu;
                            itemData.time = date;

                            DetailsData.Add(itemData);
                        }
                        
                        SetDetailData(DetailsData);
                    }
                }
            }
        }
    }

    private void SetDetailData(List<UIDetailsItem.DetailsItem> data)
    {
        if (data.Count > 0)
        {
            for (int i = 0; i < 4; i++)
            {
                // Header names come from the first round only, taken as the players of every
                // round.
                nameLabel[i].text = data[0].names[i];
            }
        }

        for (int a = 0; a < data.Count; a++)
        {
            UIDetailsItem.DetailsItem DataObj = data[a];
            GameObject rowGo = GameObject.Instantiate(ItemGo);
            UIDetailsItem Item = rowGo.GetComponent<UIDetailsItem>();
            DetailsItems.Add(Item);

            // Each copy is activated, since Instantiate keeps ItemGo's active state.
            rowGo.SetActive(true);
            rowGo.transform.parent = grid.transform;
            rowGo.transform.localPosition = Vector3.zero;
            rowGo.transform.localScale = Vector3.one;
            // The row index drives UIDetailsItem's alternating background.
            Item.Bind(a, DataObj);
        }
        // Rows are placed at zero and the grid then lays them out, after which the scroll view
        // returns to the top.
        grid.Reposition();
        scrollView.ResetPosition();
    }

    private void ClearDetailItem()
    {
        if (DetailsItems.Count > 0)
        {
            for (int i = 0; i < DetailsItems.Count; i++)
            {
                // Destroys each row object and empties the list, so SetDetailData starts from no
                // rows.
                GameObject.Destroy(DetailsItems[i].gameObject);
            }
            DetailsItems.Clear();
        }
    }
}
