/*
 * Picks the canvas scaling axis once, at Awake, from the screen's height-to-width ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class AspectRatioCanvasSwitcher : MonoBehaviour {
    public CanvasScaler scaler;
    
    void Awake ()
    {
        if(isGreaterThan169())
        {
            scaler.matchWidthOrHeight = 0f;
        }
        else
        {
            scaler.matchWidthOrHeight = 1f;
        }
    }

    bool isGreaterThan169()
    {
        // 2340/1080 ≈ 2.17 matches width, while 1920/1080 ≈ 1.778 is not above 1.78 and matches
        // height.
        return (float)Screen.height / Screen.width > 1.78f;
    }
}
