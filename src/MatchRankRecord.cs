/*
 * Shows one row of a match reward record: a rank badge, nickname, score, join count, reward
 * amount, a time and a head picture. Init finds the widgets once and then clears the row.
 * SetRankInfo fills the row from a MatchRankRecordData and shows it last, and showing it with a
 * nonzero rankUser starts a head download. A reward of -1 is the cleared state and hides the
 * reward label. The setters write straight into the widgets, so Init must come first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 比赛奖励记录
public class MatchRankRecord : MonoBehaviour
{
    /// <summary>
    /// 排名ID
    /// </summary>
    private int rankid = 0;
    public int RankId
    {
        get { return rankid; }
        set
        {
            rankid = value;
            // Rank 0 shows placeholder text on the plain background. Ranks 1 to 3 pick a sprite by
            // number with an empty label, so rank 1 gives icon_rank1. Rank 4 or higher prints the
            // number.
            if (rankid == 0)
            {
                rankIdLabel.text = "暂无";
                rankIconSprite.spriteName = "bg_rank_num";
            }
            else if (rankid < 4)
            {
                rankIdLabel.text = string.Empty;
                rankIconSprite.spriteName = string.Format("icon_rank{0}", rankid);
            }
            else
            {
                rankIdLabel.text = rankid.ToString();
                rankIconSprite.spriteName = "bg_rank_num";
            }
            // Resizes the sprite to the pixel size of whichever sprite was just chosen.
            rankIconSprite.MakePixelPerfect();
        }
    }

    /// <summary>
    /// 昵称
    /// </summary>
    private string nick;
    public string Nick
    {
        get { return nick; }
        set
        {
            nick = value;
            nickLabel.text = nick;
        }
    }

    /// <summary>
    /// 参赛次数
    /// </summary>
    private int joinnum = 0;
    public int JoinNum
    {
        get { return joinnum; }
        set
        {
            joinnum = value;
            joinLabel.text = joinnum.ToString();
        }
    }

    /// <summary>
    /// 成绩
    /// </summary>
    private int score;
    public int Score
    {
        get { return score; }
        set
        {
            score = value;
            scoreLabel.text = score.ToString();
        }
    }

    /// <summary>
    /// 奖励数量
    /// </summary>
    private int rewardNum = 0;
    public int RewardNum
    {
        get { return rewardNum; }
        set
        {
            rewardNum = value;
            rewardLabel.text = rewardNum.ToString();
            // Negative values hide the label, while 0 and above show it, so a real reward of 0 is
            // still displayed; Clear uses -1 to hide it.
            rewardLabel.gameObject.SetActive(rewardNum >= 0);
        }
    }

    private int jftime = 0;
    public int JFTime
    {
        get { return jftime; }
        set
        {
            jftime = value;
            // 0 shows -- instead of a time; other values go through GameSDK.GetNoralTime and show
            // down to the second.
            if (jftime == 0)
            {
                jfTimeLabel.text = "--";
            }
            else
            {
                jfTimeLabel.text = GameSDK.GetNoralTime(jftime.ToString()).ToString("yyyy/MM/dd HH:mm:ss");
            }
        }
    }

    private bool visible = false;
    public bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
            gameObject.SetActive(visible);

            // Reads rankUser, so it must be set before Visible becomes true; a cleared row with
            // user 0 never downloads.
            if (visible && rankUser != 0)
            {
                StartCoroutine(DownloadHeadTexture());
            }
        }
    }

    /// <summary>
    /// 排行榜label
    /// </summary>
    private UILabel rewardLabel;
    private UILabel rankIdLabel;
    private UISprite rankIconSprite;
    private UITexture headTexture;
    private UILabel nickLabel;
    private UILabel joinLabel;
    private UILabel scoreLabel;
    private UILabel jfTimeLabel;
    private bool isInit = false;
    private Transform selfTran;
    /// <summary>
    /// 用户id
    /// </summary>
    private int rankUser;
    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            selfTran = transform;
            rankIdLabel = selfTran.FindChild("rankId").GetComponent<UILabel>();
            rankIconSprite = selfTran.FindChild("rankId/icon").GetComponent<UISprite>();
            nickLabel = selfTran.FindChild("nick").GetComponent<UILabel>();
            scoreLabel = selfTran.FindChild("score").GetComponent<UILabel>();
            joinLabel = selfTran.FindChild("joinnum").GetComponent<UILabel>();
            rewardLabel = selfTran.FindChild("awardnum").GetComponent<UILabel>();
            jfTimeLabel = selfTran.FindChild("jftime").GetComponent<UILabel>();
            headTexture = selfTran.FindChild("head").GetComponent<UITexture>();
        }
        // Clear runs on every Init, so a reused row starts empty, hidden and with the reward label
        // off.
        Clear();
    }

    public void SetRankInfo(MatchRankRecordData data)
    {
        // Set first so the Visible setter at the end of this method sees the user.
        rankUser = data.uid;
        RankId = data.rankId;
        Nick = data.nick;
        Score = data.jifen;
        JoinNum = data.haveJoin;
        RewardNum = data.rewardnum;
        JFTime = data.jftime;
        Visible = true;
    }

    /// <summary>
    /// 清空排行榜
    /// </summary>
    private void Clear()
    {
        // Stopping coroutines first keeps an unfinished download from setting a texture on the
        // cleared row.
        StopAllCoroutines();
        rankUser = 0;
        RankId = 0;
        Nick = string.Empty;
        Score = 0;
        JoinNum = 0;
        RewardNum = -1;
        JFTime = 0;
        Visible = false;
    }

    /// <summary>
    /// 下载头像
    /// </summary>
    /// <returns></returns>
    IEnumerator DownloadHeadTexture()
    {
        string url = string.Format(GameConfig.URL_WECHAT_HEAD, rankUser);
        // The tick count added as a query value makes each URL distinct, so caches treat every
        // request as new.
        WWW www = new WWW(url + "?t=" + System.DateTime.Now.Ticks);
        yield return www;
        // On failure the error is only logged, and the head keeps its current texture.
        if (www.error != null)
        {
            Debug.Log("DownloadHeadTexture error:" + www.error);
        }
        else
        {
            headTexture.mainTexture = www.texture;
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
