// Stand-in for TextMesh Pro (TMPro): a text component keeping its text and its four-corner colour gradient.
using UnityEngine;

namespace TMPro
{
    public struct VertexGradient
    {
        public Color topLeft;
        public Color topRight;
        public Color bottomLeft;
        public Color bottomRight;

        public VertexGradient(Color topLeft, Color topRight, Color bottomLeft, Color bottomRight)
        {
            this.topLeft = topLeft;
            this.topRight = topRight;
            this.bottomLeft = bottomLeft;
            this.bottomRight = bottomRight;
        }
    }

    public class TextMeshPro : MonoBehaviour
    {
        public string text = "";
        public VertexGradient colorGradient = new VertexGradient(Color.white, Color.white, Color.white, Color.white);
    }
}
