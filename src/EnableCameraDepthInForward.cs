/*
 * On Start, turns on depth texture output for the attached camera only when its mode is None, so
 * any mode already set stays.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {
    // Use this for initialization
    void Start () 
    {
        Set();
    }

    void Set()
    {
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
        {
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }
    }

}
