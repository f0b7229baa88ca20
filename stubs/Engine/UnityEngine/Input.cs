// Stand-in for Unity's Input (keys, mouse, scroll, touches, GPS location); tests and the input script set it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Backspace = 8,
        Return = 13,
        KeypadEnter = 271,
        Mouse0 = 323,
    }

    public enum TouchPhase
    {
        Moved = 1,
        Ended = 3,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];
        static float s_Scroll;

        /// <summary>
        /// Settable here so that tests can place the pointer; Unity's Input.mousePosition is
        /// read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static readonly LocationService location = new LocationService();

        // Presses (true) or releases a key; a change counts for GetKeyDown/GetKeyUp until the frame ends.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && s_Held.Add(key))
                s_Down.Add(key);
            else if (!down && s_Held.Remove(key))
                s_Up.Add(key);
        }

        public static void SetMouseButton(int button, bool down)
        {
            SetKey(KeyCode.Mouse0 + button, down);
        }

        public static void SetScroll(float delta)
        {
            s_Scroll = delta;
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches;
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_Scroll = 0f;
        }

        internal static void Reset()
        {
            EndFrame();
            s_Held.Clear();
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
            location.SetDevice(false, 0f, 0f);
            location.Stop();
        }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static float GetAxis(string axisName)
        {
            // Every other axis name reads 0 here, even one the project never defined, whereas
            // Unity throws an ArgumentException for an axis it does not know.
            return axisName == "Mouse ScrollWheel" ? s_Scroll : 0f;
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }
    }

    public enum LocationServiceStatus
    {
        Stopped,
        Initializing,
        Running,
        Failed,
    }

    public struct LocationInfo
    {
        public float latitude;
        public float longitude;
    }

    // The device GPS: Start() initialises for one frame, then runs (the device's coordinates) or fails
    // when the user has not enabled location (the default).
    public sealed class LocationService
    {
        bool m_EnabledByUser;
        LocationInfo m_Device;
        bool m_Starting;

        public LocationServiceStatus status { get; private set; }
        public LocationInfo lastData { get; private set; }

        public void SetDevice(bool enabledByUser, float latitude, float longitude)
        {
            m_EnabledByUser = enabledByUser;
            m_Device = new LocationInfo { latitude = latitude, longitude = longitude };
        }

        public void Start()
        {
            status = LocationServiceStatus.Initializing;
            m_Starting = true;
        }

        public void Stop()
        {
            status = LocationServiceStatus.Stopped;
            m_Starting = false;
        }

        internal void NextFrame()
        {
            if (!m_Starting)
                return;
            m_Starting = false;
            status = m_EnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
            if (m_EnabledByUser)
                lastData = m_Device;
        }
    }
}
