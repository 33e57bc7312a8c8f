/*
 * Runs one settings dialog with two layouts: a hall panel with volume sliders and a log-off
 * button, and an in-game panel with the same sliders plus four desk colours and four tile colours.
 * Both panels read and write the same PlayerPrefs keys, so a change made in one shows up the next
 * time the other opens. Sound settings are stored as a volume float plus an on/off flag. The
 * dialog reports each change through MessageLogic.OnGameSoundSet or OnChangeDeskColor. Show
 * methods refresh the controls from PlayerPrefs each time a panel opens.
 */
using UnityEngine;

public class UISettings : MonoBehaviour
{
    /// <summary>
    /// Controls of the hall panel. Only this panel has the log-off button.
    /// </summary>
    GameObject hallUI;
    private GameObject hallcloseGo;
    private UISlider hallsoundEffctSlider;
    private UISlider hallbackgroundSoundSlider;
    private UISprite hallsoundEffctIcon;
    private UISprite hallbackgroundSoundIcon;
    private GameObject halllogoffBtn;

    /// <summary>
    /// Controls of the in-game panel. It has no log-off button.
    /// </summary>
    GameObject gameUI;
    private GameObject gamecloseGo;
    private UISlider gamesoundEffctSlider;
    private UISlider gamebackgroundSoundSlider;
    private UISprite gamesoundEffctIcon;
    private UISprite gamebackgroundSoundIcon;
    /// <summary>
    /// Index i of each array holds the toggle found at "Color" + i, and that index is the value
    /// saved to PlayerPrefs.
    /// </summary>
    private UIToggle[] deskColor = new UIToggle[4];
    private UIToggle[] mJColor = new UIToggle[4];

    public static UISettings Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Looks up every control under the "HallUI" and "GameUI" children, attaches the slider and
    /// click handlers, and starts hidden. A missing child path throws at startup.
    /// </summary>
    void Awake()
    {
        Instance = this;

        Transform htr = transform.FindChild("HallUI");
        hallUI = htr.transform.gameObject;
        hallcloseGo = htr.Find("BtnClose").gameObject;
        halllogoffBtn = htr.Find("btnLoginOff").gameObject;
        hallsoundEffctSlider = htr.Find("SoundEffect/Slider").GetComponent<UISlider>();
        hallbackgroundSoundSlider = htr.Find("BackgroundSound/Slider").GetComponent<UISlider>();
        hallsoundEffctIcon = htr.Find("SoundEffect/Icon").GetComponent<UISprite>();
        hallbackgroundSoundIcon = htr.Find("BackgroundSound/Icon").GetComponent<UISprite>();

        Transform tr = transform.FindChild("GameUI");
        gameUI = tr.transform.gameObject;
        gamecloseGo = tr.Find("BtnClose").gameObject;
        gamesoundEffctSlider = tr.Find("SoundEffect/Slider").GetComponent<UISlider>();
        gamebackgroundSoundSlider = tr.Find("BackgroundSound/Slider").GetComponent<UISlider>();
        gamesoundEffctIcon = tr.Find("SoundEffect/Icon").GetComponent<UISprite>();
        gamebackgroundSoundIcon = tr.Find("BackgroundSound/Icon").GetComponent<UISprite>();
        for (int i = 0; i < 4; i++)
        {
            deskColor[i] = tr.FindChild("DeskColor/Color" + i).GetComponent<UIToggle>();
            mJColor[i] = tr.FindChild("MJColor/Color" + i).GetComponent<UIToggle>();
        }

        // Slider changes go to per-slider handlers. All icon, close and log-off clicks go to the
        // single OnClick method, which tells them apart by the clicked object.
        EventDelegate.Add(hallsoundEffctSlider.onChange, OnHallSoundEffctSlider);
        EventDelegate.Add(hallbackgroundSoundSlider.onChange, OnHallBackgroundSoundSlider);

        //按钮响应
        UIEventListener.Get(hallcloseGo).onClick = OnClick;
        UIEventListener.Get(halllogoffBtn).onClick = OnClick;
        UIEventListener.Get(hallsoundEffctIcon.gameObject).onClick = OnClick;
        UIEventListener.Get(hallbackgroundSoundIcon.gameObject).onClick = OnClick;

        EventDelegate.Add(gamesoundEffctSlider.onChange, OnGameSoundEffctSlider);
        EventDelegate.Add(gamebackgroundSoundSlider.onChange, OnGameBackgroundSoundSlider);

        //按钮响应
        UIEventListener.Get(gamecloseGo).onClick = OnClick;
        UIEventListener.Get(gamesoundEffctIcon.gameObject).onClick = OnClick;
        UIEventListener.Get(gamebackgroundSoundIcon.gameObject).onClick = OnClick;
        for (int i = 0; i < 4; i++)
        {
            UIEventListener.Get(deskColor[i].gameObject).onClick = ChangeDeskColor;
            UIEventListener.Get(mJColor[i].gameObject).onClick = ChangeMJColor;
        }

        Hide();
    }

    /// <summary>
    /// Restores the hall controls from PlayerPrefs. When a flag key has never been saved, the
    /// defaults are 0.1 for background music and 0.5 for effects, with the "on" icon. A saved flag
    /// of 0 shows the "off" icon and a zero slider, whatever volume is stored.
    /// </summary>
    void ShowHallSettingState()
    {
        //背景音乐
        if (PlayerPrefs.HasKey("IsBackSoundOpen"))
        {
            if (PlayerPrefs.GetInt("IsBackSoundOpen") == 1)
            {
                hallbackgroundSoundIcon.spriteName = "icon_sy";
                // When the flag is 1 but "MAJIANG_BGMUSIC" was never written, GetFloat returns 0,
                // so the slider shows zero even though the icon shows "on".
                hallbackgroundSoundSlider.value = PlayerPrefs.GetFloat("MAJIANG_BGMUSIC");
            }
            else
            {
                hallbackgroundSoundIcon.spriteName = "icon_guanbisy";
                hallbackgroundSoundSlider.value = 0f;
            }
        }
        else
        {
            hallbackgroundSoundIcon.spriteName = "icon_sy";
            hallbackgroundSoundSlider.value = 0.1f;
        }

        //打牌口音
        if (PlayerPrefs.HasKey("IsOptSoundOpen"))
        {
            if (PlayerPrefs.GetInt("IsOptSoundOpen") == 1)
            {
                hallsoundEffctIcon.spriteName = "icon_sy";
                hallsoundEffctSlider.value = PlayerPrefs.GetFloat("MAJIANG_SOUNDEFFECT");
            }
            else
            {
                hallsoundEffctIcon.spriteName = "icon_guanbisy";
                hallsoundEffctSlider.value = 0f;
            }
        }
        else
        {
            hallsoundEffctIcon.spriteName = "icon_sy";
            hallsoundEffctSlider.value = 0.5f;
        }
    }

    /// <summary>
    /// Same restore logic as ShowHallSettingState for the two sliders. It also checks the stored
    /// desk and tile colour toggles, with index 0 as the default.
    /// </summary>
    void ShowGameSettingState()
    {
        //背景音乐
        if (PlayerPrefs.HasKey("IsBackSoundOpen"))
        {
            if (PlayerPrefs.GetInt("IsBackSoundOpen") == 1)
            {
                gamebackgroundSoundIcon.spriteName = "icon_sy";
                gamebackgroundSoundSlider.value = PlayerPrefs.GetFloat("MAJIANG_BGMUSIC");
            }
            else
            {
                gamebackgroundSoundIcon.spriteName = "icon_guanbisy";
                gamebackgroundSoundSlider.value = 0f;
            }
        }
        else
        {
            gamebackgroundSoundIcon.spriteName = "icon_sy";
            gamebackgroundSoundSlider.value = 0.1f;
        }

        //打牌口音
        if (PlayerPrefs.HasKey("IsOptSoundOpen"))
        {
            if (PlayerPrefs.GetInt("IsOptSoundOpen") == 1)
            {
                gamesoundEffctIcon.spriteName = "icon_sy";
                gamesoundEffctSlider.value = PlayerPrefs.GetFloat("MAJIANG_SOUNDEFFECT");
            }
            else
            {
                gamesoundEffctIcon.spriteName = "icon_guanbisy";
                gamesoundEffctSlider.value = 0f;
            }
        }
        else
        {
            gamesoundEffctIcon.spriteName = "icon_sy";
            gamesoundEffctSlider.value = 0.5f;
        }
        //桌面
        if (PlayerPrefs.HasKey("gahhmajiang_Desk"))
        {
            // The stored integer is used directly as an array index. ChangeDeskColor only ever
            // writes 0 to 3, which fits the array of four.
            deskColor[PlayerPrefs.GetInt("gahhmajiang_Desk")].value = true;
        }
        else
        {
            deskColor[0].value = true;
        }
        //麻将
        if (PlayerPrefs.HasKey("gahhmajiang_Pai"))
        {
            mJColor[PlayerPrefs.GetInt("gahhmajiang_Pai")].value = true;
        }
        else
        {
            mJColor[0].value = true;
        }
    }

    /// <summary>
    /// Finds which of the four desk toggles was clicked, then saves its index and reports it with
    /// category 1. An object that matches no toggle saves nothing new, but PlayerPrefs.Save still
    /// runs.
    /// </summary>
    void ChangeDeskColor(GameObject go)
    {
        for (int i = 0; i < 4; i++)
        {
            if (go == deskColor[i].gameObject)
            {
                PlayerPrefs.SetInt("gahhmajiang_Desk", i);
                MessageLogic.OnChangeDeskColor(1, i);
                break;
            }
        }
        PlayerPrefs.Save();
    }

    void ChangeMJColor(GameObject go)
    {
        for (int i = 0; i < 4; i++)
        {
            if (go == mJColor[i].gameObject)
            {
                PlayerPrefs.SetInt("gahhmajiang_Pai", i);
                // Tile colour changes use category 2 of the same MessageLogic.OnChangeDeskColor
                // call that desk colours use.
                MessageLogic.OnChangeDeskColor(2, i);
                break;
            }
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Deactivates both panels as well as the root, so the next Show call starts with neither panel
    /// visible.
    /// </summary>
    public void Hide()
    {
        hallUI.SetActive(false);
        gameUI.SetActive(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Activates the root first, then exactly one panel, then refreshes its controls from
    /// PlayerPrefs.
    /// </summary>
    public void ShowHallUI()
    {
        this.gameObject.SetActive(true);
        //show
        hallUI.SetActive(true);
        gameUI.SetActive(false);

        ShowHallSettingState();
    }

    public void ShowGameUI()
    {
        this.gameObject.SetActive(true);
        //show
        hallUI.SetActive(false);
        gameUI.SetActive(true);

        ShowGameSettingState();
    }

    /// <summary>
    /// Icon clicks toggle a sound type using the icon's current sprite as its state: "icon_sy"
    /// counts as on. Turning a sound off saves flag 0 and zeroes the slider. Turning it on saves
    /// flag 1 and resets the slider to the fixed default, 0.5 for effects or 0.1 for background
    /// music, rather than to the last saved volume.
    /// </summary>
    void OnClick(GameObject go)
    {
        // Both close buttons do the same thing, hiding the whole dialog.
        if (go == hallcloseGo) // 关闭
        {
            Hide();
            SoundHelper.Self.PlayButtonVolume();
        }
        else if (go == gamecloseGo) // 关闭
        {
            Hide();
            SoundHelper.Self.PlayButtonVolume();
        }
        else if (go == halllogoffBtn)   //退出
        {
            Hide();
            SoundHelper.Self.PlayButtonVolume();
            // The dialog is hidden before MessageLogic.instance.LogOff is called.
            MessageLogic.instance.LogOff();
        }
        else if (go == hallsoundEffctIcon.gameObject)   //大厅音效
        {
            SoundHelper.Self.PlayButtonVolume();
            // This branch never sets the icon sprite itself. Only the slider change handlers
            // assign icon sprites in the click path.
            if (hallsoundEffctIcon.spriteName == "icon_sy")
            {
                PlayerPrefs.SetInt("IsOptSoundOpen", 0);
                PlayerPrefs.Save();
                // Only the flag is saved here. The "MAJIANG_SOUNDEFFECT" volume is written by the
                // slider handler, not by this branch.
                hallsoundEffctSlider.value = 0f;
                MessageLogic.OnGameSoundSet((int)GameMusicType.EFFECTMUSIC, false, 0);
            }
            else
            {
                PlayerPrefs.SetInt("IsOptSoundOpen", 1);
                PlayerPrefs.Save();
                hallsoundEffctSlider.value = 0.5f;
                MessageLogic.OnGameSoundSet((int)GameMusicType.EFFECTMUSIC, true, 0.5f);
            }
        }
        else if (go == gamesoundEffctIcon.gameObject)   //游戏音效
        {
            SoundHelper.Self.PlayButtonVolume();
            // The in-game effect icon mirrors the hall branch, and both write the same
            // "IsOptSoundOpen" key.
            if (gamesoundEffctIcon.spriteName == "icon_sy")
            {
                PlayerPrefs.SetInt("IsOptSoundOpen", 0);
                PlayerPrefs.Save();
                gamesoundEffctSlider.value = 0f;
                MessageLogic.OnGameSoundSet((int)GameMusicType.EFFECTMUSIC, false, 0);
            }
            else
            {
                PlayerPrefs.SetInt("IsOptSoundOpen", 1);
                PlayerPrefs.Save();
                gamesoundEffctSlider.value = 0.5f;
                MessageLogic.OnGameSoundSet((int)GameMusicType.EFFECTMUSIC, true, 0.5f);
            }
        }
        else if (go == hallbackgroundSoundIcon.gameObject) //大厅背景
        {
            SoundHelper.Self.PlayButtonVolume();
            //播放按钮音效
            if (hallbackgroundSoundIcon.spriteName == "icon_sy")
            {
                // Background music uses the "IsBackSoundOpen" flag and a default of 0.1 when
                // turned back on.
                PlayerPrefs.SetInt("IsBackSoundOpen", 0);
                PlayerPrefs.Save();
                hallbackgroundSoundSlider.value = 0f;
                MessageLogic.OnGameSoundSet((int)GameMusicType.BACKMUSIC, false, 0);
            }
            else
            {
                PlayerPrefs.SetInt("IsBackSoundOpen", 1);
                PlayerPrefs.Save();
                hallbackgroundSoundSlider.value = 0.1f;
                MessageLogic.OnGameSoundSet((int)GameMusicType.BACKMUSIC, true, 0.1f);
            }
        }
        else if (go == gamebackgroundSoundIcon.gameObject) //游戏背景
        {
            SoundHelper.Self.PlayButtonVolume();
            //播放按钮音效
            if (gamebackgroundSoundIcon.spriteName == "icon_sy")
            {
                PlayerPrefs.SetInt("IsBackSoundOpen", 0);
                PlayerPrefs.Save();
                gamebackgroundSoundSlider.value = 0f;
                MessageLogic.OnGameSoundSet((int)GameMusicType.BACKMUSIC, false, 0);
            }
            else
            {
                PlayerPrefs.SetInt("IsBackSoundOpen", 1);
                PlayerPrefs.Save();
                gamebackgroundSoundSlider.value = 0.1f;
                MessageLogic.OnGameSoundSet((int)GameMusicType.BACKMUSIC, true, 0.1f);
            }
        }
    }

    /// <summary>
    /// Every movement of the slider both applies the sound change and saves the value. A value of
    /// exactly 0 counts as off: it shows the "icon_guanbisy" sprite and saves flag 0. Any positive
    /// value counts as on and is passed on as the volume. For example, 0.3 saves volume 0.3 and
    /// flag 1.
    /// </summary>
    void OnHallBackgroundSoundSlider()
    {
        if (hallbackgroundSoundSlider.value == 0)
        {
            hallbackgroundSoundIcon.spriteName = "icon_guanbisy";
            MessageLogic.OnGameSoundSet((int)GameMusicType.BACKMUSIC, false, 0);
        }
        else
        {
            hallbackgroundSoundIcon.spriteName = "icon_sy";
            MessageLogic.OnGameSoundSet((int)GameMusicType.BACKMUSIC, true, hallbackgroundSoundSlider.value);
        }
        // The volume is saved even when it is 0, so the stored volume and the flag agree after
        // every slider change.
        PlayerPrefs.SetFloat("MAJIANG_BGMUSIC", hallbackgroundSoundSlider.value);
        if (hallbackgroundSoundSlider.value > 0)
        {
            PlayerPrefs.SetInt("IsBackSoundOpen", 1);
        }
        else
        {
            PlayerPrefs.SetInt("IsBackSoundOpen", 0);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Same rule as the background slider, applied to effects with the "MAJIANG_SOUNDEFFECT" and
    /// "IsOptSoundOpen" keys.
    /// </summary>
    void OnHallSoundEffctSlider()
    {
        if (hallsoundEffctSlider.value == 0)
        {
            hallsoundEffctIcon.spriteName = "icon_guanbisy";
            MessageLogic.OnGameSoundSet((int)GameMusicType.EFFECTMUSIC, false, 0);
        }
        else
        {
            hallsoundEffctIcon.spriteName = "icon_sy";
            MessageLogic.OnGameSoundSet((int)GameMusicType.EFFECTMUSIC, true, hallsoundEffctSlider.value);
        }
        PlayerPrefs.SetFloat("MAJIANG_SOUNDEFFECT", hallsoundEffctSlider.value);
        if (hallsoundEffctSlider.value > 0)
        {
            PlayerPrefs.SetInt("IsOptSoundOpen", 1);
        }
        else
        {
            PlayerPrefs.SetInt("IsOptSoundOpen", 0);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The in-game background slider writes the same keys as the hall slider, so the last change
    /// from either panel is the one that is kept.
    /// </summary>
    void OnGameBackgroundSoundSlider()
    {
        if (gamebackgroundSoundSlider.value == 0)
        {
            gamebackgroundSoundIcon.spriteName = "icon_guanbisy";
            MessageLogic.OnGameSoundSet((int)GameMusicType.BACKMUSIC, false, 0);
        }
        else
        {
            gamebackgroundSoundIcon.spriteName = "icon_sy";
            MessageLogic.OnGameSoundSet((int)GameMusicType.BACKMUSIC, true, gamebackgroundSoundSlider.value);
        }
        PlayerPrefs.SetFloat("MAJIANG_BGMUSIC", gamebackgroundSoundSlider.value);
        if (gamebackgroundSoundSlider.value > 0)
        {
            PlayerPrefs.SetInt("IsBackSoundOpen", 1);
        }
        else
        {
            PlayerPrefs.SetInt("IsBackSoundOpen", 0);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The in-game effects slider shares its keys with the hall effects slider.
    /// </summary>
    void OnGameSoundEffctSlider()
    {
        if (gamesoundEffctSlider.value == 0)
        {
            gamesoundEffctIcon.spriteName = "icon_guanbisy";
            MessageLogic.OnGameSoundSet((int)GameMusicType.EFFECTMUSIC, false, 0);
        }
        else
        {
            gamesoundEffctIcon.spriteName = "icon_sy";
            MessageLogic.OnGameSoundSet((int)GameMusicType.EFFECTMUSIC, true, gamesoundEffctSlider.value);
        }
        PlayerPrefs.SetFloat("MAJIANG_SOUNDEFFECT", gamesoundEffctSlider.value);
        if (gamesoundEffctSlider.value > 0)
        {
            PlayerPrefs.SetInt("IsOptSoundOpen", 1);
        }
        else
        {
            PlayerPrefs.SetInt("IsOptSoundOpen", 0);
        }
        PlayerPrefs.Save();
    }
}
