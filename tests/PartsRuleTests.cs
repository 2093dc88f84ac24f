/*
 * Tests single game parts directly on a started game. These parts are the cop progress bar, the
 * audio manager, the graphics presets, the player car's steering and collision tags, drag input,
 * and the car shop's refusal of a purchase. Most tests call the part's methods themselves and read
 * back fields, saved prefs and audio state. The car and input tests also send typed collide,
 * enter, exit, press and move commands through Play.Run. The car test ends in the tutorial scene,
 * where a crash resets the car at once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

public class PartsRuleTests
{
	[Fact]
	public void copBarLightsAboveTheShowTimeVoiceOncePerRunLoseAtOneAndSubtractStopsAtZero()
	{
		GameController gc = Play.StartGame();
		ProgressBarCopCar bar = gc.copProgress; // disabled until a run starts: only these calls move it
		GameObject lights = bar.policeLights.gameObject;
		AudioSource voice = AudioManager.instance.policeAudioManager.player;
		bar.setNewProgress(0.4f);
		Assert.False(voice.isPlaying);
		bar.setNewProgress(0.7f); // the show time itself: still dark; past half: the police voice
		Assert.False(lights.activeSelf);
		Assert.True(voice.isPlaying);
		voice.Stop();
		// Past the show time, the lights come on, and the police voice does not play a second time
		// in the same run.
		bar.setNewProgress(0.75f);
		Assert.True(lights.activeSelf);
		Assert.False(voice.isPlaying);
		bar.setNewProgress(0.85f);
		// At 0.85, the overlay alpha is 0.5 and the siren volume equals the progress.
		Assert.Equal(0.5f, bar.policeLights.overlay.color.a, 3);
		Assert.Equal(0.85f, bar.sirenAudioSource.volume);
		// Dropping back below the show time switches the lights off again.
		bar.setNewProgress(0.6f);
		Assert.False(lights.activeSelf);
		// A new run would allow the voice again, but with sound off it stays silent.
		gc.resetGame(true);
		AudioManager.instance.setSoundEnabled(false);
		bar.setNewProgress(0.6f);
		Assert.False(voice.isPlaying);

		// subtractProgress lowers delta and clamps it at 0: 0.3 - 0.1 = 0.2, then 0.2 - 0.5 would
		// be -0.3, which becomes 0.
		bar.delta = 0.3f;
		bar.subtractProgress(0.1f);
		Assert.Equal(0.2f, bar.delta, 5);
		bar.subtractProgress(0.5f);
		Assert.Equal(0f, bar.delta);

		// Full progress ends the run and counts one Police challenge catch.
		bar.setNewProgress(1f);
		Assert.Equal(GameStatus.Lost, gc.gameStatus);
		Assert.Equal(1, gc.achievementsManager.playerData.data[(int)ChallengeType.Police].currentProgress);
	}

	[Fact]
	public void audioTakesSourcesInTurnKeepsTheSirenMutedWhileSoundIsOffAndPlaysTheNextTrack()
	{
		Play.StartGame();
		AudioManager am = AudioManager.instance;
		string[] clips() => am.players.Select(p => p.clip?.name).ToArray();
		Assert.Equal(new string[3], clips());
		foreach (MainAudioType t in new[] { MainAudioType.CashCollect, MainAudioType.PointAdd, MainAudioType.Alarm, MainAudioType.PointAdd })
			am.playAudioType(t);
		Assert.Equal(new[] { "PointAdd", "PointAdd", "Alarm" }, clips());

		am.setSoundEnabled(false);
		Assert.Equal(0, PlayerPrefs.GetInt("sound_enabled"));
		// With sound off, unmuting the siren is refused, and new effects claim no source.
		am.muteSiren(false);
		Assert.True(am.sirenAudioSource.mute);
		am.playAudioType(MainAudioType.CashCollect);
		Assert.Equal(new[] { "PointAdd", "PointAdd", "Alarm" }, clips());
		// With sound back on, muting and then unmuting the siren works again.
		am.setSoundEnabled(true);
		am.muteSiren(true);
		am.muteSiren(false);
		Assert.False(am.sirenAudioSource.mute);

		AudioSource music = am.backgroundAudioPlayer;
		Assert.Equal("ChaseTheme", music.clip.name);
		am.setMusicEnabled(false);
		Assert.Equal(0, PlayerPrefs.GetInt("music_enabled"));
		Play.Run("frames 3");
		Assert.False(music.isPlaying);
		// Turning music back on starts the next track: ChaseTheme, then HighwayTheme, then
		// MenuTheme.
		am.setMusicEnabled(true);
		Play.Run("frames 3");
		Assert.True(music.isPlaying);
		Assert.Equal("HighwayTheme", music.clip.name);
		am.setMusicEnabled(false);
		am.setMusicEnabled(true);
		Play.Run("frames 3");
		Assert.Equal("MenuTheme", music.clip.name);
	}

	[Fact]
	public void graphicsPresetsSetShadowsAndFrameRateAndAnUnknownValueIsOnlySaved()
	{
		Play.StartGame();
		Light light = Play.Get<GraphicsSettingsHandler>().mainLight;
		(LightShadows, LightShadowResolution, int) now() => (light.shadows, light.shadowResolution, Application.targetFrameRate);
		var presets = new[]
		{
			(LightShadows.None, LightShadowResolution.Low, 30), (LightShadows.Hard, LightShadowResolution.Low, 45),
			(LightShadows.Soft, LightShadowResolution.FromQualitySettings, 60), (LightShadows.Soft, LightShadowResolution.High, 60),
		};
		string[] names = { "Low", "Medium", "High", "Ultra" };
		// Presets are applied out of order, so each result must come from the index itself and not
		// from the one before it.
		foreach (int i in new[] { 0, 3, 2, 1 })
		{
			string output = Play.Run("click GraphicsSettingsHandler setNewGraphicsSetting " + i);
			Assert.Equal(presets[i], now());
			Assert.Equal(i, PlayerPrefs.GetInt("graphics_setting"));
			Assert.Contains("new_graphics_setting", output);
			Assert.Contains(names[i], output);
		}
		// An unknown index 7 is saved, but the light and frame rate keep the last applied preset,
		// Medium.
		Play.Run("click GraphicsSettingsHandler setNewGraphicsSetting 7");
		Assert.Equal(presets[1], now());
		Assert.Equal(7, PlayerPrefs.GetInt("graphics_setting"));
	}

	[Fact]
	public void playerCarSteersFromTheSavedHeadingIgnoresInputWhileLockedAndEachTagHasItsOutcome()
	{
		GameController gc = Play.StartGame();
		PlayerCar car = gc.activeCar;
		Transform t = car.transform;
		// Normalises the heading into [0, 360), so negative or wrapped angles compare cleanly.
		float heading() => ((t.localEulerAngles.y % 360f) + 360f) % 360f;
		t.localEulerAngles = new Vector3(0f, 30f, 0f);
		car.savePosition();
		car.setNewSpeed(0.5f); // 6 + 0.5 * (20 - 6)
		// The angle is added to the saved heading: 30 + 375 = 405, read as 45; later, 30 + 300 =
		// 330.
		car.setNewAngle(375f, 0f, 0.5f);
		Assert.Equal(45f, heading(), 3);
		// A speed of 13 along a 45-degree heading gives 13 × sin 45° = 13 × cos 45° ≈ 9.192 on
		// both x and z.
		Assert.Equal(9.192f, car.rigidBody.velocity.x, 3);
		Assert.Equal(9.192f, car.rigidBody.velocity.z, 3);
		car.setNewAngle(300f, 0f, 0.5f);
		Assert.Equal(330f, heading(), 3);
		car.locked = true;
		Vector3 v = car.rigidBody.velocity;
		// While locked, saving, steering, speed and launch all leave the car as it was, kinematic
		// and still.
		car.savePosition();
		car.setNewAngle(450f, 0f, 1f);
		car.setNewSpeed(1f);
		car.launch();
		Assert.Equal(330f, heading(), 3);
		Assert.Equal(v, car.rigidBody.velocity);
		Assert.True(car.rigidBody.isKinematic);
		car.locked = false;
		car.setNewAngle(360f, 0f, 0.5f); // the heading saved before the lock
		Assert.Equal(30f, heading(), 3);

		gc.resetGame(true);
		int count(ChallengeType c) => gc.achievementsManager.playerData.data[(int)c].currentProgress;
		// The obstacle groups are switched on so the collide and exit commands below have targets.
		Play.Find("Obstacles1").SetActive(true);
		Play.Find("Obstacles2").SetActive(true);
		// Leaving a cone's trigger does not count as a jump; entering and leaving the ramp does.
		Play.Run("exit PlayerCar0 Section0Cone");
		Assert.Equal(0, count(ChallengeType.Jump));
		Play.Run("enter PlayerCar0 Ramp", "exit PlayerCar0 Ramp");
		Assert.Equal(1, count(ChallengeType.Jump));
		Assert.False(car.locked);
		// A close call moves the effect to the given point, plays it, counts one Traffic
		// challenge, and does not end the run.
		car.onCloseCall(new Vector3(3f, 5f, 7f));
		Assert.Equal(new Vector3(3f, 5f, 7f), car.closeCallEffect.transform.position);
		Assert.True(car.closeCallEffect.isPlaying);
		Assert.Equal(1, count(ChallengeType.Traffic));
		Assert.Equal(GameStatus.InPlay, gc.gameStatus);

		// Hitting the bug crashes and locks the car, ends the run, and counts one Bug challenge.
		Assert.Contains("Crash", Play.Run("enter PlayerCar0 Bug"));
		Assert.True(car.locked);
		Assert.Equal(GameStatus.Lost, gc.gameStatus);
		Assert.Equal(1, count(ChallengeType.Bug));
		Assert.DoesNotContain("Lost", Play.Run("collide PlayerCar0 Bug", "collide PlayerCar0 Section0Cone")); // locked
		Assert.Equal(1, count(ChallengeType.Bug));
		// After a continue unlocks the car, a cone crash ends the run again without adding to the
		// Bug count.
		gc.continuePanelController.onCompleteWatchAd();
		Assert.Contains("Crash", Play.Run("collide PlayerCar0 Section0Cone"));
		Assert.Equal(GameStatus.Lost, gc.gameStatus);
		Assert.Equal(1, count(ChallengeType.Bug));

		// In the tutorial a crash starts over at once.
		Play.Start("tutorial");
		car = Play.Get<PlayerCar>();
		// The car is moved and made dynamic so the crash visibly resets position and physics.
		car.transform.position = new Vector3(2f, 0.5f, 30f);
		car.rigidBody.isKinematic = false;
		Play.Run("collide PlayerCar0 Section0Cone");
		Assert.Equal(new Vector3(0f, 0.5f, 0f), car.transform.position);
		Assert.False(car.locked);
		Assert.True(car.rigidBody.isKinematic);
	}

	[Fact]
	public void shortDragsDoNotSteerUpwardDragsSetSpeedOnlyAndAPressOverTheUILaunchesOnTheFirstMove()
	{
		foreach (string scene in new[] { "game", "tutorial" })
		{
			Play.Start(scene);
			PlayerCar car = Play.Get<PlayerCar>();
			if (scene == "game")
			{
				Play.Run("click HowToPlayPanelController hide", "frames 20", "press 216 1536", "move 216 1530"); // on the cars button
				Assert.True(car.rigidBody.isKinematic);
				// Once the move leaves the button, the car launches.
				Play.Run("move 216 1400");
				Assert.False(car.rigidBody.isKinematic);
				Play.Run("release");
			}
			// Pressing on open road launches the car in both scenes.
			Play.Run("press 540 600");
			Assert.False(car.rigidBody.isKinematic);
			Vector3 v = car.rigidBody.velocity;
			Play.Run("move 559 600"); // 19 px: steering needs more than twice minDistance (10)
			Assert.Equal(0f, car.transform.localEulerAngles.y);
			Assert.Equal(v, car.rigidBody.velocity);
			Play.Run("move 600 700"); // up and right: no turn; speed from t = (116.6 - 10) / 300
			Assert.Equal(0f, car.transform.localEulerAngles.y);
			Assert.Equal(0f, car.rigidBody.velocity.x, 3);
			// From (540, 600) to (600, 700) is √13600 ≈ 116.6 px, so t ≈ 0.355 and the speed is 6
			// + 0.355 × 14 ≈ 10.98, all along z since the car does not turn.
			Assert.Equal(10.976f, car.rigidBody.velocity.z, 2);
		}
	}

	[Fact]
	public void carShopRefusesAPurchaseWithoutTheCashAndCellsShowTheirState()
	{
		GameController gc = Play.StartGame();
		CarSelectionPanelController shop = Play.Get<CarSelectionPanelController>();
		gc.playerCash = 499;
		Play.Run("click CarSelectionPanelController show");
		SelectCarCell owned = shop.carCells[0], locked = shop.carCells[1];
		// Reads which parts of a cell are shown: cost, select button, plain name, selected name,
		// and the two selected backgrounds.
		bool[] state(SelectCarCell c) => new[] { c.costObj.activeSelf, c.selectButton.activeSelf, c.nameText.gameObject.activeSelf,
			c.nameTextSelected.gameObject.activeSelf, c.mainSelectedBackground.activeSelf, c.detailSelectedBackground.activeSelf };
		Assert.Equal("SELECT", owned.selectButtonText.text);
		Assert.Equal(new[] { false, false, false, true, true, true }, state(owned));
		Assert.Equal("PURCHASE", locked.selectButtonText.text);
		Assert.Equal(new[] { true, true, true, false, false, false }, state(locked));
		Assert.Equal("$500", locked.costText.text);
		// The confirm text wraps the car's name in a white colour tag before the price.
		Assert.Equal("<color=#ffffffff>Purchase\nMUSCLE\nFor</color>\n$500", locked.costTextConfirm.text);

		Play.Run("click CarSelectionPanelController selectCar 1");
		// Selecting a locked car first opens its purchase confirmation.
		Assert.Equal("ConfirmPurchaseShow", shop.cardAnimators[1].currentState);
		Play.Run("click CarSelectionPanelController onPurchaseConfirmed 1");
		// Confirming without enough cash plays the cancel animation and changes nothing: the cash,
		// unlock flag, selected car, cell state and Collector count all stay as they were, and the
		// shop stays open.
		Assert.Equal("ConfirmPurchaseHideCancel", shop.cardAnimators[1].currentState);
		Assert.Equal(499, gc.playerCash);
		Assert.Equal("499", shop.cashAmountText.text);
		Assert.False(gc.carsUnlocked[1]);
		Assert.Equal(0, PlayerPrefs.GetInt("player_car_unlocked_1"));
		Assert.Equal(0, gc.selectedCar);
		Assert.Equal("PURCHASE", locked.selectButtonText.text);
		Assert.Equal(new[] { true, true, true, false, false, false }, state(locked));
		Assert.Equal(0, gc.achievementsManager.playerData.data[(int)ChallengeType.Collector].currentProgress);
		Assert.True(shop.gameObject.activeSelf);
	}
}
