/*
 * Shows three observer buttons at a desk (return, change desk and start) and sends the matching
 * messages through MessageLogic. The return and change-desk handlers check a flag on GameRun.Self
 * and then set it, so repeat clicks do nothing until that flag is cleared elsewhere. The panel is
 * hidden at wake and after a change-desk or start request goes out.
 */
using System;
using UnityEngine;

public class ShowObBtn : MonoBehaviour
{

	private static ShowObBtn self;

	public static ShowObBtn Self
	{
		get
		{
			return self;
		}
	}

	private void Awake()
	{
		if (self == null)
		{
			self = this;
		}
		btnReturn = transform.FindChild("btnReturn").gameObject;
		btnChange = transform.FindChild("btnChange").gameObject;
		btnStart = transform.FindChild("btnStart").gameObject;
		ShowOBBtn(false);
	}

	private void Start()
	{
		UIEventListener.Get(btnReturn).onClick = Return_OnClick;
		UIEventListener.Get(btnChange).onClick = ChangeDeskOB_OnClick;
		UIEventListener.Get(btnStart).onClick = StartGame_OnClick;
	}

	private void Return_OnClick(GameObject go)
	{
		if (!GameRun.Self.IsRequestExiting)
		{
			GameRun.Self.IsRequestExiting = true;
			// The return-room message goes out only for a positive desk id, while the second
			// message is sent either way with the current room index.
			if (Desk.Deskid >0)
				MessageLogic.SendMsg_3_1(ClientMsg.MSG_RETURN_ROOM, Desk.Deskid, 0);
			MessageLogic.SendMsg_2_11(2, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);
		}
	}

	private void ChangeDeskOB_OnClick(GameObject go)
	{
		if (!GameRun.Self.IsNeedFindObDesk)
		{
			GameRun.Self.IsNeedFindObDesk = true;
			// Stores the desk being left in LastObDeskId before the return-room message is sent.
			GameRun.Self.LastObDeskId = Desk.Deskid;
			MessageLogic.SendMsg_3_1(ClientMsg.MSG_RETURN_ROOM, Desk.Deskid, 0);
			gameObject.SetActive(false);
		}
	}

	private void StartGame_OnClick(GameObject go)
	{
		if (MessageLogic.ISCanenterRoom())
		{
			GameRun.Self.IsNeedFindDesk = true;
			MessageLogic.SendMsg_3_1(ClientMsg.MSG_RETURN_ROOM, Desk.Deskid, 0);
			gameObject.SetActive(false);
		}
		else if (Room.currRoomInfo.coinType == 0)
		{
			string userId = MessageLogic.MyGameInfo.userid.ToLower();
			if (userId.Contains("tst-"))
			{
			}
		}
	}

	public void ShowOBBtn(bool show)
	{
		gameObject.SetActive(show);
	}
	
	private GameObject btnReturn;
	private GameObject btnChange;
	private GameObject btnStart;
}
