using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class ReplayChangeView : MonoBehaviour
{
	private static ReplayChangeView self;
	public static ReplayChangeView Self {
		get {
			return self;
		}
	}
	//now Position player id
	public byte nowplayerId=0;
	//now view next playerid position
	private byte nextplayerId=0;
	//changeview button root
	private GameObject m_changeroot;
	//change button 1
	private GameObject m_change1;
	//change button 2
	private GameObject m_change2;
	//change button 3
	private GameObject m_change3;
	//MainCamra
	private GameObject m_MainCameraRoot;
	//handcameraRoot
	private GameObject m_handcameraRoot;
	private Quaternion m_ChangeQuate;
	private float mY;
	public Quaternion mRotation;
	//Speed when change view
	private float SpeedY = 180;
	private float YDirection = 1f;
	//Player effect rotation Quaternion angle
	private Quaternion  RotationPlayer0 = Quaternion.Euler (0, 0, 0);
	private Quaternion  RotationPlayer1 = Quaternion.Euler (0, -90, 0);
	private Quaternion  RotationPlayer2 = Quaternion.Euler (0, 180, 0);
	private Quaternion  RotationPlayer3 = Quaternion.Euler (0, 90, 0);
	public bool NeedChange=false;
	private Quaternion DirRotation;
	//need damping
	public bool IsNeedDamping = true;
	//damp variable
	public float Damping = 30.0f;
	void Awake ()
	{
		if (self == null) {
			self = this;
		}
		//Initialization
		m_changeroot = transform.FindChild ("ChangeRoot").gameObject;
		m_change1 = transform.FindChild ("ChangeRoot/change1").gameObject;
		m_change2 = transform.FindChild ("ChangeRoot/change2").gameObject;
		m_change3 = transform.FindChild ("ChangeRoot/change3").gameObject;
		m_MainCameraRoot = GameObject.Find ("Cam/handcameraRoot").gameObject;
		UIEventListener.Get (m_change1).onClick = ChangeOnclick;
		UIEventListener.Get (m_change2).onClick = ChangeOnclick;
		UIEventListener.Get (m_change3).onClick = ChangeOnclick;
		gameObject.SetActive (false);
	}
	//replay change view button click
	private void ChangeOnclick (GameObject go)
	{
		bool changed = false;
		//left one button,click it to look at MyLeftSuperMe
		if (go == m_change1) {
			SoundHelper.Self.PlayButtonVolume ();
			changed = true;
			nextplayerId = 1;
			// Seat 1 is reached by turning the short way to -90 degrees; seats 2 and 3 turn the
			// positive way.
			YDirection = -1;
			NeedChange = true;
			// The target is the fixed per-seat turn combined with the current rotation, so each
			// click turns relative to the seat now being viewed, not to the original seat.
			DirRotation = RotationPlayer1 * m_MainCameraRoot.transform.rotation;
			UpdateFreeView ();

		//Middle one button,click it to look at MyCrossSuperMe
		} else if (go == m_change2) {
			SoundHelper.Self.PlayButtonVolume ();
			changed = true;
			nextplayerId = 2;
			YDirection = 1;
			NeedChange = true;
			DirRotation = RotationPlayer2 * m_MainCameraRoot.transform.rotation;
			UpdateFreeView ();

		//Right one button,click it to look at MyRightSuperMe
		} else if (go == m_change3) {
			SoundHelper.Self.PlayButtonVolume ();
			changed = true;
			nextplayerId = 3;
			YDirection = 1;
			NeedChange = true;
			DirRotation = RotationPlayer3 * m_MainCameraRoot.transform.rotation;
			UpdateFreeView ();
		}
		if (changed) {
			// The buttons stay hidden while the turn runs, so a second click cannot start another
			// coroutine; UpdateView shows them again once it finishes.
			m_changeroot.SetActive (false);
		}
	}
	/// <summary>
	///Replay changebutton decide whether the button should shown
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void ShowOrHide (bool flag)
	{
		if (flag) {
			//Play type 2 only shows the opposite view button
			if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2) {
				m_change1.SetActive (false);
				m_change2.SetActive (true);
				m_change3.SetActive (false);
			} else {
				m_change1.SetActive (true);
				m_change2.SetActive (true);
				m_change3.SetActive (true);
			}
			gameObject.SetActive (true);
		} else {
			gameObject.SetActive (false);
		}
	}
	//Replay reset view
	public void ResetView ()
	{
		StopAllCoroutines ();
		NeedChange = false;
		// mY must match the reset rotation, or the next turn would start from a stale angle.
		mY = RotationPlayer0.eulerAngles.y;
		m_MainCameraRoot.transform.rotation = RotationPlayer0;
		nowplayerId = 0;
		//Set the head,ready etc. state
		UIUserInfo.Self.ShowChangeviewUserInfo (nowplayerId);
		ShowUserReadyState.Self.ShowChangeviewReadyUI ();
		UserState.Self.ShowChangeviewHuState (nowplayerId);
		// 255 is passed here as the seat value for the reset view instead of a seat from 0 to 3.
		TableTranManager.Self.SetChangeViewNumberRotation (255);
		TableTranManager.Self.SetChangeViewGamePlayVisible (Room.currRoomInfo.MJPlayType, true);
		m_changeroot.SetActive (true);
	}
	//play change view at each beginning of round
	public void ResetPlayingView ()
	{
		StopAllCoroutines ();
		NeedChange = false;
		mY = RotationPlayer0.eulerAngles.y;
		m_MainCameraRoot.transform.rotation = RotationPlayer0;
		nowplayerId = 0;
		m_changeroot.SetActive (true);
		ShowOrHide (false);
		TableTranManager.Self.SetChangeViewNumberRotation (255);
		TableTranManager.Self.SetChangeViewGamePlayVisible (Room.currRoomInfo.MJPlayType, true);
	}
	//Update Free VIew
	public void UpdateFreeView ()
	{
		StartCoroutine (UpdateView ());
	}
	/// <summary>
	///Rotates the camera towards the chosen player's direction,
	///then sets the view data for that player
	/// </summary>
	/// <returns>The view.</returns>
	private IEnumerator UpdateView ()
	{
		TableTranManager.Self.SetChangeViewGamePlayVisible (Room.currRoomInfo.MJPlayType, false);
		// The loop stops once within 10 degrees of the target, and the lines after it snap the
		// last step. Angles are compared from eulerAngles in the range 0 to 360, so a target near
		// 0 and a current angle near 360 would look far apart.
		while (NeedChange && Mathf.Abs (DirRotation.eulerAngles.y - m_MainCameraRoot.transform.localRotation.eulerAngles.y) > 10f) {
			// A fixed 0.02 step per frame at 180 moves 3.6 degrees each frame whatever the frame
			// rate; only the damping lerp uses Time.deltaTime.
			mY += YDirection * SpeedY * 0.020f;
			mRotation = Quaternion.Euler (0, mY, 0);
			if (IsNeedDamping) {
				m_MainCameraRoot.transform.rotation = Quaternion.Lerp (m_MainCameraRoot.transform.rotation, mRotation, Time.deltaTime * Damping);
			} else {
				m_MainCameraRoot.transform.rotation = mRotation;
			}
			yield return 1;
		}
		mY = DirRotation.eulerAngles.y;
		m_MainCameraRoot.transform.rotation = DirRotation;

		NeedChange = false;
		//set the new view
		nowplayerId = (byte)((nowplayerId + nextplayerId) % 4);

		nextplayerId = 0;
		//reset now view everyone position data according the player id
		SetNowViewData (nowplayerId);
		m_changeroot.SetActive (true);
        

	}
	//Control the view
	private float ClampAngle (float angle, float min, float max)
	{
		if (angle < -360f) {
			angle += 360f;
		}
		if (angle > 360f) {
			angle -= 360f;
		}
		return Mathf.Clamp (angle, min, max);
	}
	//reset now view everyone position data according the player id
	public void SetNowViewData (byte nowPlayId)
	{
		GameRun.Self.playerHandsPai.ShowChangeviewPai (nowPlayId);
		UIUserInfo.Self.ShowChangeviewUserInfo (nowPlayId);
		ShowUserReadyState.Self.ShowChangeviewReadyUI ();
		UserState.Self.ShowChangeviewHuState (nowPlayId);
		TableTranManager.Self.SetChangeViewNumberRotation (nowPlayId);
		TableTranManager.Self.SetChangeViewGamePlayVisible (Room.currRoomInfo.MJPlayType, true);
	}
	/// <summary>
	///Get the player id you want to look at
	/// </summary>
	/// <returns>The change view player identifier.</returns>
	/// <param name="befId">Before identifier.</param>
	public byte GetChangeViewPlayerId (byte befId)
	{
		// Maps a server seat into the current view; with nowplayerId 2, seat 1 becomes (1-2+4)%4 =
		// 3.
		return (byte)((befId - nowplayerId + 4) % 4);
	}
	/// <summary>
	/// Gets the sev(服务器座位) by chang identifier.
	/// 根据换视角之前的服务器座位号获取换视角时的服务器座位号（当前位置）
	/// </summary>
	/// <returns>The sev by chang identifier.</returns>
	/// <param name="OldMyId">Old my identifier.</param>
	public byte GetSevByChangId (int OldMyId)
	{
		// The reverse of GetChangeViewPlayerId: adds the viewed seat offset back, modulo 4.
		return (byte)((OldMyId + nowplayerId) % 4);
	}
}
