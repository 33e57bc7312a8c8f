// Stand-in for NGUI: the text input. value keeps the text, shows it on the label (or defaultText when empty)
// and runs onChange when it changes; the host types by setting value and then runs onSubmit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    private string mValue = "";
    private string mDefaultText = "";
    private bool mSelected;
    private UILabel mLabel;

    public string value
    {
        get { return mValue; }
        set
        {
            if (value == mValue)
            {
                return;
            }
            mValue = value;
            UpdateLabel();
            if (current == null)
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }

    // Without a prefab the label is the UILabel on the input's own object.
    public UILabel label
    {
        get
        {
            if (mLabel == null)
            {
                mLabel = GetComponent<UILabel>();
                UpdateLabel();
            }
            return mLabel;
        }
        set
        {
            mLabel = value;
            UpdateLabel();
        }
    }

    public string defaultText
    {
        get { return mDefaultText; }
        set
        {
            mDefaultText = value;
            UpdateLabel();
        }
    }

    public bool isSelected
    {
        get { return mSelected; }
        set
        {
            mSelected = value;
            UpdateLabel();
        }
    }

    private void UpdateLabel()
    {
        if (mLabel != null)
        {
            mLabel.text = string.IsNullOrEmpty(mValue) && !mSelected ? mDefaultText : mValue;
        }
    }
}
