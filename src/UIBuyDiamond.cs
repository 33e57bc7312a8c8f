/*
 * Shows a recharge offer and lets the player either pay straight away or first bind an inviter's
 * code and then pay. Awake finds all children, routes every button through OnClick (which tells
 * them apart by sender) and hides the panel. ShowRechage(item) is the entry point: it activates
 * the panel, stores the item and fills in the price and bonus labels. Content1 holds the offer and
 * Content2 the code input, and the title sprite switches along with them. The skip button and a
 * successful bind both call GameBridge.Instance.Pay with the stored item, so the panel must be
 * opened through ShowRechage(item) before either is used.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections;

public class UIBuyDiamond : MonoBehaviour
{
    /// <summary>
    /// Set on every Awake, so the most recently woken instance is the one reachable here.
    /// </summary>
    public static UIBuyDiamond Instnace { get; private set; }
    
    private UISprite titleSprite;
    private GameObject closeGo;

    private GameObject content1Go;
    private GameObject content2Go;

    private GameObject bindButtonGo;
    private GameObject skipButtonGo;

    private GameObject nowBindButtonGo;
    private GameObject nowbackButtonGo;

    private UILabel rmbLabel;
    private UILabel coinLabel;
    private UILabel awardCoinLabel;

    private UILoadWait _UILoadWait;
    private UILabel errorLabel;
    private UIInput input;

    void Awake()
    {
        Instnace = this;
        titleSprite = transform.Find("title").GetComponent<UISprite>();
        closeGo = transform.Find("BtnClose").gameObject;
        content2Go = transform.Find("Content2").gameObject;
        nowBindButtonGo = transform.Find("Content2/NowBind").gameObject;
        nowbackButtonGo = transform.Find("Content2/backButton").gameObject;
        input = transform.Find("Content2/Input").GetComponent<UIInput>();
        _UILoadWait = transform.Find("Content2/LoadWait").GetComponent<UILoadWait>();
        errorLabel = transform.Find("Content2/errorLabel").GetComponent<UILabel>();
        content1Go = transform.Find("Content1").gameObject;
        bindButtonGo = transform.Find("Content1/BindButton").gameObject;
        skipButtonGo = transform.Find("Content1/SkipButton").gameObject;
        rmbLabel = transform.Find("Content1/Content/rmb").GetComponent<UILabel>();
        coinLabel = transform.Find("Content1/Content/coin0").GetComponent<UILabel>();
        awardCoinLabel = transform.Find("Content1/Content/coin1").GetComponent<UILabel>();

        UIEventListener.Get(closeGo).onClick = OnClick;
        UIEventListener.Get(bindButtonGo).onClick = OnClick;
        UIEventListener.Get(skipButtonGo).onClick = OnClick;
        UIEventListener.Get(nowBindButtonGo).onClick = OnClick;
        UIEventListener.Get(nowbackButtonGo).onClick = OnClick;

        // Hide is called last because it uses the wait overlay and error label found above; it
        // also gives the overlay its first Init.
        Hide();
    }

    /// <summary>
    /// 显示验证码确认视图
    /// </summary>
    private void ShowConfirmView()
    {
        // Captured once, so the value checked and sent is the one shown in the message box text.
        string agentId = input.value;
        UIMsgInfo.ShowMsgBox("[7D2F00FF]您当前绑定的邀请码为[-][CC0000FF]" + agentId + "[-][7D2F00FF]，请仔细校对，一经绑定将无法解绑，确认绑定？[-]",
            null,
            delegate()
            {
                // Same rule as UIAgent: five digits with a non-zero first one, so 54321 passes and
                // 05432 fails.
                if (string.IsNullOrEmpty(agentId) || !Regex.IsMatch(agentId, @"^[1-9]{1}\d{4}$"))
                {
                    StartCoroutine(showTips(errorLabel, "绑定失败，请确认邀请码是否正确！"));
                    return;
                }
                _UILoadWait.ShowWaitingMsg(string.Empty, 15, delegate() { _UILoadWait.HideUI(); });
                StartCoroutine(RequestBindRecommendUser(agentId));
            }, "icon_red1", "btn_green1", "取消", "确定", GameSDK.redColor, GameSDK.greenColor);
    }

    private void OnClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        if (go == closeGo)
        {

            Hide();
        }
        else if (go == bindButtonGo)
        {
            ShowNowBind();
        }
        else if (go == skipButtonGo)
        {
            // The panel is hidden before paying, and no code is bound on this path.
            Hide();
            GameBridge.Instance.Pay(mItem.id, mItem.productId);
        }
        else if (go == nowBindButtonGo)
        {
            string agentId = input.value;
            if (string.IsNullOrEmpty(agentId))
            {
                StartCoroutine(showTips(errorLabel, "绑定失败，请确认邀请码是否正确！"));
                return;
            }
            ShowConfirmView();
        }
        else if (go == nowbackButtonGo)
        {
            // Back only switches to the offer content; the stored item and labels stay as
            // ShowRechage(item) left them.
            ShowRechage();
        }
    }

    private System.Collections.IEnumerator showTips(UILabel label, string msg)
    {
        label.text = msg;
        label.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        label.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the same signed form as UIAgent's bind: the MD5 of username, code, timestamp and
    /// GameConfig.Md5Key concatenated in that order.
    /// </summary>
    private System.Collections.IEnumerator RequestBindRecommendUser(string agentid)
    {
        string username = GameSDK.GetUid(MessageLogic.MyGameInfo.userid);
        int timestamp = (int)GameSDK.GetCurrentUnixTimestampSeconds();
        string sign = GameSDK.Md5(username + agentid + timestamp + GameConfig.Md5Key);

        WWWForm form = new WWWForm();
        form.AddField("username", username);
        form.AddField("agentid", agentid);
        form.AddField("timestamp", timestamp);
        form.AddField("sign", sign);

        WWW www = new WWW(GameConfig.URL_INSERT_AGENT, form);
        yield return www;
        _UILoadWait.HideUI();
        // msg starts as the generic failure, so a transport error or a reply without data falls
        // through to it unchanged.
        string msg = "绑定失败！";
        if (string.IsNullOrEmpty(www.error))
        {
            var json = LitJson.JsonMapper.ToObject(www.text);
            if (GameSDK.Has(json, "data"))
            {
                var data = json["data"];
                var code = data["code"].ToString();
                switch (code)
                {
                    case "10000":
                        msg = "绑定成功！";
                        MessageLogic.MyGameInfo.agentId = int.Parse(agentid);
                        // On success the id is stored and payment starts for the item this panel
                        // was opened with.
                        GameBridge.Instance.Pay(mItem.id, mItem.productId);
                        // Hide's StopAllCoroutines stops this coroutine only at its next yield, so it
                        // ends here and the success message below is never shown.
                        Hide();
                        yield break;
                    case "10001":
                        msg = "绑定失败！";
                        break;
                    case "30001":
                        msg = "您已经绑定邀请码了！";
                        break;
                    case "30002":
                        msg = "未查询到您输入的邀请码，请重新输入！";
                        break;
                    default:
                        msg = "绑定失败！";
                        break;
                }
            }
        }
        // Unlike showTips, this tip stays up for two seconds.
        errorLabel.text = msg;
        errorLabel.gameObject.SetActive(true);
        yield return new WaitForSeconds(2);
        errorLabel.gameObject.SetActive(false);
    }

    public void Hide()
    {
        // Re-initialises the wait overlay, and StopAllCoroutines drops any pending bind request or
        // tip; the error label is hidden by hand because the step that hides it may never run.
        _UILoadWait.Init();
        StopAllCoroutines();
        errorLabel.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    private UIRechage.RechageGoodItem mItem;

    public void ShowRechage(UIRechage.RechageGoodItem item)
    {
        gameObject.SetActive(true);
        ShowRechage();

        mItem = item;
        int price = item.price;
        int diamond = item.diamond;
        int saleNum = item.saleNum;
        if (saleNum == 0)
        {
            // With no sale number set, the bonus is diamond divided by 5 rounded up (20%), e.g. 12
            // gives 3 and 10 gives 2.
            saleNum = diamond % 5 != 0 ? diamond / 5 + 1 : diamond / 5;
        }
        // Integer division drops the remainder: a price of 600 shows ¥6, and 650 also shows ¥6.
        rmbLabel.text = string.Format("¥{0} =", price / 100);
        coinLabel.text = "" + diamond;
        awardCoinLabel.text = "" + saleNum;
    }

    private void ShowNowBind()
    {
        // MakePixelPerfect resizes the title to the new sprite's native size, because the two
        // title sprites are swapped in the same widget.
        titleSprite.spriteName = "title_bddl";
        titleSprite.MakePixelPerfect();
        content1Go.SetActive(false);
        content2Go.SetActive(true);
    }

    private void ShowRechage()
    {
        titleSprite.spriteName = "title_gmzs";
        titleSprite.MakePixelPerfect();
        content1Go.SetActive(true);
        content2Go.SetActive(false);
    }
}
