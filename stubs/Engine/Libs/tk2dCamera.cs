// Stand-in for 2D Toolkit's tk2dCamera: native resolution and zoom, applied to the Camera on the same object.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    public int nativeResolutionWidth = 1920;
    // Taken by the Camera at the next UpdateCameraMatrix (done each frame, as tk2d does before drawing).
    public float ZoomFactor = 1;

    public void UpdateCameraMatrix()
    {
        Camera cam = camera;
        if (cam != null)
            cam.zoom = ZoomFactor;
    }

    void LateUpdate()
    {
        UpdateCameraMatrix();
    }
}
