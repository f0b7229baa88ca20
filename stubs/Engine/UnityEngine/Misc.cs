// Stand-in for Unity's inspector/editor attributes, AudioSource and the Android plug-in bridge (AndroidJavaObject).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type;

        public RequireComponent(Type requiredComponent)
        {
            m_Type = requiredComponent;
        }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class SerializeField : Attribute
    {
    }

    public sealed class AudioSource : Behaviour
    {
        float m_StartTime;
        bool m_Playing;

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        // Playing from Play until Stop, or until a non-looping clip of known length has run out.
        public bool isPlaying
        {
            get { return m_Playing && clip != null && (loop || clip.length <= 0f || Time.time - m_StartTime < clip.length); }
        }

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.time;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
                Debug.Log("Sound " + oneShot.name);
        }
    }

    // A device plug-in: each call is recorded in Calls ("class.method(args)") and printed; results are default.
    public class AndroidJavaObject
    {
        public static readonly List<string> Calls = new List<string>();

        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            string call = m_ClassName + "." + methodName + "(" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + ")";
            Calls.Add(call);
            Debug.Log("AndroidJavaObject " + call);
        }
    }
}
