/*
 * Drives the hall's current-match card: name, state, entry cost, player count and a countdown,
 * plus enrol and detail buttons. Init finds the widgets, hooks the buttons and clears the card.
 * SetMatchInfo fills the card from a MatchEntity and starts matchTimer, which lowers LeftTime once
 * per second and asks UIHall to reload match info when a countdown that began above 0 runs out.
 * Clicks do nothing while MatchId is 0. MatchState both picks the state text and decides whether
 * the enrol button takes clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatchNow : MonoBehaviour
{
    /// <summary>
    /// 比赛id
    /// </summary>
    private int matchid;
    public int MatchId
    {
        get { return matchid; }
        set
        {
            matchid = value;

        }
    }

    /// <summary>
    /// 比赛名称
    /// </summary>
    private string matchName;
    public string MatchName
    {
        get { return matchName; }
        set
        {
            matchName = value;
            nameLabel.text = matchName;
        }
    }

    /// <summary>
    /// 比赛状态
    /// </summary>
    private int matchState;
    public int MatchState
    {
        get { return matchState; }
        set
        {
            matchState = value;
            // 0 and 1 pick the two countdown texts, and any negative value (Clear uses -1) gives
            // the no-match text. 2 or above gives the finished text.
            stateLabel.text = matchState == 0 ? "比赛开始倒计时" :
                matchState == 1 ? "比赛结束倒计时" : matchState < 2 ? "暂无比赛" : "比赛已结束";
            // Only state 1 enables the enrol button; other states grey it and disable its collider
            // so it takes no clicks.
            if (matchState == 1)
            {
                applySprite.spriteName = "btn_match_enrol";
                applyCollider.enabled = true;
            }
            else
            {
                applySprite.spriteName = "btn_match_enrol2";
                applyCollider.enabled = false;
            }
        }
    }

    /// <summary>
    /// 比赛报名费
    /// </summary>
    private int matchCost = 0;
    public int MatchCost
    {
        get { return matchCost; }
        set
        {
            matchCost = value;
            costLabel.text = matchCost.ToString();
        }
    }

    /// <summary>
    /// 比赛时间
    /// </summary>
    private int lefttime;
    public int LeftTime
    {
        get { return lefttime; }
        set
        {
            lefttime = value;
            // Splits seconds into hours, minutes and seconds, each padded to two digits. For 3725,
            // h is 1, 125 seconds remain, min is 2 and s is 5, shown as 01 : 02 : 05. Hours above
            // 99 print with more digits.
            int h = lefttime / 3600;
            int restSeconds = (lefttime - h * 3600);
            int min = restSeconds / 60;
            int s = restSeconds - (min * 60);
            timeLabel.text = string.Format("{0} : {1} : {2}",
                h.ToString().PadLeft(2, '0'), min.ToString().PadLeft(2, '0'), s.ToString().PadLeft(2, '0'));
        }
    }

    /// <summary>
    /// 比赛参赛人数
    /// </summary>
    private int joinplayer = 0;
    public int JoinPlayer
    {
        get { return joinplayer; }
        set { joinplayer = value; joinLabel.text = string.Format("{0}人", joinplayer); }
    }

    private UILabel nameLabel;
    private UILabel timeLabel;
    private UILabel costLabel;
    private UILabel stateLabel;
    private UILabel joinLabel;
    private UISprite applySprite;
    private BoxCollider applyCollider;
    /// <summary>
    /// Join count and cap from the entity; ClickApplyMatch treats a cap of 0 as no limit.
    /// </summary>
    private int haveJoin = 0;
    private int maxJoin = 0;
    private bool isInit = false;
    private Transform selfTran;
    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            selfTran = transform;
            
            Transform nameTran = selfTran.FindChild("title");
            Transform costTran = selfTran.FindChild("applyBtn/applycost");
            Transform joinTran = selfTran.FindChild("joinNum");
            Transform stateTran = selfTran.FindChild("state");
            Transform timeTran = selfTran.FindChild("time");
            Transform applyTran = selfTran.FindChild("applyBtn");
            Transform detailTran = selfTran.FindChild("detailBtn");

            nameLabel = nameTran.GetComponent<UILabel>();
            costLabel = costTran.GetComponent<UILabel>();
            joinLabel = joinTran.GetComponent<UILabel>();
            stateLabel = stateTran.GetComponent<UILabel>();
            timeLabel = timeTran.GetComponent<UILabel>();
            applySprite = applyTran.GetComponent<UISprite>();
            applyCollider = applyTran.GetComponent<BoxCollider>();

            GameObject detailBtn = detailTran.gameObject;
            
            UIEventListener.Get(applySprite.gameObject).onClick = ClickApplyMatch;
            UIEventListener.Get(detailBtn).onClick = ClickMatchDetail;
        }
        Clear();
    }

    public void SetMatchInfo(MatchEntity entity)
    {
        MatchId = entity.matchId;
        MatchName = entity.matchName;
        MatchState = entity.matchState;
        MatchCost = entity.matchCost;
        JoinPlayer = entity.joinPlayer;
        LeftTime = entity.leftTime;
        haveJoin = entity.haveJoinMatch;
        maxJoin = entity.maxJoinMatch;
        // Earlier timers are not stopped here; only Clear, run from Init, stops them.
        StartCoroutine(matchTimer(LeftTime));
    }

    IEnumerator matchTimer(int totalTime)
    {
        int secondsLeft = totalTime;
        float elapsed = 0;
        // The loop ends when the count reaches 0 or MatchId is reset to 0.
        while (MatchId > 0 && secondsLeft > 0)
        {
            // Frame times add up until a second has passed; then the count drops by one and the
            // total restarts at 0, so the leftover fraction is not carried over.
            elapsed += Time.deltaTime;
            if (elapsed >= 1.0f)
            {
                secondsLeft--;
                LeftTime = secondsLeft;
                elapsed = 0;
            }
            // Resumes on the next frame.
            yield return 1;
        }
        // Only a countdown that started above 0 triggers the reload; a card filled with 0 seconds
        // does not.
        if (totalTime > 0)
        {
            UIHall.Self.ReloadMatchInfo();
        }
    }

    /// <summary>
    /// 立即参赛
    /// </summary>
    /// <param name="obj"></param>
    void ClickApplyMatch(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        if (MatchId == 0)
            return;

        // Checks run in order: no match, match ended (state 2 or more), then the join cap. The
        // confirm box appears only when all three pass.
        if (matchState >= 2)
        {
            UIMsgInfo.ShowMsgBox(
                    "[7D2F00FF]比赛已结束，请等待下一场比赛。[-]",
                    null, "btn_recharge_hover", "确定", GameSDK.yellowColor, false);
            return;
        }

        // Example: maxJoin 3 with haveJoin 3 blocks enrolment, while maxJoin 0 skips this check.
        if (maxJoin != 0 && maxJoin == haveJoin)
        {
            UIMsgInfo.ShowMsgBox(
                    "[7D2F00FF]您的参与次数已达上限，请等待下一场比赛。[-]",
                    null, "btn_recharge_hover", "确定", GameSDK.yellowColor, false);
            return;
        }

        string msg = string.Format("[7D2F00FF]您正在报名参加\"[CC0000FF]{0}[-]\"，\n是否立即进入比赛？[-]", MatchName);
        UIMsgInfo.ShowMsgBox(
                msg,
                () =>
                {
                    // The enrol request is sent from the confirm callback, not at click time.
                    MessageLogic.SendMsg_2_204(1, MatchId);
                },
                "btn_green1", "确定", GameSDK.greenColor, true);
    }

    void ClickMatchDetail(GameObject obj)
    {
        SoundHelper.Self.PlayButtonVolume();
        if (MatchId == 0)
            return;
        // Passes the stored cost and state so the detail panel sets its own enrol button by the
        // same rule.
        UIHall.Self.ShowMatchDetail(MatchId, matchCost, matchState);
    }


    void Clear()
    {
        StopAllCoroutines();
        MatchId = 0;
        haveJoin = 0;
        maxJoin = 0;
        LeftTime = 0;
        JoinPlayer = 0;
        // -1 gives the no-match text and a disabled enrol button.
        MatchState = -1;
        MatchCost = 0;
        MatchName = "元宝赛";
    }
}
