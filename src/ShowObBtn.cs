using System;
using UnityEngine;

public class ShowObBtn : MonoBehaviour
{

	private static ShowObBtn self;

	public static ShowObBtn Self
	{
		get
		{
			return ShowObBtn.self;
		}
	}

	private void Awake()
	{
		if (ShowObBtn.self == null)
		{
			ShowObBtn.self = this;
		}
		// The children btnReturn, btnChange and btnStart must exist, or FindChild returns null and
		// the lookup throws here.
		this.btnReturn = this.transform.FindChild("btnReturn").gameObject;
		this.btnChange = this.transform.FindChild("btnChange").gameObject;
		this.btnStart = this.transform.FindChild("btnStart").gameObject;
		this.ShowOBBtn(false);
	}

	private void Start()
	{
		UIEventListener.Get(this.btnReturn).onClick = new UIEventListener.VoidDelegate(Return_OnClick);
		UIEventListener.Get(this.btnChange).onClick = new UIEventListener.VoidDelegate(ChangeDeskOB_OnClick);
		UIEventListener.Get(this.btnStart).onClick = new UIEventListener.VoidDelegate(StartGame_OnClick);
	}

	private void Return_OnClick(GameObject go)
	{
		// The IsRequestExiting flag lets repeated clicks send only one pair of exit messages.
		if (!GameRun.Self.IsRequestExiting)
		{
			GameRun.Self.IsRequestExiting = true;
			// The desk-leave message goes out only while seated at a real desk id. The room
			// message always follows.
			if (Desk.Deskid >0)
				MessageLogic.SendMsg_3_1(2, Desk.Deskid, 0);
			MessageLogic.SendMsg_2_11(2, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);
		}
	}

	private void ChangeDeskOB_OnClick(GameObject go)
	{
		if (!GameRun.Self.IsNeedFindObDesk)
		{
			GameRun.Self.IsNeedFindObDesk = true;
			// The current desk id is saved before the leave message, so the desk search can tell
			// which desk was just left.
			GameRun.Self.LastObDeskId = Desk.Deskid;
			MessageLogic.SendMsg_3_1(2, Desk.Deskid, 0);
			base.gameObject.SetActive(false);
		}
	}

	private void StartGame_OnClick(GameObject go)
	{
		// A join is requested only when ISCanenterRoom allows it. The panel then hides until
		// ShowOBBtn(true) brings it back.
		if (MessageLogic.ISCanenterRoom())
		{
			GameRun.Self.IsNeedFindDesk = true;
			MessageLogic.SendMsg_3_1(2, Desk.Deskid, 0);
			base.gameObject.SetActive(false);
		}
		else if (Room.currRoomInfo.coinType == 0)
		{
			string text = MessageLogic.MyGameInfo.userid.ToLower();
			if (text.Contains("tst-"))
			{
			}
		}
	}

	public void ShowOBBtn(bool show)
	{
		base.gameObject.SetActive(show);
	}
	
	// Fields
	private GameObject btnReturn;
	private GameObject btnChange;
	private GameObject btnStart;
}
