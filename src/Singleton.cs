using System;
using UnityEngine;

/// <summary>
/// A screen that exists once. instance is the one enabled last, else an active one in the scene,
/// else a copy of the prefab its PrefabAttribute names, else a new inactive object with T added.
/// </summary>
public class Singleton<T> : cSingleton where T : cSingleton
{
    static T m_Instance;
    static T m_AwokenInstance;

    /// <summary>
    /// True once the screen has woken (its object has been active), until it is destroyed.
    /// </summary>
    public static bool m_IsAwake
    {
        get { return m_AwokenInstance != null; }
    }

    public static T instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = (T)FindObjectOfType(typeof(T));
            }
            if (m_Instance == null)
            {
                m_Instance = Create();
            }
            return m_Instance;
        }
    }

    static T Create()
    {
        PrefabAttribute prefab = (PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute));
        GameObject asset = prefab == null ? null : Resources.Load(prefab.Path) as GameObject;
        if (asset != null)
        {
            GameObject copy = (GameObject)Instantiate(asset);
            T screen = copy.GetComponent<T>();
            if (screen != null)
            {
                return screen;
            }
            Destroy(copy);
        }
        GameObject obj = new GameObject(typeof(T).Name);
        obj.SetActive(false);
        return obj.AddComponent<T>();
    }

    /// <summary>
    /// The screens declare their own Awake, so the singleton takes itself when enabled, which
    /// follows Awake at once.
    /// </summary>
    protected virtual void OnEnable()
    {
        m_Instance = this as T;
        m_AwokenInstance = m_Instance;
        SetUIName(typeof(T).Name);
    }

    /// <summary>
    /// Hangs the screen under an anchor, keeping its local place and scale.
    /// </summary>
    public void SetParent(Transform parent)
    {
        transform.SetParent(parent, false);
    }

    /// <summary>
    /// Puts the screen back at its anchor's centre at full size.
    /// </summary>
    public void InitPos()
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }
}
