// Stand-in for Unity's UnityEngine.UI Image (engine UI, not rebuilt).
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }
}
