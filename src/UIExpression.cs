/*
 * Plays one expression animation on the GameObject it is attached to; Get adds the component there
 * on first use. Show cancels any running expression on that host, destroys its instance and
 * removes it from UIChat's list. It then starts LoadExpression, which loads prefab e plus the
 * number asynchronously, places it by expression and seat, waits for its animation and destroys
 * it. Only numbers 1 to 16 produce an instance.
 */
using UnityEngine;
using System.Collections;

public class UIExpression : MonoBehaviour {

    /// <summary>
    /// The live instance for this host; at most one is shown per host at a time.
    /// </summary>
    private GameObject lastExp = null;
    private GameObject tempExp = null;

    private System.Collections.IEnumerator expEnumerator = null;

    public static UIExpression Get(GameObject go)
    {
        UIExpression expression = go.GetComponent<UIExpression>();
        if (expression == null)
        {
            expression = go.AddComponent<UIExpression>();
        }
        return expression;
    }
    public void Show(int playerIndex, int index)
    {
        // A non-null enumerator means an expression is still loading or on screen; LoadExpression
        // nulls it when done.
        if (expEnumerator != null)
        {
            StopCoroutine(expEnumerator);
            if (UIChat.Instance != null && lastExp != null)
            {
                UIChat.Instance.ExpressObjects.Remove(lastExp);
            }
            if (lastExp != null)
            {
                Destroy(lastExp);
            }
            lastExp = null;
            tempExp = null;
            Resources.UnloadUnusedAssets();
        }
        expEnumerator = LoadExpression(playerIndex, index);
        StartCoroutine(expEnumerator);
    }
    IEnumerator LoadExpression(int playerIndex, int i)
    {
        Debug.Log("表情序号 i:" + i);
        // Numbers outside 1 to 16 are only logged.
        if (i > 0 && i <= 16)
        {
            ResourceRequest request = Resources.LoadAsync<GameObject>("Prefabs/Expressions/e" + i);
            // The prefab loads over following frames; if the path has no asset, tempExp is null
            // and Instantiate throws.
            yield return request;
            tempExp = request.asset as GameObject;
            lastExp = GameObject.Instantiate(tempExp) as GameObject;
            lastExp.SetActive(true);

            if (UIChat.Instance != null)
            {
                // Registered with UIChat so closing the chat can clear expressions across all
                // hosts.
                UIChat.Instance.ExpressObjects.Add(lastExp);
            }
            lastExp.transform.parent = this.transform;

            lastExp.transform.localScale = Vector3.one;

            // Expressions 2, 5, 9 and 11 need seat-specific offsets or mirroring. For example,
            // expression 9 for seat 1 sits 28 units left and unflipped, while other seats sit 28
            // right and are mirrored; the rest sit centred.
            if (i == 2)
            {
                switch (playerIndex)
                {
                    case 0:
                        lastExp.transform.localPosition = new Vector3(18, 10, 0);
                        break;
                    case 1:
                        lastExp.transform.localPosition = new Vector3(0, 10, 0);
                        break;
                    case 2:
                        lastExp.transform.localPosition = new Vector3(18,-9, 0);
                        break;
                    case 3:
                        lastExp.transform.localPosition = new Vector3(18, 10, 0);
                        break;
                    default:
                        break;
                }
            }
            else if (i == 5)
            {
                switch (playerIndex)
                {
                    case 0:
                        lastExp.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
                        break;
                    case 2:
                        lastExp.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
                        break;
                    case 3:
                        lastExp.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
                        break;
                }
                lastExp.transform.localPosition = new Vector3(0, 0, 0);
            }

            else if (i == 9)
            {
                switch (playerIndex)
                {
                    case 0:
                        lastExp.transform.localPosition = new Vector3(28, 0, 0);
                        lastExp.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
                        break;
                    case 1:
                        lastExp.transform.localPosition = new Vector3(-28, 0, 0);
                        break;
                    case 2:
                        lastExp.transform.localPosition = new Vector3(28, -9, 0);
						lastExp.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
                        break;
                    case 3:
                        lastExp.transform.localPosition = new Vector3(28, 0, 0);
						lastExp.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
                        break;
                    default:
                        break;
                }
            }
            else if (i == 11)
            {
                lastExp.transform.localPosition = new Vector3(0, 19, 0);
            }
            else
            {
                lastExp.transform.localPosition = new Vector3(0, 0, 0);
            }

            lastExp.name = i.ToString();

            // Draws the instance three depth steps above the host widget when both have widgets.
            UIWidget widget = GetComponent<UIWidget>();
            if (widget)
            {
                UIWidget expWidget = lastExp.GetComponent<UIWidget>();
                if (expWidget)
                {
                    expWidget.depth = widget.depth + 3;
                }
            }

            Animation ani = lastExp.GetComponent<Animation>();
            if (ani)
            {
                // An Animation component keeps the instance for its clip length; otherwise it
                // stays 2 s.
                yield return new WaitForSeconds(ani.clip.length);
            }
            else
            {
                yield return new WaitForSeconds(2);
            }
            if (UIChat.Instance != null)
            {
                UIChat.Instance.ExpressObjects.Remove(lastExp);
            }
            Destroy(lastExp);
            lastExp = null;
            tempExp = null;
            // Releases the loaded prefab now that no instance uses it.
            Resources.UnloadUnusedAssets();
        }
        else
        {
            Debug.Log("表情序号或者玩家序号有误，i:" + i);
        }
        // Reached on both the normal and the rejected path, so the next Show does not try to
        // cancel a finished run.
        expEnumerator = null;
    }
}
