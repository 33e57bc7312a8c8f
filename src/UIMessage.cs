/*
 * Shows a system message popup. Show activates it, shows a 15-second wait indicator and fetches
 * the latest message over HTTP, filling the single MsgItem from the first entry of the response.
 * Hide stops the request coroutine, hides the indicator and the item, and deactivates the object.
 * Awake wires the close button and starts the popup hidden.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 系统消息实现
/// </summary>
public class UIMessage : MonoBehaviour
{
    public static UIMessage Instance { get; private set; }

    //关闭按钮
    private GameObject closeGo;

    //消息展示
    private MsgItem msgItem;
    private UIScrollView ScrollView;
    private UILoadWait _UILoadWait;

    void Awake()
    {
        Instance = this;
        closeGo = transform.Find("BtnClose").gameObject;
        ScrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        msgItem = transform.Find("ScrollView/MsgItem").GetComponent<MsgItem>();

        // The item and the wait indicator are initialised before Hide, which uses both.
        msgItem.Init();

        _UILoadWait = transform.Find("LoadWait").GetComponent<UILoadWait>();
        _UILoadWait.Init();

        UIEventListener.Get(closeGo).onClick = OnClick;

        Hide();
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnClick(GameObject go)
    {
        if (Equals(go, closeGo))
        {
            Hide();
            SoundHelper.Self.PlayButtonVolume();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // The indicator hides itself after 15 seconds even if the request is still running.
        _UILoadWait.ShowWaitingMsg("正在加载中...", 15, () =>
        {
            _UILoadWait.HideUI();
        });
        StartCoroutine(RequestSysteMessage());
    }

    public void Hide()
    {
        // Stopping all coroutines drops an in-flight request, so a late response cannot fill the
        // item after the popup closes.
        StopAllCoroutines();
        _UILoadWait.HideUI();
        msgItem.Visible = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 请求系统消息
    /// </summary>
    private IEnumerator RequestSysteMessage()
    {

        // The MD5 sign is built from username, timestamp and GameConfig.Md5Key in that order, and
        // the first two are also sent as query parameters.
        var username = GameSDK.GetUid(MessageLogic.MyGameInfo.userid);
        var timestamp = (int)GameSDK.GetCurrentUnixTimestampSeconds();
        var sign = GameSDK.Md5(username + timestamp + GameConfig.Md5Key);

        var url = string.Format("{0}?username={1}&timestamp={2}&sign={3}", GameConfig.URL_GET_SYSTEM_MESSAGE, username, timestamp, sign);
        Debug.Log("RequestSysteMessage:" + "url=" + url);
        var www = new WWW(url);
        yield return www;
        // The indicator is hidden as soon as the response arrives, whether it succeeded or failed.
        _UILoadWait.HideUI();

        Debug.Log("RequestSysteMessage:" + "result=" + www.text);

        if (www.error != null)
        {
            Debug.LogError("RequestSysteMessage:" + "url=" + url + ",error=" + www.error);
        }
        else
        {
            var json = LitJson.JsonMapper.ToObject(www.text);
            // Success requires an errorCode field whose text is exactly "10000"; only the first
            // entry of data is shown, using its context, ctime and title fields.
            if (GameSDK.Has(json, "errorCode") && json["errorCode"].ToString() == "10000")
            {
                var data = json["data"];
                if (data.IsArray && data.Count > 0)
                {
                    var jmsg = data[0];

                    msgItem.MsgContent = jmsg["context"].ToString();
                    msgItem.MsgTime = jmsg["ctime"].ToString();
                    msgItem.MsgTitle = jmsg["title"].ToString();
                    msgItem.Visible = true;
                }
            }
        }
        // The scroll position is reset after every response, including errors and empty data.
        ScrollView.ResetPosition();
    }
}
