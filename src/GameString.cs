/*
 * Keeps the game's display text in one static CNString object filled from an XML text asset.
 * GameString.Init has to run before any code reads GameString.cnString, which is null until then.
 */
using System.Security.Permissions;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Flat set of public string fields with no serialization attributes and no defaults; a field stays
/// null unless the loaded XML supplies it.
/// </summary>
public class CNString
{
	public string Sf_wug6ma;
	public string Sf_youg4ma;
	public string Sf_zhuang159;
	public string Sf_nan26;
	public string Sf_xi37;
	public string Sf_bei48;
	public string Sf_zhongma;
	public string Sf_heji;
	public string Sf_huqian;
	public string Sf_minggang;
	public string Sf_angang;
	public string Sf_diangang;
	public string Sf_gangqian;
	public string Sf_dijin;
	public string Sf_djjb;
	public string Sf_huangzhuang;
	public string Sf_bei;
	public string Sf_ge;
	public string Tp_paidui;
	public string Tp_likai;
	public string Tp_wait;
	public string btn_Start;
	public string btn_ChangeDesk;
	public string btn_QuitDesk;
	public string btn_CancelTuoGuan;
    public string btn_TuoGuan;
	public string btn_jiedian;	
    public string btn_jiesuan;	
	public string gametip_exitDesk;	
	public string gametip_PangGuan;	
	public string gametip_PlayerQuit;	
	public string gametip_PlayerNoOper;	
	public string gametip_NoMoney;	
	public string gametip_Maintenance;	
	public string btn_returnHall;
	public string btn_Ok;
	public string btn_Cancle;

	//选牌界面的数值
	public string gameType_JinDian;
	public string gameType_XueZhan;
	public string gameType_Two;
	public string playType_XueZhan;
	public string playType_Two;
    public string coinType_Gold;
    public string coinType_jinbi;
    public string coinType_test;
}

public class GameString
{
	public static CNString cnString;
	
	public static void Init()
	{
		TextAsset textAsset=HallResHelper.LoadTexgAsset("Chinese/gameString");
		// Replaces the whole object on each call, so calling Init again reloads every string;
		// textAsset is used here without a null check.
		cnString=XMlDesSer.XmlDeserialize <CNString>(textAsset.text );
	}
}
