/*
 * A component that exposes authentication, achievement and score reporting, and achievement and
 * leaderboard display as public methods.
 */
using UnityEngine;

public class UnityGameCenter : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	void NullMe(bool success){}
	
	public void Authenticate() {
    }

    public void ReportAchievement(string achievementid) 
	{
    }

    public void ReportScore(string leaderboardid, long score)
    {
    }

    public void ShowAchievements()
    {
    }

    public void ShowLeaderboard()
    {
    }


}
