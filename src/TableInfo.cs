/*
 * Drives the table's top HUD: room label, round count, base score, game number, remaining tile
 * count, battery bar and clock. Awake finds the labels by child path, clears them and hides the
 * object until ShowSelf or RecShowTableInfo shows it. While shown, a coroutine refreshes the clock
 * every second. HideSelf clears everything through Init, which also sets isShow false to end the
 * clock loop.
 */
using UnityEngine;
using System;
using System.Collections;

public class TableInfo : MonoBehaviour
{
    private static TableInfo instance;

    UILabel tableLabel;                 // 房间号
    UILabel JushuLabel;                 // 局数
    UILabel difenLabel;                 // 底分

    UILabel juhaoLabel;                  // 局号
    GameObject batteryObj;
    UISprite batteryFg;

    UILabel timeLabel;

    GameObject mjnumObj;
    UILabel mjNumLabel;

    /// <summary>
    /// Keeps the UpdateStatus loop running; Init clears it.
    /// </summary>
    private bool isShow;

    public static TableInfo Instace
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        if (instance==null)
        {
            instance = this;
        }

        // These child paths must exist under this object, or Awake throws before the HUD is
        // hidden.
        tableLabel = transform.FindChild("topLeft/roomInfo/Tabkey").GetComponent<UILabel>();
        JushuLabel = transform.FindChild("topLeft/roomInfo/Jushu").GetComponent<UILabel>();
        difenLabel = transform.FindChild("topLeft/roomInfo/difen").GetComponent<UILabel>();

        mjnumObj = transform.Find("topRight/MJ").gameObject;
        mjNumLabel = transform.FindChild("topRight/MJ/num").GetComponent<UILabel>();

        juhaoLabel = transform.FindChild("topRight/Juhao").GetComponent<UILabel>();
        timeLabel = transform.FindChild("topRight/Time").GetComponent<UILabel>();

        batteryObj = transform.Find("topRight/BatteryState").gameObject;
        batteryFg = transform.Find("topRight/BatteryState/battery").GetComponent<UISprite>();
        Init();
        gameObject.SetActive(false);
    }

    void Init()
    {
        mjnumObj.SetActive(false);
        isShow = false;
        batteryObj.SetActive(false);
        JushuLabel.text = string.Empty;
        difenLabel.text = string.Empty;
        tableLabel.text = string.Empty;
        juhaoLabel.text = string.Empty;
        timeLabel.text = string.Empty;
        mjNumLabel.text = string.Empty;
    }

    /// <summary>
    /// percent is a percentage from 0 to 100. At 20% or lower the bar is red, up to 40% yellow, and above
    /// that green. For example, 35 gives a fill of 0.35 and yellow.
    /// </summary>
    public void SetBattery(int percent)
    {
        float fill = percent / 100f;
        batteryFg.fillAmount = fill;
        if (fill <= 0.2f)
        {
            batteryFg.color = new Color32(236, 70, 33, 255);
        }
        else if (fill <= 0.4f)
        {
            batteryFg.color = new Color32(255, 230, 54, 255);
        }
        else
        {
            batteryFg.color = new Color32(35, 240, 60, 255);
        }
        if (!batteryObj.activeSelf)
        {
            batteryObj.SetActive(true);
        }
    }

    public void SetWifiSignal(int signalStrength)
    {
    }

    /// <summary>
    /// 显示剩余麻将张数
    /// </summary>
    /// <param name="num"></param>
    public void ShowMJNum(int num)
    {
        // The counter object is activated on the first call after Init or ClearMJNum.
        if (!mjnumObj.activeSelf)
        {
            mjnumObj.SetActive(true);
        }
        mjNumLabel.text = num.ToString();
    }

    /// <summary>
    /// 清除
    /// </summary>
    public void ClearMJNum()
    {
        mjnumObj.SetActive(false);
        mjNumLabel.text = string.Empty;
    }

    /// <summary>
    /// 显示局号
    /// </summary>
    /// <param name="num"></param>
    public void ShowInnings(int num, string juhao)
    {
        // During replay the round label is left as it is, but the game number is still updated.
        // The text uses NGUI color tags; for example, num 3 with 8 total rounds shows "3" in one
        // color and "/8" in a dimmer one.
        if (!ReplayCtrl.Self.IsReplay)
        {
            JushuLabel.text = "[ffffffcc]局    数 :[-] [FFD200FF]" + num + "[-][FFD200B2]/" + GameRun.Self.TotalJuShu + "[-]";
        }
        juhaoLabel.text = juhao;
    }

    /// <summary>
    /// 房间号
    /// </summary>
    /// <param name="key"></param>
    public void ShowTableKey(string key, string difen)
    {
        // Music starts only when switching into the game view, so repeat calls while already in
        // Game do not restart it.
        if (MessageLogic.CurrView != CurrGameView.Game)
        {
            SoundHelper.Self.PlayBGM("Game");
        }
        MessageLogic.CurrView = CurrGameView.Game;
        // Match rooms show the room name instead of the room key.
        if (Room.currRoomInfo.IsInMatch == 1)
        {
            tableLabel.text = "[FFD200FF]" + Room.currRoomInfo.roomName + "[-]";
        }
        else
        {
            tableLabel.text = "[ffffffcc]房间号 :[-] [FFD200FF]" + key + "[-]";
        }
        difenLabel.text = "[ffffffcc]底    分 :[-] [FFD200FF]" + difen + "[-]";
    }

    IEnumerator UpdateStatus()
    {
        while (isShow)
        {
            // Shows the local time in 24-hour format, for example "21:05".
            timeLabel.text = DateTime.Now.ToString("HH:mm");
            yield return new WaitForSeconds(1f);
        }
    }

    public void RecShowTableInfo(int currNum, string key, string difen, string juhao)
    {
        // Fills the labels before ShowSelf activates the HUD and starts the clock.
        UIRealtimeMatch.Self.Show();
        ShowInnings(currNum, juhao);
        ShowTableKey(key, difen);
        ShowSelf();
    }

    public void ShowSelf()
    {
        isShow = true;
        gameObject.SetActive(true);
        // The coroutine runs only while this object is active; HideSelf deactivates it, which also
        // stops the coroutine.
        StartCoroutine(UpdateStatus());
    }

    public void HideSelf()
    {
        Init();
        gameObject.SetActive(false);
    }
}
