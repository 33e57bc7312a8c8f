/*
 * Drives one player profile card with two layouts: a lobby layout filled from the values passed to
 * ShowHallInfo, and an in-game layout that ShowGameInfo reads from Desk.Players by seat index.
 * Awake publishes the instance, caches each child widget by path and hides the card, so callers
 * reach it through Instance. ShowGameInfo records the seat in showIndex, and the voice button and
 * the tool items later use it to pick the target player. Tapping the mask or calling
 * HidePlayerInfiUI stops coroutines, blanks the text labels and hides the card.
 */
using System;
using UnityEngine;
using YunvaIM;

public class UIPlayerInfoCard : MonoBehaviour
{
    public static UIPlayerInfoCard Instance { get; private set; }
    /// <summary>
    /// Seat index of the player shown in the game layout; 0xFF (255) means no seat has been shown
    /// yet, and only BtnVoiceOnClick checks for it.
    /// </summary>
    private byte showIndex = 0xFF;

    private GameObject maskGo;
    //hall
    private GameObject HallCard;
    private UITexture HallavatarSprite;
    private UISprite HallsexSprite;
    private UILabel HallnameLabel;
    private UILabel HallAdressLabel;
    private UILabel HalljushuLabel;
    private UISprite HallStartsSprite;
    private UILabel HallidLabel;
    private UILabel HallipLabel;
    private UILabel HallregisterLabel;
    private UILabel HallStartsTips;
    //game
    private GameObject GameCard;
    private UITexture GameavatarSprite;
    private UISprite GamesexSprite;
    private UILabel GamenameLabel;
    private UILabel GameAdressLabel;
    private UILabel GamejushuLabel;
    private UISprite GameStartsSprite;
    private UILabel GameidLabel;
    private UILabel GameipLabel;
    private UILabel GameregisterLabel;
    private UIScrollView toolUiScrollView;
    private GameObject GameBtnVoice;
    private GameObject GameVoiceMask;
    private UILabel GameStartsTips;
    private GameObject toolMask;


    void Awake()
    {
        Instance = this;
        Init();
        // The card is deactivated only after Init has cached the children, so it starts hidden but
        // its references are ready for the first Show call.
        gameObject.SetActive(false);
    }

    void Init()
    {
        // Each lookup assumes the child exists at that exact path; if a child is missing, Find
        // returns null and the member access that follows throws.
        maskGo = transform.Find("Mask").gameObject;
        //hall
        HallCard = transform.Find("HallUI").gameObject;
        HallavatarSprite = transform.Find("HallUI/Avatar").GetComponent<UITexture>();
        HallsexSprite = transform.Find("HallUI/Sex").GetComponent<UISprite>();
        HallnameLabel = transform.Find("HallUI/Sex/Name").GetComponent<UILabel>();
        HallAdressLabel = transform.Find("HallUI/labAdress").GetComponent<UILabel>();
        HalljushuLabel = transform.Find("HallUI/labJuShu").GetComponent<UILabel>();
        HallidLabel = transform.Find("HallUI/labID").GetComponent<UILabel>();
        HallipLabel = transform.Find("HallUI/labIP").GetComponent<UILabel>();
        HallregisterLabel = transform.Find("HallUI/labRegister").GetComponent<UILabel>();
        HallStartsSprite = transform.Find("HallUI/starts").GetComponent<UISprite>();
        HallStartsTips  = transform.Find("HallUI/starts/tip").GetComponent<UILabel>();
        GameCard = transform.Find("GameUI").gameObject;
        GameavatarSprite = transform.Find("GameUI/Avatar").GetComponent<UITexture>();
        GameStartsSprite = transform.Find("GameUI/starts").GetComponent<UISprite>();
        GameStartsTips = transform.Find("GameUI/starts/tip").GetComponent<UILabel>();

        GamesexSprite = transform.Find("GameUI/Sex").GetComponent<UISprite>();
        GamenameLabel = transform.Find("GameUI/Sex/Name").GetComponent<UILabel>();
        GameAdressLabel = transform.Find("GameUI/labAdress").GetComponent<UILabel>();
        GamejushuLabel = transform.Find("GameUI/labJuShu").GetComponent<UILabel>();
        GameidLabel = transform.Find("GameUI/labID").GetComponent<UILabel>();
        GameipLabel = transform.Find("GameUI/labIP").GetComponent<UILabel>();
        GameregisterLabel = transform.Find("GameUI/labRegister").GetComponent<UILabel>();
        GameBtnVoice = transform.Find("GameUI/lababg/btn").gameObject;
        GameVoiceMask = transform.Find("GameUI/lababg/gray").gameObject;
        toolUiScrollView =  transform.Find("GameUI/ScrollView").GetComponent<UIScrollView>();
        toolMask = transform.Find("GameUI/ScrollView/gray").gameObject;
        toolMask.SetActive(false);


        HallCard.SetActive(true);
        GameVoiceMask.SetActive(false);
        GameCard.SetActive(false);

        UIEventListener.Get(maskGo).onClick = OnClick;
        UIEventListener.Get(GameBtnVoice).onClick = BtnVoiceOnClick;
        // Binds the seven scroll items named Item1 to Item7; OnClickTools reads the tool id back
        // from that numeric suffix.
        for (int i = 0; i < 7; i++)
        {
            GameObject go = GameCard.transform.FindChild("ScrollView/Item" + (i + 1)).gameObject;
            UIEventListener.Get(go).onClick = OnClickTools;

        }
    }

    /// <summary>
    /// Clears only the text labels; sprites, avatars and masks keep their last values until the
    /// next Show call overwrites them.
    /// </summary>
    void InitUserInfo()
    {
        HallnameLabel.text = string.Empty;
        HallAdressLabel.text =  string.Empty;
        HalljushuLabel.text = string.Empty;
        HallidLabel.text = string.Empty;
        HallipLabel.text =  string.Empty;
        HallregisterLabel.text = string.Empty;
        HallStartsTips.text = string.Empty;

        GamenameLabel.text = string.Empty;
        GameAdressLabel.text = string.Empty;
        GamejushuLabel.text = string.Empty;
        GameidLabel.text = string.Empty;
        GameipLabel.text = string.Empty;
        GameregisterLabel.text = string.Empty;
        GameStartsTips.text = string.Empty;
    }

    public void HidePlayerInfiUI()
    {
        StopAllCoroutines();
        InitUserInfo();
        this.gameObject.SetActive(false);
    }

    void BtnVoiceOnClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();

        // 255 is the unset value of showIndex, so no voice plays before ShowGameInfo has chosen a
        // seat.
        if (showIndex == 255) 
            return;
        int uid = Desk.Players[showIndex].Uid;
        string voicePath = UIVoice.Instance.GetPlayerVoicePath(uid);
        string voiceUrl = UIVoice.Instance.GetPlayVoicesUrl(uid);
        // When this player has no recorded voice URL, nothing is paused and the card stays open.
        if (string.IsNullOrEmpty(voiceUrl))
            return;
        // Other voice is paused during playback, and the 11 second Invoke resumes it as a
        // fallback; the CancelInvoke before it keeps repeated taps from stacking timers.
        UIVoice.Instance.Pause();
        CancelInvoke("ResumeVoice");
        Invoke("ResumeVoice",11);
        gameObject.SetActive(false);
        // The playback callback cancels the fallback timer and resumes at once, so the timed
        // ResumeVoice fires only if the callback has not arrived within 11 seconds.
        YunVaImSDK.instance.RecordStartPlayRequest(voicePath, voiceUrl, voicePath, resp =>
        {
            CancelInvoke("ResumeVoice");
            UIVoice.Instance.Resume();
        });
    }

    /// <summary>
    /// This is the target of the delayed Invoke by name; renaming it breaks the string-based Invoke
    /// and CancelInvoke calls.
    /// </summary>
    void ResumeVoice()
    {
        UIVoice.Instance.Resume();
    }
    void OnClick(GameObject go)
    {
        if (go == maskGo)
        {
            StopAllCoroutines();
            InitUserInfo();
            this.gameObject.SetActive(false);
        }
    }

    void OnClickTools(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        // Item names are "Item" plus a number, so skipping four characters leaves the tool id:
        // "Item3" gives 3. A name without a numeric suffix makes Parse throw.
        int toolId = Int32.Parse(go.name.Substring(4));
        Debug.Log("showIndex : " + showIndex + " ,toolId = " + toolId);
        // Sends a buy-tool request aimed at the player in the recorded seat, passing that player's
        // Uid and Siteid.
        MessageLogic.SendMsg_3_10(
            (byte)MsgType.Send_Buy_Tool_Message__None,
            (byte)SendBuyToolMesOpt.SEND_BUY_TOOL_MES_OPT__ALL_SEND_BUY_TOOL_REQ,
            toolId,
            Desk.Players[showIndex].Uid,
            Desk.Players[showIndex].Siteid,
            string.Empty);
        StopAllCoroutines();
        this.gameObject.SetActive(false);
    }

    public void ShowHallInfo(int uid, string nick, int sex, string ip, string adress, Int64 jushu, int chatlevel, string registtime)
    {
        HallCard.SetActive(true);
        GameCard.SetActive(false);
        gameObject.SetActive(true);


        HallAdressLabel.text = adress;
        // Counts of 2000 or more are capped and shown with a plus: 3450 becomes "2000+", while
        // 1999 stays "1999".
        if (jushu >= 2000)
        {
            jushu = 2000;
            HalljushuLabel.text = string.Format("{0}+", jushu);
        }
        else
        {
            HalljushuLabel.text = jushu.ToString();
        }
        HallregisterLabel.text = registtime;
        HallidLabel.text = uid.ToString();
        HallipLabel.text = ip;
        HallnameLabel.text = nick;
        // A sex value of 2 or above picks one sprite; 0, 1 and negative values pick the other.
        HallsexSprite.spriteName = sex >= 2 ? "img_nv" : "img_nan";
        ImageDownloader.Get(gameObject).DownloadAvatar(uid, HallavatarSprite);
        // A negative chatlevel swaps the icon and shows a tip wrapped in NGUI red color markup;
        // zero or above shows the normal icon and no tip.
        HallStartsSprite.spriteName = chatlevel >= 0 ? "icon_wuxing1" : "icon_yitousu";
        HallStartsTips.text = chatlevel >= 0 ? string.Empty : "[ff0000ff](极差)[-]";
    }

    public void ShowGameInfo(byte index)
    {
        showIndex = index;
        // For observers and replays both gray masks are shown; otherwise they are shown only for
        // seat index 0.
        if (Desk.Me.IsOb || ReplayCtrl.Self.IsReplay)
        {
            GameVoiceMask.SetActive(true);
            toolMask.SetActive(true);
        }
        else
        {
            GameVoiceMask.SetActive(index == 0);
            toolMask.SetActive(index == 0);
        }
        GameCard.SetActive(true);
        HallCard.SetActive(false);
        // The avatar is reset to the default texture first, so the previous player's picture does
        // not stay visible while the download for this uid runs.
        GameavatarSprite.mainTexture = ImageDownloader.DefaultAvatar;
        gameObject.SetActive(true);
        toolUiScrollView.ResetPosition();
        int uid = Desk.Players[index].Uid;
        string nick = Desk.Players[index].Nick;
        byte sex = Desk.Players[index].Usex;
        // Total games is wins plus losses, capped at 2000 below in the same way as in
        // ShowHallInfo.
        Int64 jushu = Desk.Players[index].GameWinNum + Desk.Players[index].GameLoseNum;
        string registtime = GameSDK.GetNoralTime(Desk.Players[index].RegisterTime.ToString()).ToString("yyyy/MM/dd");

        string loginCity = Desk.Players[index].LoginCity;
        // An empty city, or any value that contains the text "null", is replaced by a placeholder.
        if (string.IsNullOrEmpty(loginCity) || loginCity.Contains("null"))
        {
            loginCity = "无法获取";
        }
        GameAdressLabel.text = loginCity;
        // Address, game count, registration date, IP and star icon are hidden during replay; id,
        // name, sex and avatar stay visible.
        GameAdressLabel.gameObject.SetActive(!ReplayCtrl.Self.IsReplay);
        if (jushu >= 2000)
        {
            jushu = 2000;
            GamejushuLabel.text = string.Format("{0}+", jushu);
        }
        else
        {
            GamejushuLabel.text = jushu.ToString();
        }
        GamejushuLabel.gameObject.SetActive(!ReplayCtrl.Self.IsReplay);
        GameregisterLabel.text = registtime;
        GameregisterLabel.gameObject.SetActive(!ReplayCtrl.Self.IsReplay);
        GameidLabel.text = uid.ToString();
        GamenameLabel.text = nick;
        GamesexSprite.spriteName = sex >= 2 ? "img_nv" : "img_nan";
        ImageDownloader.Get(gameObject).DownloadAvatar(uid, GameavatarSprite);
        uint addressIp = Desk.Players[index].addressIP;
        Debug.Log("ShowGameInfo:index="+index+",addressIp="+addressIp);
        string playerIp = "未知";
        // The uint is parsed from its decimal string, and any parse exception leaves the
        // placeholder text in place.
        try
        {
            playerIp = System.Net.IPAddress.Parse(addressIp.ToString()).ToString();
        }
        catch (System.Exception)
        {
            playerIp = "未知";
        }
        GameipLabel.text = playerIp;
        GameipLabel.gameObject.SetActive(!ReplayCtrl.Self.IsReplay);
        // Same rule as in ShowHallInfo: a negative chatLevel shows the red tip and the alternate
        // icon.
        GameStartsTips.text = Desk.Players[index].chatLevel >= 0 ? string.Empty : "[ff0000ff](极差)[-]";
        GameStartsSprite.spriteName = Desk.Players[index].chatLevel >= 0 ? "icon_wuxing1" : "icon_yitousu";
        GameStartsSprite.gameObject.SetActive(!ReplayCtrl.Self.IsReplay);
    }
}
