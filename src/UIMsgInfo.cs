/*
 * Drives one shared confirm dialog through static members. Awake looks up the message label, three
 * button labels and four buttons by fixed child paths, copies them into statics, wires the click
 * handlers and hides the dialog. Each ShowMsgBox overload activates the dialog, fills in text,
 * effect colours and sprites, shows either the left and right button pair or the single centred
 * button, and stores the callbacks. A click hides the dialog, runs the stored callback and then
 * plays the button sound. The statics are filled only in Awake, so the dialog object must have
 * woken before any ShowMsgBox call.
 */
using UnityEngine;

public class UIMsgInfo : MonoBehaviour
{

    /// <summary>
    /// These instance references are used only inside Awake; everything after it works through the
    /// static copies.
    /// </summary>
    UILabel lable;
    UILabel Submitlable;
    UILabel CenterSubmitlable;
    UILabel Cancellable;
    Transform btn_Close;
    Transform btn_Submit;
    Transform btn_CenterSubmit;
    Transform btn_Cancel;

    static Transform static_btn_Close;
    static Transform static_btn_Submit;
    static Transform static_btn_CenterSubmit;
    static Transform static_btn_Cancel;

    /// <summary>
    /// Only one set of callbacks is held. Every ShowMsgBox overload overwrites all three, so the
    /// callbacks of an earlier dialog are dropped.
    /// </summary>
    static ExeFunction m_QueryFun;              //确定
    static ExeFunction m_CancelFun;             //取消
    static ExeFunction m_CloseFun;             //关闭

    static GameObject m_gameobject;
    static UILabel static_Lable;
    static UILabel queryText;
    static UILabel cancelText;
    static UILabel centerqueryText;

    void Awake()
    {

        lable = transform.FindChild("Msg").GetComponent<UILabel>();
        Submitlable = transform.FindChild("btnQuery/Label").GetComponent<UILabel>();
        CenterSubmitlable = transform.FindChild("btnQueryCenter/Label").GetComponent<UILabel>();
        Cancellable = transform.FindChild("btnCancel/Label").GetComponent<UILabel>();

        btn_Close = transform.FindChild("BtnClose");

        btn_Submit = transform.FindChild("btnQuery").transform;
        btn_CenterSubmit = transform.FindChild("btnQueryCenter").transform;
        btn_Cancel = transform.FindChild("btnCancel").transform;

        static_Lable = lable;
        centerqueryText = CenterSubmitlable;
        queryText = Submitlable;
        cancelText = Cancellable;

        static_btn_Close = btn_Close;
        static_btn_Submit = btn_Submit;
        static_btn_CenterSubmit = btn_CenterSubmit;
        static_btn_Cancel = btn_Cancel;

        m_gameobject = this.gameObject;


        // Both query buttons share OnClickQuery, so the two-button and one-button layouts run the
        // same m_QueryFun.
        UIEventListener.Get(static_btn_Submit.gameObject).onClick = OnClickQuery;
        UIEventListener.Get(static_btn_CenterSubmit.gameObject).onClick = OnClickQuery;
        UIEventListener.Get(static_btn_Cancel.gameObject).onClick = OnClickCancel;
        UIEventListener.Get(static_btn_Close.gameObject).onClick = OnClickClose;

        // Hidden once the click handlers are wired.
        SetAct(false);
    }

    /// <summary>
    /// 设置窗口激活属性
    /// </summary>
    public static void SetAct(bool active)
    {
        // Does nothing until Awake has stored the dialog object.
        if (m_gameobject != null)
        {
            m_gameobject.SetActive(active);
        }
    }

    /// <summary>
    /// 弹软操作对话框
    /// </summary>
    /// <param name="showTip"></param>
    /// <param name="QueryFun"></param>
    public static void ShowMsgBox(string showTip, ExeFunction QueryFun, ExeFunction CancelFun, string spName1, string spName2, string btnstr1, string btnstr2, Color32 color1, Color32 color2, bool showClose = true)
    {

        // Two-button layout. The query button takes spName1, btnstr1 and color1, the cancel button
        // takes spName2, btnstr2 and color2, and the close button is shown by default.
        SetAct(true);

        static_btn_Close.gameObject.SetActive(showClose);

        static_Lable.text = showTip;
        queryText.text = btnstr1;
        cancelText.text = btnstr2;

        // effectColor sets the label's outline or shadow colour, not its text colour.
        queryText.effectColor = color1;
        cancelText.effectColor = color2;
        static_btn_Submit.GetComponent<UISprite>().spriteName = spName1;
        static_btn_Cancel.GetComponent<UISprite>().spriteName = spName2;

        static_btn_Submit.gameObject.SetActive(true);
        static_btn_Cancel.gameObject.SetActive(true);
        static_btn_CenterSubmit.gameObject.SetActive(false);


        m_QueryFun = QueryFun;
        m_CancelFun = CancelFun;
        // With m_CloseFun cleared, the close button only hides the dialog.
        m_CloseFun = null;

    }

    public static void ShowMsgBox(string showTip, ExeFunction QueryFun, string spName1, string btnstr1, Color32 color1, bool showClose = false)
    {

        // One-button layout: only the centred button and, if asked, the close button are visible,
        // and only the query callback is kept.
        SetAct(true);

        static_btn_Close.gameObject.SetActive(showClose);

        static_Lable.text = showTip;
        centerqueryText.text = btnstr1;

        centerqueryText.effectColor = color1;
        static_btn_CenterSubmit.GetComponent<UISprite>().spriteName = spName1;
        // Resizes the button to the native size of the newly assigned sprite.
        static_btn_CenterSubmit.GetComponent<UISprite>().MakePixelPerfect();

        static_btn_Submit.gameObject.SetActive(false);
        static_btn_Cancel.gameObject.SetActive(false);

        static_btn_CenterSubmit.gameObject.SetActive(true);



        m_QueryFun = QueryFun;
        m_CancelFun = null;
        m_CloseFun = null;

    }

    public static void ShowMsgBox(string queryTip, ExeFunction queryFun, ExeFunction cancelFun,string queryWord,string cancelWord)
    {


        // Two-button layout with fixed styling: a green query button, a red cancel button with
        // colours from GameSDK, and no close button.
        SetAct(true);

      
        static_btn_Close.gameObject.SetActive(false);

        static_Lable.text = queryTip;
        queryText.text = queryWord;
        cancelText.text = cancelWord;

        queryText.effectColor = GameSDK.greenColor;
        cancelText.effectColor = GameSDK.redColor;
        static_btn_Submit.GetComponent<UISprite>().spriteName = "btn_green1";
        static_btn_Cancel.GetComponent<UISprite>().spriteName = "icon_red1";

        static_btn_Submit.gameObject.SetActive(true);
        static_btn_Cancel.gameObject.SetActive(true);
        static_btn_CenterSubmit.gameObject.SetActive(false);


        m_QueryFun = queryFun;
        m_CancelFun = cancelFun;
        m_CloseFun = null;

    }

    /// <summary>
    /// 弹软操作对话框--只有确认
    /// </summary>
    /// <param name="queryTip"></param>
    /// <param name="QueryFun"></param>
    public static void ShowMsgBox(string queryTip, ExeFunction QueryFun,bool showClose)
    {
        // Single-button shortcut with a fixed sprite, a fixed label and GameSDK.yellowColor.
        ShowMsgBox(queryTip, QueryFun, "btn_recharge_hover", "确定", GameSDK.yellowColor, showClose);
    }

    void OnClickQuery(GameObject obj)
    {

        // The dialog is hidden before the callback runs. A callback that opens a new dialog
        // through ShowMsgBox therefore leaves that new dialog visible.
        SetAct(false);
        if (m_QueryFun != null)
        {
            m_QueryFun();
        }
        // The button sound plays only after the callback returns.
        SoundHelper.Self.PlayButtonVolume();
    }

    void OnClickCancel(GameObject obj)
    {
        SetAct(false);
        if (m_CancelFun != null)
        {
            m_CancelFun();
        }
        SoundHelper.Self.PlayButtonVolume();
    }
    void OnClickClose(GameObject obj)
    {
        SetAct(false);
        if (m_CloseFun != null)
        {
            m_CloseFun();
        }
        SoundHelper.Self.PlayButtonVolume();
    }

    public static void Clear()
    {
        // Only hides the dialog. The stored callbacks stay until the next ShowMsgBox replaces
        // them.
        SetAct(false);
    }

}
