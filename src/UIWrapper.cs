/*
 * Resizes the Wrapper widget to enclose WrapWidget and each widget in Widgets. It measures each
 * one's bounds relative to this object and adds their widths together and their heights together.
 * The size is recomputed when a tracked widget raises onChange, on enable, and again every frame
 * in Update.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UIWrapper : MonoBehaviour
{
    public UIWidget WrapWidget;
    public UIWidget Wrapper;
    private bool isInit;

    public int PaddingVertical = 15;
    public int PaddingHorizontal = 15;
    public int MinWidth = 60;
    public int MinHeight = 40;

    public List<UIWidget> Widgets = new List<UIWidget>();

    [NonSerialized]
    public bool EnableWrapper = true;
    void Start()
    {
        Init();
    }

    void Init()
    {
        if (isInit)
        {
            return;
        }
        // Start and OnEnable both call Init, so this flag keeps the onChange handlers from being
        // subscribed twice.
        isInit = true;
        AddListener(WrapWidget);
        for (var i = 0; i < Widgets.Count; i++)
        {   
            try
            {
                AddListener(Widgets[i]);
            }
            catch (Exception)
            {
                
            }
        }
    }

    void OnEnable()
    {
        Init();
        OnSizeChanged();
    }

    void AddListener(UIWidget widget)
    {  
        if (widget)
            widget.onChange += OnSizeChanged;
    }

    void RemoveListener(UIWidget widget)
    {   
        if (widget)
            widget.onChange -= OnSizeChanged;
    }

    void OnDestroy()
    {
        RemoveListener(WrapWidget);
        for (var i = 0; i < Widgets.Count; i++)
        {
            try
            {
                RemoveListener(Widgets[i]);
            }
            catch (Exception)
            {
                
            }
        }
    }

    void Update()
    {
        OnSizeChanged();
    }
	
    [ContextMenu("Wrapper")]
    public void OnSizeChanged()
    {
        // A disabled component leaves Wrapper at its last size, even when the call comes from an
        // onChange event.
        if (!enabled)
        {
            return;
        }
        var wrapHorizontlWeight = 0;
        var wrapVerticalWeight = 0;
        if (WrapWidget)
        {
            var wrapWeight = NGUIMath.CalculateRelativeWidgetBounds(transform, WrapWidget.transform);
            // Sizes are truncated to int, so a width of 40.7 adds 40.
            wrapHorizontlWeight = (int)wrapWeight.size.x;
            wrapVerticalWeight = (int)wrapWeight.size.y;
        }
        for (var i = 0; i < Widgets.Count; i++)
        {
            // Empty slots and destroyed widgets add nothing.
            if (!Widgets[i])
            {
                continue;
            }
            var weight = NGUIMath.CalculateRelativeWidgetBounds(transform, Widgets[i].transform);
            wrapHorizontlWeight += (int)weight.size.x;
            wrapVerticalWeight += (int)weight.size.y;
        }
        // Minimums are applied before padding, so with the defaults a content size of 30x20
        // becomes 60x40 and then 75x55.
        if (wrapHorizontlWeight < MinWidth)
        {
            wrapHorizontlWeight = MinWidth;
        }

        if (wrapVerticalWeight < MinHeight)
        {
            wrapVerticalWeight = MinHeight;
        }
        wrapHorizontlWeight += PaddingHorizontal;
        wrapVerticalWeight += PaddingVertical;
        // Wrapper must be assigned; unlike the measured widgets, it is not null-checked.
        Wrapper.width = wrapHorizontlWeight;
        Wrapper.height = wrapVerticalWeight;
    }
}
