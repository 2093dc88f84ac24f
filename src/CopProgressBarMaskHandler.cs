/*
 * Moves this mask to follow the cop car marker while shifting its child image the opposite way, so
 * the image stays put and the mask reveals a different part of it.
 */
using UnityEngine;

public class CopProgressBarMaskHandler : MonoBehaviour
{
    public RectTransform copCar;
    public RectTransform thisRect;
    public RectTransform imageRect;

    Vector2 offset;

    Vector2 originalOffset;
    Vector2 imageRelative;

    Vector3 imagePosition;

    void Awake()
    {
        originalOffset = thisRect.anchoredPosition;

        imageRelative = imageRect.anchoredPosition;

        imagePosition = imageRect.position;

        offset = copCar.anchoredPosition - thisRect.anchoredPosition;
    }

    public void updateProgress()
    {
        thisRect.anchoredPosition = copCar.anchoredPosition - offset;

        // If the mask has moved +20 in x from its original position, the image ends up 20 left of
        // its original offset, which cancels the parent's move.
        imageRect.anchoredPosition =  -(thisRect.anchoredPosition - originalOffset - imageRelative);
    }
}
