/*
 * Shows a waiting panel with a message and two spinning lights, and calls back if the panel stays
 * up past a time limit. Init must run once before ShowWaitingMsg, because it finds the label and
 * lights. HideUI stops the spinner and hides the panel without calling back.
 */
using UnityEngine;
using System.Collections;

public struct WaitingMsgParam
{
	public string tipMsg;
	public MonoBehaviour mb;
}

public class LoadWaitMsg: MonoBehaviour
{
	/// <summary>
	/// 是否显示中
	/// </summary>
	private bool IsShow = false;

	private UILabel tipMsgLabel;

	private Transform lightRoot;
	private Transform lightTran0;
	private Transform lightTran1;

	private GameObject selfObj;
	private bool isInit = false;

	public void Init()
	{
		if (!isInit) {
			isInit = true;
			selfObj = gameObject;
			
			tipMsgLabel = transform.FindChild ("Label").GetComponent<UILabel> ();
			
			lightRoot = transform.FindChild ("loginProgress").transform;
			lightTran0 = lightRoot.FindChild ("light0");
			lightTran1 = lightRoot.FindChild ("light1");
		}
	}


	/// <summary>
	/// 显示等待面板
	/// </summary>
	/// <param name="tipMsg"></param>
	public void ShowWaitingMsg(string tipMsg,float waitTime,ExeFunction timeoutCall)
	{
		tipMsgLabel.text = tipMsg;

		// While the panel is already shown, only the text changes and the timer is not restarted.
		if (IsShow)
		{
			return;
		}
		selfObj.SetActive(true);
		IsShow = true;
        StartCoroutine(RotationLoading(waitTime, timeoutCall));
	}

    IEnumerator RotationLoading(float waitTime, ExeFunction timeoutCall)
    {
        float tm = 0;
        while (selfObj.activeSelf && tm < waitTime)
        {
            lightTran0.localRotation = lightTran0.localRotation * Quaternion.Euler(0, 0, -8);
            lightTran1.localRotation = lightTran1.localRotation * Quaternion.Euler(0, 0, 12);

            // A yielded int waits one frame, so tm sums frame times; for a waitTime of 10, the
            // callback fires after about ten seconds of game time.
            yield return 5;
            tm += Time.deltaTime;
        }
        // Reached on timeout; HideUI stops this coroutine first, so hiding the panel does not
        // trigger the callback.
        if (timeoutCall != null)
            timeoutCall();

    }

	public void HideUI()
	{
        StopAllCoroutines();
		IsShow = false;
		
		selfObj.SetActive(false);
	}
}
