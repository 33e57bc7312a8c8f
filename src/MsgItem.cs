/*
 * Shows one message entry. Setting the title, time or content stores the value and rewrites the
 * matching label. Setting the content also moves the time and author labels below the content's
 * rendered height. Init must run before any setter, because the setters write to labels that only
 * Init looks up.
 */
using UnityEngine;

public class MsgItem : MonoBehaviour
{
    private string title;
    public string MsgTitle
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
            titleLabel.text = title;
        }
    }
    private string time;
    public string MsgTime
    {
        get
        {
            return time;
        }
        set
        {
            time = value;
            if (!string.IsNullOrEmpty(time))
            {
                // Only the first ten characters are shown, so a 19-character timestamp keeps just
                // its leading ten.
                timeLabel.text = time.Substring(0, 10);
            }
            else
            {
                timeLabel.text = string.Empty;
            }
        }
    }
    private string content;
    public string MsgContent
    {
        get
        {
            return content;
        }
        set
        {
            content = value;
            // The text is stored as given; only the label copy has its markers turned into a line
            // break and, below, two full-width spaces.
            string shownText = content.Replace("[ENTER]", "\n");
            shownText = shownText.Replace("[TAB]", "　　");
            contentLabel.text = shownText;
            // Both labels are placed from oriPos, not from their current position, so repeated
            // sets don't drift. With oriPos.y at 0 and a content height of 120, time goes to y
            // -120 and author to y -170.
            timeLabel.transform.localPosition = new Vector3(oriPos.x, oriPos.y - contentLabel.height, 0);
            authorLabel.transform.localPosition = new Vector3(oriPos.x, oriPos.y - contentLabel.height - 50, 0);
            authorLabel.text = "星河游戏官方运营";
        }
    }
    private bool visible;
    public bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
            gameObject.SetActive(visible);
        }
    }
    private UILabel titleLabel;
    private UILabel contentLabel;
    private UILabel timeLabel;
    private UILabel authorLabel;
    private bool isInit = false;
    private Vector3 oriPos;
    public void Init()
    {
        if (!isInit)
        {
            isInit = true;
            contentLabel = transform.Find("content").GetComponent<UILabel>();
            titleLabel = transform.Find("title").GetComponent<UILabel>();
            authorLabel = transform.Find("author").GetComponent<UILabel>();
            timeLabel = transform.Find("time").GetComponent<UILabel>();
            // oriPos is taken once, on the first Init, before any content set has moved the time
            // label.
            oriPos = timeLabel.transform.localPosition;
        }
        // Clear runs on every Init call, so calling Init again blanks an item already set up.
        Clear();
    }
    void Clear()
    {
        MsgTime = string.Empty;
        MsgTitle = string.Empty;
        MsgContent = string.Empty;
    }
}
