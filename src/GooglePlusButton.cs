/*
 * A MonoBehaviour whose Start and OnDestroy are empty, so attaching it has no effect at run time.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.BasicApi.Multiplayer;

public class GooglePlusButton : MonoBehaviour {

	void Start () 
	{
	}
	void OnDestroy () 
	{
	}

}
