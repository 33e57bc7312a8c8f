/*
 * Controls the 3D table. Awake picks the two-player or the standard table by room play type,
 * caches its desktop renderer, turntable animation, digit objects and seat-highlight animators,
 * and restores the saved desk color. ShowOper marks whose turn it is: it resets the highlights
 * when the acting player changes and, one frame later, plays the highlight for that seat counted
 * from the east seat. Other methods rotate the seat marker and digits to the viewer's seat and
 * toggle the play-type and replay badges under the hand camera.
 */
using UnityEngine;
using System.Collections;

public class TableTranManager : MonoBehaviour
{
    private static TableTranManager self;
    Transform selfTran;
    GameObject[] numberObjs = new GameObject[2];
    Animation zhuanPanAni;
    /// <summary>
    /// In two-player rooms the odd slots stay null; every loop over this array skips odd indexes in
    /// that mode.
    /// </summary>
    Animator[] colorAni = new Animator[4];
    Transform seatColorTran;
    GameObject[] gameplayObjs = new GameObject[3];
    GameObject gameReplayObj;
    /// <summary>
    /// Holds the current turn-highlight coroutine; Init stops it and clears this field.
    /// </summary>
    IEnumerator timerAni;

    MeshRenderer deskMian;

    public static TableTranManager Self
    {
        get
        {
            return self;
        }
    }

    void Awake()
    {
        if (self==null)
        {
            self = this;
        }
        selfTran = transform;
        Transform tableTran;
        // The table layout is chosen once here, from the room info as it stands when Awake runs.
        if (Room.currRoomInfo.MJPlayType==(byte)GameMJPlayType.playMj_2)
        {
            tableTran = selfTran.FindChild("Table2");
        }
        else
        {
            tableTran = selfTran.FindChild("Table");
        }

        tableTran.gameObject.SetActive(true);
        Transform tran = tableTran.FindChild("MJ_Table");
        deskMian = tran.FindChild("MJ_Table_Desktop").GetComponent<MeshRenderer>();
        zhuanPanAni = tran.GetComponent<Animation>();
        for (int i = 0; i < numberObjs.Length; i++)
        {
            numberObjs[i] = tran.FindChild("MJ_Table_ShuZi0" + (i + 1)).gameObject;
        }
        for (int i = 0; i < gameplayObjs.Length; i++)
        {
            // GameObject.Find returns null for a missing path, so each of these objects must exist
            // or Awake throws.
            gameplayObjs[i] = GameObject.Find("Cam/handcameraRoot/MJ_Play" + i).gameObject;
            gameplayObjs[i].SetActive(false);
        }
        gameReplayObj = GameObject.Find("Cam/handcameraRoot/MJ_RePlay").gameObject;
        gameReplayObj.SetActive(false);

        seatColorTran = tableTran.FindChild("MJ_Table_TiShi");
        for (int i = 0; i < colorAni.Length; i++)
        {
            if (Room.currRoomInfo.MJPlayType==(byte)GameMJPlayType.playMj_2&&i%2!=0)
            {
                continue;
            }
            colorAni[i] = seatColorTran.FindChild("TiShi_" + i).GetComponent<Animator>();
            colorAni[i].enabled = false;
        }
        SetNumberVisible(false);

        Color32[] ArrColor = new Color32[] { new Color32(6, 76, 71, 255), new Color32(23, 72, 88, 255), new Color32(86, 72, 52, 255), new Color32(71, 64, 93, 255) };
        // The saved index selects one of the four colors above; a stored value outside 0..3 throws
        // IndexOutOfRangeException.
        int dfIndex = PlayerPrefs.GetInt("gahhmajiang_Desk", 0);
        ChangeDeskMaterialColor(ArrColor[dfIndex]);
    }

    public void playZhuanPanAni()
    {
        zhuanPanAni.Play("MJ_Table_ZhuanPen");
    }

    public void SetNumberVisible(bool visible)
    {
        for (int i = 0; i < numberObjs.Length; i++)
        {
            numberObjs[i].SetActive(visible);
        }
    }


    /// <summary>
    /// 设置字/数字可见性
    /// </summary>
    /// <param name="enable"></param>
    public void SetPosWordEnable(bool enable)
    {
        if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2)
        {
            return;
        }
    }

    public void ShowSeat(byte zhuangindex)
    {

        // Example: zhuangindex 1 turns the marker to 270 degrees, 2 to 180, 3 to 90, and any other
        // value to 0.
        switch (zhuangindex)
        {
            case 3:
                seatColorTran.localRotation = Quaternion.Euler(0, 90, 0);
                break;
            case 2:
                seatColorTran.localRotation = Quaternion.Euler(0, 180, 0);
                break;
            case 1:
                seatColorTran.localRotation = Quaternion.Euler(0, 270, 0);
                break;
            default:
                seatColorTran.localRotation = Quaternion.Euler(0, 0, 0);
                break;
        }
    }

    public void Init()
    {
        // Stops the running highlight coroutine before rewinding the animators, so it cannot
        // restart one after the reset.
        StopAllCoroutines();
        timerAni = null;
        for (int i = 0; i < colorAni.Length; i++)
        {
            if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2 && i % 2 != 0)
            {
                continue;
            }
            // Rewinds each animator to the first frame of its own state and freezes it at speed 0;
            // Update(0f) applies that pose immediately.
            colorAni[i].Play("TiShi_" + i, -1, 0f);
            colorAni[i].Update(0f);
            colorAni[i].speed = 0;
        }
        // No seat uses this index, so the next ShowOper for a real seat runs the reset.
        lastOptIndex = 250;
    }

    byte lastOptIndex = 250;
    public void ShowOper(byte playerIndex)
    {
        Debug.Log("ShowOper:playerIndex=" + playerIndex);
        if (playerIndex!=0||Desk.Me.IsOb)
        {
            MyDaojiShi.Self.Init();
        }
        // When the same player acts again, the highlights are not reset and the animation keeps
        // playing.
        if (lastOptIndex != playerIndex)
        {
            Init();
            lastOptIndex = playerIndex;
        }
        GameRun.Self.CurrChuIndex = playerIndex;
        UIUserInfo.Self.ShowBgLight(playerIndex);
        // Indexes 4 and above only update the current player and the light; no highlight plays.
        if (playerIndex<4)
        {
            timerAni = playAni(playerIndex);
            StartCoroutine(timerAni);
        }
    }

    IEnumerator playAni(byte playerIndex)
    {
        // Waits one frame before reading the east seat and playing the animation.
        yield return 2;
        byte dongIndex = Desk.GetPlayerIdxBySiteId(0);
        Debug.Log("ShowOper:dongIndex=" + dongIndex);
        if (dongIndex<4)
        {
            // The slot is counted from the east seat: player 1 with east at 3 gives (1 - 3 + 4) %
            // 4 = 2. The byte operands are promoted to int, so the subtraction cannot wrap.
            colorAni[(playerIndex - dongIndex + 4) % 4].gameObject.SetActive(true);
            colorAni[(playerIndex - dongIndex + 4) % 4].enabled = true;
            colorAni[(playerIndex - dongIndex + 4) % 4].speed = 1f;
            colorAni[(playerIndex - dongIndex + 4) % 4].Play("TiShi_" + (playerIndex - dongIndex + 4) % 4);
        }
        else
        {
            // When no player is at seat 0, this reports player 0's site id instead of animating.
            BuglyAgent.ReportException("ArgumentOutOfRangeException", Desk.Players[0].Siteid + "", "playAni(" + dongIndex + ")");
        }
    }

    public void SetChangeViewNumberRotation(byte nextId)
    {
        // Example: nextId 1 gives 180 - 90 = 90 degrees, 2 gives 0, 3 gives -90, and 0 gives 180.
        // The value 255 gives -180, which faces the same way as 180.
        if (nextId==255)
        {
            numberObjs[0].transform.localRotation = Quaternion.Euler(-90, -(180-0 * 90), 0);
            numberObjs[1].transform.localRotation = Quaternion.Euler(-90, -(180-0 * 90), 0);
        }
        else
        {
            numberObjs[0].transform.localRotation = Quaternion.Euler(-90, (180-nextId * 90), 0);
            numberObjs[1].transform.localRotation = Quaternion.Euler(-90, (180-nextId * 90), 0);
        }
    }

    public void ShowGamePlay(byte gameplay,bool isReplay=false)
    {
        // Shows only the badge for the given play type; other play types leave all three badges as
        // they are, while the replay badge still follows isReplay.
        if (gameplay == (byte)PlayType.YiJiaoLaiYou)
        {
            gameplayObjs[0].SetActive(true);
            gameplayObjs[1].SetActive(false);
            gameplayObjs[2].SetActive(false);
        }
        else if (gameplay == (byte)PlayType.Bandlai)
        {
            gameplayObjs[1].SetActive(true);
            gameplayObjs[0].SetActive(false);
            gameplayObjs[2].SetActive(false);
        }
        else if (gameplay == (byte)PlayType.WuLai)
        {
            gameplayObjs[2].SetActive(true);
            gameplayObjs[1].SetActive(false);
            gameplayObjs[0].SetActive(false);
        }
        gameReplayObj.SetActive(isReplay);
    }

    public void SetChangeViewGamePlayVisible(byte gameplay,bool show)
    {

        // Only the matching badge is toggled, and the replay badge is always hidden.
        if (gameplay == (byte)PlayType.YiJiaoLaiYou)
        {
            gameplayObjs[0].SetActive(show);
        }
        else if (gameplay == (byte)PlayType.Bandlai)
        {
            gameplayObjs[1].SetActive(show);
        }
        else if (gameplay == (byte)PlayType.WuLai)
        {
            gameplayObjs[2].SetActive(show);
        }
        gameReplayObj.SetActive(false);
    }

    public void SetSeatViewInStart()
    {
        byte id = Desk.Players[0].Siteid;
        Debug.Log("SetChangeViewSeatRotation:siteId=" + id);
        // Site ids 0 to 3 map to 0, 90, 180 and 270 degrees; any other id leaves the rotation
        // unchanged.
        switch (id)
        {
            case 0:
                seatColorTran.localRotation = Quaternion.Euler(0, 0, 0);
                break;
            case 1:
                seatColorTran.localRotation = Quaternion.Euler(0, 90, 0);
                break;
            case 2:
                seatColorTran.localRotation = Quaternion.Euler(0, 180, 0);
                break;
            case 3:
                seatColorTran.localRotation = Quaternion.Euler(0, 270, 0);
                break;
        }
    }

    public void ExitGameResetSeat()
    {
        seatColorTran.localRotation = Quaternion.identity;
    }

    public void ChangeDeskMaterialColor(Color32 newColor)
    {
        // Reading Renderer.material gives this renderer its own material instance, so the color
        // change affects only this desk.
        deskMian.material.color = newColor;
    }
}
