/*
 * Shows a three-second countdown panel when a game starts. ShowGameStart activates the panel and
 * runs a coroutine that swaps the digit sprite once per second, then clears the desk's ready
 * markers, sends SendMsg_4_8 with zhuangIndex and hides itself.
 */
using System.Collections;
using UnityEngine;

public class UIGameStart : MonoBehaviour
{
    UISprite numSprite;
    IEnumerator gameStartEnumerator;

    public static UIGameStart Self
    {
        get;
        private set;
    }

    void Awake()
    {
        Self = this;
        numSprite = transform.FindChild("num").GetComponent<UISprite>();
        ShowGameStartTips(false);
    }

    private void ShowGameStartTips(bool show)
    {
        gameObject.SetActive(show);
    }

    IEnumerator GameStartTips(byte zhuangIndex)
    {
        int leftTime = 3;
        while (leftTime > 0)
        {
            // The sprite names run word_num3, word_num2, word_num1. The loop exits at zero, so no
            // zero sprite is ever requested.
            numSprite.spriteName = "word_num" + leftTime;
            yield return new WaitForSeconds(1f);
            leftTime--;
        }

        ShowUserReadyState.Self.HideDeskAllReadyUI();

        GameMsg.Self.SendMsg_4_8(zhuangIndex);
        ShowGameStartTips(false);
    }

    public void ShowGameStart(byte zhuangIndex)
    {
        ShowGameStartTips(true);
        gameStartEnumerator = GameStartTips(zhuangIndex);
        StartCoroutine(gameStartEnumerator);
    }
}
