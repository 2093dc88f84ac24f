using UnityEngine;

/// <summary>
/// Signs the player in to the platform's game service and reports new high scores to its leaderboard.
/// </summary>
public class LeaderboardController : MonoBehaviour
{
	public string leaderboardId = "YOUR_LEADERBOARD_ID";

	void Start()
	{
		Social.localUser.Authenticate(onAuthenticated);
	}

	void onAuthenticated(bool success)
	{
		Debug.Log(success ? "Leaderboard sign-in succeeded" : "Leaderboard sign-in failed");
	}

	public void reportHighScore(int score)
	{
		Social.ReportScore(score, leaderboardId, success =>
		{
			Debug.Log("High score " + score.ToString() + (success ? " reported" : " not reported"));
		});
	}
}
