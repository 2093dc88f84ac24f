/*
 * Runs an endless driving round: Start loads saved cash, unlocked cars, selected car and high
 * score from PlayerPrefs, then resetGame lays a starting road from pooled sections in front of the
 * player's car. FixedUpdate turns distance driven into score and calls addSection whenever the car
 * gets near the road's end. addSection places a pooled section or intersection at currentZ and
 * recycles the oldest one, with its obstacle and cash, back into the pools. onLose, the continue
 * panel, showLostUI and resetGame make up the round cycle. Score thresholds shorten the gaps
 * between intersections and raise obstacle odds as play goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using TMPro;

using UnityEngine.Advertisements;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Set in Start so other components can reach this controller, for example to log analytics
	/// events.
	/// </summary>
	public static GameController instance;

	public AnalyticsManager analytics;
	public AchievementsManager achievementsManager;
	public LeaderboardController leaderboardController;
	public HowToPlayPanelController howToPlayController;
	public CountdownAnimationController continuePanelController;
	public IAPHandler iapHandler;
	public AdMediator adMediator;
	public Animator preGamePanelAnimator;

	public CameraFollow cameraController;
	public TextMeshPro scoreText;
	public PlayerCar activeCar;
	public CopCarController copCar;

	public PlayerCar[] playerCars;
	public Section[] sections;
	public Section[] intersections;
	public ObstacleSection[] obstacleSections;

	public GameObject cheaterPanel;
	public ProgressBarCopCar copProgress;

	public LostPanelController lostPanelController;

	public TextMeshPro highScoreText;
	public TextMeshProUGUI cashText;
	public CashController cashObjectPrefab;
	public InputController inputController;

	public ParticleSystem newHighScorePSystem;
	public Material[] carColors;

	/// <summary>
	/// Set by setNewCarAvailable when any locked car costs no more than playerCash.
	/// </summary>
	public bool newCarAvailable;
    /// <summary>
    /// Indexed like playerCars and carsUnlocked, and unlockCar subtracts the matching entry from
    /// playerCash.
    /// </summary>
    public int[] carPrices;

	/// <summary>
	/// Exclusive upper bound for the integer roll that sets how many ordinary sections come before
	/// the next intersection. resetGame sets it to 5, and scores of 50, 100 and 500 lower it to 3,
	/// 2 and 1.
	/// </summary>
	public int maxIntersectionDifference;
	public int minIntersectionDifference;
	/// <summary>
	/// Sets both how many sections resetGame lays and how many cash objects Start creates.
	/// </summary>
	public int startSections;

	public float distanceCopScale;
	public float sectionDifference;
	public float intersectionDifference;
	/// <summary>
	/// The z where addSection places the next section, advanced by sectionDifference or
	/// intersectionDifference after each placement.
	/// </summary>
	public float currentZ;
	public float scoreTransitionTime;
	public float startCarSpeed;
	public float minCarSpeed;
	public float maxCarSpeed;
	public float minObstacleChanceModifer;
	public float maxObstacleChanceModifier;
	public float distanceModifier;
	/// <summary>
	/// An ad plays on a non-start reset when a roll in 0–1000 exceeds this value, so the default of
	/// 500 gives about one reset in two.
	/// </summary>
	public float adRate;

	public int minCarsOnRoad;
	public int maxCarsOnRoad;
	public int startCarsOnRoad;
	public int scoreUntilMaxObstacles;
	public int scoreUntilMaxCars;
	public int scoreUntilMaxSpeed;

	public int selectedCar;
	public int playerCash;

	/// <summary>
	/// Bonus points from addPoint, added on top of the distance score in FixedUpdate and cleared by
	/// resetGame.
	/// </summary>
	int additionalPoints;
	/// <summary>
	/// Ordinary sections still to place before addSection places an intersection at zero.
	/// </summary>
	int sectionsUntilIntersection;
	int currentScore;
	int highScore;

	/// <summary>
	/// FixedUpdate recomputes the score only while this is true, and onLose clears it so the score
	/// freezes at the loss.
	/// </summary>
	bool updateScore;

	CashController[] allCashObjects;

	List<ObstacleSection> obstacleSectionPool;
	List<Section> sectionPool;
	List<Section> intersectionPool;
	/// <summary>
	/// Active sections in placement order, so Dequeue always returns the one furthest behind the
	/// car.
	/// </summary>
	Queue<Section> usedPool;
	List<CashController> cashPool;

	Vector3 startCarPos;
	/// <summary>
	/// Car position at the loss that opened the continue panel; resetCar respawns at its z.
	/// </summary>
	Vector3 carLosePos;
	Vector3 copCarStartPos;
	Vector3 copCarStartRotation;
	float startZ;
	/// <summary>
	/// Chance that a section gets no obstacle, because addSection adds one only when a 0–1000 roll
	/// exceeds 1000 times this value.
	/// </summary>
	float obstacleModifier;

	public GameStatus gameStatus;

	bool lastWasIntersection;
	/// <summary>
	/// Limits the continue offer to one per round; resetGame clears it.
	/// </summary>
	bool hasSeenContinue;

	/// <summary>
	/// Gap from the car to the road's end right after a reset. FixedUpdate keeps the road at least
	/// this far ahead.
	/// </summary>
	float requiredZForward;
	/// <summary>
	/// Furthest z the car has reached, so LateUpdate counts only forward movement.
	/// </summary>
	float lastCarZ;
	float newCarZ;

	public bool[] carsUnlocked;

	void Start()
	{
		adRate = RemoteSettings.GetFloat("ad_rate", 500f);

		updateScore = true;
		hasSeenContinue = false;
		// Slot 0 reuses the prefab instance already in the scene, and slots 1 onward hold clones,
		// giving startSections cash objects in all.
		allCashObjects = new CashController[startSections];
		allCashObjects[0] = cashObjectPrefab;
		for (int i = 1; i < startSections; i++)
		{
			GameObject newCash = GameObject.Instantiate(cashObjectPrefab.gameObject);
			newCash.name = "Cash" + i.ToString();
			allCashObjects[i] = newCash.GetComponent<CashController>();
		}

		carsUnlocked = new bool[playerCars.Length];
		for (int i = 0; i < carsUnlocked.Length; i++)
		{
			// Car 0 defaults to unlocked, so a fresh install has at least one playable car.
			carsUnlocked[i] = PlayerPrefs.GetInt("player_car_unlocked_" + i.ToString(), i == 0 ? 1 : 0) > 0;
		}

		playerCash = PlayerPrefs.GetInt("player_cash", 0);
		selectedCar = PlayerPrefs.GetInt("player_car", 0);

		copCarStartPos = copCar.transform.position;
		copCarStartRotation = copCar.transform.localEulerAngles;
		highScore = PlayerPrefs.GetInt("player_highscore", 0);
		startZ = currentZ;
		startCarPos = activeCar.transform.position;
		Application.targetFrameRate = 60;
		instance = this;

		// Each section's physics state is saved once here so later resets can restore its objects
		// to their starting places.
		foreach (Section section in sections)
		{
			section.saveAllPhysicsData();
		}

		foreach (Section section in intersections)
		{
			section.saveAllPhysicsData();
		}

		foreach (ObstacleSection section in obstacleSections)
		{
			section.savePhysicsData();
		}

		// selectNewCar must run before resetGame, because resetGame moves and reads activeCar.
		selectNewCar(selectedCar);

		resetGame(true);

		showPostGameInfo(false);
		gameStatus = GameStatus.InPlay;

		// The flag is stored before the panel opens, so the tutorial shows only on the first
		// launch.
		bool hasSeenTutorial = PlayerPrefs.GetInt("has_seen_tutorial", 0) == 1;
		if (!hasSeenTutorial)
		{
			PlayerPrefs.SetInt("has_seen_tutorial", 1);
			howToPlayController.show();
		}
	}

	/// <summary>
	/// Stops at the first locked car that playerCash covers. For example, cash 300 with car 1 at
	/// 500 and car 2 at 250, both locked, sets the flag at index 2.
	/// </summary>
	private void setNewCarAvailable()
	{
		newCarAvailable = false;
		for(int i=0; i < carsUnlocked.Length; i++)
		{
			if(!carsUnlocked[i])
			{
				if(playerCash >= carPrices[i])
				{
					newCarAvailable = true;
					break;
				}
			}

		}
	}
		
	/// <summary>
	/// A timeScale of 0 freezes the game while the panel is up, and hiding the panel restores
	/// normal speed.
	/// </summary>
	public void changeCheaterPanelStatus(bool show)
	{
		if (show)
		{
			Time.timeScale = 0f;
		}
		else
		{
			Time.timeScale = 1f;
		}
		cheaterPanel.SetActive(show);
	}

	public void showPreGamePanel()
	{
		if (lostPanelController.isNewHighScore)
		{
			newHighScorePSystem.Play();
		}

		achievementsManager.showQueue();
		preGamePanelAnimator.gameObject.SetActive(true);
	}

	public void hidePreGamePanel()
	{
		// Scoring resumes even when the panel was already hidden. The hide steps and the
		// "car_played" event run only while the panel is active.
		updateScore = true;
		if (preGamePanelAnimator.gameObject.activeSelf)
		{
			achievementsManager.disableAchievementShow();

			hidePostGameInfo();
			achievementsManager.resetLockedValues();
			copProgress.enabled = true;
			preGamePanelAnimator.Play("PanelHide");
			analytics.logEvent("car_played", new Dictionary<string, object>() { { "type", activeCar.carName} });
		}
	}

	void hidePostGameInfo()
	{
		AudioManager.instance.interruptAudioType(MainAudioType.Alarm);
		AudioManager.instance.setBackgroundMusicVolume(1f);

		scoreText.color = Color.white;
		StartCoroutine(animateScore());
		StartCoroutine(animateHideTransform(highScoreText.transform));
		StartCoroutine(animateHideTransform(cashText.transform));

		highScoreText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shrinks target from full size to zero over about 0.3 s of scaled time on an ease-out sine
	/// curve. The last assignment sets zero exactly, since the loop can stop just short of t = 1.
	/// </summary>
	IEnumerator animateHideTransform(Transform target)
	{
		Vector3 startScale = Vector3.one;
		Vector3 endScale = Vector3.zero;
		for(float t = 0f; t <= 1f; t += Time.deltaTime / 0.3f)
		{
            float modT = Mathf.Sin(t * Mathf.PI * 0.5f);
			target.localScale = Vector3.Lerp(startScale, endScale, modT);
			yield return null;
		}
		target.localScale = endScale;
	}

	public void showPostGameInfo(bool isNewHighScore)
	{
		updateCashText();

		cashText.transform.localScale = Vector3.one;
		cashText.gameObject.SetActive(true);

		scoreText.color = Color.red;

		highScoreText.transform.localScale = Vector3.one;
		highScoreText.gameObject.SetActive(true);

		// The high score text's Animator runs only for a new high score.
		highScoreText.GetComponent<Animator>().enabled = isNewHighScore;
		if(isNewHighScore)
		{
			highScoreText.SetText("New High Score!");
		}
		else
		{
			highScoreText.SetText("High Score: " + highScore.ToString());
		}
	}

	void showPurchaseCarPopup()
	{

	}

	/// <summary>
	/// Spends carPrices[index] and saves both the unlock and the new cash at once. Checking that
	/// the player can afford the car is left to the caller.
	/// </summary>
	public void unlockCar(int index)
	{
		achievementsManager.incrementChallenge(ChallengeType.Collector);
		analytics.logEvent("car_unlocked", new Dictionary<string, object>() { { "type", playerCars[index].carName } });

		PlayerPrefs.SetInt("player_car_unlocked_" + index.ToString(), 1);
		carsUnlocked[index] = true;

		playerCash -= carPrices[index];
		PlayerPrefs.SetInt("player_cash", playerCash);

		updateCashText();
	}

	public void selectNewCar(int index)
	{
		//If the car is unlocked (ie bought), select it,
		//otherwise show the purchase popup so the user
		//can buy it
		if (carsUnlocked[index])
		{
			selectedCar = index;
			PlayerPrefs.SetInt("player_car", index);

			// Activates only the chosen car's parent object, so exactly one car is in the scene,
			// and the camera then follows that car.
			for(int i=0; i < playerCars.Length; i++)
			{
				if(i == index)
				{
					playerCars[i].transform.parent.gameObject.SetActive(true);
				}
				else
				{
					playerCars[i].transform.parent.gameObject.SetActive(false);
				}
			}

			activeCar = playerCars[index];
			cameraController.activeCar = activeCar;
		}
		else
		{
			showPurchaseCarPopup();
		}
	}
	//For delayed start
	public void enableCopProgress()
	{
		copProgress.enabled = true;
	}

	public void showLostUI()
	{
		copProgress.enabled = false;
		Time.timeScale = 1f;
		gameStatus = GameStatus.LostMenu;
		
		// A new best is saved, reported to the leaderboard and checked for achievements before the
		// lost animation starts.
		bool isNewHighScore = false;
		//Update high score if needed
		if(currentScore > highScore)
		{
			isNewHighScore = true;
			highScore = currentScore;
			leaderboardController.reportHighScore(highScore);
			achievementsManager.checkScore(highScore);
			PlayerPrefs.SetInt("player_highscore", highScore);
		}

		lostPanelController.runLostAnimation(isNewHighScore);
	}

    /// <summary>
    /// Before measuring, hides the obstacles on every active section and intersection so the
    /// respawned car meets a clear road. It then finds the active intersection nearest testPos and
    /// resets its road traffic to road 0's speed and vehicle limit. If no intersection is active,
    /// selection stays 0 and the distance stays at float.MaxValue, so it returns false with
    /// intersection 0's position.
    /// </summary>
    public bool nearestIntersectionTooClose(Vector3 testPos, out Vector3 endLoc)
    {
		float minDistance = float.MaxValue;
		int selection = 0;
		for(int i=0; i < intersections.Length; i++)
		{
			if (intersections[i].gameObject.activeSelf)
			{
				if (intersections[i].attachedObstacleSection != null)
				{
					intersections[i].attachedObstacleSection.gameObject.SetActive(false);
				}

				float dist = Vector3.Distance(intersections[i].transform.position, testPos);
				if (dist < minDistance)
				{
					minDistance = dist;
					selection = i;
				}
			}
		}

		foreach(Section section in sections)
		{
			if(section.gameObject.activeSelf)
			{
				if(section.attachedObstacleSection != null)
				{
					section.attachedObstacleSection.gameObject.SetActive(false);
				}
			}
		}

		endLoc = intersections[selection].transform.position;
		if (intersections[selection].roads.Length > 0)
		{
			if (intersections[selection].roads[0] != null)
			{
				intersections[selection].setRoadInfo(intersections[selection].roads[0].speed, intersections[selection].roads[0].maxVehiclesOnRoad);
			}
		}

		return minDistance < intersectionDifference;
    }

	/// <summary>
	/// Continues the round after the continue panel, putting the car back at x 0 at the z where it
	/// was lost.
	/// </summary>
	public void resetCar()
	{
		updateScore = true;
		gameStatus = GameStatus.InPlay;
		Vector3 startPos = new Vector3(0f, startCarPos.y, carLosePos.z);
		Vector3 nearestIntersectionLoc;
		if (nearestIntersectionTooClose(startPos, out nearestIntersectionLoc))
		{
			// A respawn too close to an intersection moves past it. For example, an intersection
			// at z 40 with intersectionDifference 10 moves the car to z 48.
			startPos.z = nearestIntersectionLoc.z + (intersectionDifference * 0.8f);
		}
        activeCar.transform.position = startPos;
        activeCar.transform.localEulerAngles = Vector3.zero;
		activeCar.rigidBody.interpolation = RigidbodyInterpolation.None;
		activeCar.rigidBody.isKinematic = true;
		activeCar.locked = false;
		activeCar.savePosition();

		copCar.transform.position = copCarStartPos;
		copCar.transform.localEulerAngles = copCarStartRotation;
		copCar.reset();

		copProgress.delta = 0;
		copProgress.setNewProgress(copProgress.delta);

		resetSectionsPhysObjs();

		Time.timeScale = 1f;
	}

	public void resetSectionsPhysObjs()
	{
		foreach(Section section in sections)
		{
			if(section.gameObject.activeSelf)
			{
				section.resetAllPhysicsObjects();
			}
		}
	}

	public void onLose(bool addCop = false)
	{
		// The status check makes repeat collisions in the same round do nothing.
		if (gameStatus == GameStatus.InPlay)
		{
			updateScore = false;
			gameStatus = GameStatus.Lost;
			// Slows time to a tenth for the crash, and turns on interpolation so the car still
			// looks smooth at that rate.
			Time.timeScale = 0.1f;
			activeCar.rigidBody.interpolation = RigidbodyInterpolation.Interpolate;

			//Add cop car on lose
			if (addCop)
			{
				achievementsManager.incrementChallenge(ChallengeType.Police);
				copCar.intercept(activeCar.rigidBody.position);
			}

			if (!hasSeenContinue)
			{

				// The continue panel needs an available ad or the remove-ads purchase. Otherwise
				// the score is logged and the lost screen follows.
				if(adMediator.adAvailable(true) || iapHandler.removeAdsPurchased)
				{
					carLosePos = activeCar.rigidBody.position;
					continuePanelController.show();
					hasSeenContinue = true;
				}
				else
				{
					analytics.logEvent("Score", "value", currentScore);
					StartCoroutine(delayedShowEndScreen(1f));
				}
			}
			else
			{
				analytics.logEvent("Score", "value", currentScore);
				StartCoroutine(delayedShowEndScreen(1f));
			}
		}
	}

	public void showChallenges()
	{
		achievementsManager.panelController.gameObject.SetActive(true);
	}

	public void hideChallenges()
	{
		achievementsManager.panelController.gameObject.SetActive(false);
	}

	IEnumerator delayedShowEndScreen(float delayTime)
	{
		// Realtime wait, so the 0.1 timeScale from onLose does not stretch the one-second delay.
		yield return new WaitForSecondsRealtime(delayTime);
		showLostUI();
	}

	/// <summary>
	/// Shrinks the score to zero, swaps in the new text while it is invisible, grows it to 1.1 and
	/// settles it back to 1. The three stages last scoreTransitionTime, scoreTransitionTime and 0.1
	/// s.
	/// </summary>
	IEnumerator animateScore()
	{
		Vector3 overscale = new Vector3(1.1f, 1.1f, 1.1f);
		for(float t = 0f; t <= 1f; t+= Time.deltaTime / scoreTransitionTime)
		{
			scoreText.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, t);
			yield return null;
		}


		updateScoreText();
		for (float t = 0f; t <= 1f; t += Time.deltaTime / scoreTransitionTime)
		{
			scoreText.transform.localScale = Vector3.Lerp(Vector3.zero, overscale, t);
			yield return null;
		}

		for (float t = 0f; t <= 1f; t += Time.deltaTime / 0.1f)
		{
			scoreText.transform.localScale = Vector3.Lerp(overscale, Vector3.one, t);
			yield return null;
		}
	}

	public void addCash(int amount = 10)
	{
		AudioManager.instance.playAudioType(MainAudioType.CashCollect);
		playerCash += amount;
		PlayerPrefs.SetInt("player_cash", playerCash);
		updateCashText();
	}

	public void addPoint(int amount = 1)
	{
		AudioManager.instance.playAudioType(MainAudioType.PointAdd);
		additionalPoints += amount;
		// These thresholds match only at exactly 50, 100 or 500, the same rules updateSettings
		// applies each physics step.
		if (currentScore == 50)
		{
			maxIntersectionDifference = 3;
		}
		else if (currentScore == 100)
		{
			maxIntersectionDifference = 2;
		}
		else if(currentScore == 500)
		{
			maxIntersectionDifference = 1;
		}
		// Mathf.Lerp clamps its t, so past scoreUntilMaxObstacles the modifier stays at
		// minObstacleChanceModifer.
		obstacleModifier = Mathf.Lerp(maxObstacleChanceModifier, minObstacleChanceModifer, (float)currentScore / scoreUntilMaxObstacles);
		StartCoroutine(animateScore());
	}

	void updateScoreText()
	{
		scoreText.SetText(currentScore.ToString());
	}

	public void updateCashText()
	{
		cashText.SetText(playerCash.ToString());
	}

	public void resetGame(bool isStart = false)
	{
		setNewCarAvailable();

		//Only play ad on user-generated events
		if(!isStart && !iapHandler.removeAdsPurchased && UnityEngine.Random.Range(0f, 1000f) > adRate)
		{
			adMediator.playAd(false);
		}

		additionalPoints = 0;
		hasSeenContinue = false;
		AudioManager.instance.StopAllCoroutines();
		AudioManager.instance.policeAudioManager.hasPlayedRandom = false;
		AudioManager.instance.setBackgroundMusicVolume(0f);
		inputController.dragShowController.reset();
		obstacleModifier = maxObstacleChanceModifier;
		copCar.transform.position = copCarStartPos;
		copCar.transform.localEulerAngles = copCarStartRotation;
		copCar.reset();
		Time.timeScale = 1f;
		currentZ = startZ;

		activeCar.transform.position = startCarPos;
		activeCar.transform.localEulerAngles = Vector3.zero;
		activeCar.rigidBody.interpolation = RigidbodyInterpolation.None;
		activeCar.rigidBody.isKinematic = true;
		activeCar.locked = false;
		activeCar.savePosition();
		currentScore = 0;
		lastWasIntersection = false;

		// Pools are rebuilt from the inspector arrays each reset, so every section, intersection,
		// obstacle and cash object starts inactive and available.
		sectionPool = new List<Section>();
		sectionPool.Clear();

		intersectionPool = new List<Section>();
		intersectionPool.Clear();

		usedPool = new Queue<Section>();
		usedPool.Clear();

		obstacleSectionPool = new List<ObstacleSection>();
		obstacleSectionPool.Clear();

		cashPool = new List<CashController>();
		cashPool.Clear();
		for (int i = 0; i < allCashObjects.Length; i++)
		{
			allCashObjects[i].gameObject.SetActive(false);
			cashPool.Add(allCashObjects[i]);
		}

		for (int i = 0; i < sections.Length; i++)
		{
			sections[i].gameObject.SetActive(false);
			sections[i].attachedCash = null;
			sections[i].attachedObstacleSection = null;
			sectionPool.Add(sections[i]);
		}
		for (int i = 0; i < intersections.Length; i++)
		{
			intersections[i].gameObject.SetActive(false);
			intersections[i].attachedCash = null;
			intersections[i].attachedObstacleSection = null;
			intersectionPool.Add(intersections[i]);
		}
		for (int i = 0; i < obstacleSections.Length; i++)
		{
			obstacleSections[i].gameObject.SetActive(false);
			obstacleSectionPool.Add(obstacleSections[i]);
		}

		// With the counter at 3, the first two sections are random, the third is always
		// sectionPool[0] (isInitial), and the fourth is an intersection, after which currentZ
		// grows by intersectionDifference.
		sectionsUntilIntersection = 3;
		maxIntersectionDifference = 5;
		for (int i = 0; i < startSections; i++)
		{
			addSection(true, i == 2);
		}

		copProgress.enabled = false;
		copProgress.delta = 0f;
		copProgress.setNewProgress(copProgress.delta);

		// Measured after the start road is laid, so this is the lead the road keeps over the car.
		requiredZForward = currentZ - activeCar.transform.position.z;
		lastCarZ = activeCar.transform.position.z;

		// The siren is set to half volume when sound is on, and silent otherwise.
		AudioManager.instance.sirenAudioSource.volume = AudioManager.instance.soundEnabled ? 0.5f : 0f;

	}

	IEnumerator delayedStartCopProgress()
	{
		yield return new WaitForSeconds(2f);
		enableCopProgress();
	}

	void checkAndAddCash(float zVal, Section section)
	{
		// Half the rolls add cash when any cash object is left in the pool. The cash is tied to
		// the section so recycling returns it.
		if (cashPool.Count > 0)
		{
			bool shouldAdd = UnityEngine.Random.Range(0f, 1000f) > 500f;
			if (shouldAdd)
			{
				CashController cc = cashPool[0];
				cashPool.Remove(cc);

				cc.show(zVal);
				section.attachedCash = cc;
			}
		}
	}

	/// <summary>
	/// Places one section at currentZ, choosing an intersection when the counter is 0 and an
	/// ordinary section otherwise. An ordinary section has a chance of an obstacle, and cash can be
	/// added to either. Except during start, it then recycles the oldest used section into its
	/// pool. Start lays startSections without recycling, so usedPool then holds startSections
	/// entries, and each later call adds one and removes one.
	/// </summary>
	public void addSection(bool isStart = false, bool isInitial = false)
	{
		if(sectionsUntilIntersection == 0)
		{
			lastWasIntersection = true;
			//Prevent first ever being intersection
			int setPos = 0;
			if (isStart)
			{
				// The integer upper bound is exclusive, so during start the last intersection in
				// the pool is never picked.
				setPos = UnityEngine.Random.Range(0, intersectionPool.Count - 1);
			}
			else
			{
				setPos = UnityEngine.Random.Range(0, intersectionPool.Count);
			}
			Section section = intersectionPool[setPos];
			// Both ratios are capped at 1, so traffic density and speed stop growing at their
			// score limits.
			float carScoreModifier = (float)currentScore / scoreUntilMaxCars;
			if (carScoreModifier > 1.0f)
			{
				carScoreModifier = 1.0f;
			}
			float speedScoreModifier = (float)currentScore / scoreUntilMaxSpeed;
			if (speedScoreModifier > 1.0f)
			{
				speedScoreModifier = 1.0f;
			}

			intersectionPool.Remove(section);
			usedPool.Enqueue(section);
			// Exclusive upper bound. For example, min 1 and max 5 gives 1 to 4 sections before the
			// next intersection.
			sectionsUntilIntersection = UnityEngine.Random.Range(minIntersectionDifference, maxIntersectionDifference);

			//Because rolling section is remove from math
			section.transform.position = new Vector3(0f, 0f, currentZ);
			section.gameObject.SetActive(true);

			if (section.isIntersection)
			{
				float carSpeed = Mathf.Lerp(minCarSpeed, maxCarSpeed, speedScoreModifier);
				// For example, 2 to 6 cars at modifier 0.5 gives floor(4.0) = 4 cars.
				int carCount = Mathf.FloorToInt(Mathf.Lerp(minCarsOnRoad, maxCarsOnRoad, carScoreModifier));
				if (isStart)
				{
					section.setRoadInfo(startCarSpeed, startCarsOnRoad);
				}
				else
				{
					section.setRoadInfo(carSpeed, carCount);
				}

				checkAndAddCash(currentZ, section);
			}
		}
		else
		{
			lastWasIntersection = false;

			Section section;
			if (isInitial)
			{
				section = sectionPool[0];
			}
			else
			{
				section = sectionPool[UnityEngine.Random.Range(0, sectionPool.Count)];
			}

			section.resetAllPhysicsObjects();

			sectionPool.Remove(section);
			usedPool.Enqueue(section);
			sectionsUntilIntersection--;


			//Because rolling section is remove from math
			section.transform.position = new Vector3(0f, 0f, currentZ);
			section.gameObject.SetActive(true);
			if (obstacleSectionPool.Count > 0)
			{
				// The obstacle is placed on the section's position and mirrored on x half the time
				// to vary the layout.
				bool shouldAdd = UnityEngine.Random.Range(0f, 1000f) > 1000f * obstacleModifier;
				if (shouldAdd)
				{
					int choice = UnityEngine.Random.Range(0, obstacleSectionPool.Count);
					ObstacleSection os = obstacleSectionPool[choice];
					obstacleSectionPool.RemoveAt(choice);
					os.gameObject.SetActive(true);
					os.resetPhysicsObjects();
					os.transform.position = section.transform.position;
					os.transform.localScale = Vector3.one;

					bool shouldFlip = UnityEngine.Random.Range(0f, 1000f) > 500f;
					if (shouldFlip)
					{
						os.transform.localScale = new Vector3(-1f, 1f, 1f);
					}

					section.attachedObstacleSection = os;
				}
			}

			//Don't add ontop of immediate usableSection,
			//Add at final 
			if (!isStart)
			{
				checkAndAddCash(currentZ, section);
			}
		}

		if (!isStart)
		{
			Section s = usedPool.Dequeue();
			if (s.attachedObstacleSection != null)
			{
				obstacleSectionPool.Add(s.attachedObstacleSection);
				s.attachedObstacleSection.gameObject.SetActive(false);
				s.attachedObstacleSection = null;
			}
			if (s.attachedCash != null)
			{
				cashPool.Add(s.attachedCash);
				s.attachedCash.gameObject.SetActive(false);
				s.attachedCash = null;
			}
			s.gameObject.SetActive(false);
			// Each section goes back to the pool that matches its isIntersection flag.
			if (s.isIntersection)
			{
				intersectionPool.Add(s);
			}
			else
			{
				sectionPool.Add(s);
			}
		}

		// The wider spacing applies both after an intersection and before the next one, leaving
		// room on each side of it.
		if(sectionsUntilIntersection == 0 || lastWasIntersection)
		{
			currentZ += intersectionDifference;
		}
		else
		{
			currentZ += sectionDifference;
		}
	}


	void updateCarMovement(float deltaMovement)
	{
		// Forward distance reduces the cop bar, scaled by distanceCopScale.
		copProgress.subtractProgress(deltaMovement * distanceCopScale);
	}

	void updateSettings()
	{
		if (currentScore == 50)
		{
			maxIntersectionDifference = 3;
		}
		else if (currentScore == 100)
		{
			maxIntersectionDifference = 2;
		}
		else if(currentScore == 500)
		{
			maxIntersectionDifference = 1;
		}
		obstacleModifier = Mathf.Lerp(maxObstacleChanceModifier, minObstacleChanceModifer, (float)currentScore / scoreUntilMaxObstacles);
	}

	void FixedUpdate()
	{
		if (gameStatus == GameStatus.InPlay)
		{
			if (updateScore)
			{
				// For example, with distanceModifier 0.5 and the car 19 units past its start, the
				// score is floor(20 × 0.5) = 10, plus bonus points.
				currentScore = Mathf.FloorToInt((activeCar.transform.position.z + 1f - startCarPos.z) * distanceModifier) + additionalPoints;
				updateScoreText();
				updateSettings();
			}

			float requiredZBackwards = activeCar.transform.position.z + requiredZForward;
			// The 0.01 margin stops a section being added when the car is only level with the
			// road's end.
			if (requiredZBackwards - 0.01f > currentZ)
			{
				addSection();
			}
		}
	}

	void LateUpdate()
	{
		// Runs after the frame's movement, so each forward step is counted once.
		newCarZ = activeCar.transform.position.z;
		if (newCarZ > lastCarZ)
		{
			updateCarMovement(newCarZ - lastCarZ);
			lastCarZ = newCarZ;
		}
	}
}
