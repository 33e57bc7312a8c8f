/*
 * A rules popup with a close button. Awake registers the static Instance and hides the popup, and
 * Show and Hide only toggle its active state.
 */
using UnityEngine;

public class UIRoomCardRule : MonoBehaviour
{
    private GameObject closeGo;

    public static UIRoomCardRule Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        closeGo = transform.Find("BtnClose").gameObject;
        UIEventListener.Get(closeGo).onClick = OnClick;
        Hide();
    }

    private void OnClick(GameObject go)
    {
        if (go == closeGo)
        {
            SoundHelper.Self.PlayButtonVolume();
            Hide();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
