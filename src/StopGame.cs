/*
 * Shows a table notice for pause, resume or dissolution and switches the local player's input to
 * match. ShowStopGameInfo cancels any running notice and starts ShowInfo for the new type. Type 0
 * re-enables buttons and hand tiles, clears the pause flag and shows the notice for two seconds.
 * Type 1 pauses, disables input and leaves the notice up. Type 2 clears the pause flag, shows the
 * notice for two seconds, then re-enables input and hides the operation panel.
 */
using UnityEngine;
using System.Collections;

public class StopGame : MonoBehaviour
{
    public GameObject stopobj;
    private UILabel gameInfo;
    private UILabel GameTips;

    private static StopGame self;
    
    public static StopGame Self
    {
        get
        {
            return self;
        }
    }

    /// <summary>
    /// The children "Stop", "Stop/Info" and "Stop/Tips" must exist, or the lookups below throw
    /// NullReferenceException.
    /// </summary>
    private void Awake()
    {
        if (self==null)
        {
            self = this;
        }
        stopobj = transform.FindChild("Stop").gameObject;
        gameInfo = transform.FindChild("Stop/Info").GetComponent<UILabel>();
        GameTips = transform.FindChild("Stop/Tips").GetComponent<UILabel>();
        GameTips.text = gameInfo.text = string.Empty;
        stopobj.SetActive(false);
    }

    public void ShowStopGameInfo(byte type,byte index)
    {
        // A newer notice replaces the one still showing, so its timer cannot close the new one.
        StopAllCoroutines();
        StartCoroutine(ShowInfo(type,index));
    }

    IEnumerator ShowInfo(byte type,byte index)
    {
        switch (type)
        {
            case 0:
                UIOperHelper.Self.IsClickBtn(true);
                for (int i = 0; i < GameRun.Self.playerHandsPai.MyPaiArr.Count; i++)
                {
                    Majiang mj = GameRun.Self.playerHandsPai.MyPaiArr[i];
                    mj.EventsEnable=true;
                }
                GameRun.Self.IsPause = false;
                stopobj.SetActive(true);
                gameInfo.color = new Color(22/255f, 220/255f, 0/255f, 255/255f);
                gameInfo.text = "牌局开始";
                GameTips.text = "（牌局已恢复正常,请继续游戏）";
                yield return new WaitForSeconds(2f);
                stopobj.SetActive(false);
                break;
            case 1:
                TouchManager.Self.Init();
                GameRun.Self.IsPause = true;
                // This notice has no timer; it and the disabled input stay until a type 0 or type
                // 2 notice arrives.
                stopobj.SetActive(true);
                gameInfo.color = new Color(255/255f, 210/255f, 0 / 255f, 255 / 255f);
                gameInfo.text = "牌局暂停";
                GameTips.text = "（由于有玩家举报，巡场员正在火速处理中，请耐心等待!）";
                UIOperHelper.Self.IsClickBtn(false);
                for (int i = 0; i < GameRun.Self.playerHandsPai.MyPaiArr.Count; i++)
                {
                    Majiang mj = GameRun.Self.playerHandsPai.MyPaiArr[i];
                    mj.EventsEnable = false;
                }
                break;
            case 2:
                // Unlike type 0, input is restored only after the two-second notice, and the
                // operation panel is then hidden.
                GameRun.Self.IsPause = false;
                stopobj.SetActive(true);
                gameInfo.color = new Color(255 / 255f, 102 / 255f, 42 / 255f, 255 / 255f);
                gameInfo.text = "牌局解散";
                GameTips.text = "（检测有玩家作弊，如有疑问，请咨询客服!）";
                yield return new WaitForSeconds(2f);
                stopobj.SetActive(false);
                UIOperHelper.Self.IsClickBtn(true);
                for (int i = 0; i < GameRun.Self.playerHandsPai.MyPaiArr.Count; i++)
                {
                    Majiang mj = GameRun.Self.playerHandsPai.MyPaiArr[i];
                    mj.EventsEnable = true;
                }
                UIOperHelper.Self.Hide();
                break;
        }
        // Waits one more frame before ending; any type other than 0, 1 or 2 reaches this without
        // changing anything.
        yield return 2;
    }
}
