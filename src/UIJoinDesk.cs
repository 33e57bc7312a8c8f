/*
 * Provides a numeric keypad dialog for entering a six-digit room number. Ten buttons named Num0 to
 * Num9 append digits to numList, which is mirrored into six labels, and Reset, Delete and Close
 * edit or clear that list. OK sends the concatenated digits with MessageLogic.SendOffline_2_106
 * and shows a 60-second wait indicator, and failures come back through ShowJoinError. Awake
 * registers Self and hides the dialog, so ShowJionDeskUI(true) opens it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 加入类
/// </summary>
public class UIJoinDesk : MonoBehaviour {
    //关闭按钮
    private GameObject btnClose;
    //重选按钮
    private GameObject btnReset;
    //删除按钮
    private GameObject btnDelete;
    //确定按钮
    private GameObject btnOk;

    //单个数字
    private int lastNum;

    //序列号数组
    private UILabel[] numLabels = new UILabel[6];
    //序列号列表
    private List<int> numList = new List<int>();

    private UILoadWait _UILoadWait;

    private UILabel errorLabel;

    public static UIJoinDesk Self { get; private set; }

    private void Awake()
    {
        Self = this;
        btnOk = transform.FindChild("btnOk").gameObject;
        btnClose = transform.FindChild("Close").gameObject;
        btnReset = transform.FindChild("Reset").gameObject;
        btnDelete = transform.FindChild("Delete").gameObject;
        // The digit buttons must be named Num0 to Num9 because NumOnClick reads the digit back
        // from the name.
        for (int i = 0; i < 10; i++)
        {
            GameObject go = transform.FindChild("Num" + i).gameObject;
            UIEventListener.Get(go).onClick = NumOnClick;
        }

        for (int i = 0; i < 6; i++)
        {
            // The six display slots DeskNum0 to DeskNum5 start empty and map one-to-one to numList
            // positions.
            numLabels[i] = transform.FindChild("DeskNum" + i + "/lab").GetComponent<UILabel>();
            numLabels[i].text = string.Empty;
        }

        UIEventListener.Get(btnOk).onClick = OkOnClick;
        UIEventListener.Get(btnClose).onClick = CloseOnClick;
        UIEventListener.Get(btnReset).onClick = ResetOnClick;
        UIEventListener.Get(btnDelete).onClick = DeleteOnClick;

        _UILoadWait = transform.FindChild("LoadWait").GetComponent<UILoadWait>();
        _UILoadWait.Init();

        errorLabel = transform.FindChild("errorLabel").GetComponent<UILabel>();

        ShowJionDeskUI(false);
    }

    /// <summary>
    /// 确定按钮
    /// </summary>
    /// <param name="go"></param>
    private void OkOnClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        int count = numList.Count;
        string key = string.Empty;
        // Only a full six-digit entry is sent, and shorter input does nothing. For example, the
        // digits 1,2,3,4,5,6 become the key "123456".
        if (count == 6)
        {
            for (int i = 0; i < count; i++)
            {
                key += numList[i] + string.Empty;
            }
            // The wait indicator hides itself after 60; no retry is made.
            _UILoadWait.ShowWaitingMsg(string.Empty, 60, () =>
            {
                _UILoadWait.HideUI();
            });
            Debug.Log("JoinDesk:key=" + key);
            MessageLogic.SendOffline_2_106(key);
        }
    }

    /// <summary>
    /// 显示和隐藏
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowJionDeskUI(bool isShow)
    {
        if (!isShow)
        {
            // Hiding stops the one-second error coroutine and clears the input, so the dialog
            // always reopens empty.
            StopAllCoroutines();
            for (int i = 0; i < 6; i++)
            {
                numLabels[i].text = string.Empty;
            }
            numList.Clear();

            _UILoadWait.HideUI();
            errorLabel.gameObject.SetActive(false);
        }
        gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 加入错误提示，自己处理提示
    /// </summary>
    /// <param name="ret"></param>
    public void ShowJoinError(byte ret)
    {
        _UILoadWait.HideUI();
        // When the dialog is not open, the error becomes a message box; when it is open, it shows
        // inline for one second.
        if (!gameObject.activeSelf)
        {
            UIMsgInfo.ShowMsgBox("[7D2F00FF]此房间已解散！[-]", null, "btn_recharge_hover", "确认",GameSDK.yellowColor, true);
        }
        else
        {
            StartCoroutine(showErrorMsg("您输入的房间号不存在，请重新输入！"));
        }
    }

    private IEnumerator showErrorMsg(string msg)
    {
        errorLabel.text = msg;
        errorLabel.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        errorLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 关闭隐藏界面
    /// </summary>
    /// <param name="go"></param>
    private void CloseOnClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        for (int i = 0; i < 6; i++)
        {
            numLabels[i].text = string.Empty;
        }
        numList.Clear();
        ShowJionDeskUI(false);
    }

    /// <summary>
    /// 输入数字按钮
    /// </summary>
    /// <param name="go"></param>
    private void NumOnClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        // A count of at most 5 caps input at six digits, so a seventh press is ignored.
        if (numList.Count <= 5)
        {
            // Substring(3, 1) takes the fourth character of the button name, so "Num7" gives 7.
            lastNum = int.Parse(go.name.Substring(3, 1));
            numList.Add(lastNum);
            // All filled labels are rewritten on each press, not only the new one.
            for (int i = 0; i < numList.Count; i++)
            {
                numLabels[i].text = numList[i].ToString();
            }
        }
    }

    /// <summary>
    /// 清除已输入数据
    /// </summary>
    /// <param name="go"></param>
    private void ResetOnClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        numList.Clear();
        for (int i = 0; i < 6; i++)
        {
            numLabels[i].text = string.Empty;
        }
    }

    /// <summary>
    /// 删除一个数
    /// </summary>
    /// <param name="go"></param>
    private void DeleteOnClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        if (numList.Count > 0)
        {
            // The last filled label is cleared before its digit is removed, so the index still
            // points at it; with an empty list nothing happens.
            numLabels[numList.Count - 1].text = string.Empty;
            numList.RemoveAt(numList.Count - 1);
        }
    }
}
