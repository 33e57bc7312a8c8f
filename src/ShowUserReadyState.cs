using UnityEngine;

/// <summary>
/// Ready markers sit at view positions, and ReadyFlag records readiness by real seat.
/// </summary>
public class ShowUserReadyState : MonoBehaviour
{

	private static ShowUserReadyState self;

	private GameObject[] userReadyObj = new GameObject[4];

	private bool[] ReadyFlag = new bool[4];

	public static ShowUserReadyState Self
	{
		get
		{
			return ShowUserReadyState.self;
		}
	}

	private void Awake()
	{
		if (ShowUserReadyState.self == null)
		{
			ShowUserReadyState.self = this;
		}
		for (int i = 0; i < 4; i++)
		{
			this.userReadyObj[i] = this.transform.FindChild("ready" + i).gameObject;
			this.userReadyObj[i].SetActive(false);
			this.ReadyFlag[i] = false;
		}
	}

	public void ShowChangeviewReadyUI()
	{
		// Markers are left unchanged at desk states 12–19.
		if (GameRun.Self.CurrDeskState > 11 && GameRun.Self.CurrDeskState < 20)
		{
			return;
		}
		for (byte b = 0; b < 4; b++)
		{
			byte changeViewPlayerId = ReplayChangeView.Self.GetChangeViewPlayerId(b);
			// A seat shows ready when its player is enabled and in state 20.
			this.userReadyObj[(int)changeViewPlayerId].SetActive(Desk.Players[(int)b].Enable && Desk.Players[(int)b].State == 20);
		}
	}

	public void ShowDeskReadyUI(byte index)
	{
		if (index >= 4)
		{
			return;
		}
		// The flag is recorded even in replay, where the marker stays hidden.
		this.ReadyFlag[(int)index] = true;
		byte changeViewPlayerId = ReplayChangeView.Self.GetChangeViewPlayerId(index);
		Debug.Log("ShowDeskReadyUI:index=" + index + ",showPosIndex=" + changeViewPlayerId);
		if (ReplayCtrl.Self.IsReplay)
		{
			return;
		}
		this.userReadyObj[(int)changeViewPlayerId].SetActive(true);
	}

	public bool GetPlayerReadyState(byte playindex)
	{
		// Seats outside 0–3 read as not ready.
		return playindex < 4 && this.ReadyFlag[(int)playindex];
	}

	public void HideDeskAllReadyUI()
	{
		for (int i = 0; i < 4; i++)
		{
			this.userReadyObj[i].SetActive(false);
		}
	}

	public void ClearReadyFlag(byte index)
	{
		// 255 is ignored and leaves every flag unchanged.
		if (index == 255)
		{
			return;
		}
		this.ReadyFlag[(int)index] = false;
		byte changeViewPlayerId = ReplayChangeView.Self.GetChangeViewPlayerId(index);
		if (this.userReadyObj[(int)changeViewPlayerId] != null)
		{
			this.userReadyObj[(int)changeViewPlayerId].SetActive(false);
		}
	}
}
