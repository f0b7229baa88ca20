// Stand-in for Unity's UnityEngine.Object: names, copies (Instantiate), destruction and the "destroyed == null" rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        internal bool m_PendingDestroy;
        string m_Name;

        public string name
        {
            get
            {
                Component c = this as Component;
                return c != null && c.m_GameObject != null ? c.m_GameObject.name : m_Name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && c.m_GameObject != null)
                    c.m_GameObject.name = value;
                else
                    m_Name = value;
            }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && ReferenceEquals(o, null))
                return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // At the end of the frame.
        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.m_PendingDestroy)
                return;
            obj.m_PendingDestroy = true;
            Engine.s_PendingDestroy.Add(obj);
        }

        // Destroys at once, a loaded asset too.
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is ignored and assets are destroyed either way, whereas Unity
            // refuses to destroy an asset unless that argument is true.
            Engine.DestroyNow(obj);
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        // Objects of the type on active GameObjects of the scene, in creation order.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.s_GameObjects.ToArray())
            {
                if (!go || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.m_Components)
                    if (type.IsInstanceOfType(c))
                        found.Add(c);
            }
            return found.ToArray();
        }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject)
                return CloneTree((GameObject)original);
            // Any other original, a Component included, gets a shallow member copy of itself alone
            // that keeps the original's GameObject, whereas Unity copies that component's whole
            // GameObject and returns the copied component.
            Object clone = (Object)original.MemberwiseClone();
            clone.m_PendingDestroy = false;
            clone.name = original.name + "(Clone)";
            return clone;
        }

        // Copies a GameObject tree: objects, components and their fields; references to anything
        // inside the copied tree point to the copy. The copy is a scene object at the root.
        static GameObject CloneTree(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyObjects(source, null, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs)
                CopyFields(p.Key, p.Value, map);
            Engine.RegisterTree(root);
            if (root.activeInHierarchy)
                Engine.Activate(root);
            return root;
        }

        static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, false);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            map[src] = go;
            foreach (Component c in src.m_Components)
            {
                Component copy;
                if (c is Transform)
                {
                    copy = go.transform;
                    Transform st = (Transform)c;
                    go.transform.localPosition = st.localPosition;
                    go.transform.localScale = st.localScale;
                }
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.m_GameObject = go;
                    go.m_Components.Add(copy);
                    pairs.Add(new KeyValuePair<Component, Component>(c, copy));
                }
                map[c] = copy;
            }
            go.transform.m_Parent = parent;
            foreach (Transform child in src.transform.m_Children)
                go.transform.m_Children.Add(CopyObjects(child.gameObject, go.transform, map, pairs).transform);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour)
                ((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Every instance field is copied, private ones without SerializeField too, whereas
                // Unity's Instantiate carries over only serialized fields.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (value is Array)
            {
                Array a = (Array)((Array)value).Clone();
                if (a.Rank == 1)
                    for (int i = 0; i < a.Length; i++)
                        a.SetValue(CopyValue(a.GetValue(i), map), i);
                return a;
            }
            if (value is IList && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                    list.Add(CopyValue(item, map));
                return list;
            }
            return value;
        }
    }
}
