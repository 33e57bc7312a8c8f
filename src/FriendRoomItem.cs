/*
 * Shows one open room in a friends' room list: room id, base score, round count, player count and
 * play type, with either an invite or an observe button. Init finds the widgets, hooks the three
 * click handlers and clears the row. SetDeskInfo copies a DeskInfo into the properties and shows
 * the row. The setters write to widgets directly, so Init must come first. Clicking the row or the
 * observe button sends a request with the room id, while invite builds a share text from the
 * current properties and passes it to GameBridge.
 */
using UnityEngine;

public class FriendRoomItem : MonoBehaviour
{
    /// <summary>
    /// 房间Id
    /// </summary>
    private string roomid;
    public string RoomID
    {
        get { return roomid; }
        set { roomid = value; roomidLabel.text = roomid; }
    }

    /// <summary>
    /// 底分
    /// </summary>
    private string difen;
    public string DiFen
    {
        get { return difen; }
        set { difen = value; difenLabel.text = difen; }
    }

    /// <summary>
    /// 局数
    /// </summary>
    private string jushu;
    public string JuShu
    {
        get { return jushu; }
        set { jushu = value; jushuLabel.text = jushu; }
    }

    /// <summary>
    /// 支付方式
    /// </summary>
    private int paytype = 0;
    /// <summary>
    /// Only stores the value; ClickInvite reads it, and 1 selects the owner-pays wording while any
    /// other value selects the four-player wording.
    /// </summary>
    public int PayType
    {
        get { return paytype; }
        set
        {
            paytype = value;
        }
    }

    /// <summary>
    /// 玩法类型
    /// </summary>
    private byte playtype;
    public byte PlayType
    {
        get { return playtype; }
        set
        {
            playtype = value;
            string play = "公安晃晃";
            // Any value not matched below keeps the default name set just above.
            switch (playtype)
            {
                case (byte)global::PlayType.YiJiaoLaiYou:
                    play = "一脚癞油";
                    break;
                case (byte)global::PlayType.Bandlai:
                    play = "半癞";
                    break;
                case (byte)global::PlayType.WuLai:
                    play = "无癞到底";
                    break;
            }
            playTypeLabel.text = play;
        }
    }

    /// <summary>
    /// 人数
    /// </summary>
    private string num;
    public string Num
    {
        get { return num; }
        set
        {
            num = value;
            // Num must hold integer text, since int.Parse throws on anything else; Clear passes
            // "0" so the parse succeeds. For example, "3" shows 3/4 with the invite button, and
            // "4" shows 4/4 with the observe button.
            numLabel.text = num + "/4";
            if (int.Parse(num) < 4)
            {
                btnInvite.SetActive(true);
                btnObserve.SetActive(false);
            }
            else
            {
                btnInvite.SetActive(false);
                btnObserve.SetActive(true);
            }
        }
    }

    private bool visible = false;
    public bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
            gameObject.SetActive(visible);
        }
    }

    private UILabel roomidLabel;
    private UILabel playTypeLabel;
    private UILabel difenLabel;
    private UILabel jushuLabel;
    private UILabel numLabel;
    private GameObject btnInvite;
    private GameObject btnObserve;
    private bool isInit = false;

    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            roomidLabel = transform.FindChild("roomId").GetComponent<UILabel>();
            playTypeLabel = transform.FindChild("playtype").GetComponent<UILabel>();
            difenLabel = transform.FindChild("difen").GetComponent<UILabel>();
            jushuLabel = transform.FindChild("jushu").GetComponent<UILabel>();
            numLabel = transform.FindChild("num").GetComponent<UILabel>();
            btnInvite = transform.FindChild("btnInvite").gameObject;
            btnObserve = transform.FindChild("btnObserve").gameObject;
            // Both buttons start hidden; the Num setter then shows exactly one of them.
            btnInvite.SetActive(false);
            btnObserve.SetActive(false);

            UIEventListener.Get(gameObject).onClick = ClickRoomItem;
            UIEventListener.Get(btnInvite).onClick = ClickInvite;
            UIEventListener.Get(btnObserve).onClick = ClickObserve;
        }

        Clear();
    }

    void ClickRoomItem(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        // A row click and an observe click do the same thing: show a loading message and send the
        // room id with SendOffline_2_106.
        UIFrmProgress.ShowMsg("加载中...");
        MessageLogic.SendOffline_2_106(RoomID);
    }
    void ClickInvite(GameObject go)
    {
        string inviteFormat = "房号:{0}({1}局) {2}支付，底分:{3}，三缺一，就等你了！";
        // Fills the template in order: room id, round count, payer wording, base score. It reads
        // the properties, so it reflects the last SetDeskInfo.
        string txt = string.Format(inviteFormat, RoomID, JuShu, PayType == 1? "房主" : "4人", DiFen);
        GameBridge.Instance.InviteWeChatFriends(txt, PlayType, RoomID);
        SoundHelper.Self.PlayButtonVolume();
    }
    void ClickObserve(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        UIFrmProgress.ShowMsg("加载中...");
        MessageLogic.SendOffline_2_106(RoomID);
    }

    public void SetDeskInfo(DeskInfo info)
    {
        RoomID = info.tabkey;
        DiFen = info.difen;
        JuShu = info.jushu;
        Num = info.num;
        PayType = info.payType;
        PlayType = info.playType;
        Visible = true;
    }

    private void Clear()
    {
        RoomID = string.Empty;
        DiFen = string.Empty;
        JuShu = string.Empty;
        Num = "0";
        PayType = 0;
        // Resets to a matched mode value, so the play label shows that mode's name rather than the
        // previous row's text.
        PlayType = (byte)global::PlayType.YiJiaoLaiYou;
        Visible = false;
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
