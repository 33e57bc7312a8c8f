/*
 * MatchPaiTool draws an IMGUI overlay. showBreakRuleStr is drawn in green at the top left on every
 * GUI pass. A panel for building a hand appears when isShowTool is on, Desk.Me exists and the game
 * is not a reconnect. Each tile button appends a label to showstr and a code plus '|' to paiCodes;
 * 万, 筒 and 条 give 21–29, 32–40 and 10–18, which fall in Majiang's Wan, Tong and Tiao ranges. 配牌
 * sends only exactly 13 codes; 关闭 sends SendMsg_4_1 and discards the hand. Both close the panel.
 */
using UnityEngine;

public class MatchPaiTool : MonoBehaviour
{
    private static MatchPaiTool self;
    public static MatchPaiTool Self { get { return self; } }

    public bool isShowTool;

    private string paiCodes = string.Empty;

    private string showstr = string.Empty;

    private string fuhao = "|";
    private string fuhao1 = ",";

    public static string showBreakRuleStr = string.Empty;

	void Start () 
    {
        if (self == null)
        {
            self = this;
        }
	}

    void OnGUI()
    {
        //显示违规记录
        GUI.skin.label.normal.textColor = new Color(0, 1, 0, 1);
        GUI.Label(new Rect(50, 10, 600, 1000), showBreakRuleStr);
        if (Desk.Me != null && isShowTool && !MessageLogic.MyGameInfo.IsRecon)
        {
            GUI.Box(new Rect(Screen.width / 2 - 370, Screen.height / 2 - 220, 740, 440), "配牌器");

            // i runs from 1 to 9, with one 40-pixel column per rank.
            for (int i = 1; i < 10; i++)
            {
                if (GUI.Button(new Rect(Screen.width / 2 - 370 + 40 * i ,Screen.height / 2 - 120,40,40),i + "万"))
                {
                    showstr += (i + "万" + fuhao1);
                    paiCodes += (20 + i) + fuhao;
                }
                if (GUI.Button(new Rect(Screen.width / 2 - 370 + 40 * i, Screen.height / 2 - 60, 40, 40), i + "筒"))
                {
                    showstr += (i + "筒" + fuhao1);
                    paiCodes += (31 + i) + fuhao;
                }
                if (GUI.Button(new Rect(Screen.width / 2 - 370 + 40 * i, Screen.height / 2, 40, 40), i + "条"))
                {
                    showstr += (i + "条" + fuhao1);
                    paiCodes += (9 + i) + fuhao;
                }
            }
            if (GUI.Button(new Rect(Screen.width / 2 - 370 + 150, Screen.height / 2 + 120, 40, 40), "清除"))
            {
                showstr = string.Empty;
                paiCodes = string.Empty;
            }
            if (GUI.Button(new Rect(Screen.width / 2 - 370 + 340, Screen.height / 2 + 120, 40, 40), "配牌"))
            {
                // The trailing separator is stripped from a copy so that Split counts tiles, not
                // tiles plus one, and the next tile picked still starts a new code. An empty string
                // still splits into 1 part, so it is never sent.
                string hand = paiCodes;
                if (hand.Length > 0 && hand[hand.Length - 1].ToString() == "|")
                {
                    hand = hand.Remove(hand.Length - 1);
                }
                Debug.Log("str  : "+hand);
                int tileCount = hand.Split('|').Length;
                if (tileCount == 13)
                {
                    // Every code has two digits, so 13 codes plus 12 separators make the 38
                    // characters passed as the length byte. paiCodes and showstr are not cleared
                    // here, unlike on 关闭.
                    GameMsg.Self.TestSendMsg_4_1(90, (byte)hand.Length, hand);
                    GameMsg.Self.SendMsg_4_1(true);
                    isShowTool = false;
                }
            }

            if (GUI.Button(new Rect(Screen.width / 2 - 370 + 520, Screen.height / 2 + 120, 40, 40), "关闭"))
            {
                GameMsg.Self.SendMsg_4_1(true);
                showstr = string.Empty;
                paiCodes = string.Empty;
                isShowTool = false;
            }
            GUI.Box(new Rect(Screen.width / 2 - 370 + 40, Screen.height / 2 + 60, 500, 40), showstr);
        }
    }
}
