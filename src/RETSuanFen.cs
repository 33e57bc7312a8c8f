/*
 * Holds one round's settlement for four seats, with each array indexed by seat, plus
 * SignReplayData, a record of a single replay step. Per-seat score values are kept as strings next
 * to numeric counts and totals. The constructor fills in zeros, empty strings and empty lists for
 * most fields, so those need no null checks.
 */
using System.Collections.Generic;

public class RETSuanfen
{
    public int creatDate;
    public int dijin;
    public byte hupai;
    public byte mapai;
    public bool zhongma;
    public byte[] HuOrder = new byte[4];
    public int[] LaizGangNum = new int[4];
    public byte[] AnNum = new byte[4];
    public byte[] MingNum = new byte[4];
    public byte[] FangNum = new byte[4];
    public string[] userNames = new string[4];
    public string[] userID = new string[4];
    public byte[] dianpao = new byte[4];
    public byte[] ispocan = new byte[4];

    public string Caifubeilv;
    public string[] fgangfen = new string[4];//放杠的分数
    public string[] agangfen = new string[4];//暗杠的分数
    public string[] mgangfen = new string[4];//明杠的分数   
    public string[] bgangfen = new string[4];//补杠的分数
    public string[] hufen = new string[4];//胡牌的分
    public string[] bhufen = new string[4];//被胡牌的分
    public long[] inDesktotalCoin = new long[4];//进入牌桌的总金额    
    public string[] defen = new string[4];//总得分
    public long[] defenlong = new long[4];
    public string[] gangfen = new string[4];//进行连赢判定 总的杠分
    public byte[] myLaiz = new byte[4];
    public byte[] myhupai = new byte[4];
    public List<byte> WinnerIndex;    
    public byte[] dianpaoIndex = new byte[4];

    //--------胡牌牌型----------
    public long[] hupaiType = new long[4];
    /// <summary>
    /// Distinct powers of two (16, 128, 8, 1, 2), so several can be tested within one hupaiType
    /// value using &amp;.
    /// </summary>
    long HFO_TH = 16;
    long HFO_HD = 128;
    long HFO_QG = 8;
    long HFO_DP = 1;
    long HFO_ZM = 2;
    //----------------------
    public List<byte>[] myhandpai = new List<byte>[4], mycpgpai = new List<byte>[4],mycpgOpt = new List<byte>[4],mylaizGang = new List<byte>[4];
    /// <summary>
    /// Starts at 255, the value the discard code also uses for no seat.
    /// </summary>
    public byte BaohuIndex = 255;
    public RETSuanfen()
    {
        // WinnerIndex starts as an empty list.
        WinnerIndex = new List<byte>();
        
        creatDate = 0;
        dijin = 0;
        hupai = 0;
        mapai = 0;
        zhongma = false;
        Caifubeilv = string.Empty;
        BaohuIndex = 255;
        // userID, bhufen and dianpaoIndex are not set here: the two string arrays hold nulls and
        // dianpaoIndex holds zeros until assigned.
        for (int i = 0; i < 4; i++)
        {
            myhupai[i] = 0;
            myLaiz[i] = 0;
            mycpgOpt[i] = new List<byte>();
            myhandpai[i] = new List<byte>();
            mycpgpai[i] = new List<byte>();
            mylaizGang[i] = new List<byte>();
            HuOrder[i] = 0;
            hupaiType[i] = 0;
            AnNum[i] = 0;
            MingNum[i] = 0;
            LaizGangNum[i] = 0;
            FangNum[i] = 0;
            userNames[i] = string.Empty;
            dianpao[i] = 0;
            fgangfen[i] = string.Empty;
            agangfen[i] = string.Empty;            
            mgangfen[i] = string.Empty;
            bgangfen[i] = string.Empty;
            hufen[i] = string.Empty;
            ispocan[i] = 0;
            gangfen[i] = string.Empty;
            inDesktotalCoin[i] = 0;
            defen[i] = string.Empty;
            defenlong[i] = 0;
        }
    }
}
public class SignReplayData
{
    public int site;
	public int painum;
	public int pai_value;
	public int state;
    public int step;
    public List<int> handPai;
	/// <summary>
	/// The hand list is stored as given, not copied, so later changes to the caller's list show up
	/// here.
	/// </summary>
	public SignReplayData(int _site,int _painum,int _pai_value,int _state, int _step, List<int> _handPai)
	{
		site=_site;
		painum=_painum;
		pai_value=_pai_value;
		state =_state;
        step = _step;
        handPai = _handPai;
	}
}
