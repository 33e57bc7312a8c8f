/*
 * Shows a ten-row friend ranking panel with three tabs. Init finds the widgets and wires the tabs
 * to TabSelect, and must run before Show or Hide, which use the transform it stores. TabSelect
 * marks the chosen tab, sets the IsShow flags and either draws a cached list or starts
 * loadRankDataIEnum, which fetches, parses and caches the list for its type. The rows are made
 * once on the first Show and then reused: SetRankList fills them and ClearItemList blanks them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
//好友对战排行榜
public class FriendRankData{
	public int rankId;
	public int agentId;
	public int userId;
	public string userNick;
	public int num;
}
public class UIFriendRank : MonoBehaviour {
	/// <summary>
	/// Also the number of rows InitItemList makes, so at most this many entries of a list are
	/// drawn.
	/// </summary>
	readonly int PageSize = 10;			//一页数量
	
	UISprite winTabSprite;
	UISprite richTabSprite;
	UISprite lanTabSprite;

	UIScrollView scrollView;
	GameObject friendRankPrefab;
	
	/// <summary>
	/// An empty cache means not loaded yet, so a reply with no entries is requested again on every
	/// visit.
	/// </summary>
	List<FriendRankData> winDataList = new List<FriendRankData>();
	List<FriendRankData> richDataList = new List<FriendRankData>();
	List<FriendRankItem> itemList = new List<FriendRankItem>();
	
	/// <summary>
	/// TabSelect ignores a click on the tab whose flag is already set.
	/// </summary>
	bool IsShowWin, IsShowRich, IsShowLan;
	
	bool isInit;
	Transform selfTran;
	
	public void Init(){
		if(!isInit){
			isInit = true;
			selfTran = transform;
			Transform tf_tabs = selfTran.FindChild("tabs");
			winTabSprite = tf_tabs.FindChild("winTab/Sprite").GetComponent<UISprite>();
			richTabSprite = tf_tabs.FindChild("richTab/Sprite").GetComponent<UISprite>();
			lanTabSprite = tf_tabs.FindChild("lanTab/Sprite").GetComponent<UISprite>();
			UIEventListener.Get(winTabSprite.gameObject).onClick = TabSelect;
			UIEventListener.Get(richTabSprite.gameObject).onClick = TabSelect;
			UIEventListener.Get(lanTabSprite.gameObject).onClick = TabSelect;
			
			Transform tf_scr = selfTran.FindChild("list");
			scrollView = tf_scr.GetComponent<UIScrollView>();
			friendRankPrefab = selfTran.FindChild("FriendRankItem").gameObject;
		}
		selfTran.gameObject.SetActive(false);
	}
	
	public void Show(){
		// A second Show while visible does nothing, keeping the current tab and rows.
		if(selfTran.gameObject.activeSelf){
			return ;
		}
		selfTran.gameObject.SetActive(true);
		if(itemList.Count==0){
			InitItemList();
		}
		TabSelect(winTabSprite.gameObject);

	}
	
	public void Hide(bool IsDestroy=false){
		// Stopping coroutines first keeps a pending request from drawing into the hidden panel.
		StopAllCoroutines();
		selfTran.gameObject.SetActive(false);
		// The next Show draws the win tab again: from its cache, or by asking again when a request
		// was stopped above.
		IsShowWin = false;
		// Destroy mode also drops both caches, so the next Show fetches again; the row objects are
		// only blanked, not destroyed.
		if(IsDestroy){
			ClearItemList();
			IsShowWin = false;
			IsShowRich = false;
			IsShowLan = false;
			winDataList.Clear();
			richDataList.Clear();
		}
	}
	
	void LoadWinList(){
		if(winDataList.Count==0){
			// Blank rows first so the previous tab's entries are not shown while the request runs.
			ClearItemList();
			StartCoroutine(loadRankDataIEnum(1));
		}else{
			SetRankList(winDataList);
		}
	}
	
	void LoadRichList(){
		if(richDataList.Count==0){
			ClearItemList();
			StartCoroutine(loadRankDataIEnum(2));
		}else{
			SetRankList(richDataList);
		}
	}
	
	void LoadLanList(){
		// This tab only blanks the rows; no request is made.
		ClearItemList();
	}
	
	IEnumerator loadRankDataIEnum(int type){
		string typeStr = type.ToString();
		int timestamp = (int)GameSDK.GetCurrentUnixTimestampSeconds();
		// The signed text is the type, then the seconds timestamp, then the key: for type 2 at
		// timestamp 1000 it is "21000" followed by the key.
		string sign = GameSDK.Md5(typeStr + timestamp + GameConfig.Md5Key);
		string url = string.Format("{0}?type={1}&timestamp={2}&sign={3}",GameConfig.URL_GetFriendRankList,typeStr,timestamp,sign);
		WWW www = new WWW(url);
		yield return www;
		Debug.Log ("loadRankDataIEnum:result=" + www.text);
		// On a network error or a non-200 result nothing is cached or drawn, and the rows stay as
		// ClearItemList left them.
		if(www.error != null){
			Debug.LogError ("loadRankDataIEnum:url=" + url + ",error=" + www.error);
		}else{
			JsonData json = JsonMapper.ToObject(www.text);
			if(GameSDK.Has (json, "result")&&json["result"].ToString()=="200"){
				JsonData rankList = json["data"];
				// An empty data array is handled like a failure, so the cache stays empty.
				if(rankList.IsArray&&rankList.Count>0){
					List<FriendRankData> rankDatas = new List<FriendRankData>();
					for (int i = 0; i < rankList.Count; i++) {
						FriendRankData rd = new FriendRankData();
						JsonData data = rankList[i];
						rd.rankId = i + 1;
						// A non-numeric field makes int.Parse throw, which ends the coroutine
						// before anything is cached.
						rd.userId = int.Parse(data["uid"].ToString());
						rd.userNick = data["nick"].ToString();
						rd.agentId = int.Parse(data["pcode"].ToString());
						rd.num = int.Parse(data["num"].ToString());
						rankDatas.Add(rd);
					}
					// The response is stored by the type it was asked for, so a late reply after a
					// tab switch still caches correctly, and it is drawn only while its tab is showing.
					if(type==1){
						winDataList = rankDatas;
					}else if(type==2){
						richDataList = rankDatas;
					}
					if((type==1&&IsShowWin)||(type==2&&IsShowRich)){
						SetRankList(rankDatas);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Row i gets entry i and rows past the list's end get Init; with 4 entries, rows 0 to 3 are
	/// filled and rows 4 to 9 blanked.
	/// </summary>
	void SetRankList(List<FriendRankData> dataList){
		for(int i=0;i<itemList.Count;i++){
			if(i<dataList.Count){
				itemList[i].SetRankInfo(dataList[i]);
			}else{
				itemList[i].Init();
			}
		}
		scrollView.ResetPosition();
	}
	
	void InitItemList(){
		for (int i = 0; i < PageSize; i++) {
			GameObject friendItemObj = Instantiate(friendRankPrefab);
			friendItemObj.transform.parent = scrollView.transform;
			// Rows stack 82 units apart downward from y=118: row 0 at 118, row 1 at 36, row 9 at
			// -620.
			friendItemObj.transform.localPosition = new Vector3(0,118-82*i,0);
			friendItemObj.transform.localScale = Vector3.one;
			FriendRankItem friendItemCS = friendItemObj.GetComponent <FriendRankItem>();
			friendItemCS.Init();
			itemList.Add(friendItemCS);
		}
	}
	void ClearItemList(){
		for(int i=0;i<itemList.Count;i++){
			itemList[i].Init();
		}
	}
	
	void TabSelect(GameObject obj){
		// An object matching none of the tabs sets all flags false and loads no list.
		bool isWin = obj == winTabSprite.gameObject;
		bool isRich = obj == richTabSprite.gameObject;
		bool isLan = obj == lanTabSprite.gameObject;
		if(isWin&&IsShowWin){
			return ;
		}
		if(isRich&&IsShowRich){
			return ;
		}
		if(isLan&&IsShowLan){
			return ;
		}
		winTabSprite.spriteName = isWin?"tab_erji_xuanzhong":"tab_erji_moren";
		richTabSprite.spriteName = isRich?"tab_erji_xuanzhong":"tab_erji_moren";
		lanTabSprite.spriteName = isLan?"tab_erji_xuanzhong":"tab_erji_moren";
		
		IsShowWin = isWin;
		IsShowRich = isRich;
		IsShowLan = isLan;
		if(isWin){
			// The selected tab gets the highest depth so it draws above the others.
			winTabSprite.depth = 3;
			richTabSprite.depth = 2;
			lanTabSprite.depth = 1;
			LoadWinList ();
		}else if(isRich){
			winTabSprite.depth = 2;
			richTabSprite.depth = 3;
			lanTabSprite.depth = 2;
			LoadRichList ();
		}else if(isLan){
			winTabSprite.depth = 1;
			richTabSprite.depth = 2;
			lanTabSprite.depth = 3;
			LoadLanList ();
		}
	}
}
