/*
 * On start, stretches this rect over its whole parent by anchors, and on screens more than twice
 * as tall as wide lowers the top anchor to 0.95 and sets the score transform's local y to 0.94.
 */
using UnityEngine;
using UnityEngine.UI;

public class SafeRectFixer : MonoBehaviour
{
	public Canvas canvas;

	public CanvasScaler canvasScaler;

	public RectTransform thisRect;

	public Transform scoreT;

	private void Start()
	{
		ApplySafeArea();
	}

	private void ApplySafeArea()
	{
		Rect safeArea = Screen.safeArea;

		Vector2 anchorMin = safeArea.position;
		Vector2 anchorMax = safeArea.position + safeArea.size;
		
		// The safe-area corners read above are replaced here, so the anchors always start as the
		// full 0 to 1 span.
		anchorMin.x = 0.0f;
		anchorMin.y = 0.0f;
		
		anchorMax.x = 1.0f;
		anchorMax.y = 1.0f;

		//tall screens get a bit of top room, score moves along
		if((float)Screen.height / Screen.width > 2.0f)
		{
			// Example: 2400 by 1080 gives about 2.22, so the top drops.
			anchorMax.y = 0.95f;
			Vector3 scorePosition = scoreT.localPosition;
			scorePosition.y = 0.94f;
			scoreT.localPosition = scorePosition;
		}
		
		thisRect.anchorMin = anchorMin;
		thisRect.anchorMax = anchorMax;

		// Zero offsets make the rect sit exactly on its anchors.
		thisRect.offsetMin = Vector2.zero;
		thisRect.offsetMax = Vector2.zero;
	}
}
