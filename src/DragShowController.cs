/*
 * Shows a drag indicator: a line and an arrow anchored where a touch lands on a horizontal plane
 * through this object, stretched toward the current touch. setNewStartTouchPoint activates the
 * object and moves it to that hit point. setNewActiveTouchPoint then moves the line end, tints it
 * by strength and turns the arrow. reset hides everything and collapses the line. Call the start
 * method before the active one, because the arrow angle uses the stored start screen position.
 */
using UnityEngine;

public class DragShowController : MonoBehaviour {
    public Camera mainCamera;
    public Transform arrowT;
    public LineRenderer lineRenderer;
    public SpriteRenderer arrowRenderer;
    public Color stoppedColor;
    public Color fullSpeedColor;
    Vector3 targetPos;
    Vector2 startTouchPos;
    // Start is called before the first frame update
    void Start() {
    }
    public void reset() {
        gameObject.SetActive(false);
        targetPos = Vector3.zero;

        lineRenderer.material.SetColor("_TintColor", stoppedColor);
        lineRenderer.material.SetFloat("_Strength", 0.0f);

        arrowT.transform.localEulerAngles = new Vector3(0, 0, 0);

        updateLine();
    }

    public void setNewStartTouchPoint(Vector2 touchPoint) {
        gameObject.SetActive(true);
        startTouchPos = touchPoint;
        Ray ray = mainCamera.ScreenPointToRay(touchPoint);
        Plane p = new Plane(Vector3.up, transform.position);
        float d = 0;
        if (p.Raycast(ray, out d)) {
            Vector3 hitPoint = ray.GetPoint(d);

            transform.position = hitPoint;
        }
        targetPos = Vector3.zero;
        updateLine();
    }


    private float angleBetweenPoints(Vector2 start, Vector2 end) {
        Vector2 v2 = end - start;
        // Screen-space angle offset by 90: a drag straight right (v2 = (1,0)) gives 360 - 90 =
        // 270, and straight up (0,1) gives 360 - 180 = 180.
        return 360f - (Mathf.Atan2(v2.y, v2.x) * Mathf.Rad2Deg + 90f);
    }
    public void setNewActiveTouchPoint(Vector2 touchPoint, float strength = 0f) {
        Ray ray = mainCamera.ScreenPointToRay(touchPoint);
        Plane p = new Plane(Vector3.up, transform.position);
        float d = 0;
        if (p.Raycast(ray, out d)) {
            Vector3 hitPoint = ray.GetPoint(d);

            // Stored in local space so line point 1 sits relative to the anchor; if the ray misses
            // the plane, the previous target is kept.
            targetPos = transform.InverseTransformPoint(hitPoint);
        }

        Color lerpedColor = Color.Lerp(stoppedColor, fullSpeedColor, strength);
        lineRenderer.material.SetColor("_TintColor", lerpedColor);
        arrowRenderer.color = lerpedColor;
        lineRenderer.material.SetFloat("_Strength", strength);

        arrowT.transform.localEulerAngles = new Vector3(0, 0, -angleBetweenPoints(startTouchPos, touchPoint));

        updateLine();
    }

    void updateLine() {
        // Only point 1 is moved; point 0 keeps whatever position the renderer already has.
        lineRenderer.SetPosition(1, targetPos);
    }
}
