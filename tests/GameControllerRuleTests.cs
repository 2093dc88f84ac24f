/*
 * Drives GameController's own methods directly on a started game to check its rules. The road test
 * adds sections one by one. It checks that the oldest piece is recycled together with its obstacle
 * set and cash, that intersections come at a fixed spacing, and that gaps widen next to them. The
 * car tests check prices, saved cash and unlock flags, the new-car badge, and that a locked car
 * cannot be selected. The continue test covers where the car is put back after a loss, that each
 * new run gets its continue again, and that the continue depends on a rewarded ad being available
 * or ads having been removed.
 */
using System.Collections.Generic;
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class GameControllerRuleTests
{
	[Fact]
	public void roadPlacesAnIntersectionAfterEachRunAndRecyclesTheOldestPieceWithItsAttachments()
	{
		GameController gc = Play.StartGame();
		gc.minObstacleChanceModifer = gc.maxObstacleChanceModifier = 0f; // no skip: each plain section asks for a set
		gc.minIntersectionDifference = 3;
		gc.maxIntersectionDifference = 4; // exclusive: every later run is 3 sections
		Play.Run("frames 3");
		// Sections and intersections share one pool here; the loop tracks all of them by their z
		// position.
		Section[] pieces = gc.sections.Concat(gc.intersections).ToArray();
		var kinds = new List<bool>();
		var gaps = new List<float>();
		int withSet = 0, withCash = 0;
		for (int i = 0; i < 60; i++)
		{
			float z = gc.currentZ;
			// The active piece with the lowest z is the one addSection is expected to recycle.
			Section oldest = pieces.Where(p => p.gameObject.activeSelf).OrderBy(p => p.transform.position.z).First();
			ObstacleSection set = oldest.attachedObstacleSection;
			CashController cash = oldest.attachedCash;
			gc.addSection();
			// The new piece sits at the z that currentZ held before the call, so currentZ marks
			// where the next piece goes.
			Section placed = pieces.Single(p => p.gameObject.activeSelf && p.transform.position.z == z);
			kinds.Add(placed.isIntersection);
			// The gap is how far currentZ advanced: 20 between plain sections and 30 next to an
			// intersection, as checked after the loop.
			gaps.Add(gc.currentZ - z);
			if (placed.attachedObstacleSection != null) withSet++;
			if (placed.attachedCash != null) withCash++;
			Assert.False(oldest.gameObject.activeSelf);
			Assert.Null(oldest.attachedObstacleSection);
			Assert.Null(oldest.attachedCash);
			if (set != null) Assert.False(set.gameObject.activeSelf);
			if (cash != null) Assert.False(cash.gameObject.activeSelf);
			// The active count stays at startSections, because one piece is taken from the back
			// for each one added.
			Assert.Equal(gc.startSections, pieces.Count(p => p.gameObject.activeSelf));
			foreach (ObstacleSection o in gc.obstacleSections.Where(o => o.gameObject.activeSelf))
				Assert.Contains(pieces, p => p.gameObject.activeSelf && p.attachedObstacleSection == o && !p.isIntersection);
		}
		// Sets and cash came back to their pools: more were placed than each pool holds.
		Assert.True(withSet > 2 * gc.obstacleSections.Length, "obstacle sets placed: " + withSet);
		Assert.True(withCash > gc.startSections, "cash placed: " + withCash);
		int[] at = Enumerable.Range(0, kinds.Count).Where(i => kinds[i]).ToArray();
		Assert.True(at.Length > 5);
		// With the difference range [3, 4), exactly 3 plain sections lie between intersections;
		// for example, intersections at indices 3 and 7 give 7 - 3 - 1 = 3.
		for (int i = 1; i < at.Length; i++) Assert.Equal(3, at[i] - at[i - 1] - 1);
		// The wider gap on both sides of an intersection.
		for (int i = 0; i + 1 < kinds.Count; i++) Assert.Equal(kinds[i] || kinds[i + 1] ? 30f : 20f, gaps[i]);
	}

	[Fact]
	public void unlockCarTakesThePriceSelectNewCarIgnoresALockedCarAndTheNewCarFlagFollowsCash()
	{
		GameController gc = Play.StartGame();
		// Sets cash, then lets resetGame(true) recompute newCarAvailable, which turns true once
		// cash reaches the cheapest locked car's price.
		bool flagWith(int cash)
		{
			gc.playerCash = cash;
			gc.resetGame(true);
			return gc.newCarAvailable;
		}
		Assert.False(flagWith(499)); // prices 0, 500, 1500
		Assert.True(flagWith(600));
		// Buying car 1 for 500 out of 600 leaves 100, which must be saved, shown, and counted once
		// toward the Collector challenge.
		gc.unlockCar(1);
		Assert.Equal(100, gc.playerCash);
		Assert.Equal(100, PlayerPrefs.GetInt("player_cash"));
		Assert.Equal(1, PlayerPrefs.GetInt("player_car_unlocked_1"));
		Assert.True(gc.carsUnlocked[1]);
		Assert.Equal("100", gc.cashText.text);
		Assert.Equal(1, gc.achievementsManager.playerData.data[(int)ChallengeType.Collector].currentProgress);
		// With car 1 owned, the cheapest locked price is 1500, so 1499 clears the flag and 1500
		// sets it.
		Assert.False(flagWith(1499));
		Assert.True(flagWith(1500));

		// Car 2 is still locked, so selecting it changes nothing: car 0 stays active, saved and
		// visible.
		gc.selectNewCar(2);
		Assert.Equal(0, gc.selectedCar);
		Assert.Same(gc.playerCars[0], gc.activeCar);
		Assert.Equal(0, PlayerPrefs.GetInt("player_car"));
		Assert.True(Play.Find("Car0").activeSelf);
		Assert.False(Play.Find("Car2").activeSelf);
		// Selecting an owned car switches the saved choice, the active car, the camera's target
		// and which car object is shown.
		gc.selectNewCar(1);
		Assert.Equal(1, PlayerPrefs.GetInt("player_car"));
		Assert.Same(gc.playerCars[1], gc.activeCar);
		Assert.Same(gc.playerCars[1], gc.cameraController.activeCar);
		Assert.Equal(new[] { false, true, false }, new[] { "Car0", "Car1", "Car2" }.Select(n => Play.Find(n).activeSelf));
	}

	[Fact]
	public void scoreIsScaledDistancePlusPoints()
	{
		GameController gc = Play.StartGame();
		// The car is placed 56.5 along the road by hand, and the score text is read only after a
		// few frames have run.
		gc.activeCar.transform.position = new Vector3(0f, 0.5f, 56.5f);
		gc.addPoint();
		gc.addPoint();
		Play.Run("frames 3");
		Assert.Equal("13", gc.scoreText.text); // floor((56.5 + 1) * 0.2) + 2
	}

	[Fact]
	public void continueComesBackEachRunOnlyWithARewardedAdOrAdsRemovedAndTheRestartSkipsANearIntersection()
	{
		GameController gc = Play.StartGame();
		gc.minObstacleChanceModifer = gc.maxObstacleChanceModifier = 0f;
		gc.resetGame(true); // the start road again, every plain section with an obstacle set while the pool lasts
		Assert.Equal(gc.obstacleSections.Length, gc.obstacleSections.Count(o => o.gameObject.activeSelf));
		Play.Run("click GameController hidePreGamePanel");
		// The cop bar is disabled so it cannot end the run while the test waits out frames.
		gc.copProgress.enabled = false;
		GameObject panel = gc.continuePanelController.gameObject;
		Transform car = gc.activeCar.transform;

		// Lost 5 units before the first intersection (z 60): back 0.8 spacing past it, obstacle sets cleared.
		car.position = new Vector3(2f, 0.5f, 55f);
		gc.onLose();
		Assert.True(panel.activeSelf);
		gc.onLose(); // already lost: ignored
		Assert.Equal(GameStatus.Lost, gc.gameStatus);
		// Lost at z 55, within reach of the intersection at 60, so the car comes back at 60 + 0.8
		// × 30 = 84, with 30 being the spacing next to an intersection, and centred at x 0.
		gc.continuePanelController.onCompleteWatchAd();
		Assert.Equal(GameStatus.InPlay, gc.gameStatus);
		Assert.Equal(new Vector3(0f, 0.5f, 84f), car.position);
		// Every obstacle set is switched off so the car does not restart inside one.
		Assert.All(gc.obstacleSections, o => Assert.False(o.gameObject.activeSelf));
		Play.Run("frames 20");
		Assert.False(panel.activeSelf);

		// A new run has its continue again; far from an intersection the car comes back where it was lost.
		gc.resetGame(true);
		car.position = new Vector3(0f, 0.5f, 20f);
		gc.onLose();
		Assert.True(panel.activeSelf);
		gc.continuePanelController.onCompleteWatchAd();
		Assert.Equal(20f, car.position.z);
		Play.Run("frames 20");

		// No network has a rewarded ad: no continue, unless ads were removed.
		Advertisement.ready = false;
		Chartboost.setAutoCacheAds(false);
		Play.Find("AdMediator").SendMessage("onAppLovinEventReceived", "LOADREWARDEDFAILED");
		// With Unity Ads unready, Chartboost not caching and AppLovin's rewarded load failed, no
		// network offers a rewarded ad.
		Assert.False(gc.adMediator.adAvailable(true));
		gc.resetGame(true);
		gc.onLose();
		Assert.False(panel.activeSelf);
		// The status is forced back to InPlay because onLose ignores a call while the run is
		// already lost.
		gc.gameStatus = GameStatus.InPlay;
		gc.iapHandler.removeAdsPurchased = true;
		gc.onLose();
		Assert.True(panel.activeSelf);
	}
}
