/*
 * Widens the 3D camera's field of view on screens taller than 16:9, keeping 24 degrees at 1280x720
 * proportions.
 */
using System;
using UnityEngine;

public class Fix3dScreenRatio : MonoBehaviour {

	private Camera _camera;
	// Use this for initialization
	void Start () {
		var originResolut_W = 1280;
		var originResolut_H = 720;
		// At 1024x768 the aspect 0.75 exceeds 0.5625, so targetHeight = round(1.25*768) = 960,
		// ratio is 1.333 and FOV is 32.
		var targetHeight = (Convert.ToSingle(Screen.height) / Screen.width) > (Convert.ToSingle(originResolut_H) / originResolut_W) ? Mathf.RoundToInt(((Convert.ToSingle(originResolut_W) / Screen.width) * Screen.height)) : originResolut_H;
		_camera = transform.GetComponent<Camera> ();
		UIRoot o = FindObjectOfType<UIRoot>();
		var ratio = targetHeight / 720.0f;
		_camera.fieldOfView = 24.0f * ratio;
	}
}
