/*
 * Plays all game audio through an inspector-assigned array of AudioSources, one per SoundType and
 * indexed by the enum's integer value, and caches loaded clips by name. Clips come from an asset
 * bundle when a mode flag is set, and otherwise from the Resources "sound/" folder. On Start the
 * first instance becomes the shared instance, subscribes to the settings event, and restores the
 * music and effects switches and volumes from PlayerPrefs, writing defaults where none are stored.
 * The named play helpers build a clip name and hand it to PlaySound, which loads, caches,
 * optionally reparents the source and plays it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundHelper : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Start; any later instance leaves it unchanged.
    /// </summary>
    private static SoundHelper self;
    /// <summary>
    /// Read only when IsLoadSoundMode is true; if that flag is set and this is null, every load
    /// returns null and nothing plays.
    /// </summary>
    private AssetBundle SoundAssetBundle;
    private bool IsLoadSoundMode;
    /// <summary>
    /// Defaults used when PlayerPrefs has no saved value; SetSoundVal(true, ...) overwrites it, and
    /// SetSmoothSound uses it as a ceiling.
    /// </summary>
    private float currBackSoundVal = 0.1f;
    private float currSoundEffectVal = 0.5f;
    private bool backsoundenable = true;
    private bool otherSoundenable = true;

    /// <summary>
    /// Only successful loads are added, so a clip that fails to load is looked up again on every
    /// play request.
    /// </summary>
    Dictionary<string, AudioClip> AllAudio = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Indexed by (int)SoundType, so it needs an entry for every SoundType value that is played, or
    /// the lookups throw IndexOutOfRangeException.
    /// </summary>
    public AudioSource[] targets;

    public static SoundHelper Self
    {
        get
        {
            return self;
        }
    }

    void Start()
    {
        // DontDestroyOnLoad below still runs for every instance, whether or not it became the
        // shared one.
        if (self==null)
        {
            self = this;
        }
        DontDestroyOnLoad(this.gameObject);
        MessageLogic.event_SetSound += MessageLogic_event_SetSound;
        #region 背景声效
        // A stored 0 means off and any other value means on; when the key is missing, 1 is written
        // and the field keeps its default of true.
        if (PlayerPrefs.HasKey("IsBackSoundOpen"))
        {
            BackSoundEnable = PlayerPrefs.GetInt("IsBackSoundOpen") == 0 ? false : true;
        }
        else
        {
            PlayerPrefs.SetInt("IsBackSoundOpen", 1);
        }
        #endregion
        #region 游戏声效
        if (PlayerPrefs.HasKey("IsOptSoundOpen"))
        {
            OtherSoundEnable = PlayerPrefs.GetInt("IsOptSoundOpen") == 0 ? false : true;
        }
        else
        {
            PlayerPrefs.SetInt("IsOptSoundOpen", 1);
        }
        #endregion
        BackSoundEnable = backsoundenable;
        // Volumes are applied after the switches are loaded, because SetSoundVal(true, ...) mutes
        // music while its switch is off and may start background music.
        if (PlayerPrefs.HasKey(PrefsCacheKey.MAJIANG_BGMUSIC))
        {
            SetSoundVal(true, PlayerPrefs.GetFloat(PrefsCacheKey.MAJIANG_BGMUSIC));
        }
        else
        {
            SetSoundVal(true, currBackSoundVal);
            PlayerPrefs.SetFloat(PrefsCacheKey.MAJIANG_BGMUSIC, currBackSoundVal);
        }
        if (PlayerPrefs.HasKey(PrefsCacheKey.MAJIANG_SOUNDEFFECT))
        {
            SetSoundVal(false, PlayerPrefs.GetFloat(PrefsCacheKey.MAJIANG_SOUNDEFFECT));
        }
        else
        {
            SetSoundVal(false, currSoundEffectVal);
            PlayerPrefs.SetFloat(PrefsCacheKey.MAJIANG_SOUNDEFFECT, currSoundEffectVal);
        }
        // Flushes any defaults written above so they persist across sessions.
        PlayerPrefs.Save();
    }

    void OnDestroy()
    {
        // Unsubscribes so the static event no longer calls into a destroyed object.
        MessageLogic.event_SetSound -= MessageLogic_event_SetSound;
    }

    //设置声音开关/音量
    void MessageLogic_event_SetSound(int type, bool On_Off, float value)
    {
        // type 1 sets the effects switch and volume, type 2 the music switch and volume; other
        // values are ignored. The volume is stored even when the switch is turned off; the music
        // then stays silent until its switch is on again.
        if (type == (int)GameMusicType.EFFECTMUSIC)
        {
            if (this.OtherSoundEnable != On_Off)
            {
                this.OtherSoundEnable = On_Off;
            }
            SetSoundVal(false, value);
        }
        else if (type == (int)GameMusicType.BACKMUSIC)
        {
            if (this.BackSoundEnable != On_Off)
            {
                this.BackSoundEnable = On_Off;
            }
            SetSoundVal(true, value);
        }
    }

    /// <summary>
    /// Example: in Resources mode, "button_click" loads Resources.Load("sound/button_click"); in
    /// bundle mode the same name is looked up in the bundle with no folder prefix.
    /// </summary>
    private Object LoadResSound(string path)
    {
        if (IsLoadSoundMode)
        {
            if (SoundAssetBundle != null)
                return SoundAssetBundle.LoadAsset(path);
            else
            {
                return null;
            }
        }
        else
        {
            return Resources.Load ("sound/" + path);
        }
    }

    /// <summary>
    /// Collects numbered variants path_1 to path_4 and stops at the first one missing; if only _1
    /// and _2 exist, it returns two objects. It returns null only in bundle mode when no bundle is
    /// loaded.
    /// </summary>
    private Object[] LoadAllResSound(string path, System.Type type)
    {
        if (IsLoadSoundMode)
        {
            if (SoundAssetBundle == null)
                return null;
        }

        string plus = string.Empty;
        Object obj = null;
        List<Object> temps = new List<Object>();
        for (int i = 1; i < 5; i++)
        {
            plus = path + "_" + i;
            obj = LoadResSound(plus);
            if (obj != null)
            {
                temps.Add(obj);
            }
            else
            {
                break;
            }
        }
        return temps.ToArray();
    }

    /// <summary>
    /// 声音播放、循环
    /// </summary>
    /// <param name="name">文件名</param>
    /// <param name="stype">声效类型</param>
    /// <param name="parent">声源父节点</param>
    public void PlaySound(string name,SoundType stype, Transform parent)
    {
        string key = name;
        // With the effects switch off, every type except backSound is dropped here; the music
        // switch is checked in PlayBGM, not in this method.
        if (!OtherSoundEnable && stype != SoundType.backSound)
        {
            return;
        }

        if (!AllAudio.ContainsKey(key))
        {
            // The cast throws InvalidCastException if the loaded asset is not an AudioClip.
            Object obj = LoadResSound(name);
            if (obj != null)
                AllAudio.Add(key, (AudioClip)obj);
        }

        // Moves the shared source for this type under the parent, at local origin, so later plays
        // of the same type also come from there until it is moved again.
        if (parent!=null)
        {
            targets[(int)stype].transform.parent = parent;
            targets[(int)stype].transform.localPosition = Vector3.zero;
        }
        if (AllAudio.ContainsKey(key)&&AllAudio[key]!=null)
        {
            // Each type has a single source, so this replaces and restarts whatever clip that
            // source was playing.
            targets[(int)stype].clip = AllAudio[key];
            targets[(int)stype].Play();
        }
    }

    /// <summary>
    /// 聊天声音播放
    /// </summary>
    /// <param name="name">文件夹</param>
    /// <param name="soundIdx">音效Index</param>
    public void PlayChatSound(string name, int soundIdx)
    {
        if (!otherSoundenable)
        {
            return;
        }
        string key = name;
        // Example: name "3" with soundIdx 5 plays "g_3", and with soundIdx 4 plays "3".
        if (soundIdx > 4)
        {
            key = "g_" + name;
        }
        PlaySound(key, SoundType.chatSound, null);
    }

    /// <summary>
    /// 播放道具音效
    /// </summary>
    /// <param name="name"></param>
    public void PlayToolEffect(string name)
    {
        if (!otherSoundenable)
        {
            return;
        }
        // Example: name "x" plays the clip "t_x" on the effect source.
        string key = "t_" + name;
        PlaySound(key,SoundType.effectSound,null);
    }

    /// <summary>
    /// 按钮点击音效
    /// </summary>
    public void PlayButtonVolume()
    {
        if (!otherSoundenable)
        {
            return;
        }
        string key = "button_click";
        PlaySound(key,SoundType.uiSound,null);
    }

    public void PlaySound(string name, SoundType stype)
    {
        PlaySound(name, stype, null);
    }
    public void PlaySound(string name, SoundType stype, bool isloop)
    {
        // The loop flag stays on the source and applies to every later play of this type until it
        // is set again.
        targets[(int)stype].loop = isloop;
        PlaySound(name, stype, null);
    }

    /// <summary>
    /// 停止播放音效
    /// </summary>
    /// <param name="stype">声效类型</param>
    public void StopSound(SoundType stype)
    {
        targets[(int)stype].Stop();
    }

    /// <summary>
    /// 动作音效播放
    /// </summary>
    /// <param name="name">文件类型名</param>
    /// <param name="soundIdx">音效Index</param>
    public void playOperSound(string name, int soundIdx)
    {
        if (!otherSoundenable)
        {
            return;
        }
        string key = name;
        if (soundIdx > 4)
        {
            key = "g_" + name;
        }
        PlaySound(key, SoundType.playerSound, null);
    }

    /// <summary>
    /// 动作牌音效播放 only  服务器用这个
    /// </summary>
    /// <param name="playerIndex"></param>
    /// <param name="id"></param>
    public void OperPaiSound(byte playerIndex, int id)
    {
        // The clip is named by the numeric id, and the player's SoundID decides whether the "g_"
        // prefix is added.
        playOperSound(id.ToString(), Desk.Players[playerIndex].SoundID);
    }

    public void OperPaiSound(byte playerIndex, PaiOper oper, byte pai)
    {
        // Chi, buhua, ting, jiabei, zhahu, haidilao and null operations play nothing.
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
                break;
            case PaiOper.OPER_PENG:
                playOperSound("peng", Desk.Players[playerIndex].SoundID);
                break;
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
                playOperSound("gang", Desk.Players[playerIndex].SoundID);
                break;
            case PaiOper.OPER_BUHUA:
                break;
            case PaiOper.OPER_TING:
                break;
            case PaiOper.OPER_JIABEI:
                break;
            case PaiOper.OPER_HU:
            case PaiOper.OPER_QIANGGANGHU:
                playOperSound("hu", Desk.Players[playerIndex].SoundID);
                break;
            case PaiOper.OPER_YINGLAIYOU:
            case PaiOper.OPER_RUANLAIYOU:
            case PaiOper.OPER_YINGZIMO:
            case PaiOper.OPER_RUANZIMO:
                playOperSound("zimo", Desk.Players[playerIndex].SoundID);
                break;
            case PaiOper.OPER_ZHAHU:
                break;
            case PaiOper.OPER_HAIDILAO:
                break;
            case PaiOper.OPER_NULL:
                break;
            case PaiOper.OPER_CHUPAI:
                // Example: pai 12 gives 12 - 9 = 3 and plays "3tiao"; pai 23 plays "3wan"; pai 34
                // plays "3tong". Values 1 to 7 play the named honor clips, and any other value
                // plays nothing.
                if (pai >= 10 && pai <= 18)//条
                {
                    playOperSound((pai - 9).ToString() + "tiao", Desk.Players[playerIndex].SoundID);
                }
                else if (pai >= 21 && pai <= 29)//万
                {
                    playOperSound((pai - 20).ToString() + "wan", Desk.Players[playerIndex].SoundID);
                }
                else if (pai >= 32 && pai <= 40)//筒
                {
                    playOperSound((pai - 31).ToString() + "tong", Desk.Players[playerIndex].SoundID);
                }
                else
                {
                    switch (pai)//四方
                    {
                        case 1://东风
                            playOperSound("dongfeng", Desk.Players[playerIndex].SoundID);
                            break;
                        case 2://南风
                            playOperSound("nanfeng", Desk.Players[playerIndex].SoundID);
                            break;
                        case 3://西风
                            playOperSound("xifeng", Desk.Players[playerIndex].SoundID);
                            break;
                        case 4://北风
                            playOperSound("beifeng", Desk.Players[playerIndex].SoundID);
                            break;
                        case 5://红中
                            playOperSound("zhong", Desk.Players[playerIndex].SoundID);
                            break;
                        case 6://发财
                            playOperSound("fa", Desk.Players[playerIndex].SoundID);
                            break;
                        case 7://白板
                            playOperSound("bai", Desk.Players[playerIndex].SoundID);
                            break;
                    }
                }
                break;
        }
    }

    public void SetSmoothSound(SoundType st, float val, int count)
    {
        // The target is capped at the stored music volume: with currBackSoundVal 0.3, a request
        // for 0.8 fades to 0.3. The cap also applies when st is not backSound.
        if (currBackSoundVal<val)
        {
            val = currBackSoundVal;
        }
        StartCoroutine(setSmoothsound(st,val,count));
    }

    IEnumerator setSmoothsound(SoundType st, float val, int count)
    {
        float start = targets[(int)st].volume;
        // Fades linearly, one step per frame. Example: start 0.5, target 0.1, count 4 gives a step
        // of -0.1 and volumes 0.4, 0.3, 0.2, 0.1. With count 0 or less, the loop never runs.
        float step = (val - start) / count;
        while (count-->0)
        {
            targets[(int)st].volume += step;
            yield return 1;
        }
    }

    /// <summary>
    /// 整体声音
    /// </summary>
    /// <param name="val"></param>
    public void SetSoundVal(float val)
    {
        // Sets the global listener volume, clamped to 0..1, which scales every source together.
        AudioListener.volume = Mathf.Clamp01(val);
    }

    /// <summary>
    /// 设置声效音量
    /// </summary>
    /// <param name="val"></param>
    public void SetSoundVal(bool isBack, float val)
    {
        if (isBack)
        {
            // The raw value is stored and the clamped value applied; with the music switch off the
            // source is set to 0 but the value is kept for later.
            currBackSoundVal = val;
            targets[(int)SoundType.backSound].volume = backsoundenable ? Mathf.Clamp01(val) : 0f;
            // Starts "Game" or "Hall" music when the volume is raised above 0 and nothing is
            // playing; other views start nothing, and PlayBGM still returns early if the switch is
            // off.
            if (val > 0 && !targets[(int)SoundType.backSound].isPlaying)
            {
                switch (MessageLogic.CurrView)
                {
                    case CurrGameView.Game:
                        PlayBGM("Game");
                        break;
                    case CurrGameView.Hall:
                        PlayBGM("Hall");
                        break;
                }
            }
        }
        else
        {
            // The effects volume goes to every source except the music source.
            for (int i = 0; i < targets.Length; i++)
            {
                if (i != (int)SoundType.backSound)
                {
                    targets[i].volume = Mathf.Clamp01(val);
                }
            }
        }
    }

    /// <summary>
    /// These setters only store the flag; volumes change on the next SetSoundVal call, which the
    /// settings handler makes immediately after.
    /// </summary>
    public bool OtherSoundEnable
    {
        get
        {
            return otherSoundenable;
        }
        set
        {
            otherSoundenable = value;
        }
    }

    public bool BackSoundEnable
    {
        get { return backsoundenable; }
        set
        {
            backsoundenable = value;
        }
    }

    /// <summary>
    /// The music switch is checked here rather than in PlaySound; name is a clip name under the
    /// sound folder.
    /// </summary>
    public void PlayBGM(string name)
    {
        if (!backsoundenable)
        {
            return;
        }
        PlaySound(name, SoundType.backSound);
    }
}
