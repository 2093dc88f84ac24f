// Stand-in for Unity's UnityEngine.UI Button (engine UI, not rebuilt).
namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
    }
}
