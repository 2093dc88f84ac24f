/*
 * Turns left-mouse-button state into synthetic Touch values and handles them as a drag. A press
 * saves the car's position and launches it. Dragging sets the car's angle and speed from the
 * distance and direction measured from the press point, and moves dragShowController's indicator.
 * Releasing resets the indicator. A press that starts over UI records the start point but delays
 * the launch until the first move, using startNeedsSetup.
 */
using UnityEngine;

public class TutorialInputController : MonoBehaviour {
    public TutorialGameController gameController;
    public DragShowController dragShowController;
    public float maxDeltaDistance;
    public float distanceMod;
    public float minDistance;

    /// <summary>
    /// Set when a press began over UI, so the launch happens on the next move outside UI.
    /// </summary>
    private bool startNeedsSetup;

    private Vector2 startTouchPosition;
    private Vector2 lastMousePosition;

    private void Awake() {
        startNeedsSetup = false;
    }

    private float angleBetweenPoints(Vector2 start, Vector2 end) {
        Vector2 direction = end - start;
        // Returns values in [90, 450). For example, a drag straight down gives 360, straight right
        // gives 270, and straight left gives 90.
        return  360f - (Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + 90f);
    }

    private void handleTouch(Touch touch) {
        // A release is always handled, even over UI, so the drag indicator is reset.
        if(!CustomIsPointerOverGameObject.IsPointerOverUIObject() || touch.phase == TouchPhase.Ended) {
            if(touch.phase == TouchPhase.Began) {
                startNeedsSetup = false;
                gameController.activeCar.savePosition();
                gameController.activeCar.launch();
                startTouchPosition = touch.position;
                dragShowController.setNewStartTouchPoint(touch.position);
                dragShowController.setNewActiveTouchPoint(touch.position);
            } else if(touch.phase == TouchPhase.Moved) {

                if(startNeedsSetup) {
                    startNeedsSetup = false;
                    gameController.activeCar.savePosition();
                    gameController.activeCar.launch();
                }

                // minDistance is subtracted and then tested again, so the scaled distance must be
                // more than twice minDistance. For example, 500 px × 0.01 − 0.1 = 4.9, which is
                // then capped at maxDeltaDistance to give t.
                float dist = Vector2.Distance(startTouchPosition, touch.position) * distanceMod - minDistance;
                if(dist > minDistance) {
                    if(dist > maxDeltaDistance) {
                        dist = maxDeltaDistance;
                    }
                    float t = dist / maxDeltaDistance;
                    float angle = angleBetweenPoints(startTouchPosition, touch.position);
                    // Only drags in the lower half, from right through straight down, steer the
                    // car. Speed is still set for any direction.
                    if(angle >= 270f && angle < 450f) {
                        gameController.activeCar.setNewAngle(angle, dist, t);
                    }
                    gameController.activeCar.setNewSpeed(t);
                    dragShowController.setNewActiveTouchPoint(touch.position, t);
                } else {
                    dragShowController.setNewActiveTouchPoint(touch.position);
                }
            } else if(touch.phase == TouchPhase.Ended) {
                startNeedsSetup = false;
                dragShowController.reset();
                gameController.activeCar.savePosition();
            }
        } else {
            if(touch.phase == TouchPhase.Began) {
                startNeedsSetup = true;
                startTouchPosition = touch.position;
                dragShowController.setNewStartTouchPoint(touch.position);
                // The active point sits just below the start point, so the indicator has a nonzero
                // length.
                dragShowController.setNewActiveTouchPoint(new Vector2(touch.position.x, touch.position.y - 0.1f));
            }
        }
    }

    private Touch generateTouchWithPhase(TouchPhase phase) {
        Touch newTouch = new Touch();
        newTouch.phase = phase;
        newTouch.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        if(phase == TouchPhase.Moved) {
            newTouch.deltaPosition = lastMousePosition - newTouch.position;
        }
        // Updated on every call, so the next move measures from this position.
        lastMousePosition = newTouch.position;

        return newTouch;
    }

    private void Update() {
        // GetMouseButton is also true on the frame the button goes down, so Down must be tested
        // first.
        if(Input.GetMouseButtonDown(0)) {
            handleTouch(generateTouchWithPhase(TouchPhase.Began));
        } else if(Input.GetMouseButton(0)) {
            handleTouch(generateTouchWithPhase(TouchPhase.Moved));
        } else if(Input.GetMouseButtonUp(0)) {
            handleTouch(generateTouchWithPhase(TouchPhase.Ended));
        }
    }

}
