/*
 * Drives a two-tab panel where the player either binds an inviter's code or applies to become an
 * agent. Both actions post a form to a server URL and show a one-second tip built from the reply.
 * The panel hides itself in Awake and only looks up its children and assigns click handlers on the
 * first ShowAgentView, so HideAgentView must do nothing before then. The bind tab reads and writes
 * MessageLogic.MyGameInfo.agentId, where zero means not yet bound, and that value decides whether
 * the input can be edited. Both requests run as coroutines on this component, so hiding the panel
 * drops any request or tip still pending.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

/// <summary>
/// 玩家代理
/// </summary>
public class UIAgent : MonoBehaviour
{
    /// <summary>
    /// Only the first UIAgent to wake becomes Self; later instances keep running but cannot be
    /// reached through it.
    /// </summary>
    private static UIAgent self;
    public static UIAgent Self
    {
        get { return UIAgent.self; }
    }

    private Transform selfTran;
    private UILoadWait _UILoadWait;

    void Awake()
    {
        if (null == self)
        {
            self = this;
        }

        // The GameObject is switched off right away, and Init (not Awake) finds the children, so
        // the view stays inert until ShowAgentView.
        selfTran = transform;
        selfTran.gameObject.SetActive(false);
    }

    #region 初始化

    /// <summary>
    /// Guards Init so the child lookups and onClick assignments happen only once; HideAgentView
    /// reads it too, because every field it touches is null until Init has run.
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// 页面初始化
    /// </summary>
    private void Init()
    {
        if (!isInit)
        {
            isInit = true;
            InitTab();
            InitBindContent();
            InitApplyContent();
            // The wait overlay is initialised here once; later hides only call HideUI on it.
            _UILoadWait = selfTran.FindChild("LoadWait").GetComponent<UILoadWait>();
            _UILoadWait.Init();
        }
    }

    /// <summary>
    /// 显示视图
    /// </summary>
    public void ShowAgentView()
    {
        Init();
        selfTran.gameObject.SetActive(true);
        // Opening always lands on the bind tab; ShowBlindPanel ignores its argument, so passing
        // the tab's own GameObject is enough.
        ShowBlindPanel(bindSprite.gameObject);
    }

    /// <summary>
    /// 隐藏视图
    /// </summary>
    public void HideAgentView()
    {
        if (!isInit)
        {
            return;
        }
        // The error labels are hidden by hand because StopAllCoroutines below also stops the
        // showTips coroutines that would have hidden them. Any bind or apply request still waiting
        // for its reply is dropped with them.
        _UILoadWait.HideUI();
        bindErrorLabel.gameObject.SetActive(false);
        applyErrorLabel.gameObject.SetActive(false);
        StopAllCoroutines();
        selfTran.gameObject.SetActive(false);
    }

    #endregion

    #region Tab视图

    private UISprite bindSprite;
    private UISprite applySprite;

    private void InitTab()
    {
        // Both tab sprites double as click targets; the back button runs CloseAgentPanel, which
        // plays the button sound and then hides the view.
        Transform tab = selfTran.FindChild("tab");
        bindSprite = tab.FindChild("bind").GetComponent<UISprite>();
        applySprite = tab.FindChild("apply").GetComponent<UISprite>();
        GameObject backGo = selfTran.FindChild("backBtn").gameObject;
        UIEventListener.Get(backGo).onClick = CloseAgentPanel;
        UIEventListener.Get(bindSprite.gameObject).onClick = ShowBlindPanel;
        UIEventListener.Get(applySprite.gameObject).onClick = ShowApplyPanel;
    }

    private void CloseAgentPanel(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        HideAgentView();
    }

    private GameObject bindPanel;
    private GameObject applyPanel;

    /// <summary>
    /// 显示绑定邀请码面板
    /// </summary>
    private void ShowBlindPanel(GameObject obj)
    {
        // UpdateBindState runs before the early return, so a bind tab that is already showing
        // still gets its input and buttons refreshed from the stored agentId.
        UpdateBindState();
        if (bindPanel.activeSelf) return;
        bindPanel.SetActive(true);
        applyPanel.SetActive(false);

        // The selected tab gets the highlighted sprite and depth 3 so it draws over the other tab
        // at depth 2; ShowApplyPanel mirrors these four assignments.
        bindSprite.spriteName = "bg_recharge_s";
        bindSprite.depth = 3;

        applySprite.spriteName = "bg_recharge_nor";
        applySprite.depth = 2;
    }

    /// <summary>
    /// 显示申请代理面板
    /// </summary>
    private void ShowApplyPanel(GameObject obj)
    {
        if (applyPanel.activeSelf) return;
        applyPanel.SetActive(true);
        bindPanel.SetActive(false);

        bindSprite.spriteName = "bg_recharge_nor";
        bindSprite.depth = 2;

        applySprite.spriteName = "bg_recharge_s";
        applySprite.depth = 3;
    }

    #endregion

    #region 绑定代理

    private UILabel bindTipLabel;
    private UILabel descLabel;
    private UIInput agentInput;
    private UILabel bindErrorLabel;

    private GameObject bindBtn;
    private GameObject bindedBtn;

    private void InitBindContent()
    {
        Transform bindContent = selfTran.FindChild("bindContent");
        bindPanel = bindContent.gameObject;

        bindTipLabel = bindContent.FindChild("tip").GetComponent<UILabel>();
        descLabel = bindContent.FindChild("desc").GetComponent<UILabel>();
        bindErrorLabel = bindContent.FindChild("errorLabel").GetComponent<UILabel>();
        agentInput = bindContent.FindChild("Input").GetComponent<UIInput>();
        bindBtn = bindContent.FindChild("NowBind").gameObject;
        bindedBtn = bindContent.FindChild("Binded").gameObject;

        UIEventListener.Get(bindBtn).onClick = SubmitBindAgentId;
        // GameConfig.ActiveApplePay picks between a plain invitation text and one that also
        // advertises the bind reward; the bracketed hex tags are NGUI colour markup, each closed
        // by [-].
        descLabel.text = GameConfig.ActiveApplePay?
            "[7D2F00FF]请填写推荐人邀请码，如果您有好友也喜欢我们的游戏，欢迎推荐！[-]":
            "[7D2F00FF]请填写推荐人邀请码，获得赠送[CC0000FF]8颗元宝[-]商城充值最多[CC0000FF]赠送20%[-]";
    }

    /// <summary>
    /// Zero in agentId means unbound: the input's collider is then enabled so the field can be
    /// tapped and edited, the field is emptied and only the bind button shows. Any other value,
    /// e.g. 12345, is written into the locked field and only the bound marker shows.
    /// </summary>
    private void UpdateBindState()
    {
        long agentId = MessageLogic.MyGameInfo.agentId;
        agentInput.GetComponent<BoxCollider>().enabled = agentId == 0;
        agentInput.value = agentId == 0 ? string.Empty : agentId.ToString();
        bindedBtn.SetActive(agentId != 0);
        bindBtn.SetActive(agentId == 0);
    }

    private void ShowConfirmView()
    {
        // The code is read once here and captured by the delegate, so the value sent is the one
        // shown in the message box, even if the field changes before the player confirms.
        string agentId = agentInput.value;
        UIMsgInfo.ShowMsgBox("[7D2F00FF]您当前绑定的邀请码为[-][CC0000FF]" + agentId + "[-][7D2F00FF]，请仔细校对，一经绑定将无法解绑，确认绑定？[-]",
            null,
            delegate()
            {
                SoundHelper.Self.PlayButtonVolume();
                // The pattern accepts exactly five digits with a non-zero first digit: 12345
                // passes, while 01234 and 1234 fail. The check runs after the confirm tap, so a
                // malformed code still gets the confirmation box first.
                if (string.IsNullOrEmpty(agentId) || !Regex.IsMatch(agentId, @"^[1-9]{1}\d{4}$"))
                {
                    StartCoroutine(showTips(bindErrorLabel, "绑定失败，请确认邀请码是否正确！"));
                    return;
                }
                // The wait overlay is given 15 here, the same value the agent application and
                // UIBuyDiamond's bind pass.
                _UILoadWait.ShowWaitingMsg(string.Empty, 15);
                string username = GameSDK.GetUid(MessageLogic.MyGameInfo.userid);
                // The sign is the MD5 of username, code, timestamp and GameConfig.Md5Key
                // concatenated in that order. The form carries the first three alongside it, so
                // the sign changes if that order or the timestamp's form changes.
                int timestamp = (int)GameSDK.GetTimeByDateTime(System.DateTime.Now);
                string sign = GameSDK.Md5(username + agentId + timestamp + GameConfig.Md5Key);
                WWWForm form = new WWWForm();
                form.AddField("username", username);
                form.AddField("agentid", agentId);
                form.AddField("timestamp", timestamp);
                form.AddField("sign", sign);
                StartCoroutine(SubmitBindAgentIE(GameConfig.URL_INSERT_AGENT, form));
            }, "icon_red1", "btn_green1", "取消", "确定", GameSDK.redColor, GameSDK.greenColor);
    }

    private void SubmitBindAgentId(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        // Only emptiness is checked here; the five-digit format is checked after confirmation.
        string agentId = agentInput.value;
        if (string.IsNullOrEmpty(agentId))
        {
            StartCoroutine(showTips(bindErrorLabel, "绑定失败，请确认邀请码是否正确！"));
            return;
        }
        ShowConfirmView();
    }

    private System.Collections.IEnumerator SubmitBindAgentIE(string url, WWWForm form)
    {
        // Posts the form and resumes once the reply or an error arrives; the wait overlay is
        // hidden before any branch, so every outcome clears it.
        WWW www = new WWW(url, form);
        yield return www;
        Debug.Log("SubmitAgent result=" + www.text);
        _UILoadWait.HideUI();
        if (!string.IsNullOrEmpty(www.error))
        {
            StartCoroutine(showTips(bindErrorLabel, "绑定失败！"));
            yield break;
        }
        var json = LitJson.JsonMapper.ToObject(www.text);
        // The reply needs a data object whose code picks the tip: 10000 is success, 30001 means
        // already bound, and 30002 means the code was not found. 10001, any other code and a reply
        // without data all show the generic failure.
        if (GameSDK.Has(json, "data"))
        {
            var data = json["data"];
            var code = data["code"].ToString();
            switch (code)
            {
                case "10000":
                    StartCoroutine(showTips(bindErrorLabel, "绑定成功！"));
                    // Storing the id before UpdateBindState is what locks the input and swaps in
                    // the bound marker; a five-digit code always fits in an int.
                    MessageLogic.MyGameInfo.agentId = int.Parse(agentInput.value);
                    UpdateBindState();
                    break;
                case "10001":
                    StartCoroutine(showTips(bindErrorLabel, "绑定失败！"));
                    break;
                case "30001":
                    StartCoroutine(showTips(bindErrorLabel, "您已经绑定邀请码了！"));
                    break;
                case "30002":
                    StartCoroutine(showTips(bindErrorLabel, "未查询到您输入的邀请码，请重新输入！"));
                    break;
                default:
                    StartCoroutine(showTips(bindErrorLabel, "绑定失败！"));
                    break;
            }
        }
        else
        {
            StartCoroutine(showTips(bindErrorLabel, "绑定失败！"));
        }
    }

    #endregion

    #region 代理申请

    private UILabel applyErrorLabel;
    private UIInput nameInput;
    private UIInput mobileInput;
    private UIInput idcardInput;
    private UIInput wechatInput;
    private UIInput qqInput;
    private UIInput descInput;

    private void InitApplyContent()
    {
        Transform applyContent = selfTran.FindChild("applyContent");
        applyPanel = applyContent.gameObject;
        applyErrorLabel = applyContent.FindChild("errorLabel").GetComponent<UILabel>();
        nameInput = applyContent.FindChild("input_name").GetComponent<UIInput>();
        mobileInput = applyContent.FindChild("input_mobile").GetComponent<UIInput>();
        idcardInput = applyContent.FindChild("input_idcard").GetComponent<UIInput>();
        wechatInput = applyContent.FindChild("input_wechat").GetComponent<UIInput>();
        qqInput = applyContent.FindChild("input_qq").GetComponent<UIInput>();
        descInput = applyContent.FindChild("input_desc").GetComponent<UIInput>();
        GameObject nowApply = applyContent.FindChild("NowApply").gameObject;
        UIEventListener.Get(nowApply).onClick = SubmitApplyAgent;
    }

    /// <summary>
    /// 点击申请代理按钮
    /// </summary>
    private void SubmitApplyAgent(GameObject obj)
    {
        // Fields are checked in the order name, mobile, ID card, QQ, WeChat, description, and only
        // the first empty one is reported before returning.
        string name = nameInput.value;
        if (string.IsNullOrEmpty(name))
        {
            StartCoroutine(showTips(applyErrorLabel, "姓名不可为空！"));
            return;
        }
        string mobile = mobileInput.value;
        if (string.IsNullOrEmpty(mobile))
        {
            StartCoroutine(showTips(applyErrorLabel, "手机号码不可为空！"));
            return;
        }
        string idcard = idcardInput.value;
        if (string.IsNullOrEmpty(idcard))
        {
            StartCoroutine(showTips(applyErrorLabel, "身份证号不可为空！"));
            return;
        }
        string qq = qqInput.value;
        if (string.IsNullOrEmpty(qq))
        {
            StartCoroutine(showTips(applyErrorLabel, "QQ号不可为空！"));
            return;
        }
        string wechat = wechatInput.value;
        if (string.IsNullOrEmpty(wechat))
        {
            StartCoroutine(showTips(applyErrorLabel, "微信号不可为空！"));
            return;
        }
        string desc = descInput.value;
        if (string.IsNullOrEmpty(desc))
        {
            StartCoroutine(showTips(applyErrorLabel, "申请说明不可为空！"));
            return;
        }
        // The callback given to the wait overlay only hides it, and the request coroutine also
        // hides it when the reply comes. Unlike the bind request, this form carries no timestamp
        // or sign.
        _UILoadWait.ShowWaitingMsg(string.Empty, 15, delegate() { _UILoadWait.HideUI(); });
        string username = GameSDK.GetUid(MessageLogic.MyGameInfo.userid);
        WWWForm form = new WWWForm();
        form.AddField("username", username);
        form.AddField("true_name", name);
        form.AddField("mobile", mobile);
        form.AddField("idcard", idcard);
        form.AddField("qq", qq);
        form.AddField("weixin", wechat);
        form.AddField("description", desc);
        StartCoroutine(SubmitApplyAgentIE(GameConfig.URL_APPLY_AGENT, form));
    }

    private System.Collections.IEnumerator SubmitApplyAgentIE(string url, WWWForm form)
    {
        WWW www = new WWW(url, form);
        yield return www;
        Debug.Log("SubmitApplyAgentIE result=" + www.text);
        _UILoadWait.HideUI();
        if (!string.IsNullOrEmpty(www.error))
        {
            StartCoroutine(showTips(applyErrorLabel, "提交申请失败！"));
            yield break;
        }
        var json = LitJson.JsonMapper.ToObject(www.text);
        if (GameSDK.Has(json, "data"))
        {
            var data = json["data"];
            var code = data["code"].ToString();
            switch (code)
            {
                case "10000":
                    StartCoroutine(showTips(applyErrorLabel, "已提交申请信息，请等待审核！"));
                    // A successful submission clears all six inputs, so pressing submit again
                    // stops at the empty-name check.
                    UpdateApplyState();
                    break;
                case "10001":
                    StartCoroutine(showTips(applyErrorLabel, "提交申请失败！"));
                    break;
                default:
                    StartCoroutine(showTips(applyErrorLabel, "提交申请失败！"));
                    break;
            }
        }
        else
        {
            StartCoroutine(showTips(applyErrorLabel, "提交申请失败！"));
        }
    }

    private void UpdateApplyState()
    {
        nameInput.value = string.Empty;
        mobileInput.value = string.Empty;
        idcardInput.value = string.Empty;
        wechatInput.value = string.Empty;
        qqInput.value = string.Empty;
        descInput.value = string.Empty;
    }  

    #endregion

    /// <summary>
    /// Shows msg on the given label for one second and then hides it; HideAgentView hides the
    /// labels itself when it stops this coroutine early.
    /// </summary>
    private System.Collections.IEnumerator showTips(UILabel label, string msg)
    {
        label.text = msg;
        label.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        label.gameObject.SetActive(false);
    }
}
