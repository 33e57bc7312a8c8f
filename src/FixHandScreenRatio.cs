/*
 * Scales the hand camera's orthographic size, height and downward tilt with how much taller the
 * screen is than 16:9.
 */
using System;
using UnityEngine;

public class FixHandScreenRatio : MonoBehaviour {

	private Camera _camera;
	// Use this for initialization
	void Start () {
		var originResolut_W = 1280;
		var originResolut_H = 720;
		var targetHeight = (Convert.ToSingle(Screen.height) / Screen.width) > (Convert.ToSingle(originResolut_H) / originResolut_W) ? Mathf.RoundToInt(((Convert.ToSingle(originResolut_W) / Screen.width) * Screen.height)) : originResolut_H;
		_camera = transform.GetComponent<Camera> ();
		UIRoot o = FindObjectOfType<UIRoot>();
		var ratio = targetHeight / 720.0f;
		// At 1024x768, ratio 1.333 gives a size of about 0.177, a y position scaled by 1.333, and
		// a tilt of 20 degrees.
		_camera.orthographicSize = 0.133f * ratio;
		_camera.transform.localPosition = new Vector3(_camera.transform.localPosition.x,_camera.transform.localPosition.y*ratio,_camera.transform.localPosition.z);
		_camera.transform.localRotation = Quaternion.Euler(15.0f * ratio,0,0);
	}
}
