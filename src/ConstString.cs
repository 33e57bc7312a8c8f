/*
 * Reads the Chinese string XML asset into a ConstChinese object, keeps it in Constring, and splits
 * four of its comma-separated lists into static arrays. Init must run before GetRobtName, which
 * reads nameArr.
 */
using UnityEngine;
using System.Xml.Serialization;
public class ConstString {
	public static ConstChinese Constring;

    public static string[] CoinName;	//反逃金币名称
    public static string[] LevelName;
    public static string[] coinScale;	
    public static string[] nameArr; //刷人名字池
    public static string[] generalTips;//公共游戏说明
    public static string[] gameTips;//游戏说明

    public static string GetRobtName(int ranNum)
    {
        // Seeding with ranNum makes the pick repeatable, so equal ranNum values always give the
        // same name. Next's upper bound is exclusive, so the index stays in range.
        System.Random r = new System.Random(ranNum);
        string name = nameArr[r.Next(0, nameArr.Length)];
        return name;
    }


    public static void Init()
    {
        TextAsset textAsset = HallResHelper.LoadTexgAsset("Chinese/chineseString");
        ConstChinese chin = XMlDesSer.XmlDeserialize<ConstChinese>(textAsset.text);
        Constring = chin;
        
        nameArr = chin.nameList.Split(',');
        CoinName = chin.coinNameList.Split(',');
        coinScale = chin.coinScale.Split(',');
        LevelName = chin.LevelNameList.Split(',');
    }


}
