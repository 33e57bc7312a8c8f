/*
 * Before each render, sets currC to clear with a solid colour and use shader as its replacement
 * shader; after rendering, clearing is switched off.
 */
using UnityEngine;

public class cameraYingzi : MonoBehaviour {

    public Camera currC;
	public Shader shader;
	void OnPreRender ()
	{
		currC.clearFlags = CameraClearFlags.SolidColor;
		currC.clearFlags = CameraClearFlags.SolidColor;
		currC.SetReplacementShader(shader, string.Empty);
	}

	void OnPostRender ()
	{
		currC.clearFlags = CameraClearFlags.Nothing;
	}
}
