/*
 * Handler signature that receives one Unity WWW request object.
 */
using UnityEngine;

public delegate void DownLoadCallBack(WWW www);
