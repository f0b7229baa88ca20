// Stand-in for 2D Toolkit's tk2dCamera: native resolution and zoom, applied to the Camera on the same object.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    public int nativeResolutionWidth = 1920;
    float m_ZoomFactor = 1;

    // Taken by the Camera at the next UpdateCameraMatrix (done each frame, as tk2d does before drawing).
    public float ZoomFactor
    {
        get { return m_ZoomFactor; }
        set { m_ZoomFactor = Mathf.Max(0.01f, value); }
    }

    public void UpdateCameraMatrix()
    {
        Camera cam = camera;
        if (cam != null)
            cam.zoom = m_ZoomFactor;
    }

    void LateUpdate()
    {
        UpdateCameraMatrix();
    }
}
