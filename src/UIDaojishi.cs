/*
 * Shows a two-digit number by shifting the texture offsets of two materials: shi for tens and ge
 * for ones, each digit being one tenth of the texture width along x. Awake keeps the first
 * instance as Self. StartOptTimer counts an operation time down, and StartMatchTimer counts
 * matching time up. Each call goes through Init, which stops either running coroutine and resets
 * both digits.
 */
using UnityEngine;
using System.Collections;

public class UIDaojishi : MonoBehaviour
{
    /// <summary>
    /// Both materials are shared assets, so offsets set here show on every renderer using them.
    /// </summary>
    public Material shi,ge;
    static UIDaojishi self;
    public static UIDaojishi Self{
        get
        {
            return self;
        }
    }
    private Transform selfTran = null;

    private IEnumerator optTimerIEnum = null;
    private IEnumerator matchTimerIEum = null;

    void Awake()
    {
        // A later instance leaves Self on the first one and does not set its own selfTran.
        if (self == null)
        {
            self = this; 
            selfTran = transform;
        }
    }

    public void Init()
    {
        if (optTimerIEnum != null)
        {
            StopCoroutine(optTimerIEnum);
        }
        if (matchTimerIEum != null)
        {
            StopCoroutine(matchTimerIEum);
        }

        ResetTimeNum();
    }

    public void ResetTimeNum()
    {
        // Offset x of 0 shows the first digit cell on both materials.
        shi.SetTextureOffset("_MainTex", new Vector2(0, 1));
        ge.SetTextureOffset("_MainTex", new Vector2(0, 1));
    }

    /// <summary>
    /// 开始计数  等待玩家操作
    /// </summary>
    /// <param name="optPlayerIndex"></param>
    /// <param name="optTime"></param>
    /// <param name="oper"></param>
    public void StartOptTimer(byte optPlayerIndex, int optTime, PaiOper oper)
    {
        // No countdown is shown during replays, and any timer already running is left alone.
        if (ReplayCtrl.Self.IsReplay) return;
        Init();
        optTimerIEnum = playOptTimeAni(optPlayerIndex, optTime, oper);
        StartCoroutine(optTimerIEnum);
    }
    private IEnumerator playOptTimeAni(byte optPlayerIndex, int optTime, PaiOper oper)
    {
        Debug.Log("UIDaojishi>> optPlayerIndex : " + optPlayerIndex + ",PaiOper=" + oper);
        // Works in whole seconds. With optTime 15, the first pass has lefttime 15, so shi gets x
        // 0.1 and ge gets x 0.5. It then redraws once a second until whole seconds reach begin +
        // optTime, and finally resets.
        int begintime = (int)Time.realtimeSinceStartup;

        while (begintime + optTime > (int)Time.realtimeSinceStartup)
        {
            int lefttime = begintime + optTime - (int)Time.realtimeSinceStartup;
            int tens = lefttime / 10;
            shi.SetTextureOffset("_MainTex", new Vector2(0.1f * tens, 1));
            ge.SetTextureOffset("_MainTex", new Vector2(0.1f * (lefttime % 10), 1));
            yield return new WaitForSeconds(1f);
        }

        ResetTimeNum();
    }

    /// <summary>
    /// 开始计数  匹配
    /// </summary>
    public void StartMatchTimer()
    {
        Init();

        matchTimerIEum = playMatchAni();
        StartCoroutine(matchTimerIEum);
    }
    /// <summary>
    /// Counts up in whole elapsed seconds and redraws every frame. At 37 s, shi shows 0.3 and ge
    /// 0.7. The loop ends once 100 s have passed; that last pass writes tens 10 (x 1.0) and leaves
    /// the digits without a reset.
    /// </summary>
    private IEnumerator playMatchAni()
    {
//匹配
        float beginTime = Time.time;
        float deltTime = 0.0f;
        float showTime;
        float finalTime = 100.0f; 

        while (deltTime < finalTime)
        {
            deltTime = (int)(Time.time - beginTime);
            showTime = finalTime - deltTime;
            int tens = (int)(deltTime / 10);
            shi.SetTextureOffset("_MainTex", new Vector2(0.1f * tens, 1));
            ge.SetTextureOffset("_MainTex",new Vector2(0.1f*(int)(deltTime%10),1));

			yield return 3;
         }
         
     }
}
