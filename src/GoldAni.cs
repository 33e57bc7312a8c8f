/*
 * Moves one coin object, either instantly or by a per-frame coroutine, and can toggle its own
 * visibility. The transform-to-transform overload is the one GoldAniManage uses: it flies the coin
 * to a target, shrinks it to 70% of the target's scale, toggles the target's active state if this
 * coin is flagged first or last, then destroys the coin.
 */
using UnityEngine;
using System.Collections;

public class GoldAni : MonoBehaviour
{
    private bool visible = false;
	public bool Visible
	{
		get{ return visible;}
		set{ visible=value;
			// Activates or deactivates the whole GameObject, which also halts any move coroutine
			// running on it.
			gameObject.SetActive(visible);
		}
	}
	//是第一个还是最后一个
	private bool isFirst=false;
	public bool IsFirst
	{
		get{ return isFirst;}
		set{ isFirst=value;}
	}
	private bool isLast=false;
	public bool IsLast
	{
		get{ return isLast;}
		set{ isLast=value;}
	}

	public void MoveTo(Vector3 pos,float time)
	{
		// Coroutines cannot start on an inactive object, so a zero or negative time, or an
		// inactive coin, snaps straight to the end position.
		if (time > 0&&gameObject.active) {
			StartCoroutine(move(pos,time));
				} else {
			this.transform.localPosition=pos;
		}
	}
	private IEnumerator move(Vector3 endPos,float time)
	{
		float val=0f;
		float smoothval=0f;
		float bTime= Time.time;
		Vector3 begPos=transform.localPosition;
		while(val<time){
			val=Time.time-bTime;
			// Elapsed fraction, e.g. 0.11 s into a 0.22 s move gives 0.5, halfway; the last frame
			// can exceed 1, which Lerp clamps, so the coin lands exactly on endPos.
			smoothval=val/time;
			transform.localPosition=Vector3.Lerp (begPos,endPos,smoothval);
			// Any non-special yield value just waits one frame.
			yield return 2;
		}
		
	}

	public void MoveTo(Vector3 pos,Vector3 scale,float time)
	{
		if (time > 0 && gameObject.active) {
			StartCoroutine(moveScale(pos,scale,time));
				} else {
			this.transform.localPosition=pos;
			this.transform.localScale=scale;
		}
	}
	private IEnumerator moveScale(Vector3 endPos,Vector3 endScale,float time)
	{
		float val=0f;
		float smoothval=0f;
		float bTime= Time.time;
		Vector3 begPos=transform.localPosition;
		Vector3 begScale=transform.localScale;
		while(val<time){
			val=Time.time-bTime;
			smoothval=val/time;
			transform.localPosition=Vector3.Lerp (transform.localPosition,endPos,smoothval);
			transform.localScale=Vector3.Lerp (transform.localScale,endScale,smoothval);
			yield return 2;
		}
		
	}

	public void MoveTo(Transform fromTrans,Transform toTrans,float time)
	{
		if (time > 0 && gameObject.active) {
			StartCoroutine(moveTrans(fromTrans,toTrans,time));
				} else {
			// This snap path neither toggles toTrans nor destroys the coin.
			this.transform.position=toTrans.position;
			this.transform.rotation=toTrans.rotation;
			this.transform.localScale=toTrans.localScale;
		}
	}

	private IEnumerator moveTrans(Transform fromTrans,Transform toTrans,float time)
	{
		float val=0f;
		float smoothval=0f;
		float bTime= Time.time;
		Vector3 fpos=fromTrans.position;
		Vector3 tpos=toTrans.position;
		Vector3 fscale=fromTrans.localScale;
		Vector3 tscale=0.7f*toTrans.localScale;
		Quaternion fqua=fromTrans.rotation;
		Quaternion tquat=toTrans.rotation;
		while(val<time){
			val=Time.time-bTime;
			smoothval=val/time;
			transform.position=Vector3.Lerp (fpos,tpos,smoothval);
			transform.rotation=Quaternion.Slerp(fqua,tquat,smoothval);
			transform.localScale=Vector3.Lerp (fscale,tscale,smoothval);
			yield return 2;
		}
		if(isFirst)
		{
			toTrans.gameObject.SetActive(true);
		}
		if(isLast)
		{
			toTrans.gameObject.SetActive(false);
		}
		Destroy(this.gameObject);
	}


}
