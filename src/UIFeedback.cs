/*
 * Runs a feedback panel: the player types a question and a contact detail, and Submit posts them
 * as a form with the player's uid and game id. Both inputs are cut to a maximum length as they
 * change, and an empty or placeholder question is refused with a short message. The request runs
 * under a wait overlay. Its answer hides the overlay and shows a one-second message, and on
 * success the inputs are cleared and the panel closes itself. Hide stops any pending request or
 * message and deactivates the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 意见反馈
/// </summary>
public class UIFeedback : MonoBehaviour
{
    public static UIFeedback Instance { get; private set; }

    private GameObject closeGo;
    private GameObject bgGo;
    private GameObject submitGo;
    private UIInput inputQuestion;
    private UIInput inputContact;
    private UILoadWait _UILoadWait;
    private UILabel errorLabel;

    void Awake()
    {
        Instance = this;
        closeGo = transform.Find("BtnClose").gameObject;
        submitGo = transform.Find("Submit").gameObject;
        bgGo = transform.Find("bg").gameObject;
        _UILoadWait = transform.FindChild("LoadWait").GetComponent<UILoadWait>();
        _UILoadWait.Init();
        errorLabel = transform.FindChild("errorLabel").GetComponent<UILabel>();

        inputQuestion = transform.Find("InputQuestion").GetComponent<UIInput>();
        inputContact = transform.Find("InputContact").GetComponent<UIInput>();

        UIEventListener.Get(closeGo).onClick = OnClick;
        UIEventListener.Get(submitGo).onClick = OnClick;
        UIEventListener.Get(bgGo).onClick = OnClick;

        EventDelegate.Add(inputQuestion.onChange, OnInputQuestionChanged);
        EventDelegate.Add(inputContact.onChange, OnInputContactChanged);

        // Hide must come last, because it uses _UILoadWait and errorLabel, which the lines above
        // assign. It also leaves the panel inactive until Show.
        Hide();
    }

    void OnInputContactChanged()
    {
        Debug.Log("inputContactisSelected:"+inputContact.isSelected);

        string str = inputContact.value;
        // Caps the contact at 20 characters; a paste of 25 keeps the first 20.
        if (str != null && str.Length > 20)
        {
            inputContact.value = str.Substring(0,20);
        }
    }

    void OnInputQuestionChanged()
    {
        Debug.Log("inputQuestionisSelected:"+inputQuestion.isSelected);

        string str = inputQuestion.value;
        // Same cap for the question, at 50 characters.
        if (str != null && str.Length > 50)
        {
            inputQuestion.value = str.Substring(0, 50);
        } 
    }

    private void OnClick(GameObject go)
    {
        if (go == closeGo)
        {
            Hide();
            SoundHelper.Self.PlayButtonVolume();
        }
        else if (go == submitGo)
        {
            SubmitFeedback();
            SoundHelper.Self.PlayButtonVolume();
        }
        else if (go == bgGo)
        {
            // A click on the background resets only an input that still shows its placeholder or
            // nothing, so typed text keeps its own look.
            if (inputQuestion.label.text == inputQuestion.defaultText ||
            string.IsNullOrEmpty(inputQuestion.label.text))
            {
                SetLostFocus(inputQuestion);
            }

            if (inputContact.label.text == inputContact.defaultText ||
                    string.IsNullOrEmpty(inputContact.label.text))
            {
                SetLostFocus(inputContact);
            }
        }
    }

    void SubmitFeedback()
    {
        // Both an empty value and one equal to the placeholder count as no question.
        if (string.IsNullOrEmpty(inputQuestion.value) || inputQuestion.value == inputQuestion.defaultText)
        {
            StartCoroutine(showErrorMsg("请输入您的问题或意见！"));
            return;
        }
        // The timeout only hides the overlay. The Submit coroutine keeps running and still handles
        // a late answer.
        _UILoadWait.ShowWaitingMsg(string.Empty, 15, () => {
            _UILoadWait.HideUI();
        });
        StartCoroutine(Submit());
    }

    IEnumerator Submit()
    {
        string content = inputQuestion.value;
        string mobile = inputContact.value;

        WWWForm form = new WWWForm();
        form.AddField("uid", Desk.Me.Uid);
        form.AddField("gameid", GameConfig.GameId);
        form.AddField("content",content);
        form.AddField("contact",mobile);

        WWW www = new WWW(GameConfig.URL_FEEDBACK, form);
        yield return www;
        
        _UILoadWait.HideUI();
        if (www.error != null)
        {
            Debug.Log("submitResult:error="+www.error);
            StartCoroutine(showErrorMsg("反馈失败，请重试！"));
            yield break;
        }

        string result = www.text;
        Debug.Log(result);
        // A body that is not a number, such as an error page, counts as a failure.
        if (int.TryParse(result.Trim(), out int code) && code == 1)
        {
            inputQuestion.value = string.Empty;
            inputContact.value = string.Empty;

            // Passing true makes the message close the panel after its second on screen.
            StartCoroutine(showErrorMsg("反馈成功",true));
        }
        else
        {
            StartCoroutine(showErrorMsg("反馈失败，请重试！"));
        }
    }


    /// <summary>
    /// Each message shows for one second. With close set, the whole panel then deactivates, which
    /// is how a successful submit ends.
    /// </summary>
    IEnumerator showErrorMsg(string msg, bool close = false)
    {
        errorLabel.text = msg;
        errorLabel.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        errorLabel.gameObject.SetActive(false);
        if (close)
        {
            gameObject.SetActive(false);
        }
    }


    public void Hide()
    {
        // Stopping coroutines cancels an in-flight Submit, so a late answer can neither clear the
        // inputs nor close the panel after the player left.
        StopAllCoroutines();
        _UILoadWait.HideUI();
        errorLabel.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
    public void Show()
    {
        
        SetLostFocus(inputQuestion);
        SetLostFocus(inputContact);
        gameObject.SetActive(true);
    }

    //失去焦点
    void SetLostFocus(UIInput input)
    {
        // Deselects the input and tints its label with the fixed colour used for unfocused fields.
        input.isSelected = false;
        input.label.color = new Color32(182, 137, 93, 255);
    }
}
