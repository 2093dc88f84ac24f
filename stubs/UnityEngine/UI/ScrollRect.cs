// Stand-in for Unity's UnityEngine.UI ScrollRect (engine UI, not rebuilt).
namespace UnityEngine.UI
{
    public class ScrollRect : Behaviour
    {
        public Vector2 normalizedPosition { get; set; }
    }
}
