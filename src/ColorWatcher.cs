/*
 * Watches a sprite's color every frame and re-applies any change so the display refreshes.
 */
using UnityEngine;

public class ColorWatcher : MonoBehaviour 
{
    //高版本UNity "Always Refresh"无效，必须UINodeUpdate修改颜色的时候更新MASK。用在ChangeView，面板显示隐藏时有延迟
    Color lastColor;
    UISprite img;
    void Start()
    {
        img = this.GetComponent<UISprite>();
        lastColor = img.color;
    }
    void LateUpdate()
    {

        if (this.gameObject.activeInHierarchy)
        {
            if (img.color != lastColor)
            {
                lastColor = img.color;
                // Setting a different color and then restoring it forces the sprite to register a
                // change.
                img.color = new Color();
                img.color = lastColor;
            }
        }

    }    

}
