/*
 * Shows one payment record row. Visible wraps the GameObject's active state, and Set lazily caches
 * the labels, fills them from a RechageRecordItem, and then shows the row.
 */
using UnityEngine;

public class UIRechageRecordItem : MonoBehaviour
{
    private bool isInit;
    private UILabel noLabel;
    private UILabel amountLabel;
    private UILabel priceLabel;
    private UILabel proxyIdLabel;
    private UILabel statusLabel;
    private UILabel timeLabel;
    private UISprite bgSprite;
    private UIRechage.RechageRecordItem mItem;
    private bool visible;

    public bool Visible
    {
        set
        {
            visible = value;
            gameObject.SetActive(visible);
        }
        get { return visible; }
    }

    private void Init()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;
        bgSprite = transform.Find("Bg").GetComponent<UISprite>();
        noLabel = transform.Find("No").GetComponent<UILabel>();
        amountLabel = transform.Find("Amount").GetComponent<UILabel>();
        priceLabel = transform.Find("Price").GetComponent<UILabel>();
        proxyIdLabel = transform.Find("ProxyId").GetComponent<UILabel>();
        statusLabel = transform.Find("Status").GetComponent<UILabel>();
        timeLabel = transform.Find("Time").GetComponent<UILabel>();
    }

    public void Set(UIRechage.RechageRecordItem item, bool even)
    {
        Init();
        mItem = item;
        // The background sprite is drawn only on rows the caller marks even, which gives
        // alternating stripes.
        bgSprite.enabled = even;
        noLabel.text = mItem.tradeno;
        amountLabel.text = mItem.amount;
        // Integer division: a coin value of 1999 shows as 19.
        priceLabel.text = (mItem.coin / 100).ToString();
        // A pagentid of 0 shows a fixed text instead of the number.
        proxyIdLabel.text = mItem.pagentid != 0 ? mItem.pagentid.ToString() : "未绑定";
        // order_status 0, 1 and 2 each get their own text; any other value falls to the fourth
        // text.
        statusLabel.text = mItem.order_status == 0 ? "待支付" : mItem.order_status == 1 ? "已支付" : mItem.order_status == 2 ? "等待发货" : "支付失败";
        timeLabel.text = mItem.dtime.ToString();
        Visible = true;
    }
}
