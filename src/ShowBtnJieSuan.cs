/*
 * Holds one button under this object, hidden at wake, that other code shows or hides through the
 * static Self. Showing the button also enables its BoxCollider so it can take clicks. Every call
 * made during replay is ignored.
 */
using UnityEngine;

public class ShowBtnJieSuan : MonoBehaviour
{
	
	private static ShowBtnJieSuan self;
	
	public static ShowBtnJieSuan Self
	{
		get
		{
			return ShowBtnJieSuan.self;
		}
	}

	private void Awake()
	{
		if (ShowBtnJieSuan.self == null)
		{
			ShowBtnJieSuan.self = this;
		}
		this.BtnJieSuan = this.transform.FindChild("BtnJieSuan").gameObject;
		this.jiesuanCollider = this.transform.FindChild("BtnJieSuan").GetComponent<BoxCollider>();
		this.BtnJieSuan.SetActive(false);
	}

	private void Start()
	{
		UIEventListener.Get(this.BtnJieSuan).onClick = new UIEventListener.VoidDelegate(CliclBtnJieSuan);
	}

	private void CliclBtnJieSuan(GameObject go)
	{
	}

	public void ShowJieSuan(bool isShow)
	{
		if (ReplayCtrl.Self.IsReplay)
		{
			return;
		}
		// Showing a button that is already active returns early, so its collider is left as it is;
		// hiding always goes through.
		if (isShow && this.BtnJieSuan.activeInHierarchy)
		{
			return;
		}
		this.SetJieSuanState(isShow);
		this.BtnJieSuan.SetActive(isShow);
	}

	public void SetJieSuanState(bool enable)
	{
		this.jiesuanCollider.enabled = enable;
	}
	
	// Fields
	private GameObject BtnJieSuan;
	private BoxCollider jiesuanCollider;
}
