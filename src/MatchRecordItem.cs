/*
 * One row of the match-history list, filled from a MatchRecordData. Every property setter stores
 * its value and writes it to a label that Init finds, so Init must run before any setter is used.
 * Showing the row with a known user id starts an avatar download into the head texture. The detail
 * button builds a MatchRankRecordData from the row's values and passes it to the combat screen.
 * The share button passes the head texture, rank, award and name to the capture-share screen.
 */
using UnityEngine;

public class MatchRecordItem : MonoBehaviour {
	private string matchname;
	private string btime;
	private string etime;
	private int joinnum;
	private int score;
	private int rankid;
	private int awardnum;
	private bool visible;
	private UILabel nameLabel;
	private UILabel timeLabel;
	private UILabel joinLabel;
	private UILabel scoreLabel;
	private UILabel rankLabel;
	private UILabel awardLabel;
	private UITexture headTexture;

	private int matchId = -1;
	private int uid = -1;
	private int jfTime;

	public string MatchName {
		get{
			return matchname;
		}
		set{
			matchname = value;
			nameLabel.text = matchname;
		}
	}

	public string MatchBTime {
		get{
			return btime;
		}
		set{
			btime = value;
		}
	}

	public string MatchETime {
		get{
			return etime;
		}
		set{
			etime = value;
			// The time label joins the start and end strings and reads MatchBTime, so the start
			// must be set before the end. SetMatchRecord and Clear both keep that order.
			timeLabel.text = string.Format("{0}至{1}", MatchBTime, etime);
		}
	}

	public int JoinNum {
		get{
			return joinnum;
		}
		set{
			joinnum = value;
			joinLabel.text = joinnum.ToString();
		}
	}

	public int BestScore {
		get{
			return score;
		}
		set{
			score = value;
			scoreLabel.text = score.ToString();
		}
	}

	public int RankId {
		get{
			return rankid;
		}
		set{
			rankid = value;
			rankLabel.text = rankid.ToString();
		}
	}

	public int AwardNum {
		get{
			return awardnum;
		}
		set{
			awardnum = value;
			awardLabel.text = awardnum.ToString();
		}
	}

	public bool Visible {
		get{
			return visible;
		}
		set{
			visible = value;
			gameObject.SetActive(visible);
			// No download starts while the row is being hidden or while uid is still -1, the value
			// Clear leaves. SetMatchRecord assigns uid before it sets Visible, so the download
			// uses the new record's user.
			if(uid != -1 && visible){
				ImageDownloader.Get(gameObject).DownloadAvatar(uid, headTexture);
			}
		}
	}

	private bool isInit;
	private Transform selfTran;

	/// <summary>
	/// Child lookups and button hooks happen only once. Every call, including reuse of the row,
	/// then resets it through Clear.
	/// </summary>
	public void Init(){
		if(!isInit){
			isInit = true;
			selfTran = transform;
			nameLabel = selfTran.FindChild("top/matchName").GetComponent<UILabel>();
			timeLabel = selfTran.FindChild("top/matchTime").GetComponent<UILabel>();
			GameObject detailBtn = selfTran.FindChild("top/detailBtn").gameObject;
			GameObject shareBtn = selfTran.FindChild("top/shareBtn").gameObject;
			joinLabel = selfTran.FindChild("center/joinNum").GetComponent<UILabel>();
			scoreLabel = selfTran.FindChild("center/bestScore").GetComponent<UILabel>();
			rankLabel = selfTran.FindChild("center/lastRank").GetComponent<UILabel>();
			awardLabel = selfTran.FindChild("center/awardNum").GetComponent<UILabel>();
			headTexture = selfTran.FindChild("center/head").GetComponent<UITexture>();

			UIEventListener.Get(detailBtn).onClick = ShowMatchDetail;
			UIEventListener.Get(shareBtn).onClick = ShareMatch;
		}
		Clear();
	}

	public void SetMatchRecord(MatchRecordData data){
		uid = data.uid;
		matchId = data.autoid;
		jfTime = data.maxjftime;
		MatchName = data.bsname;
		MatchBTime = data.stime;
		MatchETime = data.etime;
		JoinNum = data.apptimes;
		AwardNum = data.reward;
		BestScore = data.maxjifen;
		RankId = data.ranknum;
		Visible = true;
	}

	private void ShowMatchDetail(GameObject obj){
		// A matchId of -1 means no record is loaded, so a click on a cleared row does nothing.
		if(matchId == -1){
			return;
		}
		MatchRankRecordData data = new MatchRankRecordData();
		data.nick = Desk.Me.Nick;
		data.jifen = BestScore;
		// JoinNum is narrowed to a byte, so in an unchecked context values above 255 wrap: 300
		// becomes 44.
		data.haveJoin = (byte)JoinNum;
		data.rankId = RankId;
		data.rewardnum = AwardNum;
		data.uid = uid;
		data.jftime = jfTime;
		UICombat.Self.ShowMatchCombatDetail(matchId, data);
	}

	private void ShareMatch(GameObject obj){
		UICaptureShare.Self.CaptureShareMatchRank(headTexture, RankId, AwardNum, MatchName);
	}

	/// <summary>
	/// Resetting uid and matchId before Visible is set to false keeps the hidden row from starting
	/// a download or opening a detail.
	/// </summary>
	private void Clear(){
		StopAllCoroutines();
		matchId = -1;
		uid = -1;
		MatchName = string.Empty;
		MatchBTime = string.Empty;
		MatchETime = string.Empty;
		JoinNum = 0;
		BestScore = 0;
		RankId = 0;
		AwardNum = 0;
		Visible = false;
	}

	void OnDestroy(){
		StopAllCoroutines();
	}
}

public class MatchRecordData{
	public int autoid;
	public string bsname;
	public string stime;
	public string etime;

	public int uid;
	public int apptimes;
	public int maxjifen;
	public int maxjftime;
	public int ranknum;
	public int reward;
}
