/*
 * Shows the room disband vote for four seats: names, avatars, each seat's state and a countdown,
 * with agree and refuse buttons. ShowApplyUI opens it for the applying seat, the buttons send this
 * client's choice through MessageLogic, and SetPlayerApplyState updates a seat as answers arrive.
 * A refusal closes the panel and shows a message box naming the refusing player. HideApplyUI stops
 * the countdown coroutine before it deactivates the panel.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIApplyDisband : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last instance to wake replaces it.
    /// </summary>
    public static UIApplyDisband Self { get; private set; }

    private UILabel[] nickLabels = new UILabel[4];
    private UITexture[] headTextures = new UITexture[4];
    private UILabel[] stateLabels = new UILabel[4];
    private UISprite[] stateKuangs = new UISprite[4];
    private UILabel applyTip;
    private GameObject tipsGameObject;
    private GameObject btnAgree;
    private GameObject btnRefuse;
    private UILabel timeLabel;
    /// <summary>
    /// The running countdown, kept so ShowApplyUI or HideApplyUI can stop it before another starts.
    /// </summary>
    private IEnumerator timeEnumerator;

    private Color32 agreeColor = new Color32(0x2A, 0x9F, 0x0B, 0xFF);
    private Color32 waitColor = new Color32(0xC7, 0x79, 0x1D, 0xFF);
    private Color32 refuseColor = new Color32(0xB1, 0x2A, 0x2A, 0xFF);

    void Awake()
    {
        Self = this;

        // Child paths are fixed: player0 to player3 each need nick, state, head and kuang
        // children, or GetComponent is called on a missing child.
        applyTip = transform.FindChild("Content").GetComponent<UILabel>();

        for (int i = 0; i < 4; i++)
        {
            nickLabels[i] = transform.FindChild("player" + i + "/nick").GetComponent<UILabel>();
            stateLabels[i] = transform.FindChild("player" + i + "/state").GetComponent<UILabel>();
            headTextures[i] = transform.FindChild("player" + i + "/head").GetComponent<UITexture>();
            stateKuangs[i] = transform.FindChild("player" + i + "/kuang").GetComponent<UISprite>();
        }


        timeLabel = transform.FindChild("Timebg/Label").GetComponent<UILabel>();

        tipsGameObject = transform.FindChild("Tips").gameObject;
        btnAgree = transform.FindChild("btnAgree").gameObject;
        btnRefuse = transform.FindChild("btnRefuse").gameObject;

        tipsGameObject.SetActive(false);
        btnAgree.SetActive(false);
        btnRefuse.SetActive(false);

        // The panel starts hidden.
        HideApplyUI();

        UIEventListener.Get(btnAgree).onClick = btnAgreeOnClick;
        UIEventListener.Get(btnRefuse).onClick = btnRefuseOnClick;
    }

    /// <summary>
    /// Agree sends 1 and refuse sends 0, the same values SetPlayerApplyState treats as agree and
    /// refuse; either way the buttons give way to the waiting tip.
    /// </summary>
    void btnAgreeOnClick(GameObject go)
    {
		SoundHelper.Self.PlayButtonVolume ();
        MessageLogic.SendOffline_3_73(1);

        btnAgree.SetActive(false);
        btnRefuse.SetActive(false);
        tipsGameObject.SetActive(true);
    }

    void btnRefuseOnClick(GameObject go)
    {
		SoundHelper.Self.PlayButtonVolume ();
        MessageLogic.SendOffline_3_73(0);

        btnAgree.SetActive(false);
        btnRefuse.SetActive(false);
        tipsGameObject.SetActive(true);
    }

    // 解散界面控件隐藏
    public void HideApplyUI()
    {
        if (timeEnumerator != null)
            StopCoroutine(timeEnumerator);

        gameObject.SetActive(false);
    }

    // 解散界面控件显示
    public void ShowApplyUI(byte playerindex, int time)
    {
        bool isApply = (playerindex == 0);

        tipsGameObject.SetActive(isApply);
        btnAgree.SetActive(!isApply);
        btnRefuse.SetActive(!isApply);

        gameObject.SetActive(true);
        applyTip.text = "[7D2F00FF]" + "玩家" + "[-]"
            + "[3B5CAEFF]" + Desk.Players[playerindex].Nick + "[-]"
            + "[7D2F00FF]" + "申请解散房间，请等待其他玩家选择。" + "[-]";

        for (byte i = 0; i < 4; i++)
        {
			ImageDownloader.Get(gameObject).DownloadAvatar(Desk.Players[i].Uid, headTextures[i]);
            nickLabels[i].text = Desk.Players[i].Nick;

            if (i == playerindex)
            {
                stateLabels[i].text = "[147F16FF]同意[-]";
                stateKuangs[i].color = agreeColor;
            }
            else
            {
                stateLabels[i].text = "[B56D12FF]等待中[-]";
                stateKuangs[i].color = waitColor;
            }
        }

        // Any previous countdown is stopped first, so two coroutines never write timeLabel.
        if (timeEnumerator != null)
        {
            StopCoroutine(timeEnumerator);
            timeEnumerator = null;
        }
        timeEnumerator = DisbandTime(time);
        StartCoroutine(timeEnumerator);
    }

    // 玩家操作后立即更新对应玩家状态
    public void SetPlayerApplyState(byte playerindex, byte state)
    {
        if (state == 1)//同意
        {
            stateLabels[playerindex].text = "[147F16FF]同意[-]";
            stateKuangs[playerindex].color = agreeColor;

            // 更改按钮状态
            if (playerindex == 0)
            {
                btnAgree.SetActive(false);
                btnRefuse.SetActive(false);
                tipsGameObject.SetActive(true);
            }
        }
        else if (state == 0)//拒绝
        {
            stateLabels[playerindex].text = "[B12A2AFF]拒绝[-]";
            stateKuangs[playerindex].color = refuseColor;

            HideApplyUI();
            UIMsgInfo.ShowMsgBox("[7D2F00FF]由于玩家[-]"
                + "[3B5CAEFF]" + Desk.Players[playerindex].Nick.Trim() + "[-]"
                + "[7D2F00FF]拒绝，房间解散失败，游戏继续。[-]", null, "btn_recharge_hover", "确定", GameSDK.yellowColor, false);
        }

    }

    /// <summary>
    /// Same refusal message as SetPlayerApplyState, shown after a 3 second wait.
    /// </summary>
    private IEnumerator DelayShow(byte site)
    {
        yield return new WaitForSeconds(3);
        HideApplyUI();
        UIMsgInfo.ShowMsgBox("[7D2F00FF]由于玩家[-]"
            + "[3B5CAEFF]" + Desk.Players[site].Nick.Trim() + "[-]"
            + "[7D2F00FF]拒绝，房间解散失败，游戏继续。[-]", null, "btn_recharge_hover", "确定", GameSDK.yellowColor, false);
    }

    /// <summary>
    /// Counts down in whole seconds of real time since startup. Example: time 30 started at 100 s
    /// shows 30s, then about one second less per wait down to 1s; at 130 the loop ends and the
    /// label keeps 1s.
    /// </summary>
    private IEnumerator DisbandTime(int time)
    {
        int start = (int)Time.realtimeSinceStartup;
        while (start + time > (int)Time.realtimeSinceStartup)
        {
            int left = start + time - (int)Time.realtimeSinceStartup;
            timeLabel.text = left + "s";
            yield return new WaitForSeconds(1);
        }
    }
}
