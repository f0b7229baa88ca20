// Stand-in for 2D Toolkit's UI: clickable items, the UI manager's mouse raycast, masks, progress bars, scroll areas, text input.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    // Enabled items on active objects, in the order they were enabled.
    internal static readonly List<tk2dUIItem> s_Live = new List<tk2dUIItem>();

    public event Action<tk2dUIItem> OnDownUIItem;
    public event Action<tk2dUIItem> OnReleaseUIItem;
    public event Action<tk2dUIItem> OnClickUIItem;

    void OnEnable()
    {
        s_Live.Add(this);
        _ = tk2dUIManager.Instance; // makes the manager on first use
    }

    void OnDisable()
    {
        s_Live.Remove(this);
    }

    // A press and a release on the item: down, release, then click. A disabled item, or one on
    // an inactive object, raises nothing.
    public void SimulateClick()
    {
        SimulateDown();
        SimulateRelease();
        RaiseClick();
    }

    public void SimulateDown()
    {
        if (isActiveAndEnabled && OnDownUIItem != null)
            OnDownUIItem(this);
    }

    public void SimulateRelease()
    {
        if (isActiveAndEnabled && OnReleaseUIItem != null)
            OnReleaseUIItem(this);
    }

    internal void RaiseClick()
    {
        if (isActiveAndEnabled && OnClickUIItem != null)
            OnClickUIItem(this);
    }
}

// Turns the mouse into item events each frame: a press over an item raises its down, the release
// raises its release, and its click too when the mouse is still over it.
public class tk2dUIManager : MonoBehaviour
{
    static tk2dUIManager s_Instance;

    tk2dUIItem m_Pressed;

    // Made on first use (an item's enabling makes it) and again after it was destroyed.
    public static tk2dUIManager Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = (tk2dUIManager)FindObjectOfType(typeof(tk2dUIManager)) ?? new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
            return s_Instance;
        }
    }

    // The front-most (smallest z, then last enabled) live item whose BoxCollider holds the world
    // point under this screen point on the last camera made (drawn on top).
    public tk2dUIItem RaycastItem(Vector2 screenPos)
    {
        UnityEngine.Object[] cams = FindObjectsOfType(typeof(Camera));
        if (cams.Length == 0)
            return null;
        Camera cam = (Camera)cams[cams.Length - 1];
        Vector3 p = cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0));
        tk2dUIItem hit = null;
        float hitZ = 0;
        foreach (tk2dUIItem item in tk2dUIItem.s_Live)
        {
            BoxCollider box = item.GetComponent<BoxCollider>();
            if (box == null || !box.enabled)
                continue;
            Bounds b = box.bounds;
            if (p.x < b.min.x || p.x > b.max.x || p.y < b.min.y || p.y > b.max.y)
                continue;
            if (hit == null || b.min.z <= hitZ)
            {
                hit = item;
                hitZ = b.min.z;
            }
        }
        return hit;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_Pressed = RaycastItem(Input.mousePosition);
            if (m_Pressed != null)
                m_Pressed.SimulateDown();
        }
        if (Input.GetMouseButtonUp(0) && m_Pressed != null)
        {
            tk2dUIItem item = m_Pressed;
            m_Pressed = null;
            item.SimulateRelease();
            if (RaycastItem(Input.mousePosition) == item)
                item.RaiseClick();
        }
    }
}

public class tk2dUIAudioManager : MonoBehaviour
{
}

public class tk2dUIMask : MonoBehaviour
{
    public Vector2 size = new Vector2(1, 1);
}

public class tk2dUIProgressBar : MonoBehaviour
{
    float m_Value;

    // 0 to 1; values outside are clamped.
    public float Value
    {
        get { return m_Value; }
        set { m_Value = Mathf.Clamp01(value); }
    }
}

// A scroll area: Value 0..1 slides contentContainer over the part of ContentLength that does not fit
// in VisibleAreaLength (up along y, or left along x) and raises OnScroll when it changes.
public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes
    {
        XAxis, YAxis
    }

    public Axes scrollAxes = Axes.YAxis;
    public GameObject contentContainer;
    public float VisibleAreaLength = 1;
    float m_ContentLength;
    float m_Value;

    public event Action<tk2dUIScrollableArea> OnScroll;

    public float ContentLength
    {
        get { return m_ContentLength; }
        set
        {
            m_ContentLength = value;
            Place();
        }
    }

    public float Value
    {
        get { return m_Value; }
        set
        {
            value = Mathf.Clamp01(value);
            if (value == m_Value)
                return;
            m_Value = value;
            Place();
            if (OnScroll != null)
                OnScroll(this);
        }
    }

    void Place()
    {
        if (contentContainer == null)
            return;
        float offset = m_Value * Mathf.Max(0, m_ContentLength - VisibleAreaLength);
        Vector3 p = contentContainer.transform.localPosition;
        if (scrollAxes == Axes.YAxis)
            p.y = offset;
        else
            p.x = -offset;
        contentContainer.transform.localPosition = p;
    }
}

public class tk2dUITextInput : MonoBehaviour
{
    public bool IsFocus { get; private set; }

    public void SetFocus()
    {
        IsFocus = true;
    }
}
