/*
 * Handles the ting hints for the hand in GameRun.Self.playerHandsPai in three steps. ShowTingPai
 * flags visible tiles whose value is in a given list. TingPaiSetting greys and disables the
 * unflagged tiles, or restores them. ShowTingPaiInfo or ShowHuPaiInfo then opens a popup listing
 * up to ten tiles with a count beside each. The popup reuses ten fixed tile and count slots found
 * in Awake, sizes its background through SetTingBgWidth, and positions it from a hand tile's world
 * position via WorldToUI or beside the hu tips button. Whether Mask is active decides if a click
 * outside closes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITingPai : MonoBehaviour
{
    private static UITingPai self;
    public Camera uiCamera;
    public Camera gameCamera;
    /// <summary>
    /// Number of popup slots. Every list shown is cut to this many, and SetTingBgWidth treats this
    /// count as full width.
    /// </summary>
    static readonly int huPaiMaxNum = 10;
    private GameObject[] zhangNum = new GameObject[huPaiMaxNum];
    private Majiang[] huPai = new Majiang[huPaiMaxNum];

    /// <summary>
    /// Background width at ten tiles, and the pixels removed for each missing tile.
    /// </summary>
    private int bglength = 1000;
    private int bgOffset = 92;

    private GameObject bgkuang = null;
    private GameObject tingRoot = null;
    private GameObject jiantou = null;
    private Vector3 bgoverPosx = new Vector3(0.1f, 0, 0);
    private Vector3 bgoverPos;
    private Vector3 jiantouOffSet = new Vector3(0.004f, 0.029f, 0f);
    /// <summary>
    /// World-space offset added to the hand tile's position before it is converted, so the popup is
    /// anchored higher than the tile's centre.
    /// </summary>
    private Vector3 bgOffSet = new Vector3(0f, 0.048f, 0f);
    Vector3 bgpos;

    float scale;
    int currentHeight;

    private GameObject Mask = null;

    public static UITingPai Self { get { return self; } }
    private void Awake()
    {
        if (self == null)
        {
            self = this;
        }

        UIRoot root = GameObject.FindObjectOfType<UIRoot>();
        // Converts UI pixel sizes into world units at 2 units per manualHeight pixels; for
        // example, a manual height of 720 gives about 0.00278 per pixel.
        scale = 2f / root.manualHeight;


        tingRoot = transform.FindChild("root").gameObject;
        jiantou = transform.FindChild("root/bg/jiantou").gameObject;
        bgkuang = transform.FindChild("root/bg").gameObject;
        Mask = transform.FindChild("root/Mask").gameObject;

        for (int i = 0; i < huPaiMaxNum; i++)
        {
            zhangNum[i] = transform.FindChild("root/bg/ZhangNum/num" + i).gameObject;
            huPai[i] = transform.FindChild("root/bg/TingPai/mj" + i).GetComponent<Majiang>();
            zhangNum[i].SetActive(false);
            huPai[i].Visible = false;
        }

        jiantou.SetActive(false);
        tingRoot.SetActive(false);
    }

    void Start()
    {
        // The tile back style comes from PlayerPrefs, 0 if never saved, and is applied to all ten
        // popup tiles.
        SetBackColor(PlayerPrefs.GetInt("gahhmajiang_Pai", 0));
        UIEventListener.Get(Mask).onClick = OnClickMask;
    }

    public void Init()
    {
        HideUI();
        HideTing();
        tingRoot.SetActive(false);
    }

    /// <summary>
    /// Reached only while Mask is active, and in this code only ShowHuPaiInfo activates it.
    /// </summary>
    void OnClickMask(GameObject go)
    {
        HideUI();
    }

    public void SetBackColor(int index)
    {
        for (int i = 0; i < huPaiMaxNum; i++)
        {
            huPai[i].BackColorIndex = index;
        }
    }

    public void SetTingIcon(byte playeindex, bool isshow)
    {
    }

    public void ShowChangeViewTingIconPos()
    {
        if (ReplayCtrl.Self.IsReplay && Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2)
        {
            ResetTingIcon();
        }
    }

    public void ResetTingIcon()
    {
    }

    /// <summary>
    /// 听牌
    /// </summary>
    /// <param name="canoutpai"></param>
    public void ShowTingPai(List<byte> canoutpai)
    {
        // Clears old flags first, so only values in canoutpai end up flagged. Every visible hand
        // tile with a matching value is flagged, even duplicates.
        HideTing();

        for (int i = 0; i < GameRun.Self.playerHandsPai.MyPaiArr.Count; i++)
        {
            if (GameRun.Self.playerHandsPai.MyPaiArr[i].Visible)
            {
                for (int j = 0; j < canoutpai.Count; j++)
                {
                    if (GameRun.Self.playerHandsPai.MyPaiArr[i].PaiVal == canoutpai[j])
                    {
                        GameRun.Self.playerHandsPai.MyPaiArr[i].isCanting = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 听牌状态下手牌设置
    /// </summary>
    /// <param name="clickTing"></param>
    public void TingPaiSetting(bool clickTing)
    {
        List<Majiang> handpailist = GameRun.Self.playerHandsPai.MyPaiArr;
        // Reads isCanting as set by ShowTingPai. With true, every visible unflagged tile is greyed
        // to (72, 72, 72) and stops taking events; with false, the same tiles are re-enabled and
        // recoloured. Flagged tiles are left alone in both cases.
        if (clickTing)
        {
            for (int i = 0; i < handpailist.Count; i++)
            {
                if (handpailist[i].Visible)
                {
                    if (!handpailist[i].isCanting)
                    {
                        handpailist[i].EventsEnable = false;
                        handpailist[i].ChangeColor(new Color32(72, 72, 72, 255));
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < handpailist.Count; i++)
            {
                if (handpailist[i].Visible)
                {
                    if (!handpailist[i].isCanting)
                    {
                        handpailist[i].EventsEnable = true;
                        handpailist[i].ReColor();

                    }
                }
            }
        }
    }

    public void HideTing()
    {
        for (int i = 0; i < GameRun.Self.playerHandsPai.MyPaiArr.Count; i++)
        {
            if (GameRun.Self.playerHandsPai.MyPaiArr[i].Visible)
            {
                GameRun.Self.playerHandsPai.MyPaiArr[i].isCanting = false;
            }
        }
    }

    /// <summary>
    /// Renumbers hand tiles from 10 upward, then builds maps whose keys 10 and 11 share one list,
    /// so both keys end up holding 10 and 11.
    /// </summary>
    void Test()
    {
        for (byte i = 0; i < GameRun.Self.playerHandsPai.MyPaiArr.Count; i++)
        {
            GameRun.Self.playerHandsPai.MyPaiArr[i].PaiVal = (byte)(i + 10);
        }
        Majiang tempminajiang = GameRun.Self.playerHandsPai.MyPaiArr[1];
        Dictionary<byte, List<byte>> m_hupai = new Dictionary<byte, List<byte>>();
        Dictionary<byte, List<byte>> hunum = new Dictionary<byte, List<byte>>();
        List<byte> huList = new List<byte>();
        for (byte i = 10; i < 12; i++)
        {
            huList.Add(i);
            if (!m_hupai.ContainsKey(i))
            {
                m_hupai.Add(i, huList);
            }
            if (!hunum.ContainsKey(i))
            {
                hunum.Add(i, huList);
            }
        }
        ShowTestTingPaiInfo(tempminajiang, m_hupai, hunum);
    }
    /// <summary>
    /// 显示听牌提示
    /// </summary>
    /// <param name="mj"></param>
    /// <param name="m_hupai"></param>
    /// <param name="m_hunum"></param>
    public void ShowTestTingPaiInfo(Majiang mj, Dictionary<byte, List<byte>> m_hupai, Dictionary<byte, List<byte>> hunum)
    {
        for (int i = 0; i < zhangNum.Length; i++)
        {
            huPai[i].Visible = false;
            zhangNum[i].SetActive(false);
        }

        // The width is fixed at two tiles, and only key 10 of both maps is read, whatever value mj
        // holds.
        int bgWidth = SetTingBgWidth(2);

        Vector3 startPos = new Vector3(bgWidth * 0.9f, 0, 0) * scale;
        Vector3 leftpos = new Vector3(bgWidth * 0.5f, 0, 0) * scale;

        bgpos = WorldToUI(mj.PaiRender.transform.position + bgOffSet);
        Debug.Log("bgpos : " + bgpos + ",starPos : " + startPos + " ,leftpos : " + leftpos);
        // Chooses the offset from where the converted point falls horizontally. Left of -0.5, it
        // moves right by 0.9 of the width; right of 0.5, by a fixed 0.1 units; otherwise, by half
        // the width.
        if (bgpos.x < -0.5)
        {
            bgkuang.transform.position = bgpos + startPos;
        }
        else if (bgpos.x > 0.5)
        {
            bgkuang.transform.position = bgpos + bgoverPosx;
        }
        else
        {
            bgkuang.transform.position = bgpos + leftpos;
        }
        bgkuang.SetActive(true);

        for (int i = 0; i < m_hupai[10].Count; i++)
        {
            huPai[i].GetComponent<UISprite>().spriteName = "majiang" + m_hupai[10][i];
            zhangNum[i].GetComponent<UILabel>().text = hunum[10][i].ToString();
            huPai[i].Visible = true;
            zhangNum[i].SetActive(true);
            huPai[i].GetComponent<UISprite>().UpdateAnchors();
            zhangNum[i].GetComponent<UILabel>().UpdateAnchors();

        }
    }

    public void ShowTingPaiInfo(Majiang mj, Dictionary<byte, List<byte>> m_hupai, Dictionary<byte, List<byte>> hunum)
    {
        // Returns while the popup is open, so a shown popup is not replaced until HideUI runs.
        if (tingRoot.activeSelf)
        {
            return;
        }

        for (int i = 0; i < zhangNum.Length; i++)
        {
            huPai[i].isLaizi = false;
            huPai[i].Visible = false;
            zhangNum[i].SetActive(false);
        }


        // Looks up the list by the tile's value; with no entry, the popup stays hidden.
        if (m_hupai.ContainsKey(mj.PaiVal))
        {

            jiantou.SetActive(false);
            int huPaiNum = m_hupai[mj.PaiVal].Count;
            if (huPaiNum > huPaiMaxNum)
            {
                huPaiNum = huPaiMaxNum;
            }

            int bgWigth = SetTingBgWidth(huPaiNum);

            bgkuang.transform.position = WorldToUI(mj.PaiRender.transform.position + bgOffSet);

            // Shifts right in local pixels by half the width; for example, three tiles give width
            // 356 and a shift of 178.
            bgkuang.transform.localPosition = new Vector3(bgkuang.transform.localPosition.x + bgWigth / 2, bgkuang.transform.localPosition.y, bgkuang.transform.localPosition.z);



            for (int i = 0; i < huPaiNum; i++)
            {
                zhangNum[i].GetComponent<UILabel>().text = hunum[mj.PaiVal][i].ToString();
                // Marks the slots whose value equals Pizi or Laizi. The loop above cleared the
                // laizi flag on every slot, so earlier marks do not linger.
                huPai[i].IsShowPiziFlag = m_hupai[mj.PaiVal][i] == GameRun.Self.Pizi;
                huPai[i].isLaizi = m_hupai[mj.PaiVal][i] == GameRun.Self.Laizi;
                huPai[i].PaiVal = m_hupai[mj.PaiVal][i];
                huPai[i].Visible = true;
                zhangNum[i].SetActive(true);
            }

            // Mask stays off for this popup, so a click outside does not close it.
            Mask.SetActive(false);
            tingRoot.SetActive(true);
        }


    }
    public void ShowHuPaiInfo(GameObject tips)
    {
        for (int i = 0; i < zhangNum.Length; i++)
        {
            huPai[i].isLaizi = false;
            huPai[i].Visible = false;
            zhangNum[i].SetActive(false);
        }
        // currHupai and currHupaiNum are read as parallel lists, with one count per tile.
        int huPaiNum = GameRun.Self.currHupai.Count;
        if (huPaiNum > huPaiMaxNum)
        {
            huPaiNum = huPaiMaxNum;
        }
        jiantou.SetActive(true);

        SetTingBgWidth(huPaiNum);

        // Places the popup left of the hu tips button by 38 UI pixels plus 0.038 world units, then
        // sets its local z to 0.
        bgkuang.transform.position = UIHuTips.Self.btnHutips.transform.position + new Vector3(-38 * scale - 0.038f, 0, 0);
        bgkuang.transform.localPosition = new Vector3(bgkuang.transform.localPosition.x, bgkuang.transform.localPosition.y, 0);



        for (int i = 0; i < huPaiNum; i++)
        {
            zhangNum[i].GetComponent<UILabel>().text = GameRun.Self.currHupaiNum[i].ToString();
            huPai[i].IsShowPiziFlag = GameRun.Self.currHupai[i] == GameRun.Self.Pizi;
            huPai[i].isLaizi = GameRun.Self.currHupai[i] == GameRun.Self.Laizi;
            huPai[i].PaiVal = GameRun.Self.currHupai[i];
            huPai[i].Visible = true;
            zhangNum[i].SetActive(true);
        }


        Mask.SetActive(true);
        tingRoot.SetActive(true);

         
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void HideUI()
    {
        // Also clears the pizi and laizi flags, so reused slots start unmarked.
        for (int i = 0; i < zhangNum.Length; i++)
        {
            huPai[i].IsShowPiziFlag = false;
            huPai[i].isLaizi = false;
            huPai[i].Visible = false;
            zhangNum[i].SetActive(false);
        }
        tingRoot.SetActive(false);
    }

    public int SetTingBgWidth(int canhuNum)
    {

        // For example, 3 tiles give 1000 - 92 × 7 = 356, and 10 tiles give 1000. The display
        // callers here pass at most ten.
        int bgLengthTemp = bglength - bgOffset * (huPaiMaxNum - canhuNum);
        bgkuang.transform.GetComponent<UISprite>().width = bgLengthTemp;

        return bgLengthTemp;

    }

    //世界坐标转NGUI坐标
    public Vector3 WorldToUI(Vector3 _point)
    {
        // Projects through gameCamera into screen space, then back through uiCamera into the UI's
        // world space, with z set to 0.1.
        Vector3 screenPos = gameCamera.WorldToScreenPoint(_point);
        Vector3 uiPos = uiCamera.ScreenToWorldPoint(screenPos);
        uiPos.z = 0.1f;
        return uiPos;
    }
}
