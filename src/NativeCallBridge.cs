/*
 * Keeps the first instance to wake as a static singleton; later instances never replace it.
 */
using UnityEngine;
using AssemblyCSharp;


public class NativeCallBridge : MonoBehaviour
{
    private static NativeCallBridge self;
    public static NativeCallBridge Self
    {
        get
        {
            return self;
        }
    }

    void Awake()
    {
        if (null == self)
        {
            self = this;
        }
    }
}
