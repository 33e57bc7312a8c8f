/*
 * MyDaojiShi runs a per-turn countdown. Its only output is the half_time sound, played once 5 or
 * fewer whole seconds remain. StartMyDaojs does nothing during a replay; otherwise it stops the
 * previous countdown through Init and starts a new one.
 */
using UnityEngine;
using System.Collections;

public class MyDaojiShi : MonoBehaviour
{
    private static MyDaojiShi self;
    public static MyDaojiShi Self { get { return self; } }

    private Transform selfTran;
    private IEnumerator numberIEnum;

    void Awake()
    {
        if (self == null)
        {
            self = this;
            selfTran = transform;
        }

        Init();

    }

    public void Init()
    {
        if (numberIEnum != null)
        {
            StopCoroutine(numberIEnum);
        }
    }

    public void StartMyDaojs(int optTime)
    {
        if (ReplayCtrl.Self.IsReplay) return;
        Init();
        numberIEnum = numberAni(optTime);
        StartCoroutine(numberIEnum);
    }


    private IEnumerator numberAni(int optTime)
    {
        // Uses real time truncated to whole seconds, which timeScale does not affect. With optTime
        // 8 started at second 100, left counts 8, 7, …, 1, and the sound plays each second from
        // left 5 down.
        int start = (int)Time.realtimeSinceStartup;

        while (start + optTime > (int)Time.realtimeSinceStartup)
        {
            int left = start + optTime - (int)Time.realtimeSinceStartup;
            if (left <= 5)
            {
                SoundHelper.Self.PlaySound("half_time", SoundType.deskSound);
            }
            yield return new WaitForSeconds(1);
        }
    }
}
