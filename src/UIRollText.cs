using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 滚动公告: the queued texts cross the strip one after another, right to left, in the UILabel
/// child "Label"; the strip hides when nothing is left. A looping text (the hall's announcement)
/// rolls again whenever no other text is queued.
/// </summary>
public class UIRollText : MonoBehaviour
{
    public float speed = 80f;//像素/秒

    private UILabel label;
    private float startX;
    private Queue<string> texts = new Queue<string>();
    private string loopText;
    private bool rolling;

    public void Init()
    {
        label = transform.FindChild("Label").GetComponent<UILabel>();
        // The label starts at the right edge of the strip, which is centred on this object.
        startX = label.transform.localPosition.x;
    }

    public void AddText(string text, bool loop = false)
    {
        if (loop)
        {
            loopText = text;
        }
        else
        {
            texts.Enqueue(text);
        }
        gameObject.SetActive(true);
        if (!rolling)
        {
            rolling = true;
            StartCoroutine(Roll());
        }
    }

    public void CloseRoll()
    {
        StopAllCoroutines();
        rolling = false;
        texts.Clear();
        loopText = null;
        label.text = string.Empty;
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        rolling = false;
    }

    IEnumerator Roll()
    {
        while (texts.Count > 0 || loopText != null)
        {
            label.text = texts.Count > 0 ? texts.Dequeue() : loopText;
            Vector3 pos = label.transform.localPosition;
            pos.x = startX;
            float endX = -startX - label.width;
            while (pos.x > endX)
            {
                pos.x -= speed * Time.deltaTime;
                label.transform.localPosition = pos;
                yield return null;
            }
        }
        label.text = string.Empty;
        rolling = false;
        gameObject.SetActive(false);
    }
}
