/*
 * Shows and hides targetObj, optionally with a frame-by-frame grow-and-slide or shrink-and-slide
 * animation between the startPos and endPos transforms. BaseShow and BaseHide set the starting
 * placement and decide whether to start the matching coroutine. Each coroutine steps the scale by
 * 0.1 and the position by a tenth of the start-to-end offset per frame, then snaps to exact final
 * values.
 */
using UnityEngine;
using System.Collections;

public class WindowShowBase : MonoBehaviour
{
    public Transform startPos;
    public Transform endPos;
    public GameObject targetObj;

    /// <summary>
    /// 以此方式进行显示
    /// </summary>
    public void BaseShow(bool IsPlayAnim)
    {
        //为显示做好准备。
        if (startPos != null)
        {
            targetObj.transform.position = startPos.position;
        }
        targetObj.SetActive(true);
        if (IsPlayAnim)
        {
            StartCoroutine(dynamicShow());
        }

    }

    /// <summary>
    /// Growth starts from zero scale and is tested after each increment, so the scale reaches 1 in
    /// about ten frames. For example, startPos (0,0,0) and endPos (10,0,0) give DxPos (1,0,0), one
    /// unit per step.
    /// </summary>
    IEnumerator dynamicShow()
    {
        targetObj.transform.localScale = Vector3.zero;
        Vector3 DxPos = Vector3.zero;
        // If either transform is missing, DxPos stays zero and the object only scales, without
        // moving.
        if (startPos != null && endPos != null)
        {
            //每次移动的距离
            DxPos = (endPos.position - startPos.position) / 10;
        }

        while (true)
        {
            targetObj.transform.localScale += new Vector3(0.1f, 0.1f, 0.1f);
            //DxPos不为0时才移动
            if (DxPos != Vector3.zero)
                targetObj.transform.position += DxPos;
            if (targetObj.transform.localScale.x >= 1.0f)
            {
                break;
            }
            // In a Unity coroutine, yielding any non-null value that is not a yield instruction
            // resumes on the next frame.
            yield return 1;
        }

        // Snapping removes float drift from the repeated 0.1 additions, so the end state is exact.
        targetObj.transform.localScale = Vector3.one;
        if (endPos != null)
        {
            targetObj.transform.position = endPos.position;
        }

    }


    /// <summary>
    /// 以此方式进行隐藏
    /// </summary>
    public void BaseHide(bool IsPlayAnim)
    {
        if (!IsPlayAnim)
        {
            targetObj.SetActive(false);
            return;
        }
        //隐藏的时候有特效
        if (endPos != null)
        {
            targetObj.transform.position = endPos.position;
        }
        // StartCoroutine cannot run on an inactive object, so a target that is already hidden just
        // keeps the endPos placement.
        if (targetObj.activeInHierarchy)//为显示才隐藏
        {
            StartCoroutine(dynamicHide());
        }

    }

    IEnumerator dynamicHide()
    {
        targetObj.transform.localScale = Vector3.one;

        Vector3 DxPos = Vector3.zero;
        if (startPos != null && endPos != null)
        {
            //每次移动的距离
            DxPos = (endPos.position - startPos.position) / 10;
        }

        while (true)
        {
            targetObj.transform.localScale -= new Vector3(0.1f, 0.1f, 0.1f);

            if (DxPos != Vector3.zero)
                targetObj.transform.position -= DxPos;

            if (targetObj.transform.localScale.x <= 0f)
            {
                break;
            }
            yield return 2;
        }

        //重置参数
        if (startPos != null)
        {

            targetObj.transform.position = startPos.position;
        }
        targetObj.transform.localScale = Vector3.zero;
        targetObj.SetActive(false);

    }




}
