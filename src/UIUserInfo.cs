/*
 * Drives four on-screen seat panels: Awake looks up each panel's child objects once and stores
 * them in parallel arrays indexed by screen slot, and later calls show, hide or refresh those
 * slots from Desk.Players data. Player indices from the game are turned into slots through
 * ReplayChangeView.Self.GetChangeViewPlayerId before the arrays are touched, and clicks go the
 * other way through GetSevByChangId when observing. The first Awake publishes the instance through
 * the static Self. Head images come from ImageDownloader's cache or from a download coroutine, and
 * Init stops those coroutines before hiding every seat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIUserInfo : MonoBehaviour {
    /// <summary>
    /// Only the first instance claims Self. Lookups run here, so the arrays are filled before any
    /// Start, including this one, hides or shows a slot.
    /// </summary>
    void Awake() {
        if (self == null) {
            self = this;
        }
        for (int i = 0; i < 4; i++) {
            initUserTran(i);
        }
    }



    /// <summary>
    /// HideUser maps each player index through ReplayChangeView, so ReplayChangeView.Self must
    /// exist by now. Listener k is bound to slot k's bg object, so a click reports a slot, not a
    /// player index.
    /// </summary>
    void Start() {
        for (byte i = 0; i < 4; i++) {
            HideUser(i);
        }
        UIEventListener.Get(BtnUserInfo[0]).onClick = OnClickUser0;
        UIEventListener.Get(BtnUserInfo[1]).onClick = OnClickUser1;
        UIEventListener.Get(BtnUserInfo[2]).onClick = OnClickUser2;
        UIEventListener.Get(BtnUserInfo[3]).onClick = OnClickUser3;
    }


    /// <summary>
    /// Expects a child "user{index}" holding "bg" (with name, coin, head, zhuang, Sign) and
    /// "light"; a missing child throws at its lookup. The bg object supplies the sprite, the
    /// collider and the click target. It ends in the same hidden state HideUser gives, but
    /// addresses the slot directly with no player mapping.
    /// </summary>
    void initUserTran(int index) {
        userObj[index] = transform.FindChild("user" + index).gameObject;
        Transform tmpBg = transform.FindChild("user" + index + "/" + "bg");
        userBgSprites[index] = tmpBg.GetComponent<UISprite>();
        userNames[index] = tmpBg.FindChild("name").GetComponent<UILabel>();
        userCoins[index] = tmpBg.FindChild("coin").GetComponent<UILabel>();
        userHead[index] = tmpBg.FindChild("head").GetComponent<UITexture>();
        enableCollider[index] = transform.FindChild("user" + index + "/" + "bg").GetComponent<Collider>();
        userZhuang[index] = tmpBg.FindChild("zhuang").gameObject;
        BtnUserInfo[index] = transform.FindChild("user" + index + "/" + "bg").gameObject;
        userBgLight[index] = transform.FindChild("user" + index + "/" + "light").gameObject;
        userlightSprites[index] = transform.FindChild("user" + index + "/" + "light").GetComponent<UISprite>();
        userSign[index] = transform.FindChild("user" + index + "/" + "bg/Sign").gameObject;
        userlightSprites[index].spriteName = "light_blue";
        userBgSprites[index].spriteName = "bg_g_uinfo";
        userSign[index].SetActive(false);
        userBgLight[index].SetActive(false);
        userZhuang[index].SetActive(false);
        userNames[index].enabled = false;
        userCoins[index].enabled = false;
        enableCollider[index].enabled = false;
        userObj[index].SetActive(false);
    }

    /// <summary>
    /// StopAllCoroutines also cancels pending head downloads, so a late download cannot overwrite a
    /// head after this reset.
    /// </summary>
    public void Init() {
        StopAllCoroutines();
        HideBgLight();
        for (int i = 0; i < 4; i++) {
            HideUser((byte)i);
        }
    }

    public void HideBgLight() {
        for (int i = 0; i < userBgLight.Length; i++) {
            userBgLight[i].SetActive(false);
        }
    }

    /// <summary>
    /// playerIndex is used as a slot unless observing, where it is translated first. Exactly one
    /// light ends up on, or none if the index falls outside 0–3.
    /// </summary>
    public void ShowBgLight(int playerIndex) {
        int index = playerIndex;
        if (Desk.Me.IsOb) {
            index = ReplayChangeView.Self.GetChangeViewPlayerId((byte)playerIndex);
        }

        for (int i = 0; i < userBgLight.Length; i++) {
            if (i == index) {
                userBgLight[i].SetActive(true);
            } else {
                userBgLight[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// idx is used directly as a slot, with no player mapping.
    /// </summary>
    public void ShowExpression(int idx, int i) {
        UIExpression.Get(userHead[idx].gameObject).Show(idx, i);
    }

    public Vector3 GetUserPos(int idx) {
        return userHead[idx].transform.position;
    }

    /// <summary>
    /// Receives the clicked slot; when observing it is turned into a player index with
    /// GetSevByChangId before the info card opens.
    /// </summary>
    private void ShowFrm(byte playerIndex) {
        byte idx = playerIndex;
        if (Desk.Me.IsOb) {
            idx = ReplayChangeView.Self.GetSevByChangId(playerIndex);
        }
        UIPlayerInfoCard.Instance.ShowGameInfo(idx);
    }

    public void ShowZhuangIcon(byte zhuangIdx) {
        // 255 means no dealer; then nothing changes, and any icon already shown stays visible.
        if (zhuangIdx != 255) {
            HideZhuangIcon();
            byte idx = zhuangIdx;
            if (Desk.Me.IsOb) {
                idx = ReplayChangeView.Self.GetChangeViewPlayerId(zhuangIdx);
            }
            userZhuang[idx].SetActive(true);
        }
    }

    public void HideZhuangIcon() {
        for (int i = 0; i < 4; i++) {
            userZhuang[i].SetActive(false);
        }
    }

    /// <summary>
    /// Clears texts and resets heads to the default image but leaves labels, colliders, lights,
    /// sign and dealer icons as they were, unlike HideUser.
    /// </summary>
    public void ResetUserInfoUI() {
        for (int i = 0; i < 4; i++) {
            userObj[i].SetActive(false);
            userNames[i].text = string.Empty;
            userCoins[i].text = string.Empty;
            userHead[i].mainTexture = Resources.Load<Texture2D>("Head/hp_default");
        }
    }

    private UISprite[] userBgSprites = new UISprite[4];
    private UISprite[] userlightSprites = new UISprite[4];
    private UILabel[] userNames = new UILabel[4];
    private UILabel[] userCoins = new UILabel[4];
    private UITexture[] userHead = new UITexture[4];
    private GameObject[] userZhuang = new GameObject[4];
    private GameObject[] userSign = new GameObject[4];
    /// <summary>
    /// Indexed by player index, not slot; -1 marks a player with no recorded value.
    /// </summary>
    private long[] CoinsGameEnd = new long[4];

    private GameObject[] BtnUserInfo = new GameObject[4];
    private GameObject[] userObj = new GameObject[4];

    private Collider[] enableCollider = new Collider[4];
    private GameObject[] userBgLight = new GameObject[4];

    /// <summary>
    /// Always maps through GetChangeViewPlayerId, unlike ShowBgLight, which maps only when
    /// observing. A negative chatLevel picks the "2" sprites and shows Sign, e.g. chatLevel -1
    /// gives light_blue2, bg_g_uinfo2 and a visible sign; in replay both sprites and the sign are
    /// forced back to normal.
    /// </summary>
    public void ShowUserInfo(byte playerIdx, bool needAni = true) {
        if (playerIdx == 255) { return; }
        byte idx = ReplayChangeView.Self.GetChangeViewPlayerId(playerIdx);
        userlightSprites[idx].spriteName = Desk.Players[playerIdx].chatLevel >= 0 ? "light_blue" : "light_blue2";
        userBgSprites[idx].spriteName = Desk.Players[playerIdx].chatLevel >= 0 ? "bg_g_uinfo" : "bg_g_uinfo2";
        userObj[idx].SetActive(true);
        userNames[idx].text = GameSDK.GetShortNick(Desk.Players[playerIdx].Nick, 6);
        userCoins[idx].text = GameSDK.ToDecimal(Desk.Players[playerIdx].m_Coin0);
        userSign[idx].SetActive(Desk.Players[playerIdx].chatLevel < 0);
        if (ReplayCtrl.Self.IsReplay) {
            userlightSprites[idx].spriteName = "light_blue";
            userBgSprites[idx].spriteName = "bg_g_uinfo";
            userSign[idx].SetActive(false);
        }
        // The URL is built from the player's uid; on a cache hit the texture is set at once,
        // otherwise the current head stays until the coroutine finishes.
        string url = string.Format(GameConfig.URL_WECHAT_HEAD, Desk.Players[playerIdx].m_Uid);
        Texture2D tex = ImageDownloader.GetTexture(url);
        if (null != tex) {
            userHead[idx].mainTexture = tex;
        } else {
            StartCoroutine(CreateDownload(url, userHead[idx]));
        }

        userNames[idx].enabled = true;
        userCoins[idx].enabled = true;
        enableCollider[idx].enabled = true;
    }

    /// <summary>
    /// An observer gets a full rebuild of all four seats plus the dealer icon; otherwise only the
    /// names and coins of enabled players are rewritten in their mapped slots, without changing
    /// what is visible.
    /// </summary>
    public void ShowChangeviewUserInfo(byte nowPlayerId) {
        if (Desk.Me.IsOb) {
            ShowUserInfoObChangeView(nowPlayerId);
            ShowZhuangIcon(GameRun.Self.ZhuangIndex);
        } else {
            for (int i = 0; i < 4; i++) {
                if (Desk.Players[i].Enable) {
                    int idx = ReplayChangeView.Self.GetChangeViewPlayerId((byte)i);
                    userNames[idx].text = GameSDK.GetShortNick(Desk.Players[i].Nick, 6);
                    userCoins[idx].text = GameSDK.ToDecimal(Desk.Players[i].m_Coin0);
                }
            }
        }
    }

    private IEnumerator CreateDownload(string url, UITexture imgTexture) {
        // The random query value changes the request URL on every attempt, but the texture is
        // cached under the plain url so later ImageDownloader.GetTexture(url) calls find it. Any
        // error falls back to the default head.
        WWW www = new WWW(url + "?t=" + Random.Range(0, 100000));
        yield return www;
        if (www.error == null) {
            imgTexture.mainTexture = www.texture;
            ImageDownloader.cacheTexture(url, www.texture);
        } else {
            imgTexture.mainTexture = Resources.Load<Texture2D>("Head/hp_default");
        }
    }

    public void ShowUserInfoObChangeView(byte nowPlayerId) {
        for (byte i = 0; i < 4; i++) {
            if (Desk.Players[i].Enable) {
                ShowUserInfo(i);
            } else {
                HideUser(i);
            }
        }

        // The turn light is updated only when someone is acting (not 255) and the desk state lies
        // in [Tou, JieSuanEnd). Each slot is mapped back to its player, and only slots of enabled
        // players are toggled, so disabled seats keep the light-off state HideUser just gave them.
        if (GameRun.Self && GameRun.Self.CurrChuIndex != 255 && GameRun.Self.CurrDeskState >= (byte)DeskState.Tou && GameRun.Self.CurrDeskState < (byte)DeskState.JieSuanEnd) {
            byte idx = ReplayChangeView.Self.GetChangeViewPlayerId(GameRun.Self.CurrChuIndex);
            for (int i = 0; i < userBgLight.Length; i++) {
                if (Desk.Players[ReplayChangeView.Self.GetSevByChangId(i)].Enable) {
                    if (i == idx) {
                        userBgLight[i].SetActive(true);
                    } else {
                        userBgLight[i].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Slot equals player index unless replaying or observing. coinType 0 updates m_Coin0 and 1
    /// updates m_Coin1; any other type changes neither data nor label. The label gets
    /// coin.ToString(), while ShowUserInfo formats with GameSDK.ToDecimal.
    /// </summary>
    public void RefreshCoinInfo(byte playerIdx, long coin) {
        int idx = playerIdx;
        if (ReplayCtrl.Self.IsReplay || Desk.Me.IsOb) {
            idx = ReplayChangeView.Self.GetChangeViewPlayerId(playerIdx);
        }
        switch (Room.currRoomInfo.coinType) {
            case 0:
                Desk.Players[playerIdx].m_Coin0 = coin;
                userCoins[idx].text = coin.ToString();
                break;
            case 1:
                Desk.Players[playerIdx].m_Coin1 = coin;
                userCoins[idx].text = coin.ToString();
                break;
            default:
                break;
        }
    }

    public void showReplay(string name, string coin, int exLevel, byte nowplayerId) {
    }

    public void HideUser(byte playerIdx) {
        // 255 is ignored; otherwise the mapped slot gets the same reset initUserTran applies at
        // startup.
        if (playerIdx == 255) { return; }
        byte idx = ReplayChangeView.Self.GetChangeViewPlayerId(playerIdx);
        userlightSprites[idx].spriteName = "light_blue";
        userBgSprites[idx].spriteName = "bg_g_uinfo";
        userSign[idx].SetActive(false);
        userBgLight[idx].SetActive(false);
        userZhuang[idx].SetActive(false);
        userNames[idx].enabled = false;
        userCoins[idx].enabled = false;
        enableCollider[idx].enabled = false;
        userObj[idx].SetActive(false);
    }

    public void HideAllUser() {
        for (int i = 0; i < 4; i++) {
            HideUser((byte)i);
        }
    }

    /// <summary>
    /// Each handler is fixed to one slot and passes that slot number to ShowFrm.
    /// </summary>
    private void OnClickUser0(GameObject go) {
        SoundHelper.Self.PlayButtonVolume();
        ShowFrm(0);
    }

    private void OnClickUser1(GameObject go) {
        SoundHelper.Self.PlayButtonVolume();
        ShowFrm(1);
    }

    private void OnClickUser2(GameObject go) {
        SoundHelper.Self.PlayButtonVolume();
        ShowFrm(2);
    }

    private void OnClickUser3(GameObject go) {
        SoundHelper.Self.PlayButtonVolume();
        ShowFrm(3);
    }

    /// <summary>
    /// Every entry starts at -1. Under playMj_2 odd indices are skipped, so with four enabled
    /// players only entries 0 and 2 receive coins of the room's coin type and 1 and 3 stay -1.
    /// </summary>
    public void SetUserInfoBeforeReplay() {
        for (int i = 0; i < 4; i++) {
            CoinsGameEnd[i] = -1;
            if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2 && i % 2 != 0) {
                continue;
            }
            if (Desk.Players[i].Enable) {
                CoinsGameEnd[i] = Desk.Players[i].GetCoin(Room.currRoomInfo.coinType);
            }
        }
    }

    public void SetUserInfoExitInReplay(byte playindex) {
        // Resets that player's recorded value to -1, the same marker used for absent seats above.
        CoinsGameEnd[playindex] = -1;
    }

    /// <summary>
    /// Null until the first Awake runs.
    /// </summary>
    private static UIUserInfo self;

    public static UIUserInfo Self {
        get { return self; }
    }

}
