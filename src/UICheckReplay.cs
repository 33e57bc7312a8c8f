/*
 * Takes a replay code from the player, downloads the replay with a GET request and hands the bytes
 * to ReplayCtrl, closing this panel, the combat view and the hall on success. Init wires the
 * buttons once and always leaves the panel hidden; Show only activates the object. Each request is
 * guarded by UICombat's loading view, whose timeout callback stops the stored request coroutine.
 * All tips share one label, and tipsEnumerator records the newest tip so an older one does not
 * hide it.
 */
using System;
using UnityEngine;
using System.Collections;

public class UICheckReplay : MonoBehaviour
{
    private GameObject CloseGo;
    private GameObject OkGo;
    private UIInput juhaoInput;

    private GameObject tipsGo;

    private IEnumerator replayEnumerator;
    private IEnumerator tipsEnumerator;

    private bool isInit;
    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            CloseGo = transform.Find("BtnClose").gameObject;
            OkGo = transform.Find("btnOK").gameObject;
            juhaoInput = transform.Find("InputJuhao").GetComponent<UIInput>();
            tipsGo = transform.Find("Tips").gameObject;
            tipsGo.SetActive(false);
            UIEventListener.Get(CloseGo).onClick = OnClickClose;
            UIEventListener.Get(OkGo).onClick = OnClickOk;
        }
        // Hide also resets the input to the prompt text and hides the tip, so every Init leaves
        // the panel closed and blank.
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        StopAllCoroutines();
        juhaoInput.value = "请输入回放码!";
        tipsGo.SetActive(false);
        gameObject.SetActive(false);
    }

    private void OnClickClose(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        Hide();
    }

    private void OnClickOk(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        // An empty input, or one equal to the field's defaultText, shows a tip instead of sending
        // a request.
        if (string.IsNullOrEmpty(juhaoInput.value) || juhaoInput.value == juhaoInput.defaultText)
        {
            tipsEnumerator = ShowTips("请输入回放码!");
            StartCoroutine(tipsEnumerator);
            return;
        }

        RequestReplay(juhaoInput.value);
    }

    private void ReplayError()
    {
        // replayEnumerator is the same object started in RequestReplay, so StopCoroutine ends
        // exactly that download.
        StopCoroutine(replayEnumerator);
        UICombat.Self.HideLoading();
        tipsEnumerator = ShowTips("请求数据超时!");
        StartCoroutine(tipsEnumerator);
    }

    public void RequestReplay(string juhao)
    {
        // The loading view calls ReplayError after 15 without an answer, which stops the request, so a
        // late answer loads nothing.
        UICombat.Self.ShowLoading(15, ReplayError);
        replayEnumerator = ReplayIE(juhao);
        StartCoroutine(replayEnumerator);
    }

    private IEnumerator ReplayIE(string juhao)
    {
        string url = string.Format(GameConfig.URL_GetReplay, GameConfig.GameId, juhao);
        // The URL is built from GameConfig.URL_GetReplay with the game id and the code, then
        // escaped so characters in the code do not break it.
        WWW www = new WWW(Uri.EscapeUriString(url));
        yield return www;
        UICombat.Self.HideLoading();
        Debug.Log("ReplayIE url=" + url);
        if (string.IsNullOrEmpty(www.error))
        {
            byte[] data = www.bytes;
            // An answer with no error but no bytes is treated as a code that does not exist.
            if (data != null && data.Length > 0)
            {
                Hide();
                UICombat.Self.Hide();
                UIHall.Self.ShowHallView(false);
                ReplayCtrl.Self.LoadReplayData(data, juhao);
            }
            else
            {
                tipsEnumerator = ShowTips("回放码不存在!");
                StartCoroutine(tipsEnumerator);
            }
        }
        else
        {
            tipsEnumerator = ShowTips("请求数据失败!");
            StartCoroutine(tipsEnumerator);
        }
    }

    private IEnumerator ShowTips(string str)
    {
        // tipsEnumerator is assigned before StartCoroutine runs this body, so self holds this
        // coroutine's own enumerator.
        IEnumerator self = tipsEnumerator;
        tipsGo.GetComponent<UILabel>().text = str;
        tipsGo.SetActive(true);
        yield return new WaitForSeconds(2);
        // A newer tip, started meanwhile, stays for its own two seconds.
        if (tipsEnumerator == self)
        {
            tipsGo.SetActive(false);
        }
    }
}
