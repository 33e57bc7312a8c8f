/*
 * Plays the coin-transfer effect: for each losing seat, ten coins spawn around that seat's 'lose'
 * anchor and fly one by one to the winner's 'win' anchor. Anchors for four seats are looked up
 * once in Start, and Init clears leftovers between rounds.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoldAniManage : MonoBehaviour {
	private static GoldAniManage self;
	public static GoldAniManage Self {
		get { return self; }
	}
	private Transform selfTran;
	private Transform[] loseTrans=new Transform[4];
	private Transform[] winTrans=new Transform[4];
	void Awake(){
		self = this;
        selfTran = transform;
	}
	
	void Start () {
		// Expects children 2D/player0 to player3, each holding 'lose' and 'win'.
		Transform t2d=selfTran.FindChild("2D");
		for(int i=0;i<4;i++){
			Transform playerTran=t2d.FindChild("player"+i);
			loseTrans[i]=playerTran.FindChild("lose");
			winTrans[i]=playerTran.FindChild("win");
		}
		Init();
	}
	
	public void Init(){
		StopAllCoroutines ();
		for(int i=0;i<4;i++){
			winTrans[i].gameObject.SetActive(false);
			Transform parentTrans=loseTrans[i];
			int childNum=parentTrans.childCount;
			if(childNum>0){
				for(int j=0;j<childNum;j++){
					// Destroy is deferred to the end of the frame, so childCount and GetChild
					// indices stay valid throughout this loop.
					Destroy(parentTrans.GetChild(j).gameObject);
				}
			}
		}
	}
	
	public void PlayGoldAni(byte winIndex,List<byte> loseList){
		for(int i=0;i<loseList.Count;i++){
			byte loseIndex=loseList[i];
			StartCoroutine(playAni(winIndex,loseIndex));
		}
	}
	
	private IEnumerator playAni(byte winIndex,byte loseIndex){
		List<GoldAni> goldList=createGold(10,loseIndex);
		Transform targetTran=winTrans[winIndex];
		for(int j=0;j<goldList.Count;j++){
			GoldAni ga=goldList[j];
			ga.MoveTo(ga.transform,targetTran,0.22f);
			// Coins leave 0.1 s apart and fly 0.22 s each: coin 0 arrives and shows the win marker
			// at about 0.22 s, coin 9 hides it at about 1.12 s.
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	private List<GoldAni> createGold(int num,byte pTranIndex){
		List<GoldAni> goldList=new List<GoldAni>();
		for(int i=0;i<num;i++){
			GameObject go=Instantiate(Resources.Load ("Prefabs/Gold")) as GameObject;
			if(go!=null){
				go.name="gold"+i;
				Transform parentTran=loseTrans[pTranIndex];
				go.transform.parent=parentTran;
				go.transform.localScale =new Vector3(1,1,1);
				go.transform.localPosition=randomPos(parentTran,10,20);
				GoldAni ga=go.GetComponent<GoldAni>();
				if(i==0){ga.IsFirst=true;}
				if(i==(num-1)){ga.IsLast=true;}
				goldList.Add(ga);
			}
		}
		return goldList;
	}
	

	private Vector3 randomPos(Transform originTran,float minRange,float maxRange){
		int angle=UnityEngine.Random.Range(0,360);
		float range=UnityEngine.Random.Range (minRange,maxRange);
		Quaternion qut=Quaternion.Euler(0,0,angle);
		// Rotating Vector3.left about z puts the coin on a ring of radius minRange to maxRange;
		// angle 90 with range 15 gives (0, -15, 0).
		return qut*Vector3.left*range;
	}

}
