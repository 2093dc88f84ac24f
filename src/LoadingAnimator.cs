using UnityEngine;
using UnityEngine.UI;

public class LoadingAnimator : MonoBehaviour
{
	public RectTransform[] dots;
	public Image[] dotImages;
	public Vector2 sizeSmall;
	public Vector2 sizeLarge;
	public Color large;
	public Color small;

	public float animationTime;

	float largeDotPosition;

	void Start()
	{
		largeDotPosition = 0f;
	}

	void updateDots()
	{
		for (int i = 0; i < dots.Length; i++) 
		{
			float lerp;
			if (i >= largeDotPosition)
			{
				lerp = i - largeDotPosition;
			} 
			else
			{
				// Wraps dots behind largeDotPosition, so with 4 dots and largeDotPosition = 3.5, dot 1
				// gets (4 - 3.5 + 1) / 4 = 0.375.
				lerp = (dots.Length - largeDotPosition + i);
			}
			lerp /= dots.Length;
			dots[i].sizeDelta = Vector2.Lerp(sizeLarge, sizeSmall, lerp);
			dotImages[i].color = Color.Lerp(large, small, lerp);
		}
	}

	void Update()
	{		
		largeDotPosition += Time.deltaTime / animationTime;
		updateDots();
		// Resets only after the last dot, so largeDotPosition ranges over [0, dots.Length) and lerp
		// stays in [0, 1).
		if (largeDotPosition >= dots.Length)
		{
			largeDotPosition = 0;
		}
	}
}
