using UnityEngine;

public class RoadCanvasController : MonoBehaviour
{
	public GameObject[] states;

	// Start is called before the first frame update
	void Start()
	{

	}

	/// <summary>
	/// Shows only the object at the enum's index. A value outside the array hides them all.
	/// </summary>
	public void setNewState(RoadCanvasState state)
	{
		int stateIndex = (int)state;
		for(int a = 0; a < states.Length; a++)
		{
			states[a].SetActive(a == stateIndex);
		}
	}
}
