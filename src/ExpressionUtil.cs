/*
 * Drives a radial menu of eight expression tools around a player's seat. ShowToolPanel attaches
 * the panel to the given transform, lazily binds the children expression0 to expression7, then
 * toggles it. RotateTool coroutines swing each tool out to its slot on a circle of the given
 * radius, or back, and the last tool to finish clears IsPlaying and, when collapsed, resets and
 * hides the panel. While expanded, Update tracks the first touch: a drag rotates all tools through
 * SliderTool, and a short move collapses the panel. ToolEulerAngles carries each tool's angle
 * between these coroutines.
 */
using UnityEngine;
using System.Collections;

//这个脚本的播放位置是按照视角在左下角的方向来处理的
public class ExpressionUtil : MonoBehaviour {
	/// <summary>
	/// 255 matches no seat, so the first ShowToolPanel always runs Init.
	/// </summary>
	private byte Playerindex = 255;
	/// <summary>
	/// With 8 tools, averageAngle is 45 degrees between slots.
	/// </summary>
	private int toolNum = 8;//总共显示多少个工具
	private float Radius;
	private float averageAngle;
	private static ExpressionUtil self;//自身的实例化对象
	private bool isexpand = false;
	private bool isInit = false;
	/// <summary>
	/// True while a rotate or slide coroutine runs; it blocks toggling and drag-following.
	/// </summary>
	private bool IsPlaying = false;
	private bool beginFollow = false;
	private bool beginSlider = false;
	private float sliderTime = 0;
	private Transform[] toolList;
	/// <summary>
	/// Each tool's current angle in degrees, measured from Vector3.right, which is the frame
	/// SliderTool rotates in.
	/// </summary>
	private float[] ToolEulerAngles;
	private Vector2 beginPos = Vector2.zero;
	//selfs
	private GameObject selfObj;
	private Transform selfTran;
	[System.NonSerialized]
	private Vector3 selfScreenPos;

	public Camera uicamera;
	//--------api--------
	public static ExpressionUtil Self
	{
		get{return self;}
	}

	public bool IsExpand
	{
		get{return isexpand;}
		set{isexpand = value;}
	}
	//--------api--------
	void Awake()
	{
		if (null == self) {
			self = this;
		}

		selfTran = this.transform;
		selfObj = this.gameObject;
		selfObj.SetActive (false);
	}

	private void Init(float radius,byte playindex)
	{
		// Child lookup and click hookup happen once; later calls only update radius and seat.
		if (!isInit) {
			isInit = true;
			averageAngle = 360.0f / toolNum;
			toolList = new Transform[toolNum];
			ToolEulerAngles = new float[toolNum];
			for(int i=0;i < toolNum;i++){
				toolList[i] = selfTran.FindChild("expression"+i);
				UIEventListener.Get(toolList[i].gameObject).onClick = ClickTool;
			}
		}
		Radius = radius;
		Playerindex = playindex;
		Reset ();
	}

	private void Reset()
	{
		Vector3 eulerDirection = Vector3.zero;
		// Collapsed tools stack at the radius along the seat's direction: seat 1 right, seat 2 up,
		// seat 3 left, and any other seat at the centre.
		if (Playerindex == 1) {
			eulerDirection = new Vector3(Radius,0,0);
		} else if(Playerindex == 2){
			eulerDirection = new Vector3(0,Radius,0);
		}else if(Playerindex == 3){
			eulerDirection = new Vector3(-Radius,0,0);
		}
		for(int i = 0;i < toolNum;i++){
			toolList[i].localPosition = eulerDirection;
			ToolEulerAngles[i] = 0;
		}
		IsExpand = false;
		IsPlaying = false;
		selfObj.SetActive (false);
	}

	void Update()
	{
		if(IsExpand && !IsPlaying){
			if(Input.touchCount <= 0) return;
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Began){
				// Positions are read from Input.mousePosition rather than from the touch itself.
				beginPos = Input.mousePosition;
				beginFollow = true;
				ToolPanelFollow();
			}else if(Input.GetTouch(0).phase == TouchPhase.Ended){
				Vector2 endPos = Input.mousePosition;
				CheckIsClick(beginPos,endPos);
				beginFollow = false;
			}
		}
	}
	//--------api--------
	public void ShowToolPanel(byte playerindex,float radius,Transform pTran)
	{
		// Init and re-parenting run only when the seat changes. Because the call ends in a toggle,
		// calling it while expanded collapses the panel.
		if (playerindex != Playerindex) {
			Init(radius,playerindex);
			selfTran.parent = pTran;
			selfTran.localPosition = Vector3.zero;
			selfTran.localRotation = Quaternion.identity;
		}
		selfScreenPos = uicamera.WorldToScreenPoint (selfTran.position);
		selfObj.SetActive (true);
		ToggleToolPanel ();
	}
	//--------api--------

	private void CheckIsClick(Vector2 beginPos,Vector2 endPos)
	{
		
		// Tap test: for odd seats a vertical move under 20 px counts, and for even seats a
		// horizontal one does. For example, at seat 1, y going from 100 to 112 collapses the
		// panel.
		if(endPos.y - beginPos.y < 20f && endPos.y - beginPos.y > -20f && Playerindex%2 == 1 && IsExpand){
			ToggleToolPanel();
		}
		if(endPos.x - beginPos.x < 20f && endPos.x - beginPos.x > -20f && Playerindex%2 == 0 && IsExpand){
			ToggleToolPanel();
		}
	}

	private void ToolPanelFollow()
	{
		StartCoroutine (CheckFollowAni ());
	}

	IEnumerator CheckFollowAni()
	{
		Vector2 orginPos = beginPos;
		Vector2 lastFramePos = beginPos;
		while (beginFollow) {
			bool canFollow = true;
			Vector3 currPos = Input.mousePosition;
			float needEuler = VectorAngle (orginPos, currPos);
			Debug.Log ("ToolPanelFollow:" + needEuler);
			// A move under 5 px along the seat's axis since the last frame counts as standing
			// still, so there is no rotation and the reference point moves to here.
			if (currPos.y - lastFramePos.y < 5f && currPos.y - lastFramePos.y > -5f && Playerindex % 2 == 1) {
				canFollow = false;
				orginPos = currPos;
			}
			if (currPos.x - lastFramePos.x < 5f && currPos.x - lastFramePos.x > -5f && Playerindex % 2 == 0) {
				canFollow = false;
				orginPos = currPos;
			}
			if (!IsPlaying) {
				if (canFollow) {
					for (int i = 0; i < toolNum; i++) {
						// With time 0, SliderTool places each tool at once and finishes inside
						// StartCoroutine.
						StartCoroutine (SliderTool (i, needEuler, 0));
					}
					// The angle just applied is stored, so the next frame adds only its own move.
					orginPos = currPos;
				}
			}
			lastFramePos = currPos;
			// Runs once per frame until Update clears beginFollow when the touch ends.
			yield return 1;
		}
	}

	private void ToggleToolPanel()
	{
		if (!IsPlaying) {
			// Both branches start the same 0.35 s coroutines; RotateTool reads the just-flipped
			// IsExpand to choose the direction.
			if (IsExpand) {
				IsExpand = false;
				for (int i = 0; i < toolNum; i++) {
					StartCoroutine(RotateTool(i,0.35f));
				}
			} else {
				IsExpand = true;
				for (int i = 0; i < toolNum; i++) {
					StartCoroutine(RotateTool(i,0.35f));
				}
			}
		}
	}

	IEnumerator RotateTool(int toolId,float time)
	{
		IsPlaying = true;
		float offsetAngle = 10f;
		float tm = 0;
		float smoothTime = 0;
		Transform targetTran = toolList[toolId];
		int tid = ConvertInfoIndexToKissIndex (toolId);
		// Expanding runs from identity to averageAngle*tid + 10. Tool 1 ends at 55 degrees, and
		// tool 0, mapped to slot 4, ends at 190 degrees. Collapsing starts from the stored angle
		// converted back to the seat's frame.
		Quaternion startQuat = !IsExpand ? Quaternion.Euler (new Vector3 (0, 0, ToolEulerAngles [toolId] + 90 * (1-Playerindex))) : Quaternion.identity;
		Quaternion endQuat = !IsExpand ? Quaternion.identity : Quaternion.Euler (new Vector3 (0, 0, averageAngle * tid + offsetAngle));
		Vector3 eulerDirection = Vector3.right;
		if (Playerindex == 1) {
			eulerDirection = Vector3.right;
		} else if (Playerindex == 2) {
			eulerDirection = Vector3.up;
		} else if (Playerindex == 3) {
			eulerDirection = Vector3.left;
		}
		while (tm < time) {
			tm += Time.deltaTime;
			smoothTime = tm / time;
			// Quaternion.Lerp clamps t, so the last frame's overshoot past 1 still lands on the
			// end angle.
			targetTran.localPosition = Quaternion.Lerp (startQuat, endQuat, smoothTime) * eulerDirection * Radius;
			yield return 1;
		}
		if (IsExpand) {
			// Converts the seat-relative slot into the right-based frame. At seat 2, 55 becomes 55
			// + 90 = 145 degrees, and at seat 3 it becomes 235.
			ToolEulerAngles [toolId] = averageAngle * tid + offsetAngle - 90 * (1-Playerindex);
		}
		// All tools animate for the same time from the same frame, so the last tool's end marks
		// the whole animation's end.
		if (toolId == toolNum - 1) {
			IsPlaying = false;
			if (!IsExpand) {
				Reset ();
			}
		}
	}

	/// <summary>
	///sliderAngle time=0 缓慢旋转
	/// <summary>
	IEnumerator SliderTool(int toolId,float sliderAngle,float time)
	{
		IsPlaying = true;
		float tm = 0;
		float smoothTime = 0;
		Transform targetTran = toolList[toolId];
		// Rotation is always about Vector3.right, whatever the seat, which is why stored angles
		// use that frame.
		Quaternion startQuater = Quaternion.Euler (new Vector3 (0, 0, ToolEulerAngles [toolId]));
		Quaternion endQuater = Quaternion.Euler (new Vector3 (0, 0, ToolEulerAngles [toolId] - sliderAngle));
		if (time > 0) {
			while (tm < time) {
				tm += Time.deltaTime;
				smoothTime = tm / time;
				targetTran.localPosition = Quaternion.Slerp (startQuater, endQuater, smoothTime) * (Vector3.right) * Radius;
				yield return 1;
			}
		} else {
			targetTran.localPosition = endQuater * (Vector3.right) * Radius;
		}
		IsPlaying = false;
		// The stored angle advances, so the next frame's drag rotates from here.
		ToolEulerAngles [toolId] = ToolEulerAngles [toolId] - sliderAngle;
	}

	private float VectorAngle(Vector2 from,Vector2 to)
	{
		float direction = 0;
		if (Playerindex == 1) {
			// The sign depends on the seat's drag axis; any other seat leaves direction at 0,
			// giving an angle of 0.
			direction = to.y - from.y > 0 ? 1 : -1;
		} else if (Playerindex == 2) {
			direction = from.x - to.x > 0 ? 1 : -1;
		} else if (Playerindex == 3) {
			direction = from.y - to.y > 0 ? 1 : -1;
		}

		// Vector2.Angle between the two screen positions taken as vectors is unsigned, from 0 to
		// 180.
		float angle = Vector2.Angle (from, to);
		return direction * angle;
	}

	private int ConvertInfoIndexToKissIndex(int realToolId)
	{
		// Swaps tools 0 and 4 between slots; every other tool keeps its own slot.
		if (realToolId == 0) {
			return 4;
		} else if (realToolId == 4) {
			return 0;
		} 
		{
			return realToolId;
		}
	}

	private void ClickTool(GameObject obj){
		int clickToolId = -1;
		for(int i=0;i < toolList.Length;i++){
			if(toolList[i].gameObject == obj){
				clickToolId = i;
				break;
			}
		}
		if(clickToolId == -1){
			Debug.Log("error unknow toolId");
			return;
		}
		ToggleToolPanel();
		// Tool 0 only collapses the panel. Any other tool also sends a buy-tool request naming the
		// player at this panel's seat, unless observing or replaying.
		if(clickToolId == 0){
		}else 
			if(!Desk.Me.IsOb && !ReplayCtrl.Self.IsReplay){
			MessageLogic.SendMsg_3_10((byte)MsgType.Send_Buy_Tool_Message__None,(byte)SendBuyToolMesOpt.SEND_BUY_TOOL_MES_OPT__ALL_SEND_BUY_TOOL_REQ,0,Desk.Players[Playerindex].m_Uid,Desk.Players[Playerindex].Siteid,clickToolId.ToString());
		}
	}
}
