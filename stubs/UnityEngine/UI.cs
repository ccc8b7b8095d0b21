// A plain stand-in for the Unity engine's UI: a text and an image with a place on the screen.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public readonly RectTransform rectTransform = new RectTransform();
    }
}

namespace UnityEngine
{
    public class RectTransform
    {
        public Vector3 anchoredPosition;
    }
}
