using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AchievementRuleTests
{
	/// <summary>
	/// start launches the game scene through Play.Start and returns its AchievementsManager. With
	/// keepPrefs set, the saved prefs are kept, so a second start can read back what the first one
	/// wrote.
	/// </summary>
	static AchievementsManager start(bool keepPrefs = false)
	{
		Play.Start("game", keepPrefs: keepPrefs);
		return Play.Get<AchievementsManager>();
	}

	/// <summary>
	/// Progress records are indexed by the ChallengeType's integer value, so the enum order must
	/// match the order of playerData.data.
	/// </summary>
	static ChallengeProgressJSON data(AchievementsManager am, ChallengeType t) => am.playerData.data[(int)t];

	// Shows the queued popups one after another (each Show state lasts 1.5 s, then chains the next): title | text | reward.
	static List<string> popups(AchievementsManager am)
	{
		AchievementShowController popup = am.showController;
		var shown = new List<string>();
		am.showQueue();
		// The loop ends when the popup object goes inactive, or after 10 entries if it never does.
		// After each read, 91 frames are run so the current Show state can end and the next queued
		// popup appear.
		for (int i = 0; popup.gameObject.activeSelf && i < 10; i++)
		{
			shown.Add(popup.achievementTitleText.text + " | " + popup.achievementDescriptionText.text + " | " + popup.rewardAmountText.text);
			Engine.Frames(91);
		}
		return shown;
	}

	[Fact]
	public void latchedTypesCountOncePerRunStagesAdvanceAndTheRewardStaysAtTheLastEntry()
	{
		AchievementsManager am = start();
		// With two rewards, level 1 pays 50 and every later level pays 100, the last entry.
		am.levelRewards = new[] { 50, 100 };
		// Each of these types is latched: two calls in one run add only 1 to its progress.
		foreach (ChallengeType t in new[] { ChallengeType.Jump, ChallengeType.Traffic, ChallengeType.Bug })
		{
			am.incrementChallenge(t);
			am.incrementChallenge(t);
			Assert.Equal(1, data(am, t).currentProgress);
		}
		// Clearing the latches lets the next Jump call count again, taking its progress from 1 to
		// 2.
		am.resetLockedValues();
		am.incrementChallenge(ChallengeType.Jump);
		Assert.Equal(2, data(am, ChallengeType.Jump).currentProgress);

		// Police (stages 1, 5, 10) has no latch; the 11th call is past the last stage and changes nothing.
		for (int i = 0; i < 11; i++) am.incrementChallenge(ChallengeType.Police);
		Assert.Equal((2, 10), (data(am, ChallengeType.Police).currentLevel, data(am, ChallengeType.Police).currentProgress));
		Assert.Equal(new[]
		{
			"Airtime - LEVEL 1 | Runs with a jump: 1 | +50",
			"Exterminator - LEVEL 1 | Bugs squashed: 1 | +50",
			"Most Wanted - LEVEL 1 | Police catches: 1 | +50",
			"Most Wanted - LEVEL 2 | Police catches: 5 | +100",
			"Most Wanted - LEVEL 3 | Police catches: 10 | +100",
		}, popups(am));
		// The cash comes only from the five popups: 50 + 50 + 50 + 100 + 100 = 350. Close Calls
		// gives no popup, because one call stays under its first stage of 5. The same total is
		// also stored under player_cash.
		Assert.Equal(350, GameController.instance.playerCash);
		Assert.Equal(350, PlayerPrefs.GetInt("player_cash"));
	}

	[Fact]
	public void firstStartSavesZeroedDataCheckScoreAwardsEveryLevelPassedAndALaterStartReadsItBack()
	{
		AchievementsManager am = start();
		// The first start has already saved one zeroed record for each entry in am.challenges.
		AllChallengeDataJSON saved = JsonUtility.FromJson<AllChallengeDataJSON>(PlayerPrefs.GetString("player_challenges"));
		Assert.Equal(am.challenges.Length, saved.data.Length);
		Assert.All(saved.data, d => Assert.Equal((0, 0), (d.currentLevel, d.currentProgress)));

		am.checkScore(100); // stages 25, 50, 100, 250: three levels in one call, the last one met exactly
		Assert.Equal(new[]
		{
			"High Scorer - LEVEL 1 | Reach a score of 25 | +50",
			"High Scorer - LEVEL 2 | Reach a score of 50 | +100",
			"High Scorer - LEVEL 3 | Reach a score of 100 | +250",
		}, popups(am));
		// (3, 100) means three levels were gained in one call, and the progress holds the score
		// passed in.
		Assert.Equal((3, 100), (data(am, ChallengeType.Score).currentLevel, data(am, ChallengeType.Score).currentProgress));
		am.checkScore(200);
		// A score of 200 is still under the 250 stage, so nothing is queued.
		Assert.Empty(popups(am));
		am.checkScore(300); // past the last stage: its level is awarded once
		Assert.Equal(new[] { "High Scorer - LEVEL 4 | Reach a score of 250 | +250" }, popups(am));
		am.checkScore(400);
		// Once the level is past the last stage, higher scores award nothing more.
		Assert.Empty(popups(am));
		// Collector is raised once before the restart, so the reload is checked for a count type
		// as well as for Score.
		am.incrementChallenge(ChallengeType.Collector);

		// The second start keeps the prefs, so it must rebuild its data from the saved
		// player_challenges string.
		am = start(keepPrefs: true);
		Assert.Equal(4, data(am, ChallengeType.Score).currentLevel);
		Assert.Equal((1, 1), (data(am, ChallengeType.Collector).currentLevel, data(am, ChallengeType.Collector).currentProgress));
	}

	[Fact]
	public void challengeRowShowsSuccessOnlyOnTheLastStageAtTheTargetAndColoursByHalf()
	{
		AchievementsManager am = start();
		// Inactive cells are included, and the array is indexed by ChallengeType. This relies on
		// FindObjectsOfType giving the cells in that order.
		ChallengeCell cell = Object.FindObjectsOfType<ChallengeCell>(true)[(int)ChallengeType.Traffic]; // stages 5, 20, 50
		string row(int level, int progress)
		{
			// row overwrites the Traffic record and redraws only that cell, then reads its
			// progress text.
			am.playerData.data[(int)ChallengeType.Traffic] = new ChallengeProgressJSON { currentLevel = level, currentProgress = progress };
			am.panelController.updateCell((int)ChallengeType.Traffic);
			return cell.progressText.text;
		}
		void colour(float r, float g, float b)
		{
			Color c = cell.progressFillImage.color;
			Assert.Equal((r, g, b), (System.MathF.Round(c.r, 3), System.MathF.Round(c.g, 3), System.MathF.Round(c.b, 3)));
		}
		// The success text appears only at level 2, the last stage, with progress exactly 50.
		// Above the target (51/50), and at the target of an earlier stage (5/5 at level 0), plain
		// counts are shown.
		Assert.Equal("SUCCESS YOU DA BEST", row(2, 50));
		Assert.Equal("51/50", row(2, 51));
		Assert.Equal("5/5", row(0, 5));
		Assert.Equal("5/20", row(1, 5));
		Assert.Equal("Close Calls - LEVEL 2", cell.titleText.text);
		Assert.Equal("Runs with a close call: 20", cell.descriptionText.text);
		// The width is checked for 5/20, the fraction 0.25 that the colour check below also uses.
		Assert.Equal(150f, cell.progressFill.sizeDelta.x, 3);
		colour(1f, 0.55f, 0.2f); // 0.25: half way from start to mid colour
		// 15/20 gives the fraction 0.75 for the second colour check.
		row(1, 15);
		colour(0.65f, 0.9f, 0.25f); // 0.75: half way from mid to end colour
	}
}
