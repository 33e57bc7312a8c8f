/*
 * Puts a transform and every descendant on the layer named "2d" or "3d"; both layer numbers are
 * looked up once, when the class is first used.
 */
using UnityEngine;

public class LayerHelper
{
	static int Layer2d = LayerMask.NameToLayer("2d");
	static int Layer3d = LayerMask.NameToLayer("3d");

    public static void SetLayer(Transform transform, bool is2d)
    {
		int layer = Layer3d;
		if (is2d)
			layer = Layer2d;
        transform.gameObject.layer = layer;
        int childCount = transform.childCount;
        if (childCount > 0)
        {
            for (int i = 0; i < childCount; i++)
            {
                // Recursion reaches every depth of the hierarchy, one child at a time.
                SetLayer(transform.GetChild(i), is2d);
            }
        }
    }
}
