using UnityEngine;

// The two tk2d cameras: the main camera over the map and the GUI camera over the screens.
public class Dalvitix2DSystem
{
    public bool m_LockMainCamera;

    private tk2dCamera m_MainCamera;
    private tk2dCamera m_GUICamera;

    public Dalvitix2DSystem()
    {
        m_MainCamera = CreateCamera("MainCamera");
        m_GUICamera = CreateCamera("GUICamera");
    }

    // The screen's width against the GUI camera's native width: pointer moves divide by it.
    public float ResolutionRatio
    {
        get { return (float)Screen.width / m_GUICamera.nativeResolutionWidth; }
    }

    public tk2dCamera GetMainCamera()
    {
        return m_MainCamera;
    }

    public tk2dCamera GetGUICamera()
    {
        return m_GUICamera;
    }

    public GameObject GetMainCameraObject()
    {
        return m_MainCamera.gameObject;
    }

    private static tk2dCamera CreateCamera(string name)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(0, 0, -1000f);
        go.AddComponent<Camera>();
        return go.AddComponent<tk2dCamera>();
    }
}
