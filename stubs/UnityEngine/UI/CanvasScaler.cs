// Stand-in for Unity's UnityEngine.UI CanvasScaler (engine UI, not rebuilt).
namespace UnityEngine.UI
{
    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}
