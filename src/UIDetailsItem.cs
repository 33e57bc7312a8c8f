/*
 * Fills one row of a round-by-round list with a round's number, time of day and four scores, and
 * turns the row's buttons into actions on that round's id: replay, share and copy. Bind is the
 * entry point. It sets up child references and click handlers once, stores the data, and keeps the
 * id in juhao for the handlers. Replay starts a download coroutine under a loading overlay. Either
 * the answer or the overlay's timeout closes the overlay, and only a successful answer hands the
 * bytes to the replay controller.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIDetailsItem : MonoBehaviour
{
    private UILabel numLabel;
    private UILabel timeLabel;
    private GameObject replayGo;

    private bool isInit;
    private DetailsItem item;

    private GameObject bgGameObject;
    private string juhao;

    private GameObject ShareGo;
    private GameObject CopyGo;
    private UILabel[] scoresLabel = new UILabel[4];

    /// <summary>
    /// Runs once per row object. Bind calls it first, so the handlers are wired before any click
    /// can reach them.
    /// </summary>
    private void Init()
    {
        if (isInit)
            return;
        isInit = true;
        bgGameObject = transform.Find("Bg").gameObject;
        replayGo = transform.Find("Replay").gameObject;
        ShareGo = transform.Find("Share").gameObject;
        CopyGo = transform.Find("Copy").gameObject;

        timeLabel = transform.Find("time").GetComponent<UILabel>();
        numLabel = transform.Find("Jushu").GetComponent<UILabel>();
        for (int i = 0; i < 4; i++)
        {
            scoresLabel[i] = transform.Find("Score" + i).GetComponent<UILabel>();
        }

        UIEventListener.Get(CopyGo).onClick = OnClickCopy;
        UIEventListener.Get(replayGo).onClick = OnClickReplay;
        UIEventListener.Get(ShareGo).onClick = OnClickShare;
    }

    public void Bind(int index, DetailsItem data)
    {
        Init();
        item = data;
        // Bg is active only on odd indexes, so rows 1, 3 and 5 get the background and even rows do
        // not.
        bgGameObject.SetActive(index % 2 != 0);
        juhao = item.juhao;

        numLabel.text = string.Format("第{0}局", item.jushu);

        // Assumes time is a ten-character day followed by the clock, as in the pattern yyyy-MM-dd
        // HH:mm:ss. Substring(10) leaves ' HH:mm:ss', and dropping the last three characters
        // leaves ' HH:mm'. A shorter string throws.
        string time = item.time.Substring(10);
        time = time.Substring(0, time.Length - 3);
        timeLabel.text = time;

        for (int i = 0; i < 4; i++)
        {
            scoresLabel[i].text = item.scores[i];
        }

        string day = item.time.Substring(0, 10);
        // The day's digits, with dashes removed, form one number, so days compare in calendar
        // order; the replay button shows only for days past the fixed cutoff below.
        int dayInt = int.Parse(day.Replace("-", string.Empty));

        replayGo.SetActive(dayInt > 20161106);
        
    }


    private void OnClickReplay(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        // The loading overlay gets a 15-unit timeout. ReplayError runs if it expires and stops the
        // request below.
        UICombat.Self.ShowLoading(15, ReplayError);
        StartCoroutine(ReplayIE(juhao));
    }

    IEnumerator ReplayIE(string juhao)
    {
        string url = string.Format(GameConfig.URL_GetReplay, GameConfig.GameId, juhao);
        WWW www = new WWW(Uri.EscapeUriString(url));
        yield return www;
        UICombat.Self.HideLoading();
        Debug.Log("ReplayIE url=" + url);
        if (string.IsNullOrEmpty(www.error))
        {
            UICombat.Self.Hide();
            UIHall.Self.ShowHallView(false);
            byte[] data = www.bytes;
            ReplayCtrl.Self.LoadReplayData(data, juhao);
        }
        else
        {
            UIMsgInfo.ShowMsgBox("[7D2F00FF]加载回放数据失败！[-]", null, false);
        }
    }

    void ReplayError()
    {
        StopAllCoroutines();
        UICombat.Self.HideLoading();
        UIMsgInfo.ShowMsgBox("[7D2F00FF]加载回放数据失败！[-]", null, false);
    }

    private void OnClickShare(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        GameBridge.Instance.ShareTextToWechat(juhao);
    }

    private void OnClickCopy(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        GameBridge.Instance.CopyTextToClipboard(juhao);
        UICombat.Self.ShowCopyTip();
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

	
    public class DetailsItem
    {
        public string juhao;
        public string jushu;
        public string time;
        public string[] names = new string[4];
        public string[] scores = new string[4];
    }

}
