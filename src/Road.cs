using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools a fixed set of vehicles on a two-point path. Vehicles come back to the pool through
/// onVehicleFinishedLoop.
/// </summary>
public class Road : MonoBehaviour
{

	#region Public properties

	public Transform[] path;

	//no active vehicles, just all of them
	public Vehicle[] allVehicles;

	public float speed;

	public float minSizeBetween;

	public float maxSizeBetween;

	private List<Vehicle> availableVehicles;

	private float roadSize;

	public int maxVehiclesOnRoad;

	private float lastVehicleSize;

	#endregion

	#region Working Methods

	private static Vector3 roadForwardEuler = new Vector3(0.0f, -90f,0f);
	private static Vector3 roadBackEuler = new Vector3(0.0f, 90f,0f);

	private void Awake() 
	{

		lastVehicleSize = 0.0f;

		//road size
		roadSize = getRoadSize();
	}

	public float getRoadSize()
	{
		// Length uses only x, so spacing and timing are measured along x.
		return Mathf.Abs(path[0].position.x - path[1].position.x);
	}

	//called by section or in start. Resets so we don't randomly have vehicles on coming back from loss
	public void resetVehicles()
	{
		//take care of wonkiness with coroutines
		StopAllCoroutines();

		// Zero so the first car after a reset gets no half-length gap from an earlier car.
		lastVehicleSize = 0.0f;

		//make a list of all vehicles
		if(availableVehicles == null)
			availableVehicles = new List<Vehicle>();

		//first clear it out 
		availableVehicles.Clear();

		//then fill
		for(int a = 0; a < allVehicles.Length; a++)
		{
			//then add it
			availableVehicles.Add(allVehicles[a]);
			//additional resetter in each vehicle
			allVehicles[a].onReset();

			//move to road start
			allVehicles[a].progress = 0.0f;
			allVehicles[a].gameObject.SetActive(false);
			allVehicles[a].transform.position = path[0].position;
			// Faces vehicles toward path[1]: -90 about y when the road runs toward smaller x, 90
			// otherwise.
			if(path[0].position.x > path[1].position.x)
				allVehicles[a].transform.localEulerAngles = roadForwardEuler;
			else
				allVehicles[a].transform.localEulerAngles = roadBackEuler;
		}
	}

	//put back into left stack
	public void onVehicleFinishedLoop(Vehicle vehicle)
	{
		// A returned vehicle can be picked at random again.
		availableVehicles.Add(vehicle);
	}

	//return how much we need to move forward. Let's us put some spacing in between transistions, just so they don't get bunched on t
	private float addVehicle(float progress = 0.0f, bool original = false)
	{
		// An empty pool returns a gap of 0; outside the setup, the chain tries again next frame.
		if(availableVehicles.Count > 0)
		{
			//grab a random available
			Vehicle selectedVehicle = availableVehicles[UnityEngine.Random.Range(0,availableVehicles.Count)];
			if(original)
				selectedVehicle.wasOriginalAdd = false;
			else
				selectedVehicle.wasOriginalAdd = true;

			//set road progress for initial setup
			selectedVehicle.progress = progress;

			//set speed
			selectedVehicle.speed = speed;

			//reset muh vehicle
			selectedVehicle.onReset();

			//remove from list
			availableVehicles.Remove(selectedVehicle);

			//random roll
			bool checkRandom = UnityEngine.Random.Range(0,1000) > 900;

			//big car if we don't allow
			if(lastVehicleSize > 0.10f || selectedVehicle.size > 0.10f)
				checkRandom = false;

			//set new size
			//want to account for each vehicle to also space away by first a half's vehicle size
			float newSize = selectedVehicle.size / 2.0f + lastVehicleSize / 2.0f;
			// Rolls of 901-999 out of 0-999 (about 9.9%) put the pair at the minimum gap, and only
			// when both cars are 0.10 or smaller. Example: sizes 0.06 and 0.04 give a base of
			// 0.05, plus the gap.
			if(checkRandom)
			{
				//allow for second close randoming
				newSize += minSizeBetween;
			}
			else
			{
				//add additional fluff that's random for the singles
				newSize += UnityEngine.Random.Range(minSizeBetween, maxSizeBetween);
			}


			//only if 0,0f
			if(progress == 0.0f)
			{
				//relativeness of time it takes for our vehicle
				float frameTimeAssumption = 1.0f / Application.targetFrameRate;
				// Spacing over road length, divided by progress per frame. Example: 0.03 of the
				// road at speed 1 and 60 fps gives 0.03 / (1/60) = 1.8. This relies on a positive
				// targetFrameRate.
				float timeToWait = (selectedVehicle.size + newSize) / roadSize / (speed * frameTimeAssumption);

				//for the initial setups, slice the size by extra, extra, extra, extra spacinnnnnnng seee
				if(original) newSize += (selectedVehicle.size * 0.50f);

				//start the next car wait timer
				StartCoroutine(addNextVehicle(timeToWait));
			}

			//save it for newSize refence when adding next 
			lastVehicleSize = selectedVehicle.size;

			//return new size so we can tell how much to move down bby 
			return newSize;
		}
		else
		{
			//eh probz
			if(!original)
				StartCoroutine(addNextVehicle(0.0f));
			return 0.0f;
		}
	}

	/// <summary>
	/// Each spawn at progress 0 schedules the next one, so traffic runs as one chain. In setup,
	/// only the first car starts it.
	/// </summary>
	private IEnumerator addNextVehicle(float timeToWait)
	{
		yield return new WaitForSeconds(timeToWait);
		addVehicle();
	}

	public void setupInitialVehicles()
	{
		//just fill it up at beginnign with all available vehicles, let's recurisvely call it with a threshold of progress
		//stop at max vehicles
		int count = 0;
		// Each pass moves progress on by the returned gap. It stops at the road end or at
		// maxVehiclesOnRoad. A gap of 0 leaves progress where it is.
		for(float progress = 0.0f; progress < 1.0f && count < maxVehiclesOnRoad; progress += addVehicle(progress, true), count++){}
	}

	#endregion
}
