/// <summary>
/// What the road canvas shows; the int value indexes RoadCanvasController.states.
/// </summary>
public enum RoadCanvasState
{
	DragToStart,
	Driving
}
