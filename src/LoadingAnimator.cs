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

	float f;

	void Start()
	{
		f = 0f;
	}

	void updateDots()
	{
		for (int i = 0; i < dots.Length; i++) 
		{
			float lerp;
			if (i >= f)
			{
				lerp = i - f;
			} 
			else
			{
				// Wraps dots behind f, so with 4 dots and f = 3.5, dot 1 gets (4 - 3.5 + 1) / 4 =
				// 0.375.
				lerp = (dots.Length - f + i);
			}
			lerp /= dots.Length;
			dots[i].sizeDelta = Vector2.Lerp(sizeLarge, sizeSmall, lerp);
			dotImages[i].color = Color.Lerp(large, small, lerp);
		}
	}

	void Update()
	{		
		f += Time.deltaTime / animationTime;
		updateDots();
		// Resets only after the last dot, so f ranges over [0, dots.Length) and lerp stays in [0,
		// 1).
		if (f >= dots.Length)
		{
			f = 0;
		}
	}
}
