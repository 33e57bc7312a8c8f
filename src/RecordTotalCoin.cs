using System.Collections.Generic;
using UnityEngine;
public class RecordTotalCoin : MonoBehaviour
{
	private static RecordTotalCoin self;
	public static RecordTotalCoin Self {
		get {
			return self;
		}
	}
	//Coin text of all four people
	private TextMesh[] totalCoin = new TextMesh[4];
	//store All four people's coin
	public long[] SavetotalCoin = new long[4];
	//List of all the winners
	public List<byte> winSeat;
	//List of all the winners coin
	public List<long> winCoin;
	//List of all the losers
	public List<byte> loseSeat;
	//List of all the losers coin
	public List<long> loseCoin;
	//transform
	private Transform selfTran;
	void Awake()
	{
		// The first instance to wake keeps Self; later ones still set themselves up but are not
		// reachable through Self.
		if (self == null) {
			self = this;
		}
		selfTran = transform;
		Transform numRoot;
		// Play type 2 uses the "num2" set of text meshes, any other type uses "num"; each must
		// have children Num_0 to Num_3.
		if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2) {
			numRoot = selfTran.FindChild ("num2");
		} else {
			numRoot = selfTran.FindChild ("num");
		}
		numRoot.gameObject.SetActive (true);
		//Assigning value respectively
		for (int i = 0; i < 4; i++) {
			SavetotalCoin [i] = 0;
			totalCoin [i] = numRoot.FindChild ("Num_" + i).GetComponent<TextMesh> ();
			totalCoin [i].text = string.Empty;
		}
	}
    
	/// <summary>
	/// Initialize data
	/// </summary>   
	public void InitData(){
		for (int i = 0; i < 4; i++) {
			totalCoin [i].text = string.Empty;
		}
	}
    
	/// <summary>
	/// Refresh Coin when game is over
	/// </summary>
	/// <param name="allCoin">win and lose coin</param>  
	public void RefreshCoinInGameOver(long[] allCoin)
	{
		for (int i = 0; i < 4; i++) {
			if (allCoin [i] > 0) {
				// Positive amounts get a leading "+"; zero and losses show without it.
				totalCoin [i].text = "+" + GameSDK.ToDecimal (allCoin [i]);
			} else {
				totalCoin [i].text = GameSDK.ToDecimal (allCoin [i]);
			}
			// Entries are indexed by seat, so allCoin needs at least 4 entries.
			SavetotalCoin [i] = allCoin [i];
		}
	}
	/// <summary>
	/// Refresh Coin
	/// </summary>
	/// <param name="winSite">Winner site</param>
	/// <param name="wincoin">Winner coin</param>
	/// <param name="loseSite">Lose site</param>
	/// <param name="allCoin">Lose coin</param>
	public void RefreshCoin(byte winSite, long wincoin, List<byte> loseSite, List<long> allCoin)
	{
		Debug.Log ("RecordTotalCoin RefreshCoin:winSite=" + winSite + ",wincoin=" + wincoin);
        
		if (wincoin > 0) {
			totalCoin [winSite].text = "+" + GameSDK.ToDecimal (wincoin);
		} else {
			totalCoin [winSite].text = GameSDK.ToDecimal (wincoin);
		}
		SavetotalCoin [winSite] = wincoin;
		for (int i = 0; i < loseSite.Count; i++) {	
			// allCoin lines up with loseSite by position, not by seat number, so both lists must
			// have the same order and at least as many coins as seats.
			if (allCoin [i] > 0) {
				totalCoin [loseSite [i]].text = "+" + GameSDK.ToDecimal (allCoin [i]);
			} else {
				totalCoin [loseSite [i]].text = GameSDK.ToDecimal (allCoin [i]);
			}
			SavetotalCoin [loseSite [i]] = allCoin [i];
		}
	}

	/// <summary>
	/// Refresh coin when several players win or lose
	/// </summary>
	/// <param name="winSite">winners site</param>
	/// <param name="wincoin">winners coin</param>
	/// <param name="loseSite">losers site</param>
	/// <param name="losecoin">losers coin</param>
	public void RefreshXZCoin(List<byte> winSite, List<long> wincoin, List<byte> loseSite, List<long> losecoin)
	{
		for (int i = 0; i < winSite.Count; i++) {
			if (wincoin [i] > 0) {
				totalCoin [winSite [i]].text = "+" + GameSDK.ToDecimal (wincoin [i]);
			} else {
				totalCoin [winSite [i]].text = GameSDK.ToDecimal (wincoin [i]);
			}
			SavetotalCoin [winSite [i]] = wincoin [i];
		}
		for (int i = 0; i < loseSite.Count; i++) {
			if (losecoin [i] > 0) {
				totalCoin [loseSite [i]].text = "+" + GameSDK.ToDecimal (losecoin [i]);
			} else {
				totalCoin [loseSite [i]].text = GameSDK.ToDecimal (losecoin [i]);
			}
			SavetotalCoin [loseSite [i]] = losecoin [i];
		}
	}


	//Replay refresh coin
	public void ReplayRefreshCoin(long[] allCoin, byte mySiteId)
	{
		for (int i = 0; i < allCoin.Length; i++) {
			// Turns a server seat into a seat relative to mySiteId; with mySiteId 1, seat 0 maps
			// to (0-1+4)%4 = 3 and seat 1 maps to 0. The +4 keeps the value from going negative.
			byte viewSite = (byte)((i - mySiteId + 4) % 4);
			if (allCoin [i] > 0) {
				totalCoin [viewSite].text = "+" + GameSDK.ToDecimal (allCoin [i]);
			} else {
				totalCoin [viewSite].text = GameSDK.ToDecimal (allCoin [i]);
			}
			SavetotalCoin [viewSite] = allCoin [i];
		}
	}
}
