/*
 * Contact popup whose only control is a close button; it registers itself as Instance, starts
 * hidden, and Show reveals it.
 */
using UnityEngine;

public class UIContactUs : MonoBehaviour
{
    private GameObject closeGo;
    private GameObject bgGo;
        
    public static UIContactUs Instance { get;private set; }

    void Awake()
    {
        // Each Awake overwrites Instance, so the last instance to wake is the reachable one.
        Instance = this;
        closeGo = transform.Find("BtnClose").gameObject;
       
        UIEventListener.Get(closeGo).onClick = OnClick;
        Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnClick(GameObject go)
    {
        if (go == closeGo)
        {
            Hide();
            SoundHelper.Self.PlayButtonVolume();
        }
    }
  
    public void Show()
    {
        gameObject.SetActive(true);
    }

}
