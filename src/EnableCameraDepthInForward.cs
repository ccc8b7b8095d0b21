/*
 * Turns on depth texture rendering for the attached camera at startup, leaving any depth mode
 * already set in place.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {
	// Use this for initialization
	void Start () {
        Set();
    }

    void Set()
    {
        var camera = GetComponent<Camera>();
        if (camera.depthTextureMode == DepthTextureMode.None)
        {
            camera.depthTextureMode = DepthTextureMode.Depth;
        }
    }
}
