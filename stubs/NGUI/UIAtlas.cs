// Stand-in for NGUI: the sprite atlas and sprite animation. A placeholder atlas holds no sprites.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    public UISpriteData GetSprite(string name)
    {
        return null;
    }
}

public class UISpriteData
{
}

public class UISpriteAnimation : MonoBehaviour
{
}
