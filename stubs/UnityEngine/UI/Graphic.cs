// Stand-in for Unity's UnityEngine.UI Graphic (engine UI base, not rebuilt).
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        private Material _material;

        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public Material material => _material ?? (_material = new Material((Shader)null));
        public RectTransform rectTransform => transform as RectTransform;
    }
}
