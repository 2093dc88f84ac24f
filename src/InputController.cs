using UnityEngine;

/// <summary>
/// The main game's counterpart of TutorialInputController: turns left-button mouse input into touch
/// phases that launch and steer GameController's active car. A touch that begins off the UI also
/// hides the pre-game panel.
/// </summary>
public class InputController : MonoBehaviour
{
	public GameController gameController;
	public DragShowController dragShowController;
	public float maxDeltaDistance;
	public float distanceMod;
	public float minDistance;

	bool startNeedsSetup;

	Vector2 startTouchPosition;
	Vector2 lastMousePosition;

	void Awake()
	{
		startNeedsSetup = false;
	}

	/// <summary>
	/// Screen-space angle: a right drag gives 270, straight down 360, up 180 and left 90.
	/// </summary>
	float angleBetweenPoints(Vector2 start, Vector2 end)
	{
		Vector2 direction = end - start;
		return 360f - (Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + 90f);
	}

	void handleTouch(Touch touch)
	{
		if (!CustomIsPointerOverGameObject.IsPointerOverUIObject() || touch.phase == TouchPhase.Ended)
		{
			if (touch.phase == TouchPhase.Began)
			{
				gameController.hidePreGamePanel();
				startNeedsSetup = false;
				gameController.activeCar.savePosition();
				gameController.activeCar.launch();
				startTouchPosition = touch.position;
				dragShowController.setNewStartTouchPoint(touch.position);
				dragShowController.setNewActiveTouchPoint(touch.position);
			}
			else if (touch.phase == TouchPhase.Moved)
			{
				if (startNeedsSetup)
				{
					startNeedsSetup = false;
					gameController.activeCar.savePosition();
					gameController.activeCar.launch();
				}

				// Steering starts once the scaled distance exceeds twice minDistance; t reaches 1
				// at maxDeltaDistance.
				float dist = Vector2.Distance(startTouchPosition, touch.position) * distanceMod - minDistance;
				if (dist > minDistance)
				{
					if (dist > maxDeltaDistance)
					{
						dist = maxDeltaDistance;
					}
					float t = dist / maxDeltaDistance;
					float angle = angleBetweenPoints(startTouchPosition, touch.position);
					// Upward drags leave the heading unchanged but still set the speed.
					if (angle >= 270f && angle < 450f)
					{
						gameController.activeCar.setNewAngle(angle, dist, t);
					}
					gameController.activeCar.setNewSpeed(t);
					dragShowController.setNewActiveTouchPoint(touch.position, t);
				}
				else
				{
					dragShowController.setNewActiveTouchPoint(touch.position);
				}
			}
			else if (touch.phase == TouchPhase.Ended)
			{
				startNeedsSetup = false;
				dragShowController.reset();
				gameController.activeCar.savePosition();
			}
		}
		else
		{
			// A press over UI defers the launch to the first move off the UI.
			if (touch.phase == TouchPhase.Began)
			{
				startNeedsSetup = true;
				startTouchPosition = touch.position;
				dragShowController.setNewStartTouchPoint(touch.position);
				dragShowController.setNewActiveTouchPoint(new Vector2(touch.position.x, touch.position.y - 0.1f));
			}
		}
	}

	Touch generateTouchWithPhase(TouchPhase phase)
	{
		Touch newTouch = new Touch();
		newTouch.phase = phase;
		newTouch.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		if (phase == TouchPhase.Moved)
		{
			newTouch.deltaPosition = lastMousePosition - newTouch.position;
		}
		lastMousePosition = newTouch.position;
		return newTouch;
	}

	void Update()
	{
		// The else-if order keeps the press frame from also being handled as a move.
		if (Input.GetMouseButtonDown(0))
		{
			handleTouch(generateTouchWithPhase(TouchPhase.Began));
		}
		else if (Input.GetMouseButton(0))
		{
			handleTouch(generateTouchWithPhase(TouchPhase.Moved));
		}
		else if (Input.GetMouseButtonUp(0))
		{
			handleTouch(generateTouchWithPhase(TouchPhase.Ended));
		}
	}
}
