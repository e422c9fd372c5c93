/*
 * Thin wrapper over Unity's Social API and PlayGamesPlatform for achievements and leaderboards,
 * reached through GooglePlayServicesHandler.Achievements. Calls that report progress or scores do
 * nothing unless a local user is authenticated, and their success results are discarded.
 * GetLeaderboardDescriptions chains two asynchronous loads, first scores and then user profiles.
 * It fills one sLeaderboardUserInfo array and tags each entry with a counter that rises on every
 * score load.
 */
using System;
using GooglePlayGames;
using UnityEngine;

using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GooglePlayServicesAchievements
{
    /// <summary>
    /// Rises by one on each completed score load; getLeaderboardKey exposes it so callers can tell
    /// which load produced a set of rows.
    /// </summary>
    private int key;


    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
        Debug.Log("ShowAchievements");
    }

	public void UnlockingAchievement(String id)
	{
        if (Social.Active.localUser.authenticated)
        {
            // A progress of 100 means a full unlock.
            Social.ReportProgress(id, 100f, (bool success) => { });
        }
	}	


    public void IncrementAchievement(String id, int progress)
    {
        if (Social.Active.localUser.authenticated)
        {
            // Incremental achievements go through PlayGamesPlatform directly and add steps rather
            // than a percentage.
            PlayGamesPlatform.Instance.IncrementAchievement(id, progress, (bool success) => { });
        }
    }


    public void ShowAchievementsDescriptions(Action<IAchievementDescription[]> callback)
    {
        if (Social.Active.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.LoadAchievementDescriptions(descriptions =>
            {
                foreach (IAchievementDescription ach in descriptions)
                {
                    Debug.Log("achievement[id= " + ach.id + " ,title= " + ach.title);
                }

                if (callback != null) { callback(descriptions); }
            });

        }

    }
    /// <summary>
    /// Unlike the other calls, this one has no sign-in check.
    /// </summary>
    public Achievement getAchievement(string pId)
    {
        Achievement ach = PlayGamesPlatform.Instance.GetAchievement(pId);

        return (ach);
    }

    public void ReportScore(long score, string id) {
        if (Social.Active.localUser.authenticated)
        {
            Social.ReportScore(score, id, (bool success) => { });
        }
    }

    public void ShowLeaderboard() {
        Social.ShowLeaderboardUI();
    }



    public void GetLeaderboardDescriptions(string pLeaderboardId,int pRowCount, Action<sLeaderboardUserInfo[]> callback){
        // With no internet connection or no signed-in user, nothing is loaded and the callback is
        // never called.
        if (Configuration.Instance.GetInternetConnectionAvailable())
        {
            if (Social.Active.localUser.authenticated)
            {
                Debug.Log("showLeaderboardDescriptions");

                // usersIds is later cut down to the number of scores returned, but usersInfo keeps
                // pRowCount entries; for example, 10 rows with 4 scores leaves 6 trailing entries
                // at their default values.
                string[] usersIds = new string[pRowCount];
                sLeaderboardUserInfo[] usersInfo = new sLeaderboardUserInfo[pRowCount];
                // One index is shared by both callbacks and reset to 0 before LoadUsers, so names
                // and images fill the same slots as the scores, matched by position in the order
                // the users come back.
                int i = 0;
                PlayGamesPlatform.Instance.LoadScores(
                     pLeaderboardId,
                     LeaderboardStart.PlayerCentered,
                     pRowCount,
                     LeaderboardCollection.Public,
                     LeaderboardTimeSpan.AllTime,
                    (data) =>
                    {
                        key++;
                        Debug.Log("LoadScores: " + data.Scores.Length);
                        foreach (var score in data.Scores)
                        {
                            usersIds[i] = score.userID;
                            usersInfo[i].points = score.value;
                            usersInfo[i].rank = score.rank;
                            usersInfo[i].key = key;
                            i++;
                        }
                        Array.Resize(ref usersIds, i);
                        i = 0;

                        PlayGamesPlatform.Instance.LoadUsers(usersIds, (usersData) =>
                        {
                            Debug.Log("LoadUsers");
                            foreach (var userData in usersData)
                            {
                                usersInfo[i].name = userData.userName;
                                usersInfo[i].image = userData.image;
                                i++;
                            }
                            if (callback != null)
                            {
                                callback(usersInfo);
                            }
                        });

                    });
            }
        }
        else
        {
        }
    }

    public int getLeaderboardKey() {
        return (key);
    }
}
