// Stand-in for Unity's UnityEngine.EventSystems RaycastResult (engine UI input, not rebuilt).
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
