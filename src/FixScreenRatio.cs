/*
 * On Awake, sets the attached UIRoot's manual height so a 1280x720 design fits the screen width on
 * relatively taller screens, skipping a 640x1136 screen.
 */
using UnityEngine;

public class FixScreenRatio : MonoBehaviour {

	private UIRoot _UIRoot;
	public int ManualWidth = 1280;
	public int ManualHeight = 720;
	// Use this for initialization
	void Awake () {
		Debug.Log (">>>>>>>>>>>>>>>>>Screen.height = " + Screen.height + " , Screen.width = " + Screen.width );
		if(Screen.height != 1136 || Screen.width != 640)
		{
			_UIRoot = transform.GetComponent<UIRoot>();

			// For example, 1080x2340 gives 2.17 > 0.5625, so manualHeight = 1280/1080*2340 = 2773.
			if(System.Convert.ToSingle(Screen.height)/Screen.width > System.Convert.ToSingle(ManualHeight)/ManualWidth)
			{
				_UIRoot.manualHeight = Mathf.RoundToInt(System.Convert.ToSingle(ManualWidth)/Screen.width*Screen.height);
			}
			else
			{
				_UIRoot.manualHeight = ManualHeight;
			}
		}
	}
	

}
