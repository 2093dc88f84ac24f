/// <summary>
/// The int value indexes AchievementsManager.challenges, so this order is the order of the scene's challenges.
/// </summary>
public enum ChallengeType
{
	Score,
	Police,
	Collector,
	Traffic,
	Jump,
	Bug
}
