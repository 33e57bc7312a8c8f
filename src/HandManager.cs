/*
 * Drives four animated hand models, one per seat, that hold a tile while discarding, drawing or
 * revealing one. HandManager builds each hand and its tile in Awake, then turns hands on or off
 * and starts their 'DaChu', 'MoPai' and 'MaPai' clips; HandAni sits on each hand and receives the
 * clips' animation events, which show or hide the held tile at the right frames. A Play… call does
 * nothing unless the seat's hand was activated first, for example by ShowHand.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Unity invokes the private methods below by name from animation events in the hand clips, so
/// renaming any of them silently breaks those events.
/// </summary>
public class HandAni : MonoBehaviour
{
	/// <summary>
	/// Assigned by HandManager.InitHands; every event handler here dereferences it.
	/// </summary>
	public Majiang Mj;
	public byte pai;
	//由谁触发出牌
	public byte Index;
	public PaiOper oper;
	//通过动画事件来 挂载 写入 麻将信息
	private  void GuaZaiMJ()
	{
        Mj.Visible = true;
	}
	private  void XieZaiMJ()
	{
		Mj.Visible = false;
	}
	private  void female_Delay_SendMsg()
	{
	}
	//移动麻将到出牌区
	private void event_MoveMaJiang()
	{
		Mj.Visible=false;
	}
    //摸牌动画事件
    private void moPai_event_Show()
    {
        Mj.Visible = true;
    }
    private void moPai_event_Hide()
    {
        Mj.Visible = false;
    }
    //码牌动画事件
    private void maPai_event_Show()
    {
        Mj.Visible = true;
    }
    private void maPai_event_Hide()
    {
        Mj.Visible = false;
    }
}
/// <summary>
/// 摸牌或其他人出牌时手势管理
/// </summary>
public class HandManager : MonoBehaviour 
{
    private static HandManager self;
    public static HandManager Self
    {
        get { return self; }
    }
	/// <summary>
	/// Each clone needs a 'Hand_MJ_Point' child, an Animation with DaChu, DaChu2, MoPai and MaPai
	/// clips, and a HandAni component.
	/// </summary>
	public GameObject womenHand;//手势手机预制件
    public GameObject manHand;
	public GameObject mjPerFab;
	/// <summary>
	/// These public arrays are overwritten in InitHands, so any values set in the Inspector are
	/// replaced at startup.
	/// </summary>
	public GameObject[] HandMode=new GameObject[4];//手手实例预制
    private Transform[] HandsPos=new Transform[4];//手托放置点
	public GameObject[] MjMode=new GameObject[4];//麻将手势实例预制
	public Majiang[] MaJiang=new Majiang[4]; //手上拿的麻将		

	/// <summary>
	/// Local offset under the seat's Hand_Point shared by the draw and reveal animations; discards
	/// take their position from the caller instead.
	/// </summary>
	Vector3 CuoPaiPos = new Vector3(0.09f,0,-0.04f);

	private void InitHands(int sex)
	{
        for (int i = 0; i < 4; i++)
		{
            HandMode[i] = Instantiate(womenHand);
			MjMode[i] = Instantiate(mjPerFab);

            if (HandMode[i] != null && MjMode[i] != null)
            {
                    HandMode[i].transform.parent = HandsPos[i];
                    HandMode[i].transform.localPosition = Vector3.zero;
                    HandMode[i].transform.localRotation = Quaternion.identity;
                    HandMode[i].transform.localScale = Vector3.one;

                    MaJiang[i] = MjMode[i].GetComponent<Majiang>();

                    // The tile rides inside the hand so the clip's motion carries it; zeroed local
                    // transforms put it exactly on Hand_MJ_Point.
                    MaJiang[i].transform.parent = HandMode[i].transform.FindChild("Hand_MJ_Point").transform;


                    MaJiang[i].transform.localPosition = Vector3.zero;
                    MaJiang[i].transform.localRotation = Quaternion.identity;
                    MaJiang[i].transform.localScale = Vector3.one;
                    MaJiang[i].gameObject.layer = LayerMask.NameToLayer("3d");
                    HandMode[i].transform.gameObject.GetComponent<HandAni>().Mj = MaJiang[i];
                    HandMode[i].transform.gameObject.GetComponent<HandAni>().Mj.isCanting = false;
                    HandMode[i].transform.gameObject.GetComponent<HandAni>().Mj.Visible = false;
                    // Every hand starts inactive with its tile hidden, so a seat shows nothing
                    // until ShowHand.
                    HandMode[i].SetActive(false);
            }
		}

    }

    void Awake()
    {
        // Only the first HandManager to wake becomes Self; later ones still build their own hands.
        if (self == null)
            self = this;
        for (int i = 0; i < 4; i++ )
        {
            // Needs children Hand_Point0 to Hand_Point3 before InitHands parents the hands to
            // them.
            HandsPos[i] = transform.FindChild("Hand_Point" + i).transform;
        }
        InitHands(1); //初始话手
    }

    public void SetBackColor(int index)
    {
        for (int i = 0; i < 3; i++)
        {
            foreach (Majiang m in MaJiang)
            {
                // Applies index to the tile held by each of the four hands.
                m.BackColorIndex = index;
            }
        }
    }
    /// <summary>
    /// 玩家出牌时
    /// </summary>
    /// <param name="index">玩家索引</param>
    public void ShowHand(byte index)
	{
        // 255 is the 'no seat' value used by GlobalConstant's byte seat fields.
        if (index == 255)  //游戏结束 可能退出？
        {
            return;
        }
        HandMode[index].SetActive(true);
		// Both DaChu clips are resumed at speed 1 and rewound to 0 so the next PlayChuPaiAni
		// starts from the first frame.
		HandMode[index].GetComponent<Animation>()["DaChu"].speed=1;
        HandMode[index].GetComponent<Animation>()["DaChu2"].speed = 1;
		HandMode[index].GetComponent<Animation>()["DaChu"].normalizedTime=0;
        HandMode[index].GetComponent<Animation>()["DaChu2"].normalizedTime = 0;
	} 

	public void HideHand(byte index)
	{
        if (index == 255)  //游戏结束 可能退出？
        {
            return;
        }
        StartCoroutine(HidePlayerHand(index));
	}

	private IEnumerator HidePlayerHand(byte index)
	{
		// Freezes and rewinds the clips, waits one frame, then hides the tile and deactivates the
		// hand, so the hand is switched off in its rewound pose.
		HandMode[index].GetComponent<Animation>()["DaChu"].speed=0;
        HandMode[index].GetComponent<Animation>()["DaChu2"].speed = 0;
		HandMode[index].GetComponent<Animation>()["DaChu"].normalizedTime=0;
        HandMode[index].GetComponent<Animation>()["DaChu2"].normalizedTime = 0;
		yield return 1;
		HandMode[index].GetComponent<HandAni>().Mj.Visible=false;
		HandMode[index].SetActive(false);
	}

    /// <summary>
    /// 用于播放翻牌消失
    /// </summary>
    public void ReplayHideHand()
    {
        StartCoroutine(DelayReplayHideHand());
    }
    /// <summary>
    /// 播放前要把所有手势隐藏
    /// </summary>
    /// <returns></returns>
    private IEnumerator DelayReplayHideHand()
    {
        // Covers all four seats including seat 0, whereas HideAllHand and ShowAllHand cover seats
        // 1 to 3.
        for (int i = 0; i < 4; i++)
        {
            HandMode[i].GetComponent<Animation>()["DaChu"].speed = 0;
            HandMode[i].GetComponent<Animation>()["DaChu2"].speed = 0;
            HandMode[i].GetComponent<Animation>()["DaChu"].normalizedTime = 0;
            HandMode[i].GetComponent<Animation>()["DaChu2"].normalizedTime = 0;
        }
        yield return 1;
        for (int i = 0; i < 4; i++)
        {
            HandMode[i].GetComponent<HandAni>().Mj.Visible = false;
            HandMode[i].SetActive(false);
        }

        //等待一帧过后把手重新开启 否则在摸牌位置还会出现短暂的手在摸牌的尴尬情况
        yield return 3;

        for (int i = 0; i < 4; i++)
        {
            // Re-enabled hands keep the tile hidden until a clip event such as moPai_event_Show
            // makes it visible again.
            HandMode[i].SetActive(true);
            HandMode[i].GetComponent<Animation>()["DaChu"].speed = 1;
            HandMode[i].GetComponent<Animation>()["DaChu2"].speed = 1;
        }
    }

    public void ReplayHideMyHand()
    {
        StartCoroutine(DelayReplayHideMyHand());
    }

    private IEnumerator DelayReplayHideMyHand()
    {
        HandMode[0].GetComponent<Animation>()["DaChu"].speed = 0;
        HandMode[0].GetComponent<Animation>()["DaChu2"].speed = 0;
        HandMode[0].GetComponent<Animation>()["DaChu"].normalizedTime = 0;
        HandMode[0].GetComponent<Animation>()["DaChu2"].normalizedTime = 0;
            yield return 1;
           
            HandMode[0].GetComponent<HandAni>().Mj.Visible = false;
            HandMode[0].SetActive(false);
     
        //等待一帧过后把手重新开启 否则在摸牌位置还会出现短暂的手在摸牌的尴尬情况
        yield return 3;

        HandMode[0].SetActive(true);
        HandMode[0].GetComponent<Animation>()["DaChu"].speed = 1;
        HandMode[0].GetComponent<Animation>()["DaChu2"].speed = 1;

    }

    public void HideAllHand()
    {
        StartCoroutine(HideAllPlayerHand());
    }

    private IEnumerator HideAllPlayerHand()
    {
        // Seats 1 to 3 only, one frame apart, so the third hand is gone three frames after the
        // call.
        for (int i = 1; i < 4; i++)
        {
            HandMode[i].GetComponent<Animation>()["DaChu"].speed = 0;
            HandMode[i].GetComponent<Animation>()["DaChu2"].speed = 0;
            HandMode[i].GetComponent<Animation>()["DaChu"].normalizedTime = 0;
            HandMode[i].GetComponent<Animation>()["DaChu2"].normalizedTime = 0;

            yield return 1;
            HandMode[i].GetComponent<HandAni>().Mj.Visible = false;
            HandMode[i].SetActive(false);
        }
    }

    public void ShowAllHand()
    {
        // Counterpart of HideAllHand for seats 1 to 3; seat 0 is left as it is.
        for (int i = 1; i < 4; i++)
        {
            HandMode[i].SetActive(true);
            HandMode[i].GetComponent<Animation>()["DaChu"].speed = 1;
            HandMode[i].GetComponent<Animation>()["DaChu2"].speed = 1;
            HandMode[i].GetComponent<Animation>()["DaChu"].normalizedTime = 0;
            HandMode[i].GetComponent<Animation>()["DaChu2"].normalizedTime = 0;
        }
    }

    /// <summary>
    /// 其他玩家出牌时  玩家出牌
    /// </summary>
    /// <param name="Index">玩家索引</param>
    /// <param name="pai">麻将</param>
    /// <param name="pos">位置</param>
    public void PlayChuPaiAni(byte Index, byte pai, Vector3 pos)
    {
        Debug.Log("PlayChuPaiAni:playerindex=" + Index + ",activeSelf=" + HandMode[Index].activeSelf);
        // An inactive hand means neither ShowHand nor ShowAllHand has enabled this seat, and the
        // discard animation is skipped with only the log above.
        if (HandMode[Index].activeSelf)
        {
			// Set before Play so the tile already carries pai when a clip event makes it visible.
			HandMode[Index].transform.gameObject.GetComponent<HandAni>().Mj.PaiVal=pai;
			HandMode[Index].transform.gameObject.GetComponent<HandAni>().pai=pai;
            HandMode[Index].transform.gameObject.GetComponent<HandAni>().Index = Index;
            HandMode[Index].transform.localPosition = pos;
            Debug.Log(" Index = " + Index + " ,speed = " + HandMode[Index].GetComponent<Animation>()["DaChu"].speed);
            HandMode[Index].GetComponent<Animation>().Play("DaChu");  //播放玩家出牌动画

        }
    }

    /// <summary>
    ///  玩家撮牌
    /// </summary>
    public void PlayCuoPaiAin(byte Index,PaiOper oper,byte pai)
    {
        if (HandMode[Index].activeSelf)
        {
            HandMode[Index].transform.gameObject.GetComponent<HandAni>().Mj.PaiVal = pai;
            HandMode[Index].transform.gameObject.GetComponent<HandAni>().pai = pai;
            HandMode[Index].transform.gameObject.GetComponent<HandAni>().oper = oper;
            HandMode[Index].transform.localPosition = CuoPaiPos;
            // Uses the fixed CuoPaiPos instead of a caller position, and stores oper for this
            // draw.
            HandMode[Index].GetComponent<Animation>().Play("MoPai");  //播放玩家摸牌动画
        }
    }
    /// <summary>
    ///  玩家码牌
    /// </summary>
    public void PlayMaPaiAin(byte Index, byte pai)
    {
        if (HandMode[Index].activeSelf)
        {
            HandMode[Index].transform.gameObject.GetComponent<HandAni>().Index = Index;
            HandMode[Index].transform.gameObject.GetComponent<HandAni>().Mj.PaiVal = pai;
            HandMode[Index].transform.gameObject.GetComponent<HandAni>().pai = pai;
            HandMode[Index].transform.localPosition = CuoPaiPos;
            // Same placement as the draw animation, but plays the MaPai clip whose maPai events
            // show and hide the tile.
            HandMode[Index].GetComponent<Animation>().Play("MaPai");  //播放玩家码牌动画
        }
    }
}
