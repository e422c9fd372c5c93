/*
 * Runs a short startup sequence over the first frames after Start. On the first Update it
 * instantiates the MusicSource prefab from Resources and parents it under the Main object. It
 * skips the next frame, then on the third frame it broadcasts the loadgame message.
 */
using UnityEngine;


using Facebook.Unity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.SocialPlatforms;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using System.Diagnostics;
using UnityEngine.Purchasing;
using Debug = UnityEngine.Debug;
using VELMENIX.Util;

public class AssetLoader : MonoBehaviour
{
	int state ;

	void Start()
	{
		state = 0;
	}
	void OnDestroy()
	{

	}

	void Update()
	{
		switch(state)
		{
		case 0:
			loadPrefab("MusicSource",true);
			break;
		case 1:
			break;
		case 2:
			GameMessenger.Broadcast(GameMessageType.loadgame);
			break;
		}
		// state keeps counting past 2, so each case runs exactly once and later frames do nothing.
		++state;
	}

	void loadMusic(string pName)
	{
		AudioClip lAudioClip = Resources.Load(pName) as AudioClip ;
	}

	/// <summary>
	/// When pPersist is false, the instance is destroyed and the reference returned points to a
	/// destroyed object.
	/// </summary>
	GameObject loadPrefab(string pName , bool pPersist)
	{
		GameObject lObj = Instantiate(Resources.Load (pName)) as GameObject ;

		if(pPersist)
		{
			lObj.name = pName ;
			lObj.transform.parent = FindObjectOfType<Main>().transform ;
		}
		else
		{
			Destroy(lObj) ;
		}
		return lObj;
	}

}
