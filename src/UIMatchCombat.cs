/*
 * Shows the user's past match records in a list that loads page by page from a web service. Show
 * starts the first load, and LoadMatchList signs a request URL. MatchCombatIE fetches the reply
 * and parses its JSON into MatchRecordData items, which SetData appends as MatchRecordItem rows. A
 * drag that ends near the bottom asks for the next page. ShowDetail swaps the list for the detail
 * view, and IsDetailShow swaps back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMatchCombat : MonoBehaviour {
	private UIScrollView scrollView;
	private GameObject recordItemPrefab;
	private List<MatchRecordItem> recordList = new List<MatchRecordItem>();
	
	private readonly int pageSize = 5; // 每次加载条数
	private int currPageNo = 1;
	/// <summary>
	/// IsFirstLoad stays true until a reply arrives, so only a Show before then starts a load.
	/// IsDragLoad turns off after a short page, and IsLoading blocks overlapping page requests.
	/// </summary>
	private bool IsFirstLoad = true;
	private bool IsDragLoad = true;
	private bool IsLoading;
	
	private Transform selfTran;
	private bool isInit;
	private UIMatchCombatDetail _UIMatchCombatDetail;
	private GameObject tipObj;
	
	public void Init(){
		if(!isInit){
			isInit = true;
			selfTran = transform;
			
			scrollView = selfTran.FindChild("ScrollView").GetComponent<UIScrollView>();
			recordItemPrefab = selfTran.FindChild("MatchRecordItem").gameObject;
			
			tipObj = selfTran.FindChild("Tips").gameObject;
			tipObj.SetActive(false);
			
			scrollView.onDragFinished = RefreshRecordList;
			_UIMatchCombatDetail = selfTran.FindChild("detail").GetComponent<UIMatchCombatDetail>();
			_UIMatchCombatDetail.Init();
		}
		Hide();
	}
	
	public void Show(){
		selfTran.gameObject.SetActive(true);
		scrollView.gameObject.SetActive(true);
		// Shows load until the first reply arrives; later shows keep the rows already loaded.
		if(IsFirstLoad){
			UICombat.Self.ShowLoading(15f, null);
			LoadMatchList();
		}
	}
	
	/// <summary>
	/// Returns true after it closes an open detail view and restores the list, and false when the
	/// list was already showing.
	/// </summary>
	public bool IsDetailShow(){
		if(!scrollView.gameObject.activeSelf){
			_UIMatchCombatDetail.Hide();
			scrollView.gameObject.SetActive(true);
			return true;
		}else{
			return false;
		}
	}
	
	public void ShowDetail(int matchId, MatchRankRecordData rankData){
		scrollView.gameObject.SetActive(false);
		_UIMatchCombatDetail.Show(matchId, rankData);
	}
	
	private void LoadMatchList(bool reload = true){
		int uid = Desk.Me.Uid;
		int time = (int)GameSDK.GetTimeByDateTime(System.DateTime.Now);
		// The sign is the MD5 of uid, page, size, timestamp and the configured key, joined with no
		// separators. For example, uid 12, page 1, size 5 and timestamp 100 give 1215100 followed
		// by the key.
		string seed = uid.ToString() + currPageNo + pageSize + time + GameConfig.Md5Key;
		string sign = GameSDK.Md5(seed);
		string url = string.Format(GameConfig.URL_GetMatchCombatList + "?uid={0}&page={1}&size={2}&timestamp={3}&sign={4}", uid, currPageNo, pageSize, time, sign);
		StartCoroutine(MatchCombatIE(url, reload));
	}
	
	IEnumerator MatchCombatIE(string url, bool reload){
		WWW www = new WWW(System.Uri.EscapeUriString(url));
		yield return www;
		// The loading and paging flags are cleared for every reply, whether it failed or not.
		UICombat.Self.HideLoading();
		IsLoading = false;
		IsFirstLoad = false;
		Debug.Log("MatchCombatIE result="+www.text);
		if(string.IsNullOrEmpty(www.error)){
			string data = www.text;
			if(!string.IsNullOrEmpty(data)){
				LitJson.JsonData json = LitJson.JsonMapper.ToObject(data);
				LitJson.JsonData resultCode = json["result"];
				// Only result 200 with a non-empty data array counts as a page. Anything else
				// falls through to the failure path below.
				if(resultCode != null && int.Parse(resultCode.ToString()) == 200){
					LitJson.JsonData recordArray = json["data"];
					if(recordArray.IsArray && recordArray.Count > 0){
						List<MatchRecordData> matchCombats = new List<MatchRecordData>();
						for(int i=0; i<recordArray.Count; i++){
							LitJson.JsonData recordData = recordArray[i];
							MatchRecordData itemData = new MatchRecordData();
							itemData.autoid = int.Parse(recordData["autoid"].ToString());
							itemData.bsname = recordData["bsname"].ToString();
							itemData.apptimes = int.Parse(recordData["apptimes"].ToString());
							itemData.stime = string.Empty;
							// stime is optional and stays empty when it is missing. Every other
							// field is read directly, and the reply's maxtime fills maxjftime.
							LitJson.JsonData stime = GameSDK.Has(recordData, "stime") ? recordData["stime"] : null;
							if(stime != null){
								itemData.stime = stime.ToString();
							}
							itemData.etime = recordData["etime"].ToString();
							itemData.maxjifen = int.Parse(recordData["maxjifen"].ToString());
							itemData.maxjftime = int.Parse(recordData["maxtime"].ToString());
							itemData.ranknum = int.Parse(recordData["ranknum"].ToString());
							itemData.reward = int.Parse(recordData["reward"].ToString());
							itemData.uid = int.Parse(recordData["uid"].ToString());
							matchCombats.Add(itemData);
						}
						tipObj.SetActive(false);
						SetData(matchCombats, reload);
						yield break;
					}
				}
			}
		}
		// The empty tip is shown only for first loads; a failed later page leaves existing rows as
		// they are. A failed or empty page takes its number back, so the next drag asks for it again.
		if(reload){
			tipObj.SetActive(true);
		}
		currPageNo--;
	}
	
	public void SetData(List<MatchRecordData> data, bool resetScroll){
		// A page with fewer than 5 records is taken as the last one, which stops drag loading.
		if(data.Count < pageSize){
			IsDragLoad = false;
		}
		
		// A full block of 5 rows is added for each page and filled starting at the old count. A
		// third page of 2 records creates rows 10 to 14 and fills rows 10 and 11.
		int index = recordList.Count;
		if(data.Count > 0){
			InitRecordItemList();
		}
		for(int i = 0; i < data.Count; ++i){
			MatchRecordData itemData = data[i];
			int pos = index+i;
			MatchRecordItem item = recordList[pos];
			item.SetMatchRecord(itemData);
		}
		
		if(resetScroll){
			scrollView.ResetPosition();
		}
	}
	
	private void RefreshRecordList(){
		if(!IsDragLoad){
			return;
		}
		Vector3 constraint = scrollView.panel.CalculateConstrainOffset(scrollView.bounds.min,scrollView.bounds.min);
		if(constraint.y <= 30 && !IsLoading)
		{
			IsLoading = true;      
			currPageNo++;
			// Passing false keeps later pages from resetting the scroll or showing the empty tip.
			LoadMatchList(false);
		}
	}
	
	public void Hide(bool ResetAll = false){
		// Stopping the coroutines drops any page still downloading, so its reply never reaches
		// SetData.
		StopAllCoroutines();
		selfTran.gameObject.SetActive(false);
		// A page stopped while loading is asked for again by the next drag.
		if(IsLoading){
			currPageNo--;
		}
		IsLoading = false;
		// ResetAll returns the list to its state before the first load, so the next Show fetches
		// page 1 again into an empty list.
		if(ResetAll){
			IsFirstLoad = true;
			IsDragLoad = true;
			currPageNo = 1;
			tipObj.SetActive(false);
			ClearItemList();
		}
		_UIMatchCombatDetail.Hide(ResetAll);
	}
	
	private void ClearItemList(){
		for(int i = 0; i < recordList.Count; ++i){
			// Unity reports destroyed objects as null, so rows already destroyed are skipped.
			if(recordList[i].gameObject){
				Destroy(recordList[i].gameObject);
			}
		}
		recordList.Clear();
	}
	
	private void InitRecordItemList(){
		int oldcount = recordList.Count;
		for(int i = 0; i < pageSize; ++i){
			GameObject itemObj = Instantiate(recordItemPrefab);
			itemObj.transform.parent = scrollView.transform;
			// Rows stack downward 198 units apart from y 174, so row 10 sits at y -1806.
			itemObj.transform.localPosition = new Vector3(0, 174-198*(oldcount+i), 0);
			itemObj.transform.localScale = Vector3.one;
			MatchRecordItem item = itemObj.GetComponent<MatchRecordItem>();
			item.Init();
			recordList.Add(item);
		}
	}
}
