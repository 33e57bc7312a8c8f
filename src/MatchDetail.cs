/*
 * Pops up the details of one match and lets the player enrol from it. Show runs Init, shows the
 * panel and sets the enrol button's price and state. It asks the server for details only when a
 * different match id is shown; RefreshDetailInfo then fills the text fields. Enrolling sends the
 * last requested match id and closes the panel, and the close button also closes it.
 */
using UnityEngine;

public class MatchDetail : MonoBehaviour
{
    private UILabel nameLabel;
    private UILabel timeLabel;
    private UILabel costLabel;
    private UILabel ptypeLabel;
    private UILabel ruleLabel;
    private UILabel applyCostLabel;
    private bool isInit = false;
    private Transform selfTran;
    private int loadedMatchId = 0;
    private UISprite applySprite;
    private BoxCollider applyCollider;
    void Init()
    {
        // Init is private and called from Show, so the widgets are found the first time the panel
        // is shown.
        if (!isInit)
        {
            isInit = true;
            selfTran = transform;
            Transform detailTran = selfTran.FindChild("details");
            Transform contentTran = detailTran.FindChild("content");
            nameLabel = contentTran.FindChild("lblname").GetComponent<UILabel>();
            timeLabel = contentTran.FindChild("lbltime").GetComponent<UILabel>();
            costLabel = contentTran.FindChild("lblcost").GetComponent<UILabel>();
            ptypeLabel = contentTran.FindChild("lblptype").GetComponent<UILabel>();
            ruleLabel = contentTran.FindChild("lblrule").GetComponent<UILabel>();

            Transform applyTran = selfTran.FindChild("applyBtn");
            applySprite = applyTran.GetComponent<UISprite>();
            applyCollider = applyTran.GetComponent<BoxCollider>();
            applyCostLabel = applyTran.FindChild("cost").GetComponent<UILabel>();

            GameObject closeBtn = selfTran.FindChild("background/BtnClose").gameObject;

            UIEventListener.Get(applyTran.gameObject).onClick = applyMatch;
            UIEventListener.Get(closeBtn).onClick = clickClose;
        }
    }

    public void Show(int matchId, int currMatchCost, int matchState)
    {
        Init();
        selfTran.gameObject.SetActive(true);
        applyCostLabel.text = currMatchCost.ToString();
        // State 1 is the only state that allows enrolment: it gets the active sprite and an
        // enabled collider. Any other state greys the button and disables its collider so it takes
        // no clicks.
        if (matchState == 1)
        {
            applySprite.spriteName = "btn_match_enrol";
            applyCollider.enabled = true;
        }
        else
        {
            applySprite.spriteName = "btn_match_enrol2";
            applyCollider.enabled = false;
        }
        // loadedMatchId records the request, not the reply, so reopening the same match keeps the
        // fields already filled without asking again. Example: Show(5, …) twice sends one request,
        // and a later Show(6, …) sends another.
        if (matchId != loadedMatchId)
        {
            MessageLogic.SendMsg_2_201(matchId);
            loadedMatchId = matchId;
        }
    }

    public void RefreshDetailInfo(string matchName, int beginTime, int endTime, int cost, byte wanfa, string content)
    {
        // Replies that arrive after the panel is closed are dropped; the match is forgotten, so the
        // next Show for the same id requests them again.
        if (!selfTran.gameObject.activeSelf)
        {
            loadedMatchId = 0;
            return;
        }
        nameLabel.text = matchName;
        // Both times are passed as strings to GameSDK.GetNoralTime and shown as a start-to-end
        // range down to the minute.
        timeLabel.text = string.Format("{0}至{1}", 
                         GameSDK.GetNoralTime(beginTime.ToString()).ToString("yyyy/MM/dd HH:mm"),
                         GameSDK.GetNoralTime(endTime.ToString()).ToString("yyyy/MM/dd HH:mm"));
        costLabel.text = string.Format("{0}元宝起", cost);
        // Only the two named modes are matched; every other wanfa value shows the third mode name.
        ptypeLabel.text = wanfa == (byte)PlayType.Bandlai ? "半癞" : wanfa == (byte)PlayType.WuLai ? "无癞到底" : "一脚癞油";
        ruleLabel.text = "赛事规则：\n" + content;
    }

    void Hide()
    {
        StopAllCoroutines();
        selfTran.gameObject.SetActive(false);
    }

    void applyMatch(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        // Enrols in loadedMatchId, the last match Show asked about, not necessarily the one whose
        // details were filled.
        MessageLogic.SendMsg_2_204(1, loadedMatchId);
        Hide();
    }

    void clickClose(GameObject obj)
    {
        Hide();
        SoundHelper.Self.PlayButtonVolume();
    }
}
