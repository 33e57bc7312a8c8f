/*
 * Shows the list of open desks and polls the server for it. Init caches the child objects and must
 * precede Show, which sends one request; Update then repeats it every loopGapTime seconds while
 * IsLoopLoadRoomList is set. RequestRoomList parses each desk into a DeskInfo for SetDeskList,
 * which grows the row pool and fills it, while a failed or empty reply blanks the rows and shows
 * the empty tip. Hide stops requests and polling, and with IsDestroy also destroys the rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
public class UIFriendRoom : MonoBehaviour {
	bool IsLoopLoadRoomList;
	readonly float loopGapTime = 15f;
	float loadTimer;

	UIScrollView friendScrollView;
	GameObject friendlistObj;
	
	GameObject friendItemPrefab;
	GameObject friendEmptyTips;
	
	List<FriendRoomItem> friendItemList = new List<FriendRoomItem>();
	
	bool isInit;
	Transform selfTran;
	
	public void Init(){
		if(!isInit){
			isInit = true;
			selfTran = transform;
			friendlistObj = selfTran.gameObject;
			friendEmptyTips = selfTran.FindChild("emptyTip").gameObject;
			friendScrollView = selfTran.FindChild("RoomScrollView").GetComponent<UIScrollView>();
			friendItemPrefab = selfTran.FindChild("FriendRoomItem").gameObject;
		}
		selfTran.gameObject.SetActive(false);
	}
	
	void Update(){
		if(IsLoopLoadRoomList){
			loadTimer += Time.deltaTime;
			// Frame time accumulates until it reaches 15 seconds, then resets as a request starts,
			// so at most one request starts per gap.
			if(loadTimer>=loopGapTime){
				loadTimer = 0f;
				LoadRoomList();
			}
		}
	}
	
	public void Show(){
		if(selfTran.gameObject.activeSelf){
			return ;
		}
		selfTran.gameObject.SetActive(true);
		// Polling stays off until a reply with desks turns it on.
		IsLoopLoadRoomList = false;
		loadTimer = 0f;
		LoadRoomList();
	}
	
	public void Hide(bool IsDestroy=false){
		StopAllCoroutines();
		IsLoopLoadRoomList = false;
		loadTimer = 0f;
		friendEmptyTips.SetActive(false);
		selfTran.gameObject.SetActive(false);
		if(IsDestroy){
			ClearRoomList();
		}
	}
	
	void LoadRoomList(){
		// Guards against requests while the panel is hidden.
		if(!selfTran.gameObject.activeSelf){
			return ;
		}
		StartCoroutine(RequestRoomList());
	}
	
	IEnumerator RequestRoomList(){
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("username",GameSDK.GetUid(MessageLogic.MyGameInfo.userid));
		wwwForm.AddField("gameid", GameConfig.GameId);
		wwwForm.AddField("type", 1);
		wwwForm.AddField("page", 1);
		
		WWW www = new WWW(GameConfig.URL_GetDeskList, wwwForm);
		yield return www;
		Debug.Log ("RequestRoomList :" + www.text);
		if(!string.IsNullOrEmpty(www.text)){
			JsonData json = JsonMapper.ToObject(www.text);
			string result = json["result"].ToString();
			if(result.Equals("200")&&GameSDK.Has(json,"record")){
				JsonData jsdList = json["record"];
				if(jsdList!=null&&jsdList.Count>0){
					IsLoopLoadRoomList = true;
					List<DeskInfo> RoomData = new List<DeskInfo>();
					for(int i=0;i<jsdList.Count;i++){
						JsonData jsd = jsdList[i];
						DeskInfo deskdata = new DeskInfo();
						deskdata.tabkey = jsd["tabkey"].ToString();
						deskdata.num = jsd["pnum"].ToString();
						string arguments = jsd["arguments"].ToString();
						// Fields 0, 1, 2 and 4 of the '#'-separated string are read: "1#2#8#0#3"
						// gives playType 1, difen "2", jushu "8" and payType 3. An empty playType
						// or payType field leaves the default 0.
						string[] args = arguments.Split('#');
						string playtype = args[0];
						if(!string.IsNullOrEmpty(playtype)){
							deskdata.playType = byte.Parse(playtype);
						}
						deskdata.difen = args[1];
						deskdata.jushu = args[2];
						string paytype = args[4];
						if(!string.IsNullOrEmpty(paytype)){
							deskdata.payType = int.Parse(paytype);
						}
						RoomData.Add(deskdata);
					}
					SetDeskList(RoomData);
					// Returning here skips the fallback below, which runs only for an empty,
					// non-200 or desk-less reply.
					yield break;
				}
			}
		}
		for(int i=0;i<friendItemList.Count;i++){
			friendItemList[i].Init();
		}
		friendEmptyTips.SetActive(true);
	}
	
	void ClearRoomList(){
		StopAllCoroutines();
		for (int i = 0; i < friendItemList.Count; i++) {
			// Unity's object test skips rows whose objects are already destroyed.
			if(friendItemList[i].gameObject){
				Destroy(friendItemList[i].gameObject);
			}
		}
		friendItemList.Clear();
	}
	
	void InitDeskItemList(int newAdd){
		int currentNum = friendItemList.Count;
		for (int i = 0; i < newAdd; i++) {
			GameObject friendItemObj = Instantiate(friendItemPrefab);
			friendItemObj.transform.parent = friendScrollView.transform;
			// New rows continue below the existing ones, 81 units apart from y=56: with 3 rows and
			// 2 added, they go to -187 and -268.
			friendItemObj.transform.localPosition = new Vector3(0,56-81*(currentNum+i),0);
			friendItemObj.transform.localScale = Vector3.one;
			FriendRoomItem friendItemCS = friendItemObj.GetComponent<FriendRoomItem>();
			friendItemCS.Init();
			friendItemList.Add(friendItemCS);
		}
	}
	
	void SetDeskList(List<DeskInfo> deskDataList){
		if(deskDataList.Count==0){
			for(int i=0;i<friendItemList.Count;i++){
				friendItemList[i].Visible = false;
			}
			friendEmptyTips.SetActive(true);
			IsLoopLoadRoomList = false;
			return ;
		}
		friendEmptyTips.SetActive(false);
		IsLoopLoadRoomList = true;
		// When fewer desks than rows arrive this is negative and nothing is added; the extra rows
		// get Init below.
		int newAdd = deskDataList.Count - friendItemList.Count;
		InitDeskItemList(newAdd);
		for(int i=0;i<friendItemList.Count;i++){
			if(i<deskDataList.Count){
				friendItemList[i].SetDeskInfo(deskDataList[i]);
			}else{
				friendItemList[i].Init();
			}
		}
		// The scroll position is reset only when rows were added.
		if(newAdd>0){
			friendScrollView.ResetPosition();
		}
	}
}
public class DeskInfo{
	public string tabkey;
	public string difen;
	public string jushu;
	public string num;
	public int payType;
	public byte playType;
}
