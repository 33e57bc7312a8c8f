/*
 * Shows one goods row. Set lazily caches the child widgets, fills the labels and icon from a
 * RechageGoodItem, and keeps that item for the buy button. Buying hides the recharge panel and
 * then routes either to GameBridge payment or to the UIBuyDiamond panel.
 */
using UnityEngine;

public class UIRechageGoodItem : MonoBehaviour
{
    private UILabel diamondLabel;
    private UILabel priceLabel;
    private GameObject buyGo;
    private UISprite iconSprite;
    private UILabel saleNunLabel;
    private bool isInit;
    private UIRechage.RechageGoodItem mItem;
    private int index;

    private void Init()
    {
        if (isInit)
        {
            return;
        }
        isInit = true;
        saleNunLabel = transform.Find("saleNum").GetComponent<UILabel>();
        iconSprite = transform.Find("Icon").GetComponent<UISprite>();
        diamondLabel = transform.Find("Diamond").GetComponent<UILabel>();
        priceLabel = transform.Find("Button/Price").GetComponent<UILabel>();
        buyGo = transform.Find("Button").gameObject;
        UIEventListener.Get(buyGo).onClick = OnClickBuy;
    }

    public int Index
    {
        set { index = value; }
        get { return index; }
    }

    public void Set(UIRechage.RechageGoodItem item)
    {
        Init();
        mItem = item;
        diamondLabel.text = mItem.name.ToString();
        // Integer division drops the remainder: a price of 650 shows as ￥6.
        priceLabel.text = string.Format("￥{0}", mItem.price / 100);
        // Rows 0, 1 and 2 get icons 1, 2 and 3; every later row reuses icon 3.
        if (index < 3)
        {
            iconSprite.spriteName = "icon_yuanbao_" + (index + 1);
        }
        else
        {
            iconSprite.spriteName = "icon_yuanbao_3";
        }

        saleNunLabel.text = string.Format("+{0}", mItem.saleNum);
        // A zero bonus always hides the label; a nonzero bonus shows it only when agentId is
        // nonzero.
        if ( 0 == mItem.saleNum)
        {
            saleNunLabel.gameObject.SetActive(false);
        }
        else
        {
            saleNunLabel.gameObject.SetActive(MessageLogic.MyGameInfo.agentId != 0);
        }
        iconSprite.MakePixelPerfect();
    }

    private void OnClickBuy(GameObject go)
    {
        SoundHelper.Self.PlayButtonVolume();
        UIRechage.Instance.Hide();
        // Players with an agentId, or builds with ActiveApplePay, pay through GameBridge with the
        // item's id and productId. All others get the UIBuyDiamond panel with the whole item.
        if (MessageLogic.MyGameInfo.agentId != 0 || GameConfig.ActiveApplePay)
        {
            GameBridge.Instance.Pay(mItem.id, mItem.productId);
        }
        else
        {
            UIBuyDiamond.Instnace.ShowRechage(mItem);
        }
    }
}
