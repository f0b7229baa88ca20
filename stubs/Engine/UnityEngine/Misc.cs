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
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        // Sounds here are empty placeholders: there is nothing to play.
        public void Play()
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// Only logs the clip's name, whereas Unity plays the clip once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
                Debug.Log("Sound " + oneShot.name);
        }
    }

    // A device plug-in: each call is recorded in Calls ("class.method(args)") and printed.
    public class AndroidJavaObject
    {
        public static readonly List<string> Calls = new List<string>();

        readonly string m_ClassName;

        /// <summary>
        /// The arguments are ignored and no Java object is made, unlike Unity, which passes them to
        /// the Java constructor.
        /// </summary>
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
