/*
 * MjIcon moves one shared mjIcon object onto per-seat anchor points. Awake picks the point2 or
 * point root from the play type, so Room.currRoomInfo must already hold that type, and collects
 * the Hand_Point children. ShowIcon reparents the icon under a seat and offsets it; HideIcon only
 * deactivates it.
 */
using UnityEngine;

public class MjIcon : MonoBehaviour
{
    private static MjIcon self;
    public static MjIcon Self { get { return self; } }

    public GameObject mjIcon;
    private Transform selfTran;
    private Transform[] IconPos = new Transform[4];

	void Awake () 
    {
        if (self == null)
        {
            self = this;
        }

        selfTran = transform;

        Transform pointsTran;
        if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2)
        {
            pointsTran = selfTran.FindChild("point2");
        }
        else
        {
            pointsTran = selfTran.FindChild("point");
        }
        
        for (int i = 0; i < 4; i++)
        {
            if (Room.currRoomInfo.MJPlayType == (byte)GameMJPlayType.playMj_2)
            {
                // Two-player mode looks up only slots 0 and 2; slots 1 and 3 stay null.
                if (i % 2 != 0)
                {
                    continue;
                }
            } 
            IconPos[i] = pointsTran.FindChild("Hand_Point" + i).transform;
        }

        mjIcon.SetActive(false);
	}

    public void ShowIcon(byte playIndex, Vector3 pos)
    {
        mjIcon.SetActive(true);
        // playIndex must be 0–3, and 0 or 2 in two-player mode, because the other slots are unset.
        mjIcon.transform.parent = IconPos[playIndex];
        mjIcon.transform.localPosition = pos;
    }

    public void HideIcon()
    {
        mjIcon.SetActive(false);
    }
}
