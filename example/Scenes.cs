// The scene builders: each creates a scene's objects in script execution order and wires their fields with plain data,
// as the scene file would. Objects are named after the fields they fill.
using System;
using System.Linq;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Build chooses a builder by name, resets shared state and runs it inside the engine's load
/// bracket. The helpers place world objects in local units and UI objects in screen pixels.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These must match the cases in Build; they also appear in the usage line and in the
    /// unknown-scene message.
    /// </summary>
    public static readonly string[] Names = { "game", "tutorial", "wheel", "benchmark", "facebook" };
    // The wheel scene's material factory (its motion-vector material comes from it).
    public static MaterialFactory Materials { get; private set; }
    /// <summary>
    /// The wheel builder adds this name to Shader.available before asking the factory for its
    /// material.
    /// </summary>
    public const string MotionShader = "Hidden/Wheel Motion Vectors";

    public static void Build(string name)
    {
        // The name is resolved before anything is cleared, so an unknown name throws and leaves
        // the current scene untouched.
        Action build = name switch
        {
            "game" => Game, "tutorial" => Tutorial, "wheel" => Wheel, "benchmark" => Benchmark, "facebook" => Facebook,
            _ => throw new ArgumentException("unknown scene " + name + " (" + string.Join(", ", Names) + ")")
        };
        // Unload the previous scene (its behaviours get OnDisable), then start clean.
        Engine.Clear();
        // The singletons are cleared by hand so they do not still point at components from the
        // previous scene.
        GameController.instance = null;
        AudioManager.instance = null;
        // A fixed seed of 1 makes UnityEngine.Random give the same sequence on every build, so the
        // same commands replay the same way.
        UnityEngine.Random.InitState(1);
        Engine.BeginLoad();
        build();
        Engine.EndLoad();
        // The first frame (every Start), as the scene appears when it opens.
        Engine.Frame();
    }

    // ---- helpers ----
    static float W => Screen.width;
    /// <summary>
    /// W and H are read on each use, so the size given on the command line applies to every UI
    /// helper below.
    /// </summary>
    static float H => Screen.height;

    /// <summary>
    /// The parent is set before the position, so x, y and z are local to the parent. A tag is
    /// assigned only when one is given.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f, string tag = null)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, z);
        if (tag != null) g.tag = tag;
        return g;
    }

    static T Make<T>(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f) where T : Component =>
        Go(name, parent, x, y, z).AddComponent<T>();

    /// <summary>
    /// The component's whole game object is deactivated, not just the component. It is returned so
    /// it can be wrapped around an assignment.
    /// </summary>
    static T Hidden<T>(T c) where T : Component { c.gameObject.SetActive(false); return c; }

    // A UI object centred at (fx, fy) of the screen and fw x fh of its size, in screen pixels.
    static RectTransform UI(string name, Transform parent, float fx, float fy, float fw, float fh)
    {
        // The position is set in world space, so fx and fy are fractions of the whole screen even
        // under a parent. On 800x600, (0.5, 0.9) is (400, 540), and a 0.8 by 0.03 size is 640 by
        // 18 pixels.
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent);
        var r = (RectTransform)g.transform;
        r.position = new Vector3(fx * W, fy * H, 0f);
        r.sizeDelta = new Vector2(fw * W, fh * H);
        return r;
    }

    static Image Img(string name, Transform parent, float fx, float fy, float fw, float fh, bool raycast = false)
    {
        // Images ignore touches unless raycast is passed as true.
        Image i = UI(name, parent, fx, fy, fw, fh).gameObject.AddComponent<Image>();
        i.raycastTarget = raycast;
        return i;
    }

    // A full-screen panel whose background catches touches.
    static GameObject Panel(string name, Transform parent) => Img(name, parent, 0.5f, 0.5f, 1f, 1f, true).gameObject;

    /// <summary>
    /// A button is a touch-catching image with a Button. When a label is given it becomes a child
    /// text on the same screen rect, named with "Text" added, so ShopButton gets ShopButtonText.
    /// </summary>
    static Image Btn(string name, Transform parent, float fx, float fy, string label = null, float fw = 0.25f, float fh = 0.06f)
    {
        Image i = Img(name, parent, fx, fy, fw, fh, true);
        i.gameObject.AddComponent<Button>();
        if (label != null) Text(name + "Text", i.transform, label, fx, fy, fw, fh);
        return i;
    }

    /// <summary>
    /// Labels made here do not catch touches, so a label over a button leaves the click to the
    /// button.
    /// </summary>
    static TextMeshProUGUI Text(string name, Transform parent, string text, float fx, float fy, float fw = 0.6f, float fh = 0.05f)
    {
        var t = UI(name, parent, fx, fy, fw, fh).gameObject.AddComponent<TextMeshProUGUI>();
        t.text = text;
        t.raycastTarget = false;
        return t;
    }

    /// <summary>
    /// A world-space text, placed in units relative to its parent, like the score texts hung under
    /// the camera.
    /// </summary>
    static TextMeshPro Text3D(string name, Transform parent, string text, float x, float y, float z)
    {
        var t = Make<TextMeshPro>(name, parent, x, y, z);
        t.text = text;
        return t;
    }

    /// <summary>
    /// Animators run on unscaled time unless told otherwise, so UI animations still advance when
    /// Time.timeScale is 0. Traffic and the high-score pulse pass false.
    /// </summary>
    static Animator Anim(GameObject g, string defaultState = null, bool unscaled = true)
    {
        var a = g.AddComponent<Animator>();
        a.defaultState = defaultState;
        if (unscaled) a.updateMode = AnimatorUpdateMode.UnscaledTime;
        return a;
    }

    /// <summary>
    /// An extension that adds one state and returns the animator so calls chain. ev is that state's
    /// only event name and b its only behaviour; with none given, empty arrays are passed.
    /// </summary>
    static Animator State(this Animator a, string name, float length, string ev = null, StateMachineBehaviour b = null)
    {
        a.AddState(name, length, ev == null ? null : new[] { ev }, b == null ? new StateMachineBehaviour[0] : new[] { b });
        return a;
    }

    /// <summary>
    /// Sprites are bare named objects used only as references to hand out.
    /// </summary>
    static Sprite Spr(string name) => new Sprite { name = name };
    static Material Mat(string name) => new Material((Shader)null) { name = name };
    static Color Rgb(float r, float g, float b, float a = 1f) => new Color(r, g, b, a);

    /// <summary>
    /// A Collider is always added before the Rigidbody, and bodies are kinematic by default; only
    /// the wheel passes false.
    /// </summary>
    static Rigidbody Body(GameObject g, bool kinematic = true)
    {
        g.AddComponent<Collider>();
        var rb = g.AddComponent<Rigidbody>();
        rb.isKinematic = kinematic;
        return rb;
    }

    /// <summary>
    /// Props sit at height 0.5 in their parent and are tagged PhysicsObstacle unless another tag is
    /// passed, as "Bug" is.
    /// </summary>
    static Rigidbody Prop(string name, Transform parent, float x, float z, string tag = "PhysicsObstacle")
    {
        Rigidbody rb = Body(Go(name, parent, x, 0.5f, z, tag));
        rb.gameObject.AddComponent<MeshRenderer>();
        return rb;
    }

    // ---- shared pieces ----
    static AudioManager Audio()
    {
        // There is one clip per MainAudioType name in enum order: 1.5 s for Alarm and 0.4 s
        // otherwise. Three pooled players, a music source and a looping siren that plays on awake
        // hang under the manager.
        var am = Make<AudioManager>("AudioManager");
        am.audioClips = Enum.GetNames(typeof(MainAudioType)).Select(n => new AudioClip(n, n == "Alarm" ? 1.5f : 0.4f)).ToArray();
        am.backgroundMusic = new[] { new AudioClip("MenuTheme", 60f), new AudioClip("ChaseTheme", 95f), new AudioClip("HighwayTheme", 80f) };
        am.players = Enumerable.Range(0, 3).Select(i => Source("AudioPlayer" + i, am.transform)).ToArray();
        am.backgroundAudioPlayer = Source("BackgroundMusic", am.transform);
        am.sirenAudioSource = Source("Siren", am.transform);
        am.sirenAudioSource.clip = new AudioClip("Siren", 3f);
        am.sirenAudioSource.loop = true;
        am.sirenAudioSource.playOnAwake = true;
        am.policeAudioManager = Make<PoliceAudioManager>("PoliceAudio", am.transform);
        // The police voice player shares the manager object's child and does not play on awake,
        // unlike the siren.
        am.policeAudioManager.player = am.policeAudioManager.gameObject.AddComponent<AudioSource>();
        am.policeAudioManager.player.playOnAwake = false;
        am.policeAudioManager.randomClips = new[] { new AudioClip("PullOver", 2f), new AudioClip("StopTheCar", 2.5f), new AudioClip("YouCantHide", 2f) };
        return am;
    }

    static AudioSource Source(string name, Transform parent)
    {
        var s = Make<AudioSource>(name, parent);
        s.playOnAwake = false;
        return s;
    }

    // A player car under its own parent object: body, centre of mass, close-call trigger and effect.
    static PlayerCar Car(int i, string carName, bool closeCallTrigger)
    {
        // Each car gets its own holder (Car0, Car1, ...) with the car 0.5 above it. The effect is
        // a sibling of the car, and the close-call trigger is a child of the car.
        GameObject holder = Go("Car" + i);
        var car = Make<PlayerCar>("PlayerCar" + i, holder.transform, 0f, 0.5f, 0f);
        car.carName = carName;
        car.rigidBody = Body(car.gameObject);
        car.gameObject.AddComponent<RigidbodyCenterScript>().center = new Vector3(0f, -0.4f, 0f);
        // Speeds grow with the index: car 2 gets minSpeed 8 and maxSpeed 24.
        car.minSpeed = 6f + i;
        car.maxSpeed = 20f + 2f * i;
        car.closeCallEffect = Make<ParticleSystem>("CloseCallEffect" + i, holder.transform);
        // Only the game scene passes true, so the tutorial's car has no close-call trigger.
        if (closeCallTrigger) Make<CloseCallTriggerHandler>("CloseCallTrigger" + i, car.transform).car = car;
        return car;
    }

    // Pools of road pieces: plain sections with a roadside prop, intersections with two opposing roads of traffic, and
    // obstacle sets (one holds the ramp, one a bug).
    static void RoadPieces(int sectionCount, int intersectionCount, bool variableColors,
        out Section[] sections, out Section[] intersections, out ObstacleSection[] obstacles)
    {
        // Plain sections have no roads. Their cone alternates sides, at x = -5.5 for even indices
        // and 5.5 for odd ones, 4 ahead.
        sections = Enumerable.Range(0, sectionCount).Select(i =>
        {
            var s = Make<Section>("Section" + i);
            s.roads = new Road[0];
            s.allPhysicsObjects = new[] { Prop("Section" + i + "Cone", s.transform, i % 2 == 0 ? -5.5f : 5.5f, 4f) };
            return s;
        }).ToArray();
        // Each intersection gets two roads from Lane, one per direction, and a hydrant as its
        // single physics prop.
        intersections = Enumerable.Range(0, intersectionCount).Select(i =>
        {
            var s = Make<Section>("Intersection" + i);
            s.isIntersection = true;
            s.allPhysicsObjects = new[] { Prop("Intersection" + i + "Hydrant", s.transform, 7f, -8f) };
            s.roads = Enumerable.Range(0, 2).Select(r => Lane(s.transform, i, r, variableColors)).ToArray();
            return s;
        }).ToArray();
        // There are always four obstacle sets, with barriers that shift with the index: set 3 has
        // them at x = 1 and x = -0.5.
        obstacles = Enumerable.Range(0, 4).Select(i =>
        {
            var o = Make<ObstacleSection>("Obstacles" + i);
            o.tag = "PhysicsObstacle";
            o.roads = new Road[0];
            var props = new[] { Prop("Obstacles" + i + "Barrier0", o.transform, -2f + i, 2f), Prop("Obstacles" + i + "Barrier1", o.transform, 2.5f - i, 8f) }.ToList();
            // The ramp is a trigger collider with no Rigidbody, so it is left out of
            // allPhysicsObjects; the bug is a prop and is added.
            if (i == 1) Go("Ramp", o.transform, 0f, 0.2f, -4f, "Ramp").AddComponent<Collider>().isTrigger = true;
            if (i == 2) props.Add(Prop("Bug", o.transform, 1f, -3f, "Bug"));
            o.allPhysicsObjects = props.ToArray();
            return o;
        }).ToArray();
    }

    static Road Lane(Transform intersection, int i, int r, bool variableColors)
    {
        // Road 0 sits at z = -3 with a path from x = -16 to 16. Road 1 sits at z = 3 with a path
        // from 16 to -16, so the two paths point in opposite directions.
        float dir = r == 0 ? 1f : -1f;
        var road = Make<Road>("Road" + i + r, intersection, 0f, 0f, r == 0 ? -3f : 3f);
        road.path = new[] { Go("Road" + i + r + "Start", road.transform, -16f * dir, 0.5f).transform, Go("Road" + i + r + "End", road.transform, 16f * dir, 0.5f).transform };
        road.minSizeBetween = 0.05f;
        road.maxSizeBetween = 0.2f;
        // Three vehicles are made for each road while maxVehiclesOnRoad is 2.
        road.maxVehiclesOnRoad = 2;
        road.allVehicles = Enumerable.Range(0, 3).Select(v =>
        {
            // Traffic carries the PhysicsObstacle tag and a kinematic body, like the props.
            GameObject g = Go("Traffic" + i + r + v, road.transform, 0f, 0f, 0f, "PhysicsObstacle");
            Body(g);
            var vehicle = g.AddComponent<Vehicle>();
            vehicle.road = road;
            // Vehicle animators use scaled time, unlike the UI ones.
            vehicle.animator = Anim(g, null, false);
            // Vehicles 0 and 1 get variable colours only in the game scene; vehicle 2, the long
            // one, never does.
            vehicle.variableColor = variableColors && v < 2;
            vehicle.colorMatIndex = 0;
            vehicle.rendererForColor = Make<MeshRenderer>("Traffic" + i + r + v + "Body", g.transform);
            // colorMatIndex 0 selects the CarPaint slot of these two materials.
            vehicle.rendererForColor.sharedMaterials = new[] { Mat("CarPaint"), Mat("CarGlass") };
            vehicle.rendererForColor.bounds = new Bounds(Vector3.zero, new Vector3(v == 2 ? 5f : 2.5f, 1.5f, 1.8f));
            // The long vehicle has twice the size value and twice the length of the others: 0.16
            // against 0.08, and 5 against 2.5.
            vehicle.size = v == 2 ? 0.16f : 0.08f;
            return vehicle;
        }).ToArray();
        return road;
    }

    static CashController Cash()
    {
        // The cash object sits 1 above the ground with a trigger collider. Its money base is 0.9
        // below it, at world height 0.1.
        var cash = Make<CashController>("Cash0", null, 0f, 1f, 0f);
        cash.collider = cash.gameObject.AddComponent<Collider>();
        cash.collider.isTrigger = true;
        cash.rendererMain = cash.gameObject.AddComponent<MeshRenderer>();
        cash.moneyBase = Go("MoneyBase", cash.transform, 0f, -0.9f, 0f);
        return cash;
    }

    // Above and behind the car looking down, so a drag on the lower screen hits the road.
    static CameraFollow MainCamera(PlayerCar car)
    {
        // The camera object also carries CameraFollow, so callers reach the Camera through
        // GetComponent on the follower.
        var cam = Make<Camera>("MainCamera", null, 0f, 14f, -9f);
        cam.tag = "MainCamera";
        cam.transform.localEulerAngles = new Vector3(55f, 0f, 0f);
        var follow = cam.gameObject.AddComponent<CameraFollow>();
        follow.activeCar = car;
        return follow;
    }

    static DragShowController DragShow(Camera cam)
    {
        // The arrow's transform is cached from its renderer. The colours run from translucent
        // white when stopped to green at full speed.
        var d = Make<DragShowController>("DragShow", null, 0f, 0.1f, 0f);
        d.mainCamera = cam;
        d.lineRenderer = d.gameObject.AddComponent<LineRenderer>();
        d.lineRenderer.sharedMaterial = Mat("DragLine");
        d.arrowRenderer = Make<SpriteRenderer>("DragArrow", d.transform);
        d.arrowT = d.arrowRenderer.transform;
        d.stoppedColor = Rgb(1f, 1f, 1f, 0.6f);
        d.fullSpeedColor = Rgb(0.2f, 1f, 0.3f);
        return d;
    }

    /// <summary>
    /// It takes dynamic so one set of values serves both GameController and TutorialGameController.
    /// Names are bound at run time, so a field missing on either throws RuntimeBinderException
    /// during the build.
    /// </summary>
    static void Tuning(dynamic c)
    {
        c.maxIntersectionDifference = 5; c.minIntersectionDifference = 2; c.startSections = 8;
        c.distanceCopScale = 0.02f; c.sectionDifference = 20f; c.intersectionDifference = 30f; c.currentZ = -10f;
        c.scoreTransitionTime = 0.15f; c.startCarSpeed = 0.12f; c.minCarSpeed = 0.15f; c.maxCarSpeed = 0.4f;
        c.minObstacleChanceModifer = 0.3f; c.maxObstacleChanceModifier = 0.7f;
        c.minCarsOnRoad = 1; c.maxCarsOnRoad = 3; c.startCarsOnRoad = 1;
        c.scoreUntilMaxObstacles = 200; c.scoreUntilMaxCars = 150; c.scoreUntilMaxSpeed = 300;
    }

    /// <summary>
    /// There are five paint materials in a fixed order, shared by the game and the tutorial.
    /// </summary>
    static Material[] CarColors() => new[] { "Red", "Blue", "Yellow", "White", "Black" }.Select(n => Mat("Paint" + n)).ToArray();

    /// <summary>
    /// A challenge has stages only when it gets more than one target: Collector with 1, 2 does,
    /// while a single number would not.
    /// </summary>
    static Challenge Ch(string name, string description, params int[] stages) =>
        new Challenge { name = name, descriptionBase = description, hasStages = stages.Length > 1, stages = stages };

    // ---- game ----
    static void Game()
    {
        // Order matters here: the world, camera and canvas come first, and the controllers and
        // managers that are handed references to them are made last.
        Light light = Make<Light>("DirectionalLight", null, 0f, 20f, 0f);
        AudioManager audio = Audio();
        var cop = Make<CopCarController>("CopCar", null, 0f, 0.5f, -25f);
        cop.rigidBody = Body(cop.gameObject);
        string[] carNames = { "Compact", "Muscle", "Pickup" };
        PlayerCar[] cars = Enumerable.Range(0, 3).Select(i => Car(i, carNames[i], true)).ToArray();
        RoadPieces(12, 4, true, out Section[] sections, out Section[] intersections, out ObstacleSection[] obstacles);
        CashController cash = Cash();
        CameraFollow follow = MainCamera(cars[0]);
        Camera cam = follow.GetComponent<Camera>();
        // The score texts are children of the camera, 10 units in front of it, so they move with
        // the view.
        TextMeshPro scoreText = Text3D("ScoreText", cam.transform, "0", 0f, 2f, 10f);
        TextMeshPro highScoreText = Text3D("HighScoreText", cam.transform, "", 0f, 1f, 10f);
        Anim(highScoreText.gameObject, "Pulse", false).State("Pulse", 1f);
        var newHighScore = Make<ParticleSystem>("NewHighScoreParticles", cam.transform, 0f, 1f, 10f);
        DragShowController dragShow = DragShow(cam);

        // Screen-space UI
        var canvas = Make<Canvas>("Canvas");
        // One CanvasScaler is shared by the aspect switcher and the safe-area fixer.
        var scaler = canvas.gameObject.AddComponent<CanvasScaler>();
        canvas.gameObject.AddComponent<AspectRatioCanvasSwitcher>().scaler = scaler;
        // Every later screen-space element hangs off this full-screen safe area.
        RectTransform safe = UI("SafeArea", canvas.transform, 0.5f, 0.5f, 1f, 1f);
        var fixer = safe.gameObject.AddComponent<SafeRectFixer>();
        fixer.canvas = canvas; fixer.canvasScaler = scaler; fixer.thisRect = safe; fixer.scoreT = scoreText.transform;
        safe.gameObject.AddComponent<SafeRectInsetPositioning>();
        Make<CustomIsPointerOverGameObject>("EventSystem");
        TextMeshProUGUI cashText = Text("CashText", safe, "0", 0.85f, 0.95f, 0.25f);

        // Cop gauge: the icon moves between the path ends; the mask follows it while its image stays put.
        RectTransform bar = UI("CopProgressBar", safe, 0.5f, 0.9f, 0.8f, 0.03f);
        // The path ends sit at 15% and 85% of screen width, a span of 0.7, the same width as the
        // mask.
        RectTransform[] path = { UI("CopPathStart", bar, 0.15f, 0.9f, 0f, 0f), UI("CopPathEnd", bar, 0.85f, 0.9f, 0f, 0f) };
        RectTransform mask = UI("CopMask", bar, 0.15f, 0.9f, 0.7f, 0.03f);
        Image maskImage = Img("CopMaskImage", mask, 0.5f, 0.9f, 0.7f, 0.03f);
        Image icon = Img("CopCarIcon", bar, 0.15f, 0.9f, 0.05f, 0.03f);
        var maskHandler = mask.gameObject.AddComponent<CopProgressBarMaskHandler>();
        maskHandler.copCar = icon.rectTransform; maskHandler.thisRect = mask; maskHandler.imageRect = maskImage.rectTransform;
        var copProgress = icon.gameObject.AddComponent<ProgressBarCopCar>();
        copProgress.thisRect = icon.rectTransform; copProgress.path = path; copProgress.maskHandler = maskHandler;
        copProgress.sirenAudioSource = audio.sirenAudioSource; copProgress.policeLightsShowTime = 0.7f;
        // A full-screen red overlay with zero alpha that does not catch touches. It starts hidden
        // and is handed only to the cop gauge.
        var lights = Img("PoliceLights", safe, 0.5f, 0.5f, 1f, 1f).gameObject.AddComponent<PoliceLightsOverlay>();
        lights.overlay = lights.GetComponent<Image>();
        lights.overlay.color = Rgb(1f, 0f, 0f, 0f);
        copProgress.policeLights = Hidden(lights);

        // Lost mask
        var lost = UI("LostPanel", safe, 0.5f, 0.5f, 1f, 1f).gameObject.AddComponent<LostPanelController>();
        // The mask is 1.5 times the screen size in each direction and catches touches.
        Image lostMask = Img("LostMask", lost.transform, 0.5f, 0.5f, 1.5f, 1.5f, true);
        lost.maskRect = lostMask.rectTransform; lost.maskImage = lostMask;
        lost.onLoseMaskSprite = Spr("MaskLose"); lost.onShowMaskSprite = Spr("MaskShow"); lost.maskAnimationTime = 0.4f;
        Hidden(lost);

        // Continue panel: Show ends in the countdown; Hide turns the panel off.
        var cont = Panel("ContinuePanel", safe).AddComponent<CountdownAnimationController>();
        // The countdown lasts 5 s, matching the "5" the countdown text starts with.
        cont.countdownTime = 5f;
        cont.titleText = Text("ContinueTitle", cont.transform, "WATCH AD TO CONTINUE?", 0.5f, 0.7f);
        cont.countdownText = Text("CountdownText", cont.transform, "5", 0.5f, 0.55f, 0.2f, 0.1f);
        cont.countdownTextRect = cont.countdownText.rectTransform;
        cont.progressImage = Img("ContinueProgress", cont.transform, 0.5f, 0.55f, 0.3f, 0.17f);
        cont.watchAdButtonImage = Btn("WatchAdButton", cont.transform, 0.5f, 0.4f, "CONTINUE", 0.5f, 0.08f);
        cont.watchAdRegularSprite = Spr("WatchAd"); cont.watchAdFreeSprite = Spr("WatchAdFree");
        cont.freeText = Text("FreeText", cont.transform, "FREE", 0.7f, 0.43f, 0.15f).gameObject;
        Btn("DieButton", cont.transform, 0.5f, 0.3f, "NO THANKS");
        // Show raises startCountdown. Hide carries PreGamePanelHideBehavior, which is also used by
        // the how-to and pre-game panels.
        cont.animator = Anim(cont.gameObject, "Show").State("Show", 0.5f, "startCountdown").State("Hide", 0.3f, null, new PreGamePanelHideBehavior());
        Hidden(cont);

        // How to play (shown, paused, on the first start)
        var howTo = Panel("HowToPlayPanel", safe).AddComponent<HowToPlayPanelController>();
        // The panel is hidden until needed; gc.howToPlayController is its only reference.
        Text("HowToPlayTitle", howTo.transform, "HOW TO PLAY", 0.5f, 0.75f);
        Text("HowToPlayText", howTo.transform, "Drag down to drive, sideways to steer. Outrun the cops!", 0.5f, 0.6f, 0.8f, 0.1f);
        Btn("HowToPlayOkButton", howTo.transform, 0.5f, 0.3f, "GOT IT");
        howTo.animator = Anim(howTo.gameObject, "Show").State("Show", 0.3f).State("Hide", 0.3f, null, new PreGamePanelHideBehavior());
        Hidden(howTo);

        // Pre-game panel: buttons along the bottom; the rest of the screen starts a run.
        var preGame = UI("PreGamePanel", safe, 0.5f, 0.5f, 1f, 1f).gameObject.AddComponent<PreGamePanelController>();
        // The panel is built with UI rather than Panel, so it has no image of its own to catch
        // touches.
        Text("PlayText", preGame.transform, "DRAG TO PLAY", 0.5f, 0.55f);
        Image shopButton = Btn("ShopButton", preGame.transform, 0.2f, 0.8f, "CARS");
        Btn("ChallengesButton", preGame.transform, 0.5f, 0.8f, "CHALLENGES");
        Btn("SettingsButton", preGame.transform, 0.8f, 0.8f, "SETTINGS");
        // The new-car badge is a child of the shop button. Its animator is also handed to the
        // shop, and its Hide state carries CashProjectorBehavior.
        preGame.newCarImage = Img("NewCarImage", shopButton.transform, 0.28f, 0.83f, 0.05f, 0.03f).gameObject;
        Animator badge = Anim(preGame.newCarImage, "CarAvailableShow").State("CarAvailableShow", 0.3f).State("CarAvailableHide", 0.3f, null, new CashProjectorBehavior());
        preGame.newCarImage.SetActive(false);
        // Show raises onShowComplete and PanelHide raises onHide. gc receives this animator.
        Animator preGameAnimator = Anim(preGame.gameObject, "Show").State("Show", 0.5f, "onShowComplete").State("PanelHide", 0.4f, "onHide", new PreGamePanelHideBehavior());

        // These panels are built before the services and controllers that receive them.
        SettingsPanelController settings = Settings(safe);
        CarSelectionPanelController shop = Shop(safe, carNames, badge);
        ChallengesPanelController challengesPanel = ChallengesPanel(safe);

        // Achievement popup: Show ends in onComplete, which hides it and chains the next one.
        var popup = UI("AchievementPopup", safe, 0.5f, 0.8f, 0.8f, 0.12f).gameObject.AddComponent<AchievementShowController>();
        // The popup has no default state and one Show state of 1.5 s on unscaled time.
        popup.achievementTitleText = Text("AchievementTitle", popup.transform, "", 0.5f, 0.83f);
        popup.achievementDescriptionText = Text("AchievementDescription", popup.transform, "", 0.5f, 0.8f);
        popup.rewardAmountText = Text("AchievementReward", popup.transform, "", 0.8f, 0.77f, 0.2f);
        popup.animator = Anim(popup.gameObject).State("Show", 1.5f, "onComplete");
        Hidden(popup);

        // The cheater panel is hidden at start and reached through gc.cheaterPanel.
        var cheater = Panel("CheaterPanel", safe).AddComponent<CheaterPanelHandler>();
        Btn("AddCashButton", cheater.transform, 0.5f, 0.6f, "+1000 CASH");
        Btn("DeleteDataButton", cheater.transform, 0.5f, 0.5f, "DELETE ALL DATA");
        Btn("CheaterCloseButton", cheater.transform, 0.5f, 0.4f, "CLOSE");
        Hidden(cheater);

        var dragMaterial = Img("DragMaterial", safe, 0.5f, 0.2f, 0.2f, 0.1f).gameObject.AddComponent<DragMaterialAnimator>();
        dragMaterial.image = dragMaterial.GetComponent<Image>(); dragMaterial.strength = 0.5f; dragMaterial.color = Rgb(0.2f, 1f, 0.3f);

        // Services
        var ads = Make<AdMediator>("AdMediator");
        // These are plain components with no fields set here, except the settings panel handed to
        // the IAP handler.
        var analytics = Make<AnalyticsManager>("AnalyticsManager");
        var iap = Make<IAPHandler>("IAPHandler");
        iap.settingsPanel = settings;
        var leaderboard = Make<LeaderboardController>("LeaderboardController");

        // Tuning values go in first, then every reference; the input controller and the
        // achievements manager are added below.
        var gc = Make<GameController>("GameController");
        Tuning(gc);
        gc.analytics = analytics; gc.leaderboardController = leaderboard; gc.howToPlayController = howTo;
        gc.continuePanelController = cont; gc.iapHandler = iap; gc.adMediator = ads; gc.preGamePanelAnimator = preGameAnimator;
        gc.cameraController = follow; gc.scoreText = scoreText; gc.activeCar = cars[0]; gc.copCar = cop; gc.playerCars = cars;
        gc.sections = sections; gc.intersections = intersections; gc.obstacleSections = obstacles;
        gc.cheaterPanel = cheater.gameObject; gc.copProgress = copProgress; gc.lostPanelController = lost;
        gc.highScoreText = highScoreText; gc.cashText = cashText; gc.cashObjectPrefab = cash;
        gc.newHighScorePSystem = newHighScore; gc.carColors = CarColors();
        // Prices follow the order of playerCars, so the first car is free.
        gc.carPrices = new[] { 0, 500, 1500 };
        gc.distanceModifier = 0.2f; gc.adRate = 500f;

        // The input controller and gc reference each other.
        var input = Make<InputController>("InputController");
        input.gameController = gc; input.dragShowController = dragShow;
        input.maxDeltaDistance = 300f; input.distanceMod = 1f; input.minDistance = 10f;
        gc.inputController = input;

        var achievements = Make<AchievementsManager>("AchievementsManager");
        achievements.levelRewards = new[] { 50, 100, 250 };
        // Each description takes the current stage target through {0}, and the stage targets rise
        // in each list.
        achievements.challenges = new[]
        {
            Ch("High Scorer", "Reach a score of {0}", 25, 50, 100, 250),
            Ch("Most Wanted", "Police catches: {0}", 1, 5, 10),
            Ch("Collector", "Cars unlocked: {0}", 1, 2),
            Ch("Close Calls", "Runs with a close call: {0}", 5, 20, 50),
            Ch("Airtime", "Runs with a jump: {0}", 1, 5, 10),
            Ch("Exterminator", "Bugs squashed: {0}", 1, 3),
        };
        achievements.panelController = challengesPanel;
        achievements.showController = popup;
        gc.achievementsManager = achievements;

        // Graphics settings get the settings panel and the scene's only light.
        var graphics = Make<GraphicsSettingsHandler>("GraphicsSettings");
        graphics.uiScript = settings; graphics.mainLight = light;

        // The arrow head sits 2 ahead of the body, and both are children of the arrow.
        var arrow = Make<ArrowController>("Arrow", null, 0f, 0.2f, 2f);
        arrow.arrowBody = Go("ArrowBody", arrow.transform).transform;
        arrow.arrowHead = Go("ArrowHead", arrow.transform, 0f, 0f, 2f).transform;
        arrow.maxArrowBodyLength = 5f;

        var roadCanvas = Make<RoadCanvasController>("RoadCanvas", null, 0f, 0.05f, 6f);
        // There is one child per RoadCanvasState name, in enum order, named "RoadCanvas" plus the
        // name.
        roadCanvas.states = Enum.GetNames(typeof(RoadCanvasState)).Select(n => Go("RoadCanvas" + n, roadCanvas.transform)).ToArray();
    }

    static SettingsPanelController Settings(Transform safe)
    {
        var s = Panel("SettingsPanel", safe).AddComponent<SettingsPanelController>();
        Transform t = s.transform;
        // Each sprite pair lists the active sprite first, then the inactive one. Index 0 of the
        // music and sound arrays is the On button.
        s.onOffSprites = new[] { Spr("ToggleActive"), Spr("ToggleInactive") };
        s.onOffGraphicsSprites = new[] { Spr("GraphicsActive"), Spr("GraphicsInactive") };
        s.musicImages = new[] { Btn("MusicOnButton", t, 0.35f, 0.8f, "ON"), Btn("MusicOffButton", t, 0.65f, 0.8f, "OFF") };
        s.soundImages = new[] { Btn("SoundOnButton", t, 0.35f, 0.7f, "ON"), Btn("SoundOffButton", t, 0.65f, 0.7f, "OFF") };
        s.musicButtons = s.musicImages.Select(i => i.GetComponent<Button>()).ToArray();
        s.soundButtons = s.soundImages.Select(i => i.GetComponent<Button>()).ToArray();
        // There is one button per GraphicsSetting name, at x = 0.2, 0.4, 0.6 and so on, labelled
        // in capitals.
        s.graphicsImages = Enum.GetNames(typeof(GraphicsSetting)).Select((n, i) => Btn("Graphics" + n + "Button", t, 0.2f + 0.2f * i, 0.6f, n.ToUpperInvariant(), 0.18f)).ToArray();
        s.graphicsButtons = s.graphicsImages.Select(i => i.GetComponent<Button>()).ToArray();
        // The remove-ads button has no label of its own. Its text, its hidden "ADS REMOVED"
        // overlay and its hidden loading dots are its children.
        Image removeAds = Btn("RemoveAdsButton", t, 0.5f, 0.5f, null, 0.5f, 0.07f);
        s.removeAdsTextObject = Text("RemoveAdsText", removeAds.transform, "REMOVE ADS", 0.5f, 0.5f).gameObject;
        s.noAdsPurchasedOverlay = Hidden(Text("NoAdsPurchasedOverlay", removeAds.transform, "ADS REMOVED", 0.5f, 0.5f)).gameObject;
        var loading = UI("LoadingPurchase", removeAds.transform, 0.5f, 0.5f, 0.2f, 0.05f).gameObject.AddComponent<LoadingAnimator>();
        loading.dotImages = Enumerable.Range(0, 3).Select(i => Img("LoadingDot" + i, loading.transform, 0.45f + 0.05f * i, 0.5f, 0.02f, 0.01f)).ToArray();
        loading.dots = loading.dotImages.Select(i => i.rectTransform).ToArray();
        // The dots switch between 12 and 24 pixels and between translucent and opaque white, with
        // 0.3 s per step.
        loading.sizeSmall = new Vector2(12f, 12f); loading.sizeLarge = new Vector2(24f, 24f);
        loading.large = Rgb(1f, 1f, 1f); loading.small = Rgb(1f, 1f, 1f, 0.3f); loading.animationTime = 0.3f;
        s.loadingPurchaseObject = Hidden(loading).gameObject;
        Btn("RestorePurchasesButton", t, 0.5f, 0.42f, "RESTORE PURCHASES", 0.5f);
        Btn("FacebookButton", t, 0.3f, 0.3f, "FACEBOOK", 0.18f);
        Btn("TwitterButton", t, 0.5f, 0.3f, "TWITTER", 0.18f);
        Btn("WebsiteButton", t, 0.7f, 0.3f, "WEBSITE", 0.18f);
        Btn("SettingsExitButton", t, 0.5f, 0.15f, "CLOSE");
        // Show and HideWAd each carry a settings behaviour, and the panel is returned hidden.
        s.animator = Anim(s.gameObject, "Show").State("Show", 0.4f, null, new SettingsPanelShowBehavior())
            .State("HideWAd", 0.4f, null, new SettingsPanelHideBehavior());
        return Hidden(s);
    }

    static CarSelectionPanelController Shop(Transform safe, string[] carNames, Animator badge)
    {
        var p = Panel("CarSelectionPanel", safe).AddComponent<CarSelectionPanelController>();
        p.showTime = 0.3f;
        p.backgroundImage = p.GetComponent<Image>();
        p.cashAmountText = Text("ShopCashText", p.transform, "0", 0.8f, 0.92f, 0.3f);
        p.scrollView = UI("CarScrollView", p.transform, 0.5f, 0.5f, 1f, 0.7f).gameObject;
        // Cards stack down from y = 0.75 in steps of 0.22, so card 2 is centred at 0.31 and its
        // select button at 0.26.
        p.carCells = carNames.Select((n, i) =>
        {
            float y = 0.75f - 0.22f * i;
            var cell = Img("CarCard" + i, p.scrollView.transform, 0.5f, y, 0.8f, 0.2f).gameObject.AddComponent<SelectCarCell>();
            Transform t = cell.transform;
            cell.mainSelectedBackground = Img("MainSelected" + i, t, 0.5f, y, 0.8f, 0.2f).gameObject;
            cell.detailSelectedBackground = Img("DetailSelected" + i, t, 0.3f, y, 0.3f, 0.15f).gameObject;
            cell.nameText = Text("CarName" + i, t, n.ToUpperInvariant(), 0.3f, y + 0.05f, 0.35f);
            cell.nameTextSelected = Text("CarNameSelected" + i, t, n.ToUpperInvariant(), 0.3f, y + 0.05f, 0.35f);
            Image select = Btn("SelectButton" + i, t, 0.7f, y - 0.05f, null);
            cell.selectButton = select.gameObject;
            cell.selectButtonText = Text("SelectButtonText" + i, select.transform, "SELECT", 0.7f, y - 0.05f, 0.25f);
            // costObj is a plain holder for two world-space cost texts, both starting empty.
            cell.costObj = Go("CarCost" + i, t);
            cell.costText = Text3D("CostText" + i, cell.costObj.transform, "", 0f, 0f, 0f);
            cell.costTextConfirm = Text3D("CostConfirmText" + i, cell.costObj.transform, "", 0f, 0f, 0f);
            Anim(cell.gameObject, "Show").State("Show", 0.3f).State("Hide", 0.3f).State("ConfirmPurchaseShow", 0.3f)
                .State("ConfirmPurchaseHide", 0.3f).State("ConfirmPurchaseHideCancel", 0.3f);
            return cell;
        }).ToArray();
        // cardAnimators follow the carCells order, one per car name.
        p.cardAnimators = p.carCells.Select(c => c.GetComponent<Animator>()).ToArray();
        p.panelAnimator = Anim(p.gameObject, "Show").State("Show", 0.3f).State("Hide", 0.3f);
        p.carAvailableAnimator = badge;
        // The scroll view is hidden on its own, inside a panel that is itself returned hidden.
        p.scrollView.SetActive(false);
        return Hidden(p);
    }

    static ChallengesPanelController ChallengesPanel(Transform safe)
    {
        // Progress colours run red, then amber, then green, and the fill widths range from 0 to
        // 600.
        var p = Panel("ChallengesPanel", safe).AddComponent<ChallengesPanelController>();
        p.startProgressColor = Rgb(1f, 0.3f, 0.2f); p.midProgressColor = Rgb(1f, 0.8f, 0.2f); p.endProgressColor = Rgb(0.3f, 1f, 0.3f);
        p.progressSizeRange = new Vector2(0f, 600f);
        p.scrollRect = UI("ChallengesScroll", p.transform, 0.5f, 0.5f, 0.9f, 0.7f).gameObject.AddComponent<ScrollRect>();
        Transform content = UI("ChallengesContent", p.scrollRect.transform, 0.5f, 0.5f, 0.9f, 0.7f);
        // Only one cell is built, as the prefab, and it is left active inside the content.
        var cell = UI("ChallengeCell", content, 0.5f, 0.8f, 0.9f, 0.1f).gameObject.AddComponent<ChallengeCell>();
        cell.cellRect = (RectTransform)cell.transform;
        cell.titleText = Text("ChallengeTitle", cell.transform, "", 0.4f, 0.82f);
        cell.descriptionText = Text("ChallengeDescription", cell.transform, "", 0.4f, 0.79f);
        cell.progressText = Text("ChallengeProgress", cell.transform, "", 0.8f, 0.79f, 0.2f);
        // The fill starts with zero width.
        cell.progressFillImage = Img("ChallengeFill", cell.transform, 0.5f, 0.76f, 0f, 0.01f);
        cell.progressFill = cell.progressFillImage.rectTransform;
        p.prefabCell = cell;
        Btn("ChallengesCloseButton", p.transform, 0.5f, 0.1f, "CLOSE");
        // This animator is not stored on the panel; it is reached as a component of the panel's
        // object.
        Anim(p.gameObject, "Show").State("Show", 0.3f, "startCellAnimation").State("Hide", 0.3f, null, new ChallengesPanelHideBehavior());
        return Hidden(p);
    }

    // ---- tutorial ----
    static void Tutorial()
    {
        // This is a reduced copy of the game scene: one car without a close-call trigger, traffic
        // without variable colours, and no cop, panels or services.
        Make<Light>("DirectionalLight", null, 0f, 20f, 0f);
        Audio();
        var analytics = Make<AnalyticsManager>("AnalyticsManager");
        PlayerCar car = Car(0, "Compact", false);
        RoadPieces(12, 4, false, out Section[] sections, out Section[] intersections, out ObstacleSection[] obstacles);
        CashController cash = Cash();
        CameraFollow follow = MainCamera(car);
        Camera cam = follow.GetComponent<Camera>();
        TextMeshPro scoreText = Text3D("ScoreText", cam.transform, "0", 0f, 2f, 10f);
        DragShowController dragShow = DragShow(cam);
        var canvas = Make<Canvas>("Canvas");
        TextMeshProUGUI cashText = Text("CashText", canvas.transform, "0", 0.85f, 0.95f, 0.25f);
        Text("TutorialText", canvas.transform, "Drag down to drive, sideways to steer", 0.5f, 0.6f, 0.8f);

        var tgc = Make<TutorialGameController>("TutorialGameController");
        Tuning(tgc);
        tgc.scoreText = scoreText; tgc.analytics = analytics; tgc.cameraController = follow; tgc.activeCar = car;
        tgc.sections = sections; tgc.intersections = intersections; tgc.obstacleSections = obstacles;
        tgc.cashText = cashText; tgc.cashObjectPrefab = cash; tgc.carColors = CarColors();
        // The car is given the tutorial controller, which the game scene never sets.
        car.tutorialController = tgc;

        // The tutorial input mirrors the game's drag settings.
        var input = Make<TutorialInputController>("TutorialInputController");
        input.gameController = tgc; input.dragShowController = dragShow;
        input.maxDeltaDistance = 300f; input.distanceMod = 1f; input.minDistance = 10f;
        tgc.inputController = input;
    }

    // ---- samples ----
    static void Wheel()
    {
        // The shader is registered before the factory is asked for it. Any factory from an earlier
        // wheel build is disposed before a new one replaces it.
        Shader.available.Add(MotionShader);
        Materials?.Dispose();
        Materials = new MaterialFactory();
        GameObject wheel = Go("Wheel", null, 0f, 0.5f, 0f);
        // This is the only dynamic, non-kinematic body among the scenes.
        Body(wheel, false);
        var controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 20f;
        controller.motionVectorRenderer = wheel.AddComponent<MeshRenderer>();
        controller.motionVectorRenderer.material = Materials.Get(MotionShader);
        var cam = Make<Camera>("MainCamera", null, 0f, 1f, -4f);
        cam.tag = "MainCamera";
    }

    static void Benchmark()
    {
        // There are two spawners with three NPCs each, spawn types 0 and 1; only type 1 is given a
        // font.
        var tmp = Make<Benchmark03>("BenchmarkTextMeshPro");
        tmp.SpawnType = 0;
        tmp.NumberOfNPC = 3;
        var mesh = Make<Benchmark03>("BenchmarkTextMesh");
        mesh.SpawnType = 1;
        mesh.NumberOfNPC = 3;
        mesh.TheFont = new Font { name = "Sans", material = Mat("Sans Material") };
    }

    /// <summary>
    /// Each menu type is looked up by its full name in the assembly that holds GameController.
    /// Passing true makes GetType throw if a type is missing.
    /// </summary>
    static void Facebook()
    {
        foreach (string menu in new[] { "AppEvents", "AccessTokenMenu" })
            Go(menu).AddComponent(typeof(GameController).Assembly.GetType("Facebook.Unity.Example." + menu, true));
    }
}
