// Stand-in for Unity's Component and Behaviour: a part of a GameObject, with lookups.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public Renderer renderer
        {
            get { return m_GameObject.GetComponent<Renderer>(); }
        }

        public Camera camera
        {
            get { return m_GameObject.GetComponent<Camera>(); }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.m_Awoken && m_GameObject.activeInHierarchy)
                {
                    if (value)
                        Engine.Enable(mb);
                    else
                        Engine.Disable(mb);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject.activeInHierarchy; }
        }
    }
}
