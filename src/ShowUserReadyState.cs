/*
 * Shows a ready marker for each of four seats and keeps a ready flag per seat. Flags are indexed
 * by real seat and markers by view position from ReplayChangeView, so every lookup maps the seat
 * first. ShowDeskReadyUI sets a flag and shows its marker, ClearReadyFlag undoes both, and
 * HideDeskAllReadyUI hides markers without touching the flags.
 */
using UnityEngine;

public class ShowUserReadyState : MonoBehaviour
{

	private static ShowUserReadyState self;

	private GameObject[] userReadyObj = new GameObject[4];

	private bool[] ReadyFlag = new bool[4];

	public static ShowUserReadyState Self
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
		for (int i = 0; i < 4; i++)
		{
			userReadyObj[i] = transform.FindChild("ready" + i).gameObject;
			userReadyObj[i].SetActive(false);
			ReadyFlag[i] = false;
		}
	}

	public void ShowChangeviewReadyUI()
	{
		// While the desk state lies strictly between D_STATE_WAIT_READY_ALL and D_STATE_SYNC the
		// markers are left alone. Otherwise each marker follows the player's Enable and
		// P_STATE_READY state, not ReadyFlag.
		if (GameRun.Self.CurrDeskState > (int)MJ_DeskState.D_STATE_WAIT_READY_ALL && GameRun.Self.CurrDeskState < (int)MJ_DeskState.D_STATE_SYNC)
		{
			return;
		}
		for (byte seat = 0; seat < 4; seat++)
		{
			byte changeViewPlayerId = ReplayChangeView.Self.GetChangeViewPlayerId(seat);
			userReadyObj[changeViewPlayerId].SetActive(Desk.Players[seat].Enable && Desk.Players[seat].State == (int)MJ_PlayerState.P_STATE_READY);
		}
	}

	public void ShowDeskReadyUI(byte index)
	{
		if (index >= 4)
		{
			return;
		}
		ReadyFlag[index] = true;
		byte changeViewPlayerId = ReplayChangeView.Self.GetChangeViewPlayerId(index);
		Debug.Log("ShowDeskReadyUI:index=" + index + ",showPosIndex=" + changeViewPlayerId);
		// During replay the flag is still recorded, but no marker is shown.
		if (ReplayCtrl.Self.IsReplay)
		{
			return;
		}
		userReadyObj[changeViewPlayerId].SetActive(true);
	}

	public bool GetPlayerReadyState(byte playindex)
	{
		return playindex < 4 && ReadyFlag[playindex];
	}

	public void HideDeskAllReadyUI()
	{
		for (int i = 0; i < 4; i++)
		{
			userReadyObj[i].SetActive(false);
		}
	}

	public void ClearReadyFlag(byte index)
	{
		// Index 255 returns with no change; any other index of 4 or more throws on the array.
		if (index == 255)
		{
			return;
		}
		ReadyFlag[index] = false;
		byte changeViewPlayerId = ReplayChangeView.Self.GetChangeViewPlayerId(index);
		if (userReadyObj[changeViewPlayerId] != null)
		{
			userReadyObj[changeViewPlayerId].SetActive(false);
		}
	}
}
