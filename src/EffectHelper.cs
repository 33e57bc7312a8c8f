/*
 * Spawns short-lived effect prefabs from prfEffect, either at anchor transforms or parented under
 * a transform passed in by the caller. Awake sets the static Self to the first instance that
 * wakes. It also picks the anchor group "effectPos2" or "effectPos" from the room's MJ play type
 * and caches four seat anchors plus the draw and laizi anchors, so it must run before any Show
 * call. Each Show method instantiates a prefab chosen by a fixed or enum-derived index and
 * schedules its Destroy. Most lifetimes are fixed between 1.1 and 2 seconds, while ShowEffect
 * takes its lifetime from the caller.
 */
using UnityEngine;

//这个脚本的播放位置是按照视角在左下角的方向来处理的
public class EffectHelper : MonoBehaviour {
	//0:gamestart
	//1:easystar
	//2:来
	//3:碰
	//4:明杠
	//5:皮子
	//6:LaiYou
	//7:HuangZhuang
	//8:zimoti
	//9:暗杠
	//10:离地赖子
	//11:软来游
	//12:软自摸
	//13:硬来游
	//14:硬自摸
	//15:请赖子
	//16:光环
	//17:单张打出特效

	public GameObject[] prfEffect;
	/// <summary>
	/// Seat anchors eff_pos0 to eff_pos3, read by ShowOperEffect as KeyPoint[playerIndex], so that
	/// index must be 0 to 3.
	/// </summary>
	private Transform[] KeyPoint = new Transform[4];
	private Transform LiuJuPoint;
	private Transform LaiziPoint;
	/// <summary>
	/// Assigned only when no instance has registered yet; a later EffectHelper still caches its own
	/// anchors but is not reachable through Self.
	/// </summary>
	private static EffectHelper self;//自身的实例化对象
	
	private GameObject effectGameStart;
	private Transform selfTran;

	public static EffectHelper Self
	{
		get{return self;}
	}
	
	void Awake()
	{
		if (self == null) {
			self = this;
		}
		selfTran = this.transform;
		Transform ep;
		// Room.currRoomInfo must already be set when this component wakes.
		if(Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2){
			ep = selfTran.FindChild ("effectPos2");
		}else{
			ep = selfTran.FindChild ("effectPos");
		}

		// Child names must match eff_pos0 to eff_pos3 exactly under the chosen anchor group.
		for(int i = 0 ; i < KeyPoint.Length ; i++){
			KeyPoint[i] = ep.FindChild("eff_pos"+i);}
		LiuJuPoint = ep.FindChild("eff_liuju_pos"); // 流局表示
		LaiziPoint = ep.FindChild("eff_LZQD_pos"); // 赖子
	}

	void OnDestroy()
	{
		// Asks Unity to unload assets that are no longer referenced once this helper goes away.
		Resources.UnloadUnusedAssets ();
	}

	//播放操作特效
	public void ShowOperEffect(byte playerIndex,PaiOper oper){
		// In replay or observer mode the seat index is remapped to the current viewing perspective
		// before an anchor is picked.
		if(ReplayCtrl.Self.IsReplay || Desk.Me.IsOb){
			playerIndex = ReplayChangeView.Self.GetChangeViewPlayerId(playerIndex);

		}
		// The index stays -1 for HAIDILAO, NULL and any unlisted operation, so nothing spawns;
		// OPER_PENG, for example, picks prefab 3 at that player's anchor.
		int index = -1;
		switch(oper){
			case PaiOper.OPER_LAIZIG: index = 2;break;//摸来
			case PaiOper.OPER_PENG   : index = 3;break;//碰
			case PaiOper.OPER_MGANG  : index = 4;break;//明杠
			case PaiOper.OPER_AGANG : index = 15;break;//请赖子
			case PaiOper.OPER_PIZI  : index = 5;break;//皮子
			case PaiOper.OPER_BGANG : index = 9;break;//暗杠
			case PaiOper.OPER_RUANLAIYOU : index = 11;break;//软来游
			case PaiOper.OPER_RUANZIMO : index = 12;break;//软自摸
			case PaiOper.OPER_YINGLAIYOU : index = 13;break;//硬来游
			case PaiOper.OPER_YINGZIMO : index = 14;break;//硬自摸
			case PaiOper.OPER_HAIDILAO : break;//海底捞
			case PaiOper.OPER_NULL : break;
		}

		// The test is > 0, so prefab 0 can never be chosen by an operation.
		if(index > 0){
			GameObject obj = Instantiate(prfEffect[index],KeyPoint[playerIndex].position,KeyPoint[playerIndex].rotation)as GameObject;
			Destroy(obj,1.5f);
		}
	}

	//拉班特效
	public void ShowLanPaiEffect(Transform posTran){
		// Zero local offset and unit scale place the effect exactly on the given transform.
		GameObject obj = Instantiate (prfEffect[1]) as GameObject;
		obj.transform.parent = posTran;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		Destroy (obj,1.2f);
	}

	public void ShowCurrDachu(Transform trans)
	{
	}
	public void HideCurrDachu()
	{
	}
	//特效
	public void ShowEffect(EffectNameIndex eff,Transform trans,float time){
		// The enum value is used directly as the prfEffect index; a time of zero or less spawns
		// nothing.
		int index = (int)eff;
		if(time>0){
			GameObject obj = Instantiate(prfEffect[index],trans.position,Quaternion.identity)as GameObject;
			Destroy(obj,time);
		}
	}
	//流局特效
	public void ShowHuangZhuangEffect(){
		int index = 7;
		GameObject obj = Instantiate(prfEffect[index],LiuJuPoint.position,LiuJuPoint.rotation)as GameObject;
		// Spawned at the draw anchor and shown at half scale.
		obj.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
		Destroy(obj,2f);
	}
	//游戏开始的时候，播放星星闪烁特效
	public void ShowGameStartEffect(){
		int index = 0;
		// Spawned at world origin, not at any anchor.
		GameObject obj = Instantiate(prfEffect[index],Vector3.zero,Quaternion.identity)as GameObject;
		Destroy(obj,1.1f);
	}
	//皮子特效
	public void ShowPiziEffect(Transform trans)
	{
		int index = 6;
		GameObject obj = Instantiate (prfEffect [index]) as GameObject;
		obj.transform.parent = trans;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		Destroy(obj,1.1f);
	}
	//来游特效
	public void ShowLaiYouEffect(int index,Transform trans)
	{
		// The main effect uses prefab 6 and the ring uses prefab 16. The ring's local yaw follows
		// the seat index: 0, -90, -180 or 90 degrees, each with Z at -180. Any other index leaves
		// the rotation it got at instantiation.
		GameObject obj = Instantiate (prfEffect [6]) as GameObject;
		obj.transform.parent = trans;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		GameObject ring = Instantiate (prfEffect [16]) as GameObject;
		ring.transform.parent = trans;
		ring.transform.localPosition = Vector3.zero;
		switch(index)
		{
		case 0:
			ring.transform.localRotation = Quaternion.Euler(0,0,-180);
			break;
		case 1:
			ring.transform.localRotation = Quaternion.Euler(0,-90,-180);
			break;
		case 2:
			ring.transform.localRotation = Quaternion.Euler(0,-180,-180);
			break;
		case 3:
			ring.transform.localRotation = Quaternion.Euler(0,90,-180);
			break;
		}
		Destroy(obj,1.2f);
		Destroy(ring,1.2f);
	}

	//赖子特效
	public void ShowLaiziEffect(byte val){
		int index = 10;
		// Placed at the eff_LZQD_pos anchor; val does not affect the result.
		GameObject obj = Instantiate(prfEffect[index],LaiziPoint.position,LaiziPoint.rotation)as GameObject;
		Destroy(obj,1.1f);
	}
}
