// Stand-in for Unity's Camera (orthographic only) and GUI.Button.
// Camera.zoom is the screen pixels a world unit covers (the tk2dCamera stand-in sets it; default 1):
// screen point = (world point - camera position) * zoom + screen centre (Screen.width / 2, Screen.height / 2).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float zoom = 1f;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3(cam.x + (position.x - Screen.width / 2f) / zoom, cam.y + (position.y - Screen.height / 2f) / zoom, cam.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            return new Vector3((position.x - cam.x) * zoom + Screen.width / 2f, (position.y - cam.y) * zoom + Screen.height / 2f, position.z - cam.z);
        }
    }

    // Immediate-mode GUI: a button is clicked only when the host or a test queued a click on its label
    // (Engine.ClickGUIButton, or "gui Label" in the input script) for this frame.
    public static class GUI
    {
        internal static readonly List<string> s_Clicks = new List<string>();

        public static bool Button(Rect position, string text)
        {
            return s_Clicks.Remove(text);
        }
    }
}
