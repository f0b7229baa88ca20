// Stand-in for Unity's Renderer, MeshRenderer, BoxCollider, TextMesh and LayerMask, without drawing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        // The bounds the object's text covers; an empty box at the position otherwise.
        public Bounds bounds
        {
            get
            {
                TextMesh text = GetComponent<TextMesh>();
                return text != null ? text.GetBounds() : new Bounds(transform.position, Vector3.zero);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // In world space: scaled by the object's scale around its position.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 world = Vector3.Scale(s, size);
                return new Bounds(transform.position + Vector3.Scale(s, center), new Vector3(Mathf.Abs(world.x), Mathf.Abs(world.y), Mathf.Abs(world.z)));
            }
        }
    }

    // Text is measured, not drawn: a line is one em (1.3) high, a character half an em wide (a full em for
    // CJK and other wide characters), times the object's scale; the text hangs from its upper left corner.
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;

        internal Bounds GetBounds()
        {
            const float em = 1.3f;
            string[] lines = (text ?? "").Replace("\r", "").Split('\n');
            float width = 0f;
            foreach (string line in lines)
            {
                float w = 0f;
                foreach (char ch in line)
                    w += ch >= 0x1100 ? em : em * 0.5f;
                width = Mathf.Max(width, w);
            }
            float height = em * lines.Length;
            Vector3 scale = transform.lossyScale;
            width *= Mathf.Abs(scale.x);
            height *= Mathf.Abs(scale.y);
            Vector3 c = transform.position + new Vector3(width / 2f, -height / 2f, 0f);
            return new Bounds(c, new Vector3(width, height, 0f));
        }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "GUI", 8 },
        };

        public static int NameToLayer(string layerName)
        {
            int layer;
            return s_Layers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }
}
