// Stand-in for NGUI: the widget classes. They keep what is set on them and draw nothing.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public void UpdateAnchors()
    {
    }
}

public class UIWidget : UIRect
{
    public delegate void OnDimensionsChanged();

    /// <summary>
    /// Nothing here ever calls this; in NGUI it fires when the widget's dimensions change.
    /// </summary>
    public OnDimensionsChanged onChange;
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;

    public virtual void MakePixelPerfect()
    {
    }
}

public abstract class UIBasicSprite : UIWidget
{
    public enum Flip
    {
        Nothing,
        Horizontally
    }

    public Flip flip;
    public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
    public string spriteName;
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Outline
    }

    public string text = "";
    public Effect effectStyle;
    public Color effectColor = Color.white;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = Color.white;
}
