/*
 * Runs the match lobby screen, which has two tabs: a paged ranking for the current match and that
 * match's reward table. Show runs LoadMatchInfo, which resets paging and asks the server for the
 * current match list. RefreshNowMatch takes that list, stores the first match and starts the first
 * rank request. Rank pages passed to RefreshMatchRank are appended as rows, and a drag that ends
 * near the bottom of the list asks for the next page. The reward table is requested once per match
 * id when its tab opens, and RefreshMatchReward fills it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMatch : MonoBehaviour {
	
	private UISprite rankTabSprite;
	private UISprite rewardTabSprite;
	private List<MatchRankItem> rankItemList = new List<MatchRankItem>();
	private List<MatchRewardItem> rewardItemList = new List<MatchRewardItem>();
	private GameObject rankObj;
	private GameObject rewardObj;
	private GameObject rankItemPrefab;
	private GameObject rewardItemPrefab;
	private MatchRankItem _myMatchRank;
	private UIScrollView rankView;
	private UIScrollView rewardView;

	private MatchNow _matchNow;
	private MatchDetail _matchDetail;
	private UILabel emptyTip;

	/// <summary>
	/// This is the number of rank rows in each server page. A page with fewer rows is treated as
	/// the last one.
	/// </summary>
	private readonly int rankPageSize = 10;
	private int currPageNo = 1;
	/// <summary>
	/// IsLoading blocks a second page request until RefreshMatchRank answers. IsDragLoad turns off
	/// drag loading once a short page arrives.
	/// </summary>
	private bool IsLoading;
	private bool IsDragLoad = true;

	private bool isInit;
	private bool hasLoadRank;
	/// <summary>
	/// This holds the match id whose reward rows are built, with 0 meaning none.
	/// </summary>
	private int hasLoadRewardId;
	private Transform selfTran;

	private void Init(){
		if(!isInit){
			isInit = true;
			selfTran = transform;
			Transform tabsTran = selfTran.FindChild("tabs");
			rankTabSprite = tabsTran.FindChild("rankTab/Sprite").GetComponent<UISprite>();
			rewardTabSprite = tabsTran.FindChild("rewardTab/Sprite").GetComponent<UISprite>();

			UIEventListener.Get(rankTabSprite.gameObject).onClick = TabSelect;
			UIEventListener.Get(rewardTabSprite.gameObject).onClick = TabSelect;

			Transform rankTran = selfTran.FindChild("rank");
			rankObj = rankTran.gameObject;
			rankItemPrefab = rankTran.FindChild("MatchRankItem").gameObject;
			rankView = rankTran.FindChild("rankList").GetComponent<UIScrollView>();
			rankView.onDragFinished = LoadMoreRank;
			_myMatchRank = rankTran.FindChild("myinfo").GetComponent<MatchRankItem>();
			_myMatchRank.Init();

			Transform rewardTran = selfTran.FindChild("reward");
			rewardObj = rewardTran.gameObject;
			rewardItemPrefab = rewardTran.FindChild("MatchRewardItem").gameObject;
			rewardView = rewardTran.FindChild("rewardList").GetComponent<UIScrollView>();

			emptyTip = selfTran.FindChild("emptyTip").GetComponent<UILabel>();

			_matchNow = selfTran.FindChild("NowMatch").GetComponent<MatchNow>();
			_matchNow.Init();

			_matchDetail = selfTran.FindChild("MatchDetail").GetComponent<MatchDetail>();

			GameObject backBtn = selfTran.FindChild("backBtn").gameObject;
			UIEventListener.Get(backBtn).onClick = ClickBackToMain;
		}
	}

	public void Show(){
		Init();
		selfTran.gameObject.SetActive(true);
		LoadMatchInfo();

		TabSelect(rankTabSprite.gameObject);
	}

	/// <summary>
	/// Hiding drops the rank rows and paging state but keeps the reward rows and their match id
	/// unless IsDestroy is set. Reopening for the same match id therefore reuses the reward table
	/// without a new request.
	/// </summary>
	public void Hide(bool IsDestroy = false){
		if(!isInit){
			return;
		}
		selfTran.gameObject.SetActive(false);
		hasLoadRank = false;
		currPageNo = 1;
		IsDragLoad = true;
		IsLoading = false;

		_matchNow.Init();
		_myMatchRank.Init();
		ClearRankItemList();
		if(IsDestroy){
			hasLoadRewardId = 0;
			ClearRewardItemList();
		}
	}

	public void ShowMatchDetail(int matchid, int matchcost, int matchState){
		_matchDetail.Show(matchid, matchcost, matchState);
	}

	public void RefreshNowMatch(List<MatchEntity> matchList){
		if(matchList.Count == 0){
			emptyTip.text = "新一轮的比赛暂未开始\n可以在战绩中查看之前的比赛战绩";
			_matchNow.Init();
			return;
		}
		emptyTip.text = "比赛正在进行\n快去报名参加比赛赢取奖励吧";
		MatchEntity entity = matchList[0];
		_matchNow.SetMatchInfo(entity);

		// TabSelect returns early when the rank tab is already open, so in that case the rank
		// request is sent directly.
		if(rankObj.activeSelf){
			LoadMatchRank();
		}else{
			TabSelect(rankTabSprite.gameObject);
		}
		
	}

	public void RefreshMatchDetail(string matchName, int beginTime, int endTime, int applyCost, byte wanfa, string content){
		_matchDetail.RefreshDetailInfo(matchName, beginTime, endTime, applyCost, wanfa, content);
	}

	public void RefreshMatchRank(MatchRankRecordData myrank, List<MatchRankRecordData> rankList){
		if(rankList.Count > 0 && myrank != null){
			emptyTip.gameObject.SetActive(false);
			_myMatchRank.SetRankInfo(myrank);
		}

		if(rankList.Count < rankPageSize){
			IsDragLoad = false;
		}

		// Each page first appends a full block of 10 rows, then fills rows starting at the old row
		// count. For a second page of 3 entries, rows 10 to 19 are created and rows 10 to 12 are
		// filled.
		int index = rankItemList.Count;
		if(rankList.Count > 0){
			InitRankItemList();
		}
		for(int i = 0; i < rankList.Count; ++i){
			MatchRankRecordData data = rankList[i];
			int pos = index+i;
			MatchRankItem item = rankItemList[pos];
			item.SetRankInfo(data);
		}
		IsLoading = false;
		// Only the first page resets the scroll, so later pages keep the user's position.
		if(currPageNo == 1){
			rankView.ResetPosition();
		}
	}

	public void RefreshMatchReward(List<int> beginList, List<int> endList, List<int> rewardList){
		// Rows are built only when none exist, and their number comes from the reward list. The
		// three lists are read together by row index, so each needs at least as many entries as
		// there are rows.
		if(rewardItemList.Count == 0){
			InitRewardItemList(rewardList.Count);
		}

		for(int i = 0; i < rewardItemList.Count; ++i){
			MatchRewardItem item = rewardItemList[i];
			item.SetRewardInfo(beginList[i], endList[i], rewardList[i]);
		}
		rewardView.ResetPosition();
	}

	public void ReloadMatchInfo(){
		// Forgetting the loaded match id makes the next opening of the reward tab request the
		// table again.
		hasLoadRewardId = 0;
		ClearRewardItemList();
		LoadMatchInfo();
	}

	private void LoadMatchInfo(){
		hasLoadRank = false;
		currPageNo = 1;
		IsDragLoad = true;
		IsLoading = false;

		_matchNow.Init();
		_myMatchRank.Init();
		ClearRankItemList();
		
		MessageLogic.SendMsg_2_200(0);
	}
	
	private void LoadMatchRank(){
		// Nothing is sent before a match id is known or after the first page was already
		// requested. Later pages go through LoadMoreRank.
		if(hasLoadRank || _matchNow.MatchId == 0){
			return;
		}
		hasLoadRank = true;
		MessageLogic.SendMsg_2_203(1, _matchNow.MatchId, currPageNo);
	}

	private void LoadMoreRank(){
		if(!IsDragLoad){
			return;
		}
		Vector3 constraint = rankView.panel.CalculateConstrainOffset(rankView.bounds.min,rankView.bounds.min); 
		// An offset y of 30 or less at the content's lower bound counts as reaching the end of the
		// list. IsLoading keeps repeated drags from asking for pages while one is still pending.
		if(constraint.y <= 30 && !IsLoading) 
		{
			IsLoading = true;
			currPageNo++;
			MessageLogic.SendMsg_2_203(1, _matchNow.MatchId, currPageNo);
		}
	}

	private void LoadMatchReward(){
		if(_matchNow.MatchId == 0){
			return;
		}
		if(_matchNow.MatchId == hasLoadRewardId){
			return;
		}
		hasLoadRewardId = _matchNow.MatchId;
		// Another match's rows go, so the new table builds rows of its own length.
		ClearRewardItemList();
		MessageLogic.SendMsg_2_202(hasLoadRewardId);
	}

	private void ClickBackToMain(GameObject obj){
		SoundHelper.Self.PlayButtonVolume();
		GameSDK.SetGameServerId(GameConfig.GameId);
		MessageLogic.CloseSocket();
	}

	private void TabSelect(GameObject tab){
		bool rankSelect = tab == rankTabSprite.gameObject;
		bool rewardSelect = tab == rewardTabSprite.gameObject;
		// Clicking the tab that is already open does nothing, so its request is not sent again.
		if(rankSelect && rankObj.activeSelf){
			return;
		}
		if(rewardSelect && rewardObj.activeSelf){
			return;
		}

		rankTabSprite.spriteName = rankSelect ? "tab_erji_xuanzhong" : "tab_erji_moren";
		rewardTabSprite.spriteName = rewardSelect ? "tab_erji_xuanzhong" : "tab_erji_moren";
		rankObj.SetActive(rankSelect);
		rewardObj.SetActive(rewardSelect);
		if(rankSelect){
			rankTabSprite.depth = 3;
			rewardTabSprite.depth = 2;

			// The empty tip shows on the rank tab until RefreshMatchRank receives entries and
			// hides it.
			emptyTip.gameObject.SetActive(true);
			LoadMatchRank();
		}else if(rewardSelect){
			rankTabSprite.depth = 2;
			rewardTabSprite.depth = 3;

			LoadMatchReward();
			emptyTip.gameObject.SetActive(false);
		}
	}

	private void InitRewardItemList(int count){
		for(int i = 0; i < count; ++i){
			GameObject itemObj = Instantiate(rewardItemPrefab);
			itemObj.transform.parent = rewardView.transform;
			// Reward rows stack downward 80 units apart, starting at y 55, so row 2 sits at y
			// -105.
			itemObj.transform.localPosition = new Vector3(0, 55-80*i, 0);
			itemObj.transform.localScale = Vector3.one;
			MatchRewardItem item = itemObj.GetComponent<MatchRewardItem>();
			item.Init();
			rewardItemList.Add(item);
		}
	}

	private void InitRankItemList(){
		int oldcount = rankItemList.Count;
		for(int i = 0; i < rankPageSize; ++i){
			GameObject itemObj = Instantiate(rankItemPrefab);
			itemObj.transform.parent = rankView.transform;
			// Rank rows continue below the existing ones, 87 units apart from y 50, so row 10, the
			// first of the second block, sits at y -820.
			itemObj.transform.localPosition = new Vector3(0, 50-87*(i+oldcount), 0);
			itemObj.transform.localScale = Vector3.one;
			MatchRankItem item = itemObj.GetComponent<MatchRankItem>();
			item.Init();
			rankItemList.Add(item);
		}
	}

	private void ClearRankItemList(){
		for(int i = 0; i < rankItemList.Count; ++i){
			Destroy(rankItemList[i].gameObject);
		}
		rankItemList.Clear();
	}

	private void ClearRewardItemList(){
		for(int i = 0; i < rewardItemList.Count; ++i){
			Destroy(rewardItemList[i].gameObject);
		}
		rewardItemList.Clear();
	}
}

public class MatchRankRecordData{
	public int uid;
	public string nick;
	public int rankId;
	public int jifen;
	public byte haveJoin;
	public byte canJoin;
	public int rewardnum;
	public int jftime;
	public int tmp;
	public int nextApplyCost;
	public int currMatchJf;
	public int totalJoinPlayer;
}

public class MatchEntity{
	public int agentId;
	public int matchId;
	public string matchName;
	public byte matchState;
	public int matchCost;
	public byte matchType;
	public int joinPlayer;
	public int leftTime;
	public byte maxJoinMatch;
	public byte haveJoinMatch;
}
