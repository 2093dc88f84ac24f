using UnityEngine;
using UnityEngine.UI;

using TMPro;

/// <summary>
/// Holds references to one challenge row's UI parts; ChallengesPanelController fills them in and
/// animates the row's vertical scale.
/// </summary>
public class ChallengeCell : MonoBehaviour
{
    public RectTransform cellRect;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI progressText;
    public RectTransform progressFill;
    public Image progressFillImage;

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
