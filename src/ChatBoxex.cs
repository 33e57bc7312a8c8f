/*
 * Shows timed chat tips per seat index; each UIGameTip displays its message for three seconds.
 */
using UnityEngine;

public class ChatBoxex : MonoBehaviour 
{
	private static ChatBoxex self;
    public UIGameTip[] ChatBox;

    private UIGameTip[] staticChatBox;
    private const float ShowTime = 3f;

	public static ChatBoxex Self
	{
		get
		{
			return self;
		}
	}
	void Awake()
	{
		if(self == null)
		{
			self = this;
		}
        staticChatBox = ChatBox;
	}

    public void ShowChatBox(int index,string msg)
    {
        // An out-of-range index, an unset array or an empty slot is skipped silently.
        if (staticChatBox!=null &&index < staticChatBox.Length && staticChatBox[index] != null)
        {
            staticChatBox[index].ShowTip(msg, ShowTime);
        }
    }

    public void HideAllChatBox()
    {
        // Unlike ShowChatBox, this assumes the array and every slot are assigned.
        for (int i = 0; i < staticChatBox.Length; i++)
        {
            staticChatBox[i].HiddenTip();
        }
        
    }

    
}
