using UnityEngine;

/// <summary>
/// 记牌器上的牌
/// </summary>
public class NoteCard : MonoBehaviour
{
    /// <summary>
    /// The normal col.
    /// </summary>
    private Color32 normalCol = new Color32(255,255,255,255);

    /// <summary>
    /// The color of the zero sprite.
    /// </summary>
    private Color32 zeroSpriteCol = new Color32(80, 80, 80, 255);

    /// <summary>
    /// The color of the number col zero.
    /// </summary>
    private Color32 numColZero = new Color32(181, 181, 181, 255);

    /// <summary>
    /// The paival.
    /// </summary>
    private int paival;

    /// <summary>
    /// Gets or sets the pai val.
    /// </summary>
    /// <value>The pai val.</value>
    public int PaiVal
    {
        get
        {
            return paival;
        }
        set
        {
            paival = value;
            // The sprite name is "majiang" followed by the tile value, so the atlas must hold one
            // sprite per value under that name; paiSprite is only set in Init, so Init must run
            // before this setter.
            paiSprite.spriteName = "majiang" + paival;
        }
    }

    /// <summary>
    /// The pai sprite.
    /// </summary>
    private UISprite paiSprite;

    /// <summary>
    /// The number.
    /// </summary>
    private int paiNum;

    /// <summary>
    /// Gets or sets the pai number.
    /// </summary>
    /// <value>The pai number.</value>
    public int PaiNum
    {
        get
        {
            return paiNum;
        }
        set
        {
            paiNum = value;
            // Zero and negative counts both show as "0", so a count below zero never reaches the
            // label.
            paiLabel.text = paiNum <= 0 ? "0" : paiNum.ToString();
            paiLabel.applyGradient = paiNum > 0;
            // Colours are swapped on purpose: a used-up tile gets the white label over a darkened
            // sprite, while a tile still in play gets the grey label with the gradient over a
            // white sprite.
            paiLabel.color = paiNum <= 0 ? normalCol : numColZero;
            paiSprite.color = paiNum <= 0 ? zeroSpriteCol : normalCol;
        }
    }

    /// <summary>
    /// The pai label.
    /// </summary>
    private UILabel paiLabel;

    /// <summary>
    /// The is init.
    /// </summary>
    private bool isInit;

    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Init()
    {
        // The isInit guard keeps component lookups to the first call, while the reset below still
        // runs each time.
        if (!isInit)
        {
            isInit = true;
            paiSprite = transform.GetComponent<UISprite>();
            paiLabel = transform.FindChild("num").GetComponent<UILabel>();
        }
        // Every call, including repeats, resets the count to 4, the number of copies of each tile
        // in a set.
        PaiNum = 4;
    }
}
