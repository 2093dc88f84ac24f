/*
 * Checks the ad rotation and paid ad removal through the running game scene. The first test plays
 * ads one after another. Rewarded and plain ads share one turn order over Unity Ads, Chartboost
 * and AppLovin. A network with nothing ready hands its turn to the first ready one. Each network's
 * reported outcome either sets the run back to InPlay, ends it as Lost, or leaves the status
 * alone. The second test approves a purchase, then checks the settings overlay, that no ad plays
 * between runs, and that a continue needs no ad.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class AdRuleTests
{
	[Fact]
	public void adTurnPassesOnUnreadyNetworkFallsThroughAndEachNetworksOutcomeContinuesOrEndsTheRun()
	{
		Play.Start("game");
		GameController gc = GameController.instance;
		AudioSource siren = AudioManager.instance.sirenAudioSource;
		GameObject listener = Play.Find("AdMediator");
		// LostMenu marks "nothing happened"; a continue sets InPlay, ending the run sets Lost.
		(string shown, GameStatus status) ad(bool rewarded)
		{
			gc.gameStatus = GameStatus.LostMenu;
			string output = Play.Run("click AdMediator playAd " + rewarded);
			// Keeps only the lines the ad stubs print containing ": show", joined by "; ", so one
			// string names the network and ad kind that played; an empty string means nothing was
			// shown.
			return (string.Join("; ", output.Split('\n').Where(l => l.Contains(": show")).Select(l => l.Trim())), gc.gameStatus);
		}
		// Sends a raw AppLovin event string straight to the mediator object, outside the turn
		// order, to see how that one event alone changes the status.
		GameStatus appLovin(string e)
		{
			gc.gameStatus = GameStatus.LostMenu;
			listener.SendMessage("onAppLovinEventReceived", e);
			return gc.gameStatus;
		}
		// Rewarded turns go Unity, Chartboost, AppLovin, and a completed rewarded ad continues the
		// run.
		Assert.Equal(("Unity Ads: show rewardedVideo", GameStatus.InPlay), ad(true));
		Assert.Equal(("Chartboost: show interstitial Rewarded", GameStatus.InPlay), ad(true));
		Assert.False(siren.mute);
		Assert.Equal(("AppLovin: show rewarded", GameStatus.InPlay), ad(true));
		Assert.False(siren.mute);
		// Plain ads continue the same rotation, which wraps back to Unity after AppLovin, and
		// never change the status.
		Assert.Equal(("Unity Ads: show", GameStatus.LostMenu), ad(false));
		Assert.Equal(("Chartboost: show interstitial Default", GameStatus.LostMenu), ad(false));
		Assert.False(siren.mute);
		Assert.Equal(("AppLovin: show interstitial", GameStatus.LostMenu), ad(false));
		Assert.False(siren.mute);

		// A skipped rewarded ad ends the run as Lost instead of continuing it.
		Advertisement.result = ShowResult.Skipped;
		Assert.Equal(("Unity Ads: show rewardedVideo", GameStatus.Lost), ad(true));
		Assert.Equal(GameStatus.LostMenu, appLovin("LOADREWARDEDFAILED"));
		Assert.Equal(("Chartboost: show interstitial Rewarded", GameStatus.InPlay), ad(true));
		// AppLovin's turn, but it has no rewarded ad: the first ready network (Unity) shows; a failed show changes nothing.
		Advertisement.result = ShowResult.Failed;
		Assert.Equal(("Unity Ads: show rewardedVideo", GameStatus.LostMenu), ad(true));
		// The next turn goes to Chartboost, so the rotation resumed after Unity, the network that
		// actually showed, rather than after AppLovin.
		Assert.Equal(GameStatus.LostMenu, appLovin("LOADEDREWARDED"));
		Assert.Equal(("Chartboost: show interstitial Rewarded", GameStatus.InPlay), ad(true));
		Assert.Equal(("AppLovin: show rewarded", GameStatus.InPlay), ad(true));
		// Closing a plain ad leaves the status alone, closing a rewarded one continues the run,
		// and each of the three failure events below ends it.
		Assert.Equal(GameStatus.LostMenu, appLovin("HIDDENINTER"));
		Assert.Equal(GameStatus.InPlay, appLovin("HIDDENREWARDED"));
		foreach (string e in new[] { "REWARDTIMEOUT", "USERCLOSEDEARLY", "REWARDREJECTED" })
			Assert.Equal(GameStatus.Lost, appLovin(e));
		Assert.False(siren.mute);
	}

	[Fact]
	public void paidRemoveAdsShowsTheOverlayStopsAdsBetweenRunsAndMakesTheContinueFree()
	{
		Play.Start("game");
		GameController gc = GameController.instance;
		SettingsPanelController settings = Play.Get<SettingsPanelController>();
		UnityPurchasing.approveNextPurchase = true;
		Play.Run("click SettingsPanelController onRemoveAdsPressed");
		Assert.True(gc.iapHandler.removeAdsPurchased);
		Assert.True(settings.noAdsPurchasedOverlay.activeSelf);
		Assert.False(settings.loadingPurchaseObject.activeSelf);
		Assert.True(settings.removeAdsTextObject.activeSelf);

		gc.adRate = -1f; // every roll would play an ad between runs
		Assert.DoesNotContain("Should Show Ad", Play.Run("click GameController resetGame false"));

		Play.Run("click HowToPlayPanelController hide", "click GameController hidePreGamePanel");
		gc.onLose();
		CountdownAnimationController panel = gc.continuePanelController;
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal("USE CONTINUE?", panel.titleText.text);
		Assert.True(panel.freeText.activeSelf);
		Assert.Same(panel.watchAdFreeSprite, panel.watchAdButtonImage.sprite);
		string output = Play.Run("frames 35", "click CountdownAnimationController onWatchAdPressed");
		Assert.DoesNotContain("Should Show Ad", output);
		Assert.Contains("Used Free Continue", output);
		Assert.Equal(GameStatus.InPlay, gc.gameStatus);
	}
}
