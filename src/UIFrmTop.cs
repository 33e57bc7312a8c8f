/*
 * Drives the table's top bar: a menu button that opens a popup holding the disband, settings and
 * quit buttons, plus a mask that closes that popup. Awake caches each child by path, wires the
 * click handlers and starts the bar hidden, so other code must call ShowUI(true) before the bar
 * appears. Other code calls the *State methods at stand-up, replay and reconnect to enable or grey
 * out disband and quit. Each of those methods pairs a BoxCollider toggle with label and sprite
 * colours from the four Color32 fields. The popup handlers toggle menuPanel and keep the arrow
 * sprite turned 180 degrees while it is open.
 */
using UnityEngine;

/// <summary>
/// 牌桌顶部UI
/// </summary>
public class UIFrmTop : MonoBehaviour
{
    /// <summary>
    /// Label colour for an enabled button; labDisanble below is the dimmed label colour used
    /// whenever that button's collider is off.
    /// </summary>
    Color32 labNormal = new Color32(0xff, 0xe4, 0xae, 0xff);
    Color32 labDisanble = new Color32(0x6E, 0x64, 0x50, 0xff);
    /// <summary>
    /// Sprite tints: SpNormal leaves the sprite untinted and SpDisanble greys it. They are always
    /// set together with the matching label colour.
    /// </summary>
    Color32 SpDisanble = new Color32(0x81, 0x81, 0x81, 0xff);
    Color32 SpNormal = new Color32(0xff, 0xff, 0xff, 0xff);

    /// <summary>
    /// Catches clicks inside the popup; clicking it closes the popup instead of toggling it.
    /// </summary>
    GameObject mask = null;

    GameObject menuPanel = null;
    GameObject btnMenu = null;
    GameObject btnDisband = null;
    GameObject btnSet = null;
    UILabel btnDisbandlab = null;
    UISprite btnDisbandSprite = null;
    GameObject btnReturnHall = null;
    UILabel btnReturnLlab = null;
    UISprite btnReturnSprite = null;

    /// <summary>
    /// Arrow on the menu button, rotated to 180 while menuPanel is open and back to 0 when it
    /// closes.
    /// </summary>
    Transform MenuSpriteTran = null;

    static UIFrmTop self = null;
    public static UIFrmTop Self { get { return self; } }


    void Awake()
    {
        // Only the first instance becomes Self; a later one still wires its own buttons but cannot
        // be reached through Self.
        if (self == null)
        {
            self = this;
        }

        // These paths must match the prefab hierarchy; FindChild returns null for a missing child,
        // and the .gameObject access then throws.
        mask = transform.FindChild("root/menuPopup/Mask").gameObject;
        btnMenu = transform.FindChild("root/btnMenu").gameObject;
        MenuSpriteTran = transform.FindChild("root/btnMenu/Sprite").transform;
        menuPanel = transform.FindChild("root/menuPopup").gameObject;
        btnDisband = transform.FindChild("root/menuPopup/btnDisband").gameObject;
        btnSet = transform.FindChild("root/menuPopup/btnSetting").gameObject;
        btnReturnHall = transform.FindChild("root/menuPopup/btnQuit").gameObject;

        btnDisbandlab = transform.FindChild("root/menuPopup/btnDisband/back").GetComponent<UILabel>();
        btnReturnLlab = transform.FindChild("root/menuPopup/btnQuit/back").GetComponent<UILabel>();

        btnReturnSprite = transform.FindChild("root/menuPopup/btnQuit").GetComponent<UISprite>();
        btnDisbandSprite = transform.FindChild("root/menuPopup/btnDisband").GetComponent<UISprite>();

        UIEventListener.Get(btnMenu).onClick = btnMenu_OnClick;
        UIEventListener.Get(btnDisband).onClick = BtnDisbandClick;
        UIEventListener.Get(btnSet).onClick = btnSet_OnClick;
        UIEventListener.Get(btnReturnHall).onClick = ReturnHall_Clik;
        UIEventListener.Get(mask).onClick = Mask_OnClick;


        // ShowUI reads Room.currRoomInfo, so the match flag is already evaluated while this
        // component wakes.
        ShowUI(false);
        menuPanel.SetActive(false);
    }

    /// <summary>
    /// 显示牌桌顶部UI
    /// </summary>
    /// <param name="isShow"></param>
    public void ShowUI(bool isShow)
    {
        // Hiding the bar also closes the popup, so it does not come back already expanded the next
        // time the bar is shown.
        if (!isShow)
        {
            menuPanel.SetActive(false);
        }

        gameObject.SetActive(isShow);

        // Match rooms (IsInMatch == 1) get the match-quit label and no disband button. They also
        // move settings up to y -276.5 to fill the gap that disband leaves. Other rooms keep
        // settings at y -385.
        btnReturnLlab.text = Room.currRoomInfo.IsInMatch == 1 ? "退出比赛" : "离开房间";
        btnDisband.SetActive(Room.currRoomInfo.IsInMatch != 1);
        btnSet.transform.localPosition = (Room.currRoomInfo.IsInMatch == 1) ? new Vector3(-177, -276.5f, 0) : new Vector3(-177, -385, 0);

    }

    /// <summary>
    /// 站起旁观后状态重置
    /// </summary>
    public void BtnReturnClickState()
    {
        // Quit is clickable only while the local player is an observer (Desk.Me.IsOb); seated
        // players see it greyed out and blocked.
        btnReturnHall.GetComponent<BoxCollider>().enabled = Desk.Me.IsOb;
        if (Desk.Me.IsOb)
        {
            btnReturnLlab.color = labNormal;
            btnReturnSprite.color = SpNormal;
        }
        else
        {
            btnReturnLlab.color = labDisanble;
            btnReturnSprite.color = SpDisanble;
        }
    }
    /// <summary>
    /// 站起旁观 状态重置
    /// </summary>
    public void BtnDisbandClickState()
    {
        Debug.Log("GameRun.Self.CurrDeskState : " + GameRun.Self.CurrDeskState + " ,GameRun.Self.GameJuShu : " + GameRun.Self.GameJuShu);
        // The label offers a direct table disband before any round has been counted (GameJuShu <=
        // 0) and a disband request after that.
        btnDisbandlab.text = (GameRun.Self.GameJuShu <= 0 ? "解散牌桌" : "申请解散");
        // Once the desk state reaches DeskState.Tou or a round count is set, every seated player
        // may use disband and only observers are blocked. Before that, only the desk owner may use
        // it. Example: state below Tou, GameJuShu 0 and a non-owner gives a disabled, greyed
        // button.
        if (GameRun.Self.CurrDeskState >= (int)DeskState.Tou || GameRun.Self.GameJuShu != 0)
        {
            if (Desk.Me.IsOb)
            {
                btnDisband.GetComponent<BoxCollider>().enabled = false;
                btnDisbandlab.color = labDisanble;
                btnDisbandSprite.color = SpDisanble;
            }
            else
            {
                btnDisband.GetComponent<BoxCollider>().enabled = true;
                btnDisbandlab.color = labNormal;
                btnDisbandSprite.color = SpNormal;
            }
        }
        else
        {
            btnDisband.GetComponent<BoxCollider>().enabled = MessageLogic.IsDeskOwner;
            if (MessageLogic.IsDeskOwner)
            {
                btnDisbandlab.color = labNormal;
                btnDisbandSprite.color = SpNormal;
            }
            else
            {
                btnDisbandlab.color = labDisanble;
                btnDisbandSprite.color = SpDisanble;
            }
        }
    }

    /// <summary>
    /// 重置 战绩里 按钮状态
    /// </summary>
    public void ReplaySetBtnState()
    {
        // Replay viewing: quit stays usable so the viewer can leave the replay, while disband is
        // always blocked.
        btnReturnHall.GetComponent<BoxCollider>().enabled = true;
        btnReturnLlab.color = labNormal;
        btnReturnSprite.color = SpNormal;

        btnDisband.GetComponent<BoxCollider>().enabled = false;
        btnDisbandlab.color = labDisanble;
        btnDisbandSprite.color = SpDisanble;
    }

    /// <summary>
    /// 重连后设置按钮状态
    /// </summary>
    public void RecSetBtnState()
    {
        // A match enables both buttons through SetBtnState(true). The normal-room branch enables
        // disband only for the owner and always enables quit.
        if (Room.currRoomInfo.IsInMatch == 1)//比赛场
        {
            SetBtnState(true);
        }
        else//普通场
        {

            // Set before the owner check, so non-owners keep the request text while owners are
            // switched to the direct disband text.
            btnDisbandlab.text = "申请解散";
            btnDisband.GetComponent<BoxCollider>().enabled = MessageLogic.IsDeskOwner;
            if (MessageLogic.IsDeskOwner)
            {
                btnDisbandlab.text = "解散牌桌";
                btnDisbandlab.color = labNormal;
                btnDisbandSprite.color = SpNormal;
            }
            else
            {
                btnDisbandlab.color = labDisanble;
                btnDisbandSprite.color = SpDisanble;
            }


            btnReturnHall.GetComponent<BoxCollider>().enabled = true;
            btnReturnLlab.color = labNormal;
            btnReturnSprite.color = SpNormal;
        }
    }

    /// <summary>
    /// 设置按钮状态
    /// </summary>
    /// <param name="enable"></param>
    public void SetBtnState(bool enable = false)
    {
        // Applies one state to both menu buttons; calling it with no argument greys out and blocks
        // both.
        btnDisband.GetComponent<BoxCollider>().enabled = enable;
        btnDisbandlab.color = enable ? labNormal : labDisanble;
        btnDisbandSprite.color = enable ? SpNormal : SpDisanble;

        btnReturnHall.GetComponent<BoxCollider>().enabled = enable;
        btnReturnLlab.color = enable ? labNormal : labDisanble;
        btnReturnSprite.color = enable ? SpNormal : SpDisanble;
    }

    void BtnDisbandClick(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        // Uses the same pre-round test as BtnDisbandClickState: before state Tou with no rounds
        // counted, a confirm box appears and its confirm callback sends the disband. In every
        // other case the disband is sent at once.
        if (GameRun.Self.CurrDeskState < (int)DeskState.Tou && GameRun.Self.GameJuShu == 0)
        {
            string str1 = "[7D2F00FF]解散房间不扣元宝，是否确定解散?[-]";
            UIMsgInfo.ShowMsgBox(str1, null, delegate ()
            {
                MessageLogic.SendOffline_3_72();
            }, "icon_red1", "btn_green1", "取消", "确定", GameSDK.redColor, GameSDK.greenColor,true);
        }
        else
        {
            MessageLogic.SendOffline_3_72();
        }
        // The popup toggles right after the click even while a confirm box is open, and the arrow
        // follows its new state.
        menuPanel.SetActive(!menuPanel.activeSelf);
        MenuSpriteTran.localRotation = Quaternion.Euler(0, 0, !menuPanel.activeSelf ? 0 : 180);
    }

    void ReturnHall_Clik(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        menuPanel.SetActive(!menuPanel.activeSelf);
        MenuSpriteTran.localRotation = Quaternion.Euler(0, 0, !menuPanel.activeSelf ? 0 : 180);
        // In replay mode quitting only tears the replay down: it clears all four seat flags, hides
        // the replay UI and resets the game without sending any message.
        if (ReplayCtrl.Self.IsReplay)//战绩 观察
        {
            // Four entries, all false, one per seat.
            bool[] state = new bool[4];
            Desk.Update_deskPlayer(state);
            ReplayCtrl.Self.HideReplayUI();
            GameRun.Self.ResetAll();
            return;
        }
        // A match quit asks for confirmation that names the room, then sends SendMsg_2_204 with 2
        // and the match id.
        if (Room.currRoomInfo.IsInMatch == 1)//比赛场
        {
            string quitInfo = "[7D2F00FF]您即将退出\"[CC0000FF]" + Room.currRoomInfo.roomName + "[-]\"，退出比赛会退还本次报名费用。确认退出？[-]";
            UIMsgInfo.ShowMsgBox(quitInfo, null, delegate ()
            {
                MessageLogic.SendMsg_2_204(2, Room.currRoomInfo.matchId);
            }, "icon_red1", "btn_green1", "取消", "确定", GameSDK.redColor, GameSDK.greenColor,true);
        }
        else//普通场
        {
            // A seated player first sends SendMsg_4_1(false); observers skip it, and both then
            // send SendOffline_2_108.
            if (!Desk.Me.IsOb)
            {
                GameMsg.Self.SendMsg_4_1(false);
            }
            MessageLogic.SendOffline_2_108();
        }
    }
    private void Mask_OnClick(GameObject obj)
    {
        // Unlike the toggling handlers, this one always deactivates the popup, so the arrow always
        // ends at 0.
        menuPanel.gameObject.SetActive(false);
        MenuSpriteTran.localRotation = Quaternion.Euler(0, 0, !menuPanel.activeSelf ? 0 : 180);
    }
    private void btnMenu_OnClick(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        menuPanel.SetActive(!menuPanel.activeSelf);
        MenuSpriteTran.localRotation = Quaternion.Euler(0, 0, !menuPanel.activeSelf ? 0 : 180);
    }

    private void btnSet_OnClick(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        menuPanel.SetActive(!menuPanel.activeSelf);
        MenuSpriteTran.localRotation = Quaternion.Euler(0, 0, !menuPanel.activeSelf ? 0 : 180);
        // The popup closes before the settings UI opens, so both are never shown together from
        // this button.
        UISettings.Instance.ShowGameUI();
    }
}
