// Stand-in for UnityEngine.UI's Graphic, Text and Image: they hold what they would draw (colour,
// material, text, sprite) and draw nothing.

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;

        // Host-side: set by SetVerticesDirty, where Unity would rebuild the mesh.
        public bool verticesDirty { get; set; }

        public Material materialForRendering => material;

        public void SetVerticesDirty()
        {
            verticesDirty = true;
        }
    }

    public class Text : Graphic
    {
        [SerializeField]
        string content = "";
        public int fontSize = 14;

        public string text
        {
            get { return content; }
            set { content = value ?? ""; }
        }

        // No font is measured: each line of the text is fontSize high, and lines do not wrap.
        public float preferredHeight => content.Length == 0 ? 0f : content.Split('\n').Length * fontSize;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float alphaHitTestMinimumThreshold;
    }
}
