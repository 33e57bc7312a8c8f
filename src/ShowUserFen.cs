/*
 * Shows score labels for four seats after a scoring operation and keeps a running coin total for
 * each seat. ShowOper and ShowXZOper write signed amounts into the labels, add them into
 * ReplayUserCoins by real seat, and push a balance to UIUserInfo. They then mark each seat in a
 * view-indexed array as 1 for a winner or 2 for a loser, and playColorAni reads that array to
 * colour and reveal the labels. In replay or observer mode, seats are mapped to view positions
 * through ReplayChangeView before any label is touched. SetUserCoin seeds the totals, and Init
 * clears them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowUserFen : MonoBehaviour
{
	
	private static ShowUserFen self;

	
	public static ShowUserFen Self
	{
		get
		{
			return ShowUserFen.self;
		}
	}

	
	private void Awake()
	{
		if (ShowUserFen.self == null)
		{
			ShowUserFen.self = this;
			this.selfTran = base.transform;
		}
		// Needs children root0 to root3, each with a user_gfenN/gangfen UILabel; a missing child
		// throws here.
		for (int i = 0; i < 4; i++)
		{
			Transform seatRoot = this.selfTran.FindChild("root" + i);
			this.fenItem[i] = seatRoot.gameObject;
			this.fenValue[i] = seatRoot.FindChild("user_gfen" + i + "/gangfen").GetComponent<UILabel>();
		}
		this.Init();
	}

	
	public void Init()
	{
		// Stops the animation stored in FenAniIEnum, which is the one ShowXZOper starts, so its
		// delayed HideAll does not run after a reset.
		if (this.FenAniIEnum!=null)
			base.StopCoroutine(this.FenAniIEnum);
		for (int i = 0; i < 4; i++)
		{
			this.fenItem[i].SetActive(false);
			this.ReplayUserCoins[i] = 0L;
		}
	}

	
	public void HideAll()
	{
		for (int i = 0; i < 4; i++)
		{
			this.fenItem[i].SetActive(false);
		}
	}

	
	public void ShowOper(PaiOper oper, byte playerindex, long winCoin, long winTax, List<byte> paiseat, List<long> loseCoin)
	{
		// The real seat indexes are copied first because paiseat is remapped in place, which
		// changes the caller's list. Totals and Desk.Players use the real seats, while labels and
		// seatState use the view seats.
		byte srcPlayerIndex = playerindex;
		List<byte> srcPaiSeat = new List<byte>();
		srcPaiSeat.AddRange(paiseat);
		if (ReplayCtrl.Self.IsReplay || Desk.Me.IsOb)
		{
			playerindex = ReplayChangeView.Self.GetChangeViewPlayerId(playerindex);
			for (int i = 0; i < paiseat.Count; i++)
			{
				paiseat[i] = ReplayChangeView.Self.GetChangeViewPlayerId(paiseat[i]);
			}
		}
		// Indexed by view seat: 0 leaves the label hidden, 1 marks the winner and 2 a loser.
		byte[] seatState = new byte[4];
		GoldAniManage.Self.PlayGoldAni(playerindex, paiseat);
		switch (oper)
		{
		// Uses only the first entries of paiseat and loseCoin, giving one winner and one loser.
		case PaiOper.OPER_MGANG:
			this.fenValue[(int)playerindex].text = "+" + GameSDK.ToDecimal(winCoin);
			this.fenValue[(int)paiseat[0]].text = GameSDK.ToDecimal(loseCoin[0]);
			this.ReplayUserCoins[(int)srcPlayerIndex] += winCoin;
			long winnerCoin = this.ReplayUserCoins[(int)srcPlayerIndex];
			// Outside replay the shown balance is m_Coin0 plus this change, so 1000 with winCoin
			// 200 shows 1200; ReplayUserCoins is still updated but not shown.
			if (!ReplayCtrl.Self.IsReplay)
			{
				winnerCoin = Desk.Players[(int)srcPlayerIndex].m_Coin0 + winCoin;
			}
			this.ReplayUserCoins[(int)srcPaiSeat[0]] += loseCoin[0];
			long loserCoin = this.ReplayUserCoins[(int)srcPaiSeat[0]];
			if (!ReplayCtrl.Self.IsReplay)
			{
				loserCoin = Desk.Players[(int)srcPaiSeat[0]].m_Coin0 + loseCoin[0];
			}
			UIUserInfo.Self.RefreshCoinInfo(srcPlayerIndex, winnerCoin);
			UIUserInfo.Self.RefreshCoinInfo(srcPaiSeat[0], loserCoin);
			seatState[(int)playerindex] = 1;
			seatState[(int)paiseat[0]] = 2;
			base.StartCoroutine(this.playColorAni(seatState));
			break;
		// HU, BGANG, AGANG and PIZI all take the same steps. Each loser in paiseat gets the
		// loseCoin entry at the same position, and then the winner gets winCoin. Loss amounts are
		// shown as given, while the win amount gets a leading plus sign.
		case PaiOper.OPER_HU:
		case PaiOper.OPER_BGANG:
			for (int j = 0; j < paiseat.Count; j++)
			{
				this.fenValue[(int)paiseat[j]].text = GameSDK.ToDecimal(loseCoin[j]);
				this.ReplayUserCoins[(int)srcPaiSeat[j]] += loseCoin[j];
				long huLoserCoin = this.ReplayUserCoins[(int)srcPaiSeat[j]];
				if (!ReplayCtrl.Self.IsReplay)
				{
					huLoserCoin = Desk.Players[(int)srcPaiSeat[j]].m_Coin0 + loseCoin[j];
				}
				UIUserInfo.Self.RefreshCoinInfo(srcPaiSeat[j], huLoserCoin);
				seatState[(int)paiseat[j]] = 2;
			}
			this.fenValue[(int)playerindex].text = "+" + GameSDK.ToDecimal(winCoin);
			this.ReplayUserCoins[(int)srcPlayerIndex] += winCoin;
			long huWinnerCoin = this.ReplayUserCoins[(int)srcPlayerIndex];
			if (!ReplayCtrl.Self.IsReplay)
			{
				huWinnerCoin = Desk.Players[(int)srcPlayerIndex].m_Coin0 + winCoin;
			}
			UIUserInfo.Self.RefreshCoinInfo(srcPlayerIndex, huWinnerCoin);
			seatState[(int)playerindex] = 1;
			base.StartCoroutine(this.playColorAni(seatState));
			break;
		case PaiOper.OPER_AGANG:
			for (int k = 0; k < paiseat.Count; k++)
			{
				this.fenValue[(int)paiseat[k]].text = GameSDK.ToDecimal(loseCoin[k]);
				this.ReplayUserCoins[(int)srcPaiSeat[k]] += loseCoin[k];
				long agangLoserCoin = this.ReplayUserCoins[(int)srcPaiSeat[k]];
				if (!ReplayCtrl.Self.IsReplay)
				{
					agangLoserCoin = Desk.Players[(int)srcPaiSeat[k]].m_Coin0 + loseCoin[k];
				}
				UIUserInfo.Self.RefreshCoinInfo(srcPaiSeat[k], agangLoserCoin);
				seatState[(int)paiseat[k]] = 2;
			}
			this.fenValue[(int)playerindex].text = "+" + GameSDK.ToDecimal(winCoin);
			this.ReplayUserCoins[(int)srcPlayerIndex] += winCoin;
			long agangWinnerCoin = this.ReplayUserCoins[(int)srcPlayerIndex];
			if (!ReplayCtrl.Self.IsReplay)
			{
				agangWinnerCoin = Desk.Players[(int)srcPlayerIndex].m_Coin0 + winCoin;
			}
			UIUserInfo.Self.RefreshCoinInfo(srcPlayerIndex, agangWinnerCoin);
			seatState[(int)playerindex] = 1;
			base.StartCoroutine(this.playColorAni(seatState));
			break;
		case PaiOper.OPER_PIZI:
			for (int l = 0; l < paiseat.Count; l++)
			{
				this.fenValue[(int)paiseat[l]].text = GameSDK.ToDecimal(loseCoin[l]);
				this.ReplayUserCoins[(int)srcPaiSeat[l]] += loseCoin[l];
				long piziLoserCoin = this.ReplayUserCoins[(int)srcPaiSeat[l]];
				if (!ReplayCtrl.Self.IsReplay)
				{
					piziLoserCoin = Desk.Players[(int)srcPaiSeat[l]].m_Coin0 + loseCoin[l];
				}
				UIUserInfo.Self.RefreshCoinInfo(srcPaiSeat[l], piziLoserCoin);
				seatState[(int)paiseat[l]] = 2;
			}
			this.fenValue[(int)playerindex].text = "+" + GameSDK.ToDecimal(winCoin);
			this.ReplayUserCoins[(int)srcPlayerIndex] += winCoin;
			long piziWinnerCoin = this.ReplayUserCoins[(int)srcPlayerIndex];
			if (!ReplayCtrl.Self.IsReplay)
			{
				piziWinnerCoin = Desk.Players[(int)srcPlayerIndex].m_Coin0 + winCoin;
			}
			UIUserInfo.Self.RefreshCoinInfo(srcPlayerIndex, piziWinnerCoin);
			seatState[(int)playerindex] = 1;
			base.StartCoroutine(this.playColorAni(seatState));
			break;
		}
	}

	
	public void ShowXZOper(List<byte> winSite, List<long> winCoin, List<long> winTax, List<byte> loseseat, List<long> loseCoin)
	{
		byte[] seatState = new byte[4];
		// loseseat stays unchanged here. The view seat is worked out for each entry, while the
		// totals and Desk.Players use the real seat. Outside replay the balance comes from GetCoin
		// for the room's coinType.
		for (int i = 0; i < loseseat.Count; i++)
		{
			byte loseView;
			if (ReplayCtrl.Self.IsReplay || Desk.Me.IsOb)
			{
				loseView = ReplayChangeView.Self.GetChangeViewPlayerId(loseseat[i]);
			}
			else
			{
				loseView = loseseat[i];
			}
			this.fenValue[(int)loseView].text = GameSDK.ToDecimal(loseCoin[i]);
			this.ReplayUserCoins[(int)loseseat[i]] += loseCoin[i];
			long loserCoin = this.ReplayUserCoins[(int)loseseat[i]];
			if (!ReplayCtrl.Self.IsReplay)
			{
				loserCoin = Desk.Players[(int)loseseat[i]].GetCoin(Room.currRoomInfo.coinType) + loseCoin[i];
			}
			// A shown balance below zero is clamped, so 300 with loseCoin -500 shows 0.
			// ReplayUserCoins keeps the unclamped -200.
			if (loserCoin <= 0L)
			{
				loserCoin = 0L;
			}
			// A zero amount still sets the label text, but it leaves the seat state at 0 and skips
			// the balance refresh, so that label is not revealed.
			if (loseCoin[i] != 0L)
			{
				seatState[(int)loseView] = 2;
				UIUserInfo.Self.RefreshCoinInfo(loseseat[i], loserCoin);
			}
		}
		// In live play goldSeats is the loseseat list itself; in replay or observer mode it holds
		// view seats. Each winner's gold animation uses all losers.
		List<byte> goldSeats = new List<byte>();
		if (ReplayCtrl.Self.IsReplay || Desk.Me.IsOb)
		{
			for (int j = 0; j < loseseat.Count; j++)
			{
				goldSeats.Add(ReplayChangeView.Self.GetChangeViewPlayerId(loseseat[j]));
			}
		}
		else
		{
			goldSeats = loseseat;
		}
		for (int k = 0; k < winSite.Count; k++)
		{
			byte winView;
			if (ReplayCtrl.Self.IsReplay || Desk.Me.IsOb)
			{
				winView = ReplayChangeView.Self.GetChangeViewPlayerId(winSite[k]);
			}
			else
			{
				winView = winSite[k];
			}
			GoldAniManage.Self.PlayGoldAni(winView, goldSeats);
			this.fenValue[(int)winView].text = "+" + GameSDK.ToDecimal(winCoin[k]);
			// The total rises by winCoin minus winTax, but the label shows winCoin before tax:
			// with winCoin 500 and winTax 25 the label is built from 500 and the total rises by
			// 475.
			this.ReplayUserCoins[(int)winSite[k]] += winCoin[k] - winTax[k];
			long winnerCoin = this.ReplayUserCoins[(int)winSite[k]];
			if (!ReplayCtrl.Self.IsReplay)
			{
				winnerCoin = Desk.Players[(int)winSite[k]].GetCoin(Room.currRoomInfo.coinType) + winCoin[k] - winTax[k];
			}
			if (winnerCoin <= 0L)
			{
				winnerCoin = 0L;
			}
			if (winCoin[k] != 0L)
			{
				UIUserInfo.Self.RefreshCoinInfo(winSite[k], winnerCoin);
				seatState[(int)winView] = 1;
			}
		}
		// Hides every label first so that labels left from an earlier operation do not stay up;
		// only seats marked 1 or 2 are shown again.
		this.HideAll();
		// Only this coroutine is kept, so that Init can stop it.
		this.FenAniIEnum = this.playColorAni(seatState);
		base.StartCoroutine(this.FenAniIEnum);
	}

	
	private IEnumerator playColorAni(byte[] seat)
	{
		Color32 gradientTop_win = new Color32(255, 240, 0, 255);
		Color32 gradientBottom_win = new Color32(219, 165, 0, 255);
		Color32 gradientTop_lose = new Color32(209, 225, 255, 255);
		Color32 gradientBottom_lose = new Color32(124, 170, 255, 255);
		// Each view slot with state 1 is shown with the yellow win gradient and each with state 2
		// with the blue lose gradient. A slot with state 0 is left as it is.
		for (int i = 0; i < seat.Length; i++)
		{
			int viewIndex = i;
			if (ReplayCtrl.Self.IsReplay || Desk.Me.IsOb)
			{
				viewIndex = ReplayChangeView.Self.GetChangeViewPlayerId((byte)i);
			}
			else
			{
				viewIndex = i;
			}
			if (seat[viewIndex] == 1)
			{
				this.fenItem[viewIndex].SetActive(true);
				this.fenValue[viewIndex].gradientTop = gradientTop_win;
				this.fenValue[viewIndex].gradientBottom = gradientBottom_win;
			}
			else if (seat[viewIndex] == 2)
			{
				this.fenItem[viewIndex].SetActive(true);
				this.fenValue[viewIndex].gradientTop = gradientTop_lose;
				this.fenValue[viewIndex].gradientBottom = gradientBottom_lose;
			}
		}
		// In observer or replay mode, or when CurrDeskState is from 12 to 19, the labels hide
		// after 2.5 seconds. Otherwise they stay until HideAll or Init runs.
		if (Desk.Me.IsOb || ReplayCtrl.Self.IsReplay)
		{
			yield return new WaitForSeconds(2.5f);
			this.HideAll();
		}
		else if (GameRun.Self.CurrDeskState > 11 && GameRun.Self.CurrDeskState < 20)
		{
			yield return new WaitForSeconds(2.5f);
			this.HideAll();
		}
	}

	
	public void SetUserCoin(byte playerindex, long coin)
	{
		// An index of 4 or more is ignored; the coin is stored by real seat as the base for later
		// running totals.
		if (playerindex >= 4)
		{
			return;
		}
		this.ReplayUserCoins[(int)playerindex] = coin;
	}

	
	public long GetUserCoin(byte playerindex)
	{
		// There is no range check, so an index of 4 or more throws IndexOutOfRangeException.
		return this.ReplayUserCoins[(int)playerindex];
	}
	
	// Fields
	private GameObject[] fenItem = new GameObject[4];
	private UILabel[] fenValue = new UILabel[4];
	private IEnumerator FenAniIEnum;
	private Transform selfTran;
	private Vector3 pos1 = new Vector3(0f, 0f, 0f);
	private Vector3 pos2 = new Vector3(0f, -80f, 0f);
	/// <summary>
	/// Indexed by real seat, not by view seat.
	/// </summary>
	private long[] ReplayUserCoins = new long[4];
}
