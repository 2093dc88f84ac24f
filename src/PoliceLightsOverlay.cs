using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen police light overlay that fades in as the cop gauge nears full.
/// </summary>
public class PoliceLightsOverlay : MonoBehaviour
{
	public Image overlay;

	public void setProgress(float t)
	{
		Color color = overlay.color;
		color.a = t;
		overlay.color = color;
	}
}
