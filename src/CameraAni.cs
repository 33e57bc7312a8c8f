/*
 * Drives the table camera. It plays named Animation clips for the dice, the table opening and win
 * moments, and runs coroutines that tween the main camera between two fixed poses. FinishCamAni
 * shows the replay object, sends the right enter-table request, then one frame later plays the
 * door clip and calls GameRun.Self.ShowPeidui. playHuAni picks a win clip from a seat index, which
 * is remapped in replay or observer mode. PlayHuAnim keeps that enumerator so Init can stop it.
 * IsCameraMoving stays true while a pose tween runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AssemblyCSharp;


//摄像机动画
public class CameraAni : MonoBehaviour
{
    //--------------------------
    private static CameraAni self;
    //内存

    public Transform mainCameraTran;
    public Transform handCameraTran;

    public GameObject UICameraObj;

    private Animation cameraAni;

    public GameObject ReplayObj;

    private IEnumerator hupaiCamEnumerator;

    public float distence = 10.0f;
    
    private bool isCamMove;

    /// <summary>
    /// CameraMoveTo tweens from the Original pose to the Change pose and CameraRecover goes back.
    /// The Change pose is lower, further back, tilted 35° instead of 50°, and paired with a 52°
    /// field of view instead of 40°.
    /// </summary>
    Vector3 ChangePos = new Vector3(0, 0.57f, -0.77f);
    Vector3 OriginalPos = new Vector3(0f, 0.7f, -0.68f);

    Vector3 ChangeRotation = new Vector3(35f, 0f, 0f);
    Vector3 OriginalRotation = new Vector3(50f, 0, 0);

    Color32 color1 = new Color32(40, 40, 40, 255);
    Color32 color2 = new Color32(0, 0, 0, 255);
    //--------------------------

    public static CameraAni Self
    {
        get
        {
            return self;
        }
    }

    /// <summary>
    /// 运动中摄像机的状态
    /// </summary>
    public bool IsCameraMoving
    {
        get
        {
            return isCamMove;
        }
        set
        {
            isCamMove = value;
        }
    }

    void Awake()
    {
        if (self == null)
        {
            self = this;
        }
        // Requires an Animation component on this object that holds every Cam_* clip played below.
        cameraAni = GetComponent<Animation>();
    }

    //初始化胡牌摄像机动画
    public void Init()
    {
        // StopAllCoroutines ends every coroutine on this component, pose tweens included, not only
        // the stored hu coroutine. When no hu coroutine was stored, running coroutines continue.
        if (hupaiCamEnumerator != null)
            StopAllCoroutines();
        hupaiCamEnumerator = null;
    }

    private void PlayStartCamAni()
    {
        StartCoroutine(FinishCamAni());
    }

    IEnumerator FinishCamAni()
    {
        this.ReplayObj.SetActive(true);
        // Observers send INTABLE_COMLIST for the current desk id, and seated players go through
        // EnterDesk.
        if (Desk.Me.IsOb)
        {
            this.EnterDeskOb();
        }
        else
        {
            this.EnterDesk();
        }

        // Any non-null yield value waits one frame, so the door clip starts a frame after the
        // request is sent.
        yield return 2;

        cameraAni.Play("Cam_OpenDoor");
        GameRun.Self.ShowPeidui();
    }

    //自由摄像机摄像机动画
    IEnumerator CameraParty(Vector3 TOPos, Quaternion TOQuat, float AllTime)
    {
        float passTime = 0;
        float binTime = Time.time;
        SoundHelper.Self.PlaySound("camera", SoundType.uiSound);
        // An AllTime of 0 or less skips the loop. Each frame lerps from the current pose rather
        // than the start, so progress compounds. Lerp clamps val at 1, which makes the frame where
        // time runs out land exactly on TOPos and TOQuat.
        while (passTime < AllTime)
        {
            passTime = Time.time - binTime;

            float val = passTime / AllTime;
            mainCameraTran.position = Vector3.Lerp(mainCameraTran.position, TOPos, val);
            mainCameraTran.rotation = Quaternion.Slerp(mainCameraTran.rotation, TOQuat, val);
            yield return 3;
        }
    }



    IEnumerator CameraMoveTo(float AllTime)
    {
        float passTime = 0;
        float binTime = Time.time;
        IsCameraMoving = true;
        while (passTime < AllTime)
        {
            passTime = Time.time - binTime;
            // Lerps from fixed endpoints, so the pose is a pure function of elapsed time. With
            // AllTime 0.5 at 0.25s, val is 0.5, giving y (0.7+0.57)/2=0.635, z -0.725 and a field
            // of view of 46. The last frame clamps to the Change pose.
            float val = passTime / AllTime;
            mainCameraTran.position = Vector3.Lerp(OriginalPos, ChangePos, val);
            mainCameraTran.eulerAngles = Vector3.Lerp(OriginalRotation, ChangeRotation, val);
            mainCameraTran.GetComponent<Camera>().fieldOfView = Mathf.Lerp(40f, 52f, val);
            yield return 3;
        }

        // Reached only after the loop, so the flag stays true for the whole tween.
        IsCameraMoving = false;
    }

    IEnumerator CameraRecover(float AllTime)
    {
        float passTime = 0;
        float binTime = Time.time;
        IsCameraMoving = true;
        while (passTime < AllTime)
        {
            passTime = Time.time - binTime;
            float val = passTime / AllTime;
            mainCameraTran.position = Vector3.Lerp(ChangePos, OriginalPos, val);
            mainCameraTran.eulerAngles = Vector3.Lerp(ChangeRotation, OriginalRotation, val);
            mainCameraTran.GetComponent<Camera>().fieldOfView = Mathf.Lerp(52f, 40f, val);
            yield return 3;
        }
        IsCameraMoving = false;
    }
    IEnumerator playHuAni(byte pindex)
    {
        // In replay or observer view, the seat index is converted by ReplayChangeView before a
        // clip is chosen.
        if (ReplayCtrl.Self.IsReplay || Desk.Me.IsOb)
        {
            pindex = ReplayChangeView.Self.GetChangeViewPlayerId(pindex);
        }

        SoundHelper.Self.PlaySound("camera", SoundType.uiSound);
        // Indexes 1, 2 and 3 select the R, F and L clips, each held for 3 seconds. Any other
        // index, such as 0, plays no clip, though the camera sound has already played.
        switch (pindex)
        {
            case 1:
                cameraAni.Play("Cam_HuPai_R");
                yield return new WaitForSeconds(3f);
                break;
            case 2:
                cameraAni.Play("Cam_HuPai_F");
                yield return new WaitForSeconds(3f);
                break;
            case 3:
                cameraAni.Play("Cam_HuPai_L");
                yield return new WaitForSeconds(3f);
                break;
            default:
                break;
        }
        yield return 1;
    }

    public void PlaySaiZiAni()
    {
        SoundHelper.Self.PlaySound("camera", SoundType.uiSound);
        cameraAni.Play("Cam_ShaiZi");
    }

    public void PlayHuAnim(byte playerIndex)
    {
        // The enumerator is stored so that Init knows a hu animation was started.
        hupaiCamEnumerator = playHuAni(playerIndex);
        StartCoroutine(hupaiCamEnumerator);
    }

    private void EnterDeskOb()
    {
        MessageLogic.SendMsg_3_1((byte)PlayActions.INTABLE_COMLIST, Desk.Me.Deskid, 0);
    }

    private void EnterDesk()
    {
        // Does nothing when already seated. With flag 0 and pwd 0 it sends ENTER. With flag 0 and
        // a password, such as pwd 1234, it sends ENTERTABLE carrying 1234. A nonzero flag sends
        // ENTERTABLE_FLAG with the flag and password 0.
        if (!Desk.IsInDesk())
        {
            if (MessageLogic.m_flag == 0)
            {
                if (MessageLogic.m_pwd == 0)
                {
                    MessageLogic.SendMsg_3_1((byte)PlayActions.ENTER, 0, MessageLogic.m_pwd);
                }
                else
                {
                    MessageLogic.SendMsg_3_1((byte)PlayActions.ENTERTABLE, 0, MessageLogic.m_pwd);
                }
            }
            else
            {
                MessageLogic.SendMsg_3_1((byte)PlayActions.ENTERTABLE_FLAG, 0, 0, MessageLogic.m_flag);
            }
        }
    }
}
