using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs in edit mode so material changes show without entering play mode.
/// </summary>
[ExecuteInEditMode()]
public class DragMaterialAnimator : MonoBehaviour
{
    public float strength;
    public Image image;
    public Color color;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Writes to the Image's material every frame, which is shared by every Image using it.
        image.material.SetFloat("_Strength", strength);
        image.material.SetColor("_TintColor", color);

    }
}
