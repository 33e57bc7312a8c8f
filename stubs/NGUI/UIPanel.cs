// Stand-in for NGUI: panels, scroll views, grids and the root. Layout is inert.
using UnityEngine;

public class UIPanel : UIRect
{
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        // NGUI returns the offset that would move the given bounds inside the panel's clip area;
        // here it is always zero.
        return Vector3.zero;
    }
}

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public OnDragNotification onDragFinished;

    public UIPanel panel
    {
        get { return GetComponent<UIPanel>(); }
    }

    public Bounds bounds
    {
        get { return new Bounds(); }
    }

    public void ResetPosition()
    {
    }
}

public class UIGrid : MonoBehaviour
{
    public void Reposition()
    {
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

public static class NGUIMath
{
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        return new Bounds();
    }
}

public static class RealTime
{
    public static float deltaTime
    {
        get { return Time.deltaTime; }
    }
}
