// Stand-in for Unity's GameObject: a named node holding components, active state and layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        Transform m_Transform;

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (register)
                Engine.s_GameObjects.Add(this);
        }

        // An asset (a loaded prefab): not in the scene, never active in the hierarchy.
        internal static GameObject CreateAsset(string name)
        {
            GameObject go = new GameObject(name, false);
            go.m_IsAsset = true;
            return go;
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_IsAsset || m_Destroyed || !m_ActiveSelf)
                    return false;
                Transform p = m_Transform.m_Parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (!was && now)
                Engine.Activate(this);
            else if (was && !now)
                Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type) == null)
                    AddComponent(r.m_Type);
            Engine.Register(c);
            if (activeInHierarchy)
                Engine.ActivateComponent(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T)
                    list.Add((T)(object)c);
            return list.ToArray();
        }

        public void SendMessage(string methodName)
        {
            if (!Engine.SendMessage(this, methodName))
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Finds an active object by name, or by path "a/b/c" from a root object.
        public static GameObject Find(string name)
        {
            // A leading slash is trimmed away, so "/Name" here finds any active object with that
            // name, whether it has a parent or not; in Unity, "/Name" finds only an object that
            // has no parent.
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in Engine.s_GameObjects)
            {
                if (!go.activeInHierarchy || go.name != parts[0])
                    continue;
                if (parts.Length == 1)
                    return go;
                if (go.transform.parent == null)
                {
                    Transform t = go.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
            }
            return null;
        }
    }
}
