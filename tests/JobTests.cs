/*
 * Runs each player-facing job end to end: it starts a scene, types commands through Play.Run, and
 * reads back the printed output, saved prefs and object positions. The helpers turn the text that
 * "pos" and "show" print into values. They also supply a started run: the how-to-play panel is
 * hidden, then a press and drag launches the car. Each test then covers one job: the start screen,
 * driving, traffic, cash and close calls, losing and continuing, the car shop, challenges,
 * settings, analytics, the cheat panel, screen fitting, small UI parts, the tutorial, the wheel
 * scene, the material factory, the benchmark and the Facebook menu.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// One test per job of the design (section 6), each through the scene as the start builds it and the typed commands.
public class JobTests
{
	/// <summary>
	/// Names of the 12 road sections and 4 intersections, the pieces that get recycled as the road
	/// moves on.
	/// </summary>
	static readonly string[] pieces = Enumerable.Range(0, 12).Select(i => "Section" + i)
		.Concat(Enumerable.Range(0, 4).Select(i => "Intersection" + i)).ToArray();

	// What `pos NAME` prints: position, angles, active.
	static (Vector3 p, Vector3 a, bool on) pos(string name)
	{
		string l = Play.Run("pos " + name).Trim();
		// Only numbers with a decimal point match, so "pos" must print every value in that form;
		// the first three are read as position, the next three as Euler angles.
		float[] n = Regex.Matches(l, @"-?\d+\.\d+").Select(m => float.Parse(m.Value, CultureInfo.InvariantCulture)).ToArray();
		// Whether the object is active is read from the line ending in "True".
		return (new Vector3(n[0], n[1], n[2]), new Vector3(n[3], n[4], n[5]), l.EndsWith("True"));
	}

	static string panels(string output) => Play.Text(output, "panels");
	static int prefs(string key) => PlayerPrefs.GetInt(key, -1);
	/// <summary>
	/// Gives the name of whichever instance of T is found first, for commands that need any one
	/// object of that type.
	/// </summary>
	static string any<T>() where T : Component => Object.FindObjectsOfType<T>().First().gameObject.name;
	/// <summary>
	/// Hides the how-to-play panel, lets 20 frames pass, then presses at (540, 800) and drags to
	/// the given screen point, which launches the car.
	/// </summary>
	static void startRun(string to) => Play.Run("click HowToPlayPanelController hide", "frames 20", "press 540 800", "move " + to);

	[Fact]
	public void startBuildsTheRoadShowsTheHighScoreAndPausesOnHowToPlay()
	{
		Play.Start("game");
		string o = Play.Run("frames 30", "show");
		// Half of the 16 pieces, 8, are active on the start road.
		Assert.Equal(8, pieces.Count(n => pos(n).on));
		Assert.Equal("High Score: 0", Play.Text(o, "HighScoreText"));
		Assert.Contains("HowToPlayPanel", panels(o));
		// While the how-to-play panel is up, time is stopped; hiding the panel sets the time scale
		// back to 1.
		Assert.Equal(0f, Time.timeScale);
		o = Play.Run("click HowToPlayPanelController hide", "frames 30", "show");
		Assert.DoesNotContain("HowToPlayPanel", panels(o));
		Assert.Equal(1f, Time.timeScale);

		PlayerPrefs.SetInt("player_highscore", 42);
		// Restarting with prefs kept shows the saved high score, and the how-to-play panel does
		// not appear again.
		Play.Start("game", keepPrefs: true);
		o = Play.Run("frames 30", "show");
		Assert.Equal("High Score: 42", Play.Text(o, "HighScoreText"));
		Assert.DoesNotContain("HowToPlayPanel", panels(o));
	}

	[Fact]
	public void driveLaunchesSteersScoresRecyclesAndMovesTheCopBar()
	{
		Play.Start("game");
		var before = pieces.ToDictionary(n => n, pos);
		float copStart = pos("CopCarIcon").p.x;
		// A press that barely moves launches without speed: the cop closes in.
		string o = Play.Run("click HowToPlayPanelController hide", "frames 20", "press 540 800", "move 542 800", "frames 60", "show");
		Assert.Equal("", panels(o));
		Assert.True(pos("DragShow").on);
		float copWaiting = pos("CopCarIcon").p.x;
		// The cop icon moves right by more than 50 while the car barely moves.
		Assert.True(copWaiting > copStart + 50f);
		o = Play.Run("move 640 500", "frames 300", "release", "show");
		var car = pos("PlayerCar0");
		// After a drag up and to the left, the car has gone past z 50, to the left of the road,
		// with a heading above 300 degrees.
		Assert.True(car.p.z > 50f && car.p.x < -5f && car.a.y > 300f);
		Assert.True(int.Parse(Play.Text(o, "ScoreText")) > 5);
		// Once the car is moving, the cop icon falls back.
		Assert.True(pos("CopCarIcon").p.x < copWaiting);
		Assert.False(pos("DragShow").on);
		var after = pieces.ToDictionary(n => n, pos);
		float farthest = before.Values.Where(v => v.on).Max(v => v.p.z);
		// At least one piece that was active before is now off, and a piece is now active beyond
		// the farthest one at the start.
		Assert.Contains(pieces, n => before[n].on && !after[n].on);
		Assert.Contains(pieces, n => after[n].on && after[n].p.z > farthest);
	}

	[Fact]
	public void trafficCrossesAndReturnsToThePoolAndKnocksPropsLoose()
	{
		Play.Start("game");
		Play.Run("click HowToPlayPanelController hide", "frames 20");
		// A crossing vehicle moves along x, so its x has changed after 30 frames.
		string v = any<Vehicle>();
		float x = pos(v).p.x;
		Play.Run("frames 30");
		Assert.NotEqual(x, pos(v).p.x);
		bool left = false, back = false;
		// Polls every 30 frames, up to 60 times, until the vehicle has been seen inactive and then
		// active again, that is, returned to its pool and sent out anew.
		for (int i = 0; i < 60 && !back; i++)
		{
			Play.Run("frames 30");
			if (!pos(v).on) left = true;
			else if (left) back = true;
		}
		Assert.True(left && back);

		// The hydrant prop is named after its intersection with "Hydrant" appended.
		string prop = Object.FindObjectsOfType<Section>().First(s => s.isIntersection).gameObject.name + "Hydrant";
		Vector3 p = pos(prop).p;
		Play.Run("collide " + any<Vehicle>() + " " + prop, "frames 30");
		Assert.NotEqual(p, pos(prop).p);
	}

	[Fact]
	public void cashAndCloseCallsAddCashAndPoints()
	{
		Play.Start("game");
		Play.Run("click HowToPlayPanelController hide", "frames 20");
		CashController cash = Object.FindObjectsOfType<CashController>().First();
		// Entering cash and leaving a close-call trigger in one step should add 10 cash and 1
		// point.
		string o = Play.Run("enter PlayerCar0 " + cash.gameObject.name, "exit CloseCallTrigger0 " + any<Vehicle>(), "frames 30", "show");
		Assert.Equal("10", Play.Text(o, "CashText"));
		Assert.Equal(10, prefs("player_cash"));
		// Collected cash hides its base, collider and renderer.
		Assert.False(cash.moneyBase.activeSelf || cash.collider.enabled || cash.rendererMain.enabled);
		Assert.Equal("1", Play.Text(o, "ScoreText"));
	}

	[Fact]
	public void loseContinueThenLoseAgainShowsTheLostScreenAndStartsANewRun()
	{
		Play.Start("game");
		startRun("640 500");
		Play.Run("frames 300", "release");
		string o = Play.Run("collide PlayerCar0 " + Object.FindObjectsOfType<Section>().First(s => !s.isIntersection).gameObject.name + "Cone", "frames 40", "show");
		Vector3 lost = pos("PlayerCar0").p;
		Assert.Equal("ContinuePanel", panels(o));
		Assert.Equal("5", Play.Text(o, "CountdownText"));
		// The countdown starts at 5 and, after 60 frames, shows 4.
		Assert.Equal("4", Play.Text(Play.Run("frames 60", "show"), "CountdownText"));
		o = Play.Run("click CountdownAnimationController onWatchAdPressed", "frames 30", "show");
		// Unity Ads shows first because it holds the first turn in the rotation.
		Assert.Contains("Unity Ads: show rewardedVideo", o);
		Assert.Equal("", panels(o));
		var car = pos("PlayerCar0");
		// The continue puts the car back on the centre line, facing straight ahead, no further
		// back than where it was lost.
		Assert.True(car.p.x == 0f && car.a.y == 0f && car.p.z >= lost.z);
		int score = int.Parse(Play.Text(o, "ScoreText"));

		// The parked car is caught by the cop: no second continue this run.
		o = Play.Run("frames 400", "show");
		Assert.Equal("LostPanel", panels(o));
		// The run's final score becomes the saved high score and appears in the printed output.
		Assert.Equal(score, prefs("player_highscore"));
		Assert.Contains("High score " + score, o);
		o = Play.Run("frames 100", "show");
		Assert.Equal("PreGamePanel", panels(o));
		// After the lost screen, the pre-game panel announces the new high score, and the car is
		// back at z 0.
		Assert.Equal("New High Score!", Play.Text(o, "HighScoreText"));
		Assert.Equal(0f, pos("PlayerCar0").p.z);
	}

	[Fact]
	public void carShopSellsOnlyWithEnoughCashAndShowsTheNewCarBadge()
	{
		Play.Start("game");
		// Cash is added in one session and read in a new one, so it must have been saved.
		Play.Run("click HowToPlayPanelController hide", "click GameController addCash 600");
		Play.Start("game", keepPrefs: true);
		Play.Run("frames 40");
		// With 600 cash, the new-car badge shows, and opening the shop hides it.
		Assert.True(pos("NewCarImage").on);
		string o = Play.Run("click CarSelectionPanelController show", "frames 30", "show");
		Assert.False(pos("NewCarImage").on);
		Assert.Contains("CarSelectionPanel", panels(o));
		Assert.Equal("PURCHASE", Play.Text(o, "SelectButtonText2"));
		Assert.Equal("$1500", Play.Text(o, "CostText2"));

		Play.Run("click CarSelectionPanelController selectCar 2", "click CarSelectionPanelController onPurchaseConfirmed 2");
		// Car 2 costs 1500, so with 600 cash the purchase is refused: it stays locked and the cash
		// is unchanged.
		Assert.True(prefs("player_car_unlocked_2") < 1 && prefs("player_cash") == 600);
		o = Play.Run("click CarSelectionPanelController selectCar 1", "click CarSelectionPanelController onPurchaseConfirmed 1", "frames 150", "show");
		Assert.Equal("100", Play.Text(o, "ShopCashText"));
		// Buying car 1 for 500 leaves 100, marks it unlocked and selects it.
		Assert.True(prefs("player_car_unlocked_1") == 1 && prefs("player_cash") == 100 && prefs("player_car") == 1);
		Assert.True(pos("PlayerCar1").on && !pos("Car0").on);

		// Choosing an owned car closes the shop within 120 frames and switches the car shown.
		o = Play.Run("click CarSelectionPanelController selectCar 0", "frames 120", "show");
		Assert.DoesNotContain("CarSelectionPanel", panels(o));
		Assert.True(pos("PlayerCar0").on && !pos("Car1").on && prefs("player_car") == 0);
	}

	[Fact]
	public void challengeProgressIsSavedAndItsPopupPaysAfterTheRun()
	{
		Play.Start("game");
		startRun("542 800");
		// The barely moving launch lets the cop catch the car within 330 frames.
		string o = Play.Run("frames 330", "show");
		Assert.Equal("ContinuePanel", panels(o));
		Assert.DoesNotContain("AchievementTitle", o);
		// Challenge progress is saved as soon as the catch happens, but its popup waits until the
		// run is given up.
		Assert.Contains("\"currentLevel\":1,\"currentProgress\":1", PlayerPrefs.GetString("player_challenges"));
		o = Play.Run("click CountdownAnimationController onDiePressed", "frames 150", "show");
		// Giving up shows the popup for Most Wanted level 1, which pays 50, so cash goes from 0 to
		// 50.
		Assert.Equal("Most Wanted - LEVEL 1", Play.Text(o, "AchievementTitle"));
		Assert.Equal("Police catches: 1", Play.Text(o, "AchievementDescription"));
		Assert.Equal("+50", Play.Text(o, "AchievementReward"));
		Assert.Equal("50", Play.Text(o, "CashText"));
		o = Play.Run("frames 120", "click ChallengesPanelController show", "frames 60", "show");
		// The challenges panel lists six challenges, and Most Wanted has moved on to level 2 with
		// 1 of 5 done.
		Assert.Equal(6, o.Split('\n').Count(l => l.StartsWith("ChallengeTitle: ")));
		Assert.Contains("ChallengeTitle: Most Wanted - LEVEL 2", o);
		Assert.Contains("ChallengeProgress: 1/5", o);
		Assert.DoesNotContain("AchievementTitle", o);
	}

	[Fact]
	public void settingsToggleAudioPickGraphicsOpenLinksAndLeaveAdsWhenUnpaid()
	{
		Play.Start("game");
		AudioManager audio = Play.Get<AudioManager>();
		string o = Play.Run("click HowToPlayPanelController hide", "click SettingsPanelController show", "frames 30",
			"click SettingsPanelController musicButtonPressed false", "click SettingsPanelController soundButtonPressed false",
			"click GraphicsSettingsHandler setNewGraphicsSetting 0", "click SettingsPanelController onTwitterPressed",
			"click SettingsPanelController onRemoveAdsPressed", "show");
		Assert.Contains("SettingsPanel", panels(o));
		// Each setting is saved as an int: music and sound off as 0, and the lowest graphics
		// preset as 0.
		Assert.True(prefs("music_enabled") == 0 && prefs("sound_enabled") == 0 && prefs("graphics_setting") == 0);
		Assert.False(audio.backgroundAudioPlayer.isPlaying);
		Assert.Equal(LightShadows.None, Play.Get<Light>().shadows);
		// The lowest graphics preset means no shadows and 30 frames per second.
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Contains("OpenURL: https://twitter.com/", o);
		// No purchase is approved here, so the remove-ads button keeps its text and no loading or
		// purchased overlay appears.
		Assert.Equal("REMOVE ADS", Play.Text(o, "RemoveAdsText"));
		Assert.False(pos("LoadingPurchase").on || pos("NoAdsPurchasedOverlay").on || Play.Get<IAPHandler>().removeAdsPurchased);
		o = Play.Run("click SettingsPanelController onRestorePurchasesPressed", "click SettingsPanelController onExitPressed", "frames 30", "show");
		Assert.False(pos("LoadingPurchase").on || Play.Get<IAPHandler>().removeAdsPurchased);
		Assert.DoesNotContain("SettingsPanel", panels(o));
		// Leaving settings with sound off keeps the siren muted.
		Assert.True(audio.sirenAudioSource.mute);
	}

	[Fact]
	public void analyticsEventsReachAllFourServices()
	{
		Play.Start("game");
		string o = Play.Run("click HowToPlayPanelController hide", "frames 20", "press 540 800", "click SettingsPanelController onFacebookPressed");
		// The launch and the Facebook button each log one event, which all four services receive.
		foreach (string service in new[] { "Unity Analytics", "Firebase", "Facebook", "AppsFlyer" })
		{
			Assert.Contains(service + ": car_played {type=Compact}", o);
			Assert.Contains(service + ": Facebook Press", o);
		}
	}

	[Fact]
	public void cheaterPanelPausesAddsCashAndDeletesAllData()
	{
		Play.Start("game");
		string o = Play.Run("click HowToPlayPanelController hide", "frames 20", "click GameController changeCheaterPanelStatus true",
			"click CheaterPanelHandler addCash 1000", "show");
		// The cheat panel stops time while it is open.
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("CheaterPanel", panels(o));
		Assert.True(Play.Text(o, "CashText") == "1000" && prefs("player_cash") == 1000);
		o = Play.Run("click CheaterPanelHandler deleteAllData");
		// Deleting all data quits the application and removes the saved keys.
		Assert.Contains("Application.Quit", o);
		Assert.False(PlayerPrefs.HasKey("player_cash") || PlayerPrefs.HasKey("has_seen_tutorial"));
	}

	[Fact]
	public void tallScreensMatchWidthAndGetTopRoom()
	{
		(float match, float top, float scoreY) fit(int height)
		{
			Play.Start("game", 1080, height);
			return (Play.Get<CanvasScaler>().matchWidthOrHeight, ((RectTransform)Play.Find("SafeArea").transform).anchorMax.y, pos("ScoreText").p.y);
		}
		// The first scene is 1080 × 1920 and the second 1080 × 2340; the taller one switches the
		// canvas to match width and keeps 5% at the top free.
		var plain = fit(1920);
		var tall = fit(2340);
		Assert.Equal((1f, 1f), (plain.match, plain.top));
		Assert.Equal((0f, 0.95f), (tall.match, tall.top));
		Assert.True(tall.scoreY < plain.scoreY);
	}

	[Fact]
	public void smallUiPartsAnimateAndFollowTheirValues()
	{
		Play.Start("game");
		Play.Run("click SettingsPanelController show");
		Play.Find("LoadingPurchase").SetActive(true);
		LoadingAnimator dots = Play.Get<LoadingAnimator>();
		string o = Play.Run("click HowToPlayPanelController hide", "frames 30", "click ArrowController setNewValue 0.5",
			"click RoadCanvasController setNewState Driving", "show");
		// The loading dots differ in size from each other at one moment and change size over
		// frames.
		Vector2 first = dots.dots[0].sizeDelta;
		Assert.NotEqual(first, dots.dots[1].sizeDelta);
		Play.Run("frames 5");
		Assert.NotEqual(first, dots.dots[0].sizeDelta);
		// An arrow value of 0.5 puts the arrow head at z 9, to within 2 decimal places.
		Assert.Equal(9f, pos("ArrowHead").p.z, 2);
		Assert.True(pos("RoadCanvasDriving").on && !pos("RoadCanvasDragToStart").on);
		Material drag = Play.Find("DragMaterial").GetComponent<Image>().material;
		// The drag material's strength follows the value given to the arrow, here 0.5.
		Assert.Equal(0.5f, drag.GetFloat("_Strength"));
		Assert.Equal(new Vector3(0f, -0.4f, 0f), Play.Find("PlayerCar0").GetComponent<Rigidbody>().centerOfMass);
		Assert.DoesNotContain("HowToPlayPanel", panels(o));
	}

	[Fact]
	public void tutorialRunSoundsTheAlarmDrivesBuildsRoadAndCountsCashAndPoints()
	{
		Play.Start("tutorial");
		// The tutorial starts with the alarm playing on one of the effect sources.
		Assert.Contains(Play.Get<AudioManager>().players, s => s.clip?.name == "Alarm" && s.isPlaying);
		var before = pieces.ToDictionary(n => n, pos);
		Play.Run("press 540 800", "move 540 500", "frames 300");
		Assert.True(pos("PlayerCar0").p.z > 50f);
		Assert.Contains(pieces, n => before[n].on && !pos(n).on);
		string o = Play.Run("enter PlayerCar0 " + any<CashController>(), "click PlayerCar onCloseCall 0,0,0", "frames 30", "show");
		// In the tutorial, cash counts 1 per pickup, while the game counts 10.
		Assert.Equal("1", Play.Text(o, "CashText"));
		Assert.Equal("1", Play.Text(o, "ScoreText"));
		// A fourth effect takes the alarm's source; the alarm loop does not replay it once it ends.
		Play.Run("click PlayerCar onCloseCall 0,0,0", "frames 60");
		Assert.DoesNotContain(Play.Get<AudioManager>().players, s => s.clip.name != "Alarm" && s.isPlaying);
	}

	[Fact]
	public void wheelSpinsWithTheArrowKeysAndItsMotionAmountFollows()
	{
		Play.Start("wheel");
		Material m = Play.Get<ExampleWheelController>().motionVectorRenderer.material;
		Vector3 a = pos("Wheel").a;
		// Holding the up arrow turns the wheel, and the motion amount goes positive and then
		// settles at 0.25.
		Play.Run("key UpArrow", "frames 30");
		Assert.NotEqual(a, pos("Wheel").a);
		float up = m.GetFloat("_MotionAmount");
		Play.Run("frames 60");
		Assert.True(up > 0f && m.GetFloat("_MotionAmount") == 0.25f);
		Play.Run("unkey UpArrow", "key DownArrow", "frames 180");
		// Switching to the down arrow makes the motion amount negative.
		Assert.True(m.GetFloat("_MotionAmount") < 0f);
	}

	[Fact]
	public void materialFactoryMakesOneMaterialPerShaderAndDisposesThem()
	{
		Play.Start("wheel");
		Material m = Scenes.Materials.Get(Scenes.MotionShader);
		// Asking twice for the same shader gives back the same material.
		Assert.Same(m, Scenes.Materials.Get(Scenes.MotionShader));
		Assert.Equal("PostFX - Wheel Motion Vectors", m.name);
		// An unknown shader name is refused with ArgumentException.
		Assert.Throws<ArgumentException>(() => Scenes.Materials.Get("Hidden/Missing"));
		Scenes.Materials.Dispose();
		// After Dispose, the old material compares false as a destroyed Unity object, and the next
		// Get makes a new one.
		Assert.False(m);
		Assert.NotSame(m, Scenes.Materials.Get(Scenes.MotionShader));
	}

	[Fact]
	public void benchmarkSpawnsTextMeshProAndTextMeshLabels()
	{
		Play.Start("benchmark");
		string o = Play.Run("show");
		// Six labels show "@": three TextMeshPro labels at size 96 and three TextMesh labels using
		// the Sans font.
		Assert.Equal(6, o.Split('\n').Count(l => l.TrimEnd().EndsWith(": @")));
		Assert.Equal(3, Object.FindObjectsOfType<TextMeshPro>().Count(t => t.text == "@" && t.fontSize == 96));
		Assert.Equal(3, Object.FindObjectsOfType<TextMesh>().Count(t => t.text == "@" && t.font.name == "Sans"));
	}

	[Fact]
	public void facebookMenusLogAnEventAndRefreshTheToken()
	{
		Play.Start("facebook");
		string o = Play.Run("gui Log FB App Event", "gui Refresh Access Token");
		Assert.Contains("Facebook: fb_mobile_achievement_unlocked {fb_description=Clicked 'Log AppEvent' button}", o);
		Assert.Contains("Status: Logged FB.AppEvent", o);
		// Refreshing the token while no one is logged in gives an error response.
		Assert.Contains("Error Response: No user is logged in", o);
	}
}
