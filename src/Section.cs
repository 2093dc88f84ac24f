using UnityEngine;

/// <summary>
/// Holds a section's roads and physics props, and restores both when the section is reused.
/// </summary>
public class Section : MonoBehaviour
{
	//stuff
	public bool isIntersection;
	public CashController attachedCash;

	public ObstacleSection attachedObstacleSection;

	public Rigidbody[] allPhysicsObjects;

	//save off inital one after opening game 
	private Vector3[] allPhysicsObjectsPositions;
	private Vector3[] allPhysicsObjectsRotations;
	
	/// <summary>
	/// Must run before resetAllPhysicsObjects. The saved arrays match allPhysicsObjects by index.
	/// </summary>
	public void saveAllPhysicsData()
	{
		//save off initial data so we can lazerz after 
		allPhysicsObjectsPositions = new Vector3[allPhysicsObjects.Length];
		allPhysicsObjectsRotations = new Vector3[allPhysicsObjects.Length];
		for(int a = 0; a < allPhysicsObjects.Length; a++)
		{
			allPhysicsObjectsPositions[a] = allPhysicsObjects[a].transform.localPosition;
			allPhysicsObjectsRotations[a] = allPhysicsObjects[a].transform.localEulerAngles;
		}
	}
	
	public void resetAllPhysicsObjects()
	{
		// Each prop goes back to kinematic with no motion at its saved local pose.
		for(int a = 0; a < allPhysicsObjects.Length; a++)
		{
			//reset kinmeaticness heeelll yes
			allPhysicsObjects[a].isKinematic = true;

			//reset physics data 
			allPhysicsObjects[a].velocity = Vector3.zero;
			allPhysicsObjects[a].angularVelocity = Vector3.zero;

			//reset physics positions
			allPhysicsObjects[a].transform.localPosition = allPhysicsObjectsPositions[a];
			allPhysicsObjects[a].transform.localEulerAngles = allPhysicsObjectsRotations[a];
		}
	}

	//roads, used for pooling vehicles
	public Road[] roads;
	
	//set new road info for given section/vehicle bias combo. Speed accounts for section difficulty, vehicles is for vehicle abstract difficuly
	//also reset physical objects in here cuz that makes sense
	public void setRoadInfo(float speed, int vehicles)
	{
		//reset phyiscs objects
		resetAllPhysicsObjects();
		
		//do it for each road
		foreach(Road road in roads)
		{
			// Resetting first refills the pool and stops pending spawn coroutines before the new
			// speed and setup apply.
			road.resetVehicles();

			//speed adjust
			road.speed = speed;

			//vehicle adjust 
			road.maxVehiclesOnRoad = vehicles;

			//then we can repopulate
			road.setupInitialVehicles();
		}
	}
}
