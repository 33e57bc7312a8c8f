using UnityEngine;
using System.Collections;

/// <summary>
/// 骰子: the two dice "touzi0"/"touzi1" in the middle of the table. ShowTouZi shows or hides
/// them (the table's number display takes their place, MatchDeskInfo.StartMatchDesk); Play rolls them
/// for time seconds and leaves the two points face up.
/// </summary>
public class Saizi : MonoBehaviour
{
    public static Saizi Self;

    // Rotation that turns a point of the die model up, indexed by point % 6 (6, 1, 2, 3, 4, 5).
    private static readonly Vector3[] faceUp = new Vector3[]
    {
        new Vector3(180, 0, 0),
        new Vector3(0, 0, 0),
        new Vector3(-90, 0, 0),
        new Vector3(0, 0, 90),
        new Vector3(0, 0, -90),
        new Vector3(90, 0, 0),
    };

    private Transform[] touzi = new Transform[2];

    void Awake()
    {
        Self = this;
        for (int i = 0; i < 2; i++)
        {
            touzi[i] = transform.FindChild("touzi" + i);
        }
    }

    public void ShowTouZi(bool show)
    {
        for (int i = 0; i < 2; i++)
        {
            touzi[i].gameObject.SetActive(show);
        }
    }

    public void Play(byte point1, byte point2, float time)
    {
        StopAllCoroutines();
        StartCoroutine(Roll(point1, point2, time));
    }

    IEnumerator Roll(byte point1, byte point2, float time)
    {
        float end = Time.time + time;
        while (Time.time < end)
        {
            SetPoint(0, Random.Range(1, 7));
            SetPoint(1, Random.Range(1, 7));
            yield return null;
        }
        SetPoint(0, point1);
        SetPoint(1, point2);
    }

    void SetPoint(int index, int point)
    {
        touzi[index].localRotation = Quaternion.Euler(faceUp[point % 6]);
    }
}
