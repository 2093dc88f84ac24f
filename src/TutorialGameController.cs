/*
 * Runs an endless road by keeping a fixed number of road pieces laid out ahead of the player car
 * and recycling them through pools. Start builds one cash pickup per starting piece, loads the
 * saved cash, car and high score, stores each piece's physics data, and then calls resetGame.
 * resetGame puts every piece back in its pool and lays out startSections pieces at increasing z.
 * After that, FixedUpdate calls addSection whenever the car has moved far enough. addSection
 * places either a plain section or, when the countdown runs out, an intersection at currentZ, may
 * attach an obstacle and cash, and returns the oldest placed piece to its pool. addPoint makes
 * obstacles and intersections more frequent as the score rises.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class TutorialGameController : MonoBehaviour {

    [Header("Score")]
    public TextMeshPro scoreText;

    [Header("Game Objects")]
    public AnalyticsManager analytics;
    public CameraFollow cameraController;
    public PlayerCar activeCar;
    public Section[] sections;
    public Section[] intersections;
    public ObstacleSection[] obstacleSections;

    [Header("Cash")]
    public TextMeshProUGUI cashText;
    public CashController cashObjectPrefab;
    /// <summary>
    /// Sized to startSections, because each placed piece holds at most one pickup. Slot 0 is the
    /// prefab object itself and the other slots are copies of it.
    /// </summary>
    private CashController[] allCashObjects;

    [Header("Input")]
    public TutorialInputController inputController;

    [Header("Colors")]
    public Material[] carColors;

    [Header("Procedural Modifiers")]
    public int maxIntersectionDifference;
    public int minIntersectionDifference;
    public int startSections;
    public float distanceCopScale;
    public float sectionDifference;
    public float intersectionDifference;
    /// <summary>
    /// The z position where the next piece is placed. addSection moves it forward, and startZ keeps
    /// its starting value so that resets can restore it.
    /// </summary>
    public float currentZ;
    public float scoreTransitionTime;

    [Header("Car Info")]
    public float startCarSpeed;
    public float minCarSpeed;
    public float maxCarSpeed;
    public float minObstacleChanceModifer;
    public float maxObstacleChanceModifier;
    public int minCarsOnRoad;
    public int maxCarsOnRoad;
    public int startCarsOnRoad;

    [Header("Progression")]
    public int scoreUntilMaxObstacles;
    public int scoreUntilMaxCars;
    public int scoreUntilMaxSpeed;
    public int selectedCar;

    /// <summary>
    /// Counts down the plain sections left before the next intersection. At 0, the next addSection
    /// places an intersection and draws a new count.
    /// </summary>
    private int sectionsUntilIntersection;

    private int currentScore;
    private int highScore;
    public int playerCash;

    private List<ObstacleSection> obstacleSectionPool;
    private List<Section> sectionPool;
    private List<Section> intersectionPool;
    /// <summary>
    /// Holds the placed pieces in the order they were placed. Outside the initial layout, the
    /// oldest one is dequeued and recycled each time a new piece is added.
    /// </summary>
    private Queue<Section> usedPool;
    private List<CashController> cashPool;


    private Vector3 startCarPos;
    private float startZ;
    /// <summary>
    /// The chance of an obstacle is 1 minus this value, so a higher value means fewer obstacles.
    /// </summary>
    private float obstacleModifier;

    private bool lastWasIntersection;

    /// <summary>
    /// The distance between the car and currentZ, measured right after the initial layout.
    /// FixedUpdate keeps the road extended this far ahead of the car.
    /// </summary>
    private float requiredZForward;
    private float lastCarZ;

    private float newCarZ;

    void Start() {
        // startSections must be at least 1, because slot 0 is written unconditionally.
        allCashObjects = new CashController[startSections];
        allCashObjects[0] = cashObjectPrefab;

        for(int i = 1; i < startSections; i++) {
            GameObject go = GameObject.Instantiate(cashObjectPrefab.gameObject);
            go.name = "Cash" + i;
            allCashObjects[i] = go.GetComponent<CashController>();
        }

        // Each saved value defaults to 0 when it has never been stored.
        playerCash = PlayerPrefs.GetInt("player_cash", 0);
        selectedCar = PlayerPrefs.GetInt("player_car", 0);
        highScore = PlayerPrefs.GetInt("player_highscore", 0);

        startZ = currentZ;
        startCarPos = activeCar.transform.position;

        Application.targetFrameRate = 60;

        // Physics data is saved once here, before resetGame first places and resets any piece.
        foreach(Section s in sections) {
            s.saveAllPhysicsData();
        }

        foreach(Section s in intersections) {
            s.saveAllPhysicsData();
        }

        foreach(ObstacleSection o in obstacleSections) {
            o.savePhysicsData();
        }

        resetGame(true);
    }

    private IEnumerator animateHideTransform(Transform target) {
        Vector3 startScale = Vector3.one;
        Vector3 endScale = Vector3.zero;


        // Shrinks the target from full size to zero in about 0.3 s with a sine ease-out. For
        // example, t = 0.5 gives modT ≈ 0.71, so the scale is about 0.29.
        for(float t = 0f; t <= 1f; t += Time.deltaTime / 0.3f) {
            float modT = Mathf.Sin(t * Mathf.PI * 0.5f);

            target.localScale = Vector3.Lerp(startScale, endScale, modT);
            yield return null;
        }

        // The loop can end with t just below 1, so the final scale is set exactly.
        target.localScale = endScale;
    }

    private IEnumerator animateScore() {
        Vector3 overscale = new Vector3(1.1f, 1.1f, 1.1f);

        // Runs in three phases: shrink to zero over scoreTransitionTime, change the text while it
        // is invisible, grow to 1.1, then settle back to 1 over 0.1 s.
        for(float t = 0f; t <= 1f; t += Time.deltaTime / scoreTransitionTime) {
            scoreText.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, t);
            yield return null;
        }

        updateScoreText();

        for(float t = 0f; t <= 1f; t += Time.deltaTime / scoreTransitionTime) {
            scoreText.transform.localScale = Vector3.Lerp(Vector3.zero, overscale, t);
            yield return null;
        }

        for(float t = 0f; t <= 1f; t += Time.deltaTime / 0.1f) {
            scoreText.transform.localScale = Vector3.Lerp(overscale, Vector3.one, t);
            yield return null;
        }
    }

    public void addCash(int amount = 1) {
        AudioManager.instance.playAudioType(MainAudioType.CashCollect);
        playerCash += amount;
        // The cash is saved on every pickup, so it survives restarts.
        PlayerPrefs.SetInt("player_cash", playerCash);
        updateCashText();
    }

    public void addPoint() {
        AudioManager.instance.playAudioType(MainAudioType.PointAdd);
        currentScore++;
        // Integer Random.Range excludes its maximum, so lowering this cap narrows the count of
        // plain sections between intersections. resetGame sets it back to 5.
        if(currentScore == 10) {
            maxIntersectionDifference = 3;
        } else if (currentScore == 25) {
            maxIntersectionDifference = 2;
        } else if (currentScore == 40) {
            maxIntersectionDifference = 1;
        }

        // Mathf.Lerp clamps t to 0..1, so the value stays at the minimum once the score passes
        // scoreUntilMaxObstacles. For example, max 0.8, min 0.4 and score 5 of 10 give 0.6, which
        // is about a 40% obstacle chance.
        obstacleModifier = Mathf.Lerp(maxObstacleChanceModifier, minObstacleChanceModifer, (float)currentScore / scoreUntilMaxObstacles);
        StartCoroutine(animateScore());
    }

    private void updateScoreText() {
        scoreText.SetText(currentScore.ToString());
    }

    public void updateCashText() {
        cashText.SetText(playerCash.ToString());
    }

    public void resetGame(bool isStart = false) {
        AudioManager.instance.StopAllCoroutines();
        AudioManager.instance.playAudioTypeUntilInterrupt(MainAudioType.Alarm);
        AudioManager.instance.policeAudioManager.hasPlayedRandom = false;
        AudioManager.instance.setBackgroundMusicVolume(0f);

        inputController.dragShowController.reset();
        // Sets the obstacle chance back to its lowest starting level.
        obstacleModifier = maxObstacleChanceModifier;
        Time.timeScale = 1;

        currentZ = startZ;
        activeCar.transform.position = startCarPos;
        activeCar.transform.localEulerAngles = Vector3.zero;
        activeCar.rigidBody.interpolation = RigidbodyInterpolation.None;
        // The car is made kinematic without interpolation, so it stays at startCarPos until input
        // launches it.
        activeCar.rigidBody.isKinematic = true;
        activeCar.locked = false;
        activeCar.savePosition();

        currentScore = 0;

        lastWasIntersection = false;

        // The lists are rebuilt on each reset, but the scene objects they hold are reused.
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

        // Every piece, obstacle and pickup is hidden and detached before it goes back into a pool,
        // so no attachment carries over from the previous run.
        for(int i = 0; i < allCashObjects.Length; i++) {
            allCashObjects[i].gameObject.SetActive(false);
            cashPool.Add(allCashObjects[i]);
        }

        for(int i = 0; i < sections.Length; i++) {
            sections[i].gameObject.SetActive(false);
            sections[i].attachedCash = null;
            sections[i].attachedObstacleSection = null;

            sectionPool.Add(sections[i]);
        }

        for(int i = 0; i < intersections.Length; i++) {
            intersections[i].gameObject.SetActive(false);
            intersections[i].attachedCash = null;
            intersections[i].attachedObstacleSection = null;
            intersectionPool.Add(intersections[i]);
        }

        for(int i = 0; i < obstacleSections.Length; i++) {
            obstacleSections[i].gameObject.SetActive(false);
            obstacleSectionPool.Add(obstacleSections[i]);
        }

        // Three plain sections come before the first intersection, provided startSections is large
        // enough to reach it.
        sectionsUntilIntersection = 3;
        maxIntersectionDifference = 5;

        for(int i = 0; i < startSections; i++) {
            // isStart stops any piece from being recycled and gives intersections the start
            // traffic. isInitial makes the third piece come from the head of sectionPool instead
            // of a random pick.
            addSection(isStart : true, isInitial : (i == 2));
        }

        // Measured after the layout, so the lead equals the length of road that was just built.
        requiredZForward = currentZ - activeCar.transform.position.z;

        lastCarZ = activeCar.transform.position.z;
    }

    private void checkAndAddCash(float zVal, Section section) {
        if(cashPool.Count > 0) {
            // Gives about a 50% chance of cash, and only while a pooled pickup is free.
            bool willAddCash = Random.Range(0f, 1000f) > (500f);

            if(willAddCash) {
                CashController cc = cashPool[0];
                cashPool.Remove(cc);

                cc.show(zVal);

                section.attachedCash = cc;
            }
        }
    }

    public void addSection(bool isStart = false, bool isInitial = false) {
        if(sectionsUntilIntersection == 0) {
            lastWasIntersection = true;

            // intersectionPool must not be empty here, or the indexer fails.
            Section s = intersectionPool[Random.Range(0, intersectionPool.Count)];

            // Both fractions are capped at 1. For example, score 15 with scoreUntilMaxCars 30
            // gives 0.5.
            float carModifier = (float)currentScore / scoreUntilMaxCars;
            if(carModifier > 1f) {
                carModifier = 1f;
            }

            float speedModifier = (float)currentScore / scoreUntilMaxSpeed;
            if(speedModifier > 1f) {
                speedModifier = 1f;
            }

            intersectionPool.Remove(s);
            usedPool.Enqueue(s);

            sectionsUntilIntersection = Random.Range(minIntersectionDifference, maxIntersectionDifference);

            s.transform.position = new Vector3(0, 0, currentZ);
            s.gameObject.SetActive(true);


            float carSpeed = Mathf.Lerp(minCarSpeed, maxCarSpeed, speedModifier);
            // For example, a lerp from 2 to 6 cars at 0.5 gives 4.0, which floors to 4 cars.
            int carsOnRoad = Mathf.FloorToInt(Mathf.Lerp(minCarsOnRoad, maxCarsOnRoad, carModifier));
            if(isStart) {
                s.setRoadInfo(startCarSpeed, startCarsOnRoad);
            } else {
                s.setRoadInfo(carSpeed, carsOnRoad);
            }

            checkAndAddCash(currentZ, s);

        } else {
            lastWasIntersection = false;

            Section s;

            if(isInitial) {
                s = sectionPool[0];
            } else {
                s = sectionPool[Random.Range(0, sectionPool.Count)];
            }
            // The piece's physics objects are reset before it is shown at its new position.
            s.resetAllPhysicsObjects();

            sectionPool.Remove(s);
            usedPool.Enqueue(s);

            sectionsUntilIntersection--;

            s.transform.position = new Vector3(0, 0, currentZ);
            s.gameObject.SetActive(true);



            if(obstacleSectionPool.Count > 0) {
                // The test passes when the roll is above 1000 × obstacleModifier, so the
                // probability is 1 − obstacleModifier.
                bool willHaveObstacle = Random.Range(0f, 1000f) > (1000f * obstacleModifier);

                if(willHaveObstacle) {
                    int index = Random.Range(0, obstacleSectionPool.Count);
                    ObstacleSection oS = obstacleSectionPool[index];

                    obstacleSectionPool.RemoveAt(index);

                    oS.gameObject.SetActive(true);
                    oS.resetPhysicsObjects();

                    oS.transform.position = s.transform.position;
                    oS.transform.localScale = Vector3.one;
                    // Half the obstacles are mirrored on x to vary their layout.
                    bool isBackwards = Random.Range(0f, 1000f) > 500f;
                    if(isBackwards) {
                        oS.transform.localScale = new Vector3(-1f, 1f, 1f);
                    }
                    s.attachedObstacleSection = oS;

                }
            }

            checkAndAddCash(currentZ, s);

        }


        // Each piece added after the start recycles the oldest one, so the number of placed pieces
        // stays at startSections.
        if(!isStart) {
            Section oldS = usedPool.Dequeue();
            if(oldS.attachedObstacleSection != null) {
                obstacleSectionPool.Add(oldS.attachedObstacleSection);
                oldS.attachedObstacleSection.gameObject.SetActive(false);
                oldS.attachedObstacleSection = null;
            }
            if(oldS.attachedCash != null) {
                cashPool.Add(oldS.attachedCash);
                oldS.attachedCash.gameObject.SetActive(false);
                oldS.attachedCash = null;
            }
            oldS.gameObject.SetActive(false);

            // The isIntersection flag decides which pool the piece goes back to.
            if(oldS.isIntersection) {
                intersectionPool.Add(oldS);
            } else {
                sectionPool.Add(oldS);
            }


        }

        // The intersection spacing is used both after an intersection and for the piece just
        // before one, because the countdown has just reached 0.
        if(sectionsUntilIntersection == 0 || lastWasIntersection) {
            currentZ += intersectionDifference;
        } else {
            currentZ += sectionDifference;
        }

    }

    private void FixedUpdate() {
        // Once the car plus the stored lead (less a 0.01 tolerance) passes currentZ, one piece is
        // added per physics step.
        float pos = activeCar.transform.position.z + requiredZForward - 0.01f;
        if(pos > currentZ) {
            addSection();
        }
    }


}
