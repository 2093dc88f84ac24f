// Stand-in for Unity's UnityEngine.EventSystems PointerEventData (engine UI input, not rebuilt).
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }
}
