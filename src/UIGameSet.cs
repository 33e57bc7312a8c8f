/*
 * Runs the in-game settings panel: four on/off ToggleSliders and two groups of toggles that choose
 * the table colour and the tile colour. Start sets the sliders to defaults, subscribes to
 * MessageLogic.event_ValueChange and hides the panel. ShowSet then reloads every control from
 * PlayerPrefs before showing it. Slider changes arrive as ids through that event and are applied
 * there. Colour clicks save their index and notify MessageLogic directly. Per-player keys are
 * prefixed with Desk.Me.Uid, while the two sound keys have no prefix.
 */
using UnityEngine;

/// <summary>
/// 游戏设置UI
/// </summary>
public class UIGameSet : MonoBehaviour
{

    static UIGameSet self = null;//当前对象
    ToggleSlider ClickChuPai;//自动出牌
    ToggleSlider HuPaiShot;//胡牌截图
    ToggleSlider SoundEffectToggle;//音效
    ToggleSlider SoundBackgroundToggle;//背景音乐
    GameObject[] Item = new GameObject[3];

    /// <summary>
    /// 返回按钮
    /// </summary>
    GameObject btnClose;

    /// <summary>
    /// Replaced in Awake by the UIToggle children of DeskTran and MJTran; a toggle's position in
    /// each array is the colour index that is saved and sent.
    /// </summary>
    UIToggle[] deskColor = new UIToggle[4];
    UIToggle[] mJColor = new UIToggle[4];
    GameObject deskColorTran;
    GameObject mJColorTran;
    /// <summary>
    /// 当前对象
    /// </summary>
    public static UIGameSet Self { get { return self; } }


    void Awake()
    {
        if (self == null)
        {
            self = this;
        }

        ClickChuPai = transform.FindChild("AutoChupai").GetComponent<ToggleSlider>();
        HuPaiShot = transform.FindChild("Shot").GetComponent<ToggleSlider>();
        SoundEffectToggle = transform.FindChild("GameSoundEffect").GetComponent<ToggleSlider>();
        SoundBackgroundToggle = transform.FindChild("GameSoundBackground").GetComponent<ToggleSlider>();

        btnClose = transform.FindChild("btn_close").gameObject;
        UIEventListener.Get(btnClose).onClick = btnClose_OnClick;

        deskColorTran = transform.Find("DeskTran").gameObject;
        mJColorTran = transform.Find("MJTran").gameObject;

        deskColor = deskColorTran.GetComponentsInChildren<UIToggle>();
        mJColor = mJColorTran.GetComponentsInChildren<UIToggle>();
        // Each group needs at least four toggles or this loop goes out of range; toggles past the
        // fourth get no click handler.
        for (int i = 0; i < 4; i++)
        {
            UIEventListener.Get(deskColor[i].gameObject).onClick = ChangeDeskColor;
            UIEventListener.Get(mJColor[i].gameObject).onClick = ChangeMJColor;
        }
    }

    void Start()
    {

        // Defaults until saved values are read: auto play off; sound effects, music and screenshot
        // on.
        ClickChuPai.percent = 0;
        ClickChuPai.isOn = false;
        ClickChuPai.Sample();

        SoundEffectToggle.percent = 1;
        SoundEffectToggle.isOn = true;
        SoundEffectToggle.Sample();

        SoundBackgroundToggle.percent = 1;
        SoundBackgroundToggle.isOn = true;
        SoundBackgroundToggle.Sample();

        HuPaiShot.percent = 1;
        HuPaiShot.isOn = true;
        HuPaiShot.Sample();

        // Removed again in OnDestroy, so slider changes are still handled while the panel is
        // hidden.
        MessageLogic.event_ValueChange += MessageLogic_event_ValueChange;
        // Start runs only on the panel's first activation, so the subscription above exists only
        // after the panel has been active once.
        gameObject.SetActive(false);

    }

    /// <summary>
    /// 显示/关闭 UI
    /// </summary>
    public void ShowSet(bool bShow)
    {
        // Without Desk.Me the panel opens showing whatever the controls already hold.
        if (bShow && Desk.Me != null)
        {

            if (PlayerPrefs.HasKey(Desk.Me.Uid + "Desk"))
            {
                // The stored int is used as an index, so it must lie within deskColor;
                // ChangeDeskColor writes 0 to 3.
                deskColor[PlayerPrefs.GetInt(Desk.Me.Uid + "Desk")].value = true;
            }
            else
            {
                deskColor[0].value = true;
            }
            if (PlayerPrefs.HasKey(Desk.Me.Uid + "Pai"))
            {
                mJColor[PlayerPrefs.GetInt(Desk.Me.Uid + "Pai")].value = true;
            }
            else
            {
                mJColor[0].value = true;
            }
            if (PlayerPrefs.HasKey(Desk.Me.Uid + "ClickChuPai"))
            {
                // Only a stored 1 counts as on; any other value gives percent 0 and isOn false.
                ClickChuPai.percent = PlayerPrefs.GetInt(Desk.Me.Uid + "ClickChuPai") != 1 ? 0 : 1;
                ClickChuPai.isOn = PlayerPrefs.GetInt(Desk.Me.Uid + "ClickChuPai") == 1;
            }
            else
            {
                ClickChuPai.percent = 0;
                ClickChuPai.isOn = false;
            }
            // Sound keys have no Uid prefix, so every player on the device shares them; this class
            // reads them but never writes them.
            if (PlayerPrefs.HasKey("IsOptSoundOpen"))
            {
                SoundEffectToggle.percent = PlayerPrefs.GetInt("IsOptSoundOpen") != 1 ? 0 : 1;
                SoundEffectToggle.isOn = PlayerPrefs.GetInt("IsOptSoundOpen") == 1;
            }
            else
            {
                SoundEffectToggle.percent = 1;
                SoundEffectToggle.isOn = true;
            }
            if (PlayerPrefs.HasKey("IsBackSoundOpen"))
            {
                SoundBackgroundToggle.percent = PlayerPrefs.GetInt("IsBackSoundOpen") != 1 ? 0 : 1;
                SoundBackgroundToggle.isOn = PlayerPrefs.GetInt("IsBackSoundOpen") == 1;
            }
            else
            {
                SoundBackgroundToggle.percent = 1;
                SoundBackgroundToggle.isOn = true;
            }
            if (PlayerPrefs.HasKey(Desk.Me.Uid + "Shot"))
            {
                HuPaiShot.percent = PlayerPrefs.GetInt(Desk.Me.Uid + "Shot") != 1 ? 0 : 1;
                HuPaiShot.isOn = PlayerPrefs.GetInt(Desk.Me.Uid + "Shot") == 1;
            }
            else
            {
                HuPaiShot.percent = 1;
                HuPaiShot.isOn = true;
            }
        }
        gameObject.SetActive(bShow);
    }

    void OnDestroy()
    {
        MessageLogic.event_ValueChange -= MessageLogic_event_ValueChange;
    }


    /// <summary>
    /// Sound changes go to MessageLogic.OnGameSoundSet with volume 1 and are not saved here. Auto
    /// play and screenshot are saved under the player's Uid before MessageLogic is told. Ids
    /// outside 1 to 4 do nothing.
    /// </summary>
    private void MessageLogic_event_ValueChange(int id, bool val)
    {
        switch (id)
        {
            case 1://音效
                MessageLogic.OnGameSoundSet((int)GameMusicType.EFFECTMUSIC, val, 1f);
                SoundEffectToggle.PlayEffects();
                break;
            case 2://背景音乐
                MessageLogic.OnGameSoundSet((int)GameMusicType.BACKMUSIC, val, 1f);
                SoundBackgroundToggle.PlayEffects();
                break;
            case 3://自动出牌
                // Auto play is kept in MessageLogic.isClickChuPai as well as in PlayerPrefs,
                // stored as 1 for on and 0 for off to match what ShowSet reads.
                MessageLogic.isClickChuPai = val;
                PlayerPrefs.SetInt(Desk.Me.Uid + "ClickChuPai", !val ? 0 : 1);
                MessageLogic.OnChangeClickChuPai(val);
                ClickChuPai.PlayEffects();
                break;
            case 4://胡牌截图
                PlayerPrefs.SetInt(Desk.Me.Uid + "Shot", !val ? 0 : 1);
                MessageLogic.OnChangeShot(val);
                HuPaiShot.PlayEffects();
                break;
        }
    }

    private void ChangeDeskColor(GameObject go)
    {
        // The clicked object's index in deskColor is saved per player and sent with group 1. If no
        // toggle matches, nothing is saved, but PlayerPrefs is still flushed.
        for (int i = 0; i < 4; i++)
        {
            if (go == deskColor[i].gameObject)
            {
                PlayerPrefs.SetInt(Desk.Me.Uid + "Desk", i);
                MessageLogic.OnChangeDeskColor(1, i);
                break;
            }
        }
        PlayerPrefs.Save();
    }
    private void ChangeMJColor(GameObject go)
    {
        // Same lookup as ChangeDeskColor, but for tile colours, saved under the Pai key and sent
        // with group 2.
        for (int i = 0; i < 4; i++)
        {
            if (go == mJColor[i].gameObject)
            {
                PlayerPrefs.SetInt(Desk.Me.Uid + "Pai", i);
                MessageLogic.OnChangeDeskColor(2, i);
                break;
            }
        }
        PlayerPrefs.Save();
    }
    private void btnClose_OnClick(GameObject obj)
    {
        // Only hides the panel; every setting already took effect when it was changed.
        gameObject.SetActive(false);
    }
}
