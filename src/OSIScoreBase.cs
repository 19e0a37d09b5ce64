/*
 * Contract for leaderboard and achievement services, inheriting event registration on construction
 * from OSIControllerBase.
 */
using UnityEngine;

public abstract class OSIScoreBase : OSIControllerBase
{
	public abstract void ShowLeaderboards();
	public abstract void ShowAchievements();
	public abstract void ResetAchievements();
	public abstract void SubmitAchievement(string id, float percent);
	public abstract void TryToConnect(bool force = false);
}
