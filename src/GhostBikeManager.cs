/*
 * Runs the ghost-bike side of a race: choosing recorded opponents, recording the player and
 * handing that recording to a friend challenge or to local storage. GetGhostBikes picks the local
 * opponents through GhostBikeFilesList, using a time window built from the player's last ten race
 * times and best time. Before each race, SetSendChallenge, SetPlayChallenge or SetNoChallenge sets
 * the mode flags, and those flags decide what FinishRace and FinishRecordCallback do when the race
 * ends. The end-of-race work starts from the endIngame message and runs at most once between an
 * initIngame and the next endIngame. Player times are kept in PlayerPrefs under keys that carry
 * the category's integer value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELMENIX.ChallangeMatchmaking.Model;
using Language;

public class GhostBikeManager : MonoBehaviour {


	[SerializeField]
	GhostBikeSerializerAbstract _GhostBikeParser;

    /// <summary>
    /// Found in the scene in Start, so any call that picks or saves a file before Start runs would
    /// find it unset.
    /// </summary>
    GhostBikeFilesList _GhostBikeFilesList;
	ChallengesWebService _ChallengesWebService;

	bool _recordGhostBike = false;
	bool _sendChallenge = false;
	bool _playChallenge = false;
	bool _isRandomPlayer = false;
    public bool SaveGhostFile { get; set; }
	/// <summary>
	/// Set only while playing a received challenge; FinishRace and GetGhostBikeWebService read its
	/// custom data and raw recording.
	/// </summary>
	VELMENIX.ChallangeMatchmaking.Model.Challenge _challenge = null;
	string _friendId_FB = string.Empty;
	bool _PlayChallengeLocal = false;
	Sprite _friendAvatar = null;
	/// <summary>
	/// Holds the bike most recently loaded or set; GetGhostBikes reads its Country right after
	/// loading it.
	/// </summary>
	GhostBike _oponentGhostBike;

	GhostBike[] _ghostBikesList;

	/// <summary>
	/// Stops the end-of-race work from running twice for a single race; onInitIngame clears it
	/// again.
	/// </summary>
	bool _timesUpdated = false;

    void Start () {

		GameMessenger.AddListener (GameMessageType.endIngame, onEndIngame);
		GameMessenger.AddListener (GameMessageType.initIngame, onInitIngame);

        _GhostBikeFilesList = FindObjectOfType<GhostBikeFilesList>();

		_ChallengesWebService = Main.Instance.ChallengesWebService;
    }

    void OnDestroy()
    {
		GameMessenger.RemoveListener (GameMessageType.endIngame, onEndIngame);
		GameMessenger.RemoveListener (GameMessageType.initIngame, onInitIngame);
    }


	// ********************************************
	// ********************************************
	// OPPONENTS GHOSTBIKE
	// ********************************************
	// ********************************************


	#region OPPONENTS GHOSTBIKE
	int GetRandomGhostFileTrafficSeed()
	{
		// The integer Random.Range excludes the upper bound, so seeds run from 0 to
		// MaxGhostLocalTrafficSeeds - 1.
		return Random.Range(0, Common.MaxGhostLocalTrafficSeeds);

	}

	public int GetRecordTrafficSeed()
	{
		return PlayerPrefs.GetInt("_trafficSeed", 0);
	}

	public void SetGhostBike(GhostBike gbike)
	{
		_oponentGhostBike = gbike;

	}

	/// <summary>
	/// The catalogue returns a TextAsset that the next load will unload, which is why it is
	/// deserialized at once.
	/// </summary>
	GhostBike GetGhostBikeLocal(eBikeCategory Category, float max, float min, bool worst, int trafficseed)
	{
		TextAsset ghostconfig = null;

		if (!worst) {
			ghostconfig = _GhostBikeFilesList.GetFile (Category, max, min, trafficseed);
		} else {

			// With range 2, the opponent comes from the first two unused entries for this seed.
			ghostconfig = _GhostBikeFilesList.GetWorstGhostFile (Category, 2, trafficseed);
		}
		
		_oponentGhostBike = _GhostBikeParser.Deserialize(ghostconfig.text);
		return _oponentGhostBike;
	}

	/// <summary>
	/// Every opponent in one call shares the same random traffic seed, and InitAuxFileList first
	/// clears the names excluded from earlier batches.
	/// </summary>
	public GhostBike[] GetGhostBikes(int opponentsNumber, eBikeCategory Category, float time)
	{
		_GhostBikeFilesList.InitAuxFileList ();
		int gseed = GetRandomGhostFileTrafficSeed ();
		float maxtime = 0f;
		float mintime = 0f;
		bool worst = false;
		float threshold = 10;
		if (time == 0f) {

			// Players with three or fewer saved times get the fallback pick; with more, the window
			// is built from their own times.
			if (GetPlayerTimesSaved (Category) > 3) {

				float averageTime = GetPlayerAverageTime (Category);
				float bestTime = GetPlayerBestTime (Category);

				switch (Category) {
				case eBikeCategory.bronze:
					threshold = 10;
					break;
				case eBikeCategory.silver:
					threshold = 7;
					break;
				case eBikeCategory.gold:
					threshold = 4;
					break;
				}

				// For example, a silver player with an average of 65 and a best of 58 gets the
				// window 51 to 72.
				maxtime = averageTime + threshold;
				mintime = bestTime - threshold;
			} else {
				worst = true;

			}
		} else {
			
			// The threshold here is always 10, because the per-category switch runs only in the
			// branch above.
			maxtime = time + threshold;
			mintime = time;
		}
					

		_ghostBikesList = new GhostBike[opponentsNumber];

		for (int i = 0; i < opponentsNumber; i++) {
			
			_ghostBikesList[i] = GetGhostBikeLocal (Category, maxtime, mintime, worst, gseed);


			Debug.Log(string.Format("Ghost Time {0} - {1} - {2} - {3} ",_ghostBikesList[i].TrafficSeed,_ghostBikesList[i].Time,_ghostBikesList[i].Category,_ghostBikesList[i].Bike));
            
			if (Configuration.Instance.GameMode.GetDemoRaceFinished ()) {
				
				_ghostBikesList [i].Country = GhostBikeNameGenerator.Instance.GetRandomCountryCode ();
				// Here _oponentGhostBike is the same object as _ghostBikesList[i], so the name
				// matches the country chosen one line above.
				_ghostBikesList [i].PlayerName = GhostBikeNameGenerator.Instance.getFullName (_oponentGhostBike.Country);
			} else {
				_ghostBikesList [i].Country = "default";
				_ghostBikesList [i].PlayerName = "Demo_Player";
			}

			eDriver[] aux = {eDriver.DriverMale1,eDriver.DriverMale2,eDriver.DriverMale3,eDriver.DriverMale4,eDriver.DriverMale5,eDriver.DriverFemale1,eDriver.DriverFemale2,eDriver.DriverFemale3,eDriver.DriverFemale4,eDriver.DriverFemale5 };
			// The integer Random.Range excludes aux.Length, so each of the ten drivers can be
			// picked.
			_ghostBikesList [i].Driver = aux [UnityEngine.Random.Range(0,aux.Length)];
		}

		return _ghostBikesList;
	}

	public GhostBike[] GetGhostBikes(int opponentsNumber, eBikeCategory Category)
	{
		// A time of 0 tells the method to build the window from the player's saved times.
		return GetGhostBikes (opponentsNumber, Category, 0);
	}

	public GhostBike[] GetGhostBikes()
	{
		return _ghostBikesList;
	}

	public GhostBike GetGhostBikeWebService(bool change)
	{
		// Requires SetPlayChallenge to have set _challenge; the recording is decoded only once
		// unless change is true.
		if (change || _oponentGhostBike == null)
			_oponentGhostBike = _GhostBikeParser.Deserialize(_challenge.Player1Match.RawData); // data es "FICHERO" PARA COGER LOS GHOSTBIKES

		return _oponentGhostBike;
	}

	public GhostBike GetGhostBikeChallengeLocal()
	{
		return _oponentGhostBike;
	}
	#endregion



	// ********************************************
	// ********************************************
	// SAVE GHOSTBIKE
	// ********************************************
	// ********************************************


	#region SAVE GHOSTBIKE
	public void SetSendChallenge(string friendFBid, bool isRandomPlayer)
	{
		// Send mode records the player's run so FinishRecordCallback can start a challenge against
		// friendFBid.
		_recordGhostBike = true;
		_sendChallenge = true;
		_playChallenge = false;
		_challenge = null;
		_friendId_FB = friendFBid;
		_PlayChallengeLocal = false;
		_isRandomPlayer = isRandomPlayer;
	}

	public void SetPlayChallenge(string friendFBid, VELMENIX.ChallangeMatchmaking.Model.Challenge challenge, Sprite friendAvatar)
	{
		// Play mode skips recording and races against the challenger's stored recording.
		_recordGhostBike = false;
		_sendChallenge = false;
		_playChallenge = true;
		_challenge = challenge;
		_friendId_FB = friendFBid;
		_friendAvatar = friendAvatar;
		_PlayChallengeLocal = false;
	}


	/// <summary>
	/// Neither _isRandomPlayer nor _friendAvatar is reset here.
	/// </summary>
	public void SetNoChallenge()
	{
		_recordGhostBike = false;
		_sendChallenge = false;
		_playChallenge = false;
		_challenge = null;
		_friendId_FB = null;
		_PlayChallengeLocal = false;
	}
		

	void FinishRace()
	{

		// Times and challenge results are only handled outside story mode, in race mode.
		if (!Configuration.Instance.GameMode.GetStoryMode() && Game.Instance.GameMode == eGameMode.Race) {
			eBikeCategory currentCategory = Game.Instance.getPlayerBikeController().BikeCategory;

			if (Game.Instance.getFinishRace() && Game.Instance.getFinishRaceTime() > 0) {
				UpdateTimes (Game.Instance.getFinishRaceTime (), currentCategory);
			} else {
				// A race that did not finish with a positive time is logged as the slowest
				// catalogue time for the category, so it pulls the average up.
				UpdateTimes (_GhostBikeFilesList.GetWorstTime (currentCategory), currentCategory);
			}

			if (Game.Instance.getRaceMode () == eRaceMode.RaceFBChallenge && _playChallenge) {
				FirebaseManager.Instance.Analytics.SendEvent ("ChallengesJugados");

				bool win = Game.Instance.getFinishRace () && Game.Instance.getWinRace ();
					
				// Adds this player's bike and time to the challenger's custom data before
				// reporting the result.
				ChallengeCustomData customData = new ChallengeCustomDataSerializer ().Deserialize (_challenge.CustomData);
				customData.p2_bike = Configuration.Instance.Bike.GetBike ();
				customData.p2_time = Game.Instance.getFinishRaceTime ();
				_challenge.CustomData = new ChallengeCustomDataSerializer ().Serialize (customData);

				_ChallengesWebService.FinishChallange (_challenge, win, (b) => {

					string firebaseToken = string.Empty;

					// TryGetValue sets the token to null when the key is missing, which the check
					// below relies on.
					_challenge.Player1.PlayerIdCollection.Ids.TryGetValue("firebase_messaging_token", out firebaseToken);

					if(firebaseToken != null)
					{
						PlayerCustomData cData = new PlayerCustomDataSerializer().Deserialize(_challenge.Player1.Data);
						// The language is stored as the integer value of SystemLanguage in text
						// form, so the notification is worded in the challenger's language.
						SystemLanguage lang = (SystemLanguage)int.Parse(cData.language);
						Dictionary<string, string> datos = new Dictionary<string, string>();
						datos.Add("NotificationType", "NotificationChallengeFinished");

						FirebaseManager.Instance.Messaging.SendNotification(datos, firebaseToken, LanguageSettings.GetStringByLanguage("txtChallengePlayedTitle", lang),
							Configuration.Instance.GetPlayerName() + " " + LanguageSettings.GetStringByLanguage("txtChallengePlayedDesc", lang), string.Empty, !_isRandomPlayer);
					}

				});

			}

			// The recorder attached by InitRecord saves the run with a short delay, then calls
			// back only for a won race.
			if (_recordGhostBike)
				FindObjectOfType<GhostBikeRecorder> ().FinishRecord(FinishRecordCallback);

		}
		}

	/// <summary>
	/// Only a won race reaches this callback, and it is sent as a challenge or saved locally
	/// depending on the flags set before the race.
	/// </summary>
	void FinishRecordCallback(GhostBike ghost)
	{
		string ghostdata = _GhostBikeParser.Serialize (ghost);

		if (_sendChallenge) {

			ChallengeCustomData customData = new ChallengeCustomData ();
			customData.p1_bike = Configuration.Instance.Bike.GetBike ();
			customData.p1_time = Game.Instance.getFinishRaceTime ();
			// The parser's match version is stored with the challenge next to player one's bike
			// and time.
			customData.match_version = _GhostBikeParser.GetMatchVersion();

			_ChallengesWebService.StartChallange (_friendId_FB, new ChallengeCustomDataSerializer().Serialize(customData), ghostdata, (challenge) => {
				FirebaseManager.Instance.Analytics.SendEvent ("ChallengesEnviados");

				if (challenge != null) {
					
					// The friend is looked up only after the challenge was created, to get their
					// messaging token and language.
					_ChallengesWebService.GetPlayerByFacebookId(_friendId_FB,(player)=>{
						
						if (player != null) {
							string firebaseToken = string.Empty;
							player.PlayerIdCollection.Ids.TryGetValue("firebase_messaging_token", out firebaseToken);
							Debug.Log("Friend FirebaseId: " + firebaseToken);
							// Only logged; the notification is still sent with the null token.
							if (firebaseToken == null)
							{
								Debug.Log( "Friend FirebaseId == Null ");
							}

							PlayerCustomData cData = new PlayerCustomDataSerializer().Deserialize(player.Data);
							SystemLanguage lang = (SystemLanguage)int.Parse(cData.language);
							Dictionary<string, string> datos = new Dictionary<string, string>();
							datos.Add("NotificationType", "NotificationChallenged");
							FirebaseManager.Instance.Messaging.SendNotification(datos, firebaseToken, LanguageSettings.GetStringByLanguage("txtChallengeReceivedTitle", lang),
								Configuration.Instance.GetPlayerName() + " " + LanguageSettings.GetStringByLanguage("txtChallengeReceivedDesc", lang), string.Empty, !_isRandomPlayer);
						} else
						{
							Debug.Log("Friend by facebook id = null!!");
						}

					});
				}


			});
        }
        else if(SaveGhostFile)
        {
			// Stores the recording as a new numbered file and then moves the game on to its next
			// traffic seed.
			_GhostBikeFilesList.SaveFile (ghostdata);
			Configuration.Instance.GameMode.SetNextTrafficsSeed (true);
		}
	}

	public void InitRecord(GameObject playerbike, int _trafficSeed) // Game seteando la bici del player para grabar
	{
		// The recorder is added as a new component, so each call attaches another recorder to the
		// bike.
		playerbike.AddComponent<GhostBikeRecorder> ().SetRecord (playerbike, _trafficSeed);
	}

	#endregion

	// ********************************************
	// ********************************************
	// UPDATE PLAYER ADHERENCE
	// ********************************************
	// ********************************************


	#region PLAYER ADHERENCE

	void onInitIngame()
	{
		_timesUpdated = false;

	}

	void onEndIngame()
	{
		// Only race mode counts, and only once per race.
		if (_timesUpdated == false && Game.Instance.getGameMode() == eGameMode.Race) {
			FinishRace ();
			_timesUpdated = true;
        }
          
	}

	float GetPlayerAverageTime(eBikeCategory category)
	{
		// Slots 0 to 9 hold the last ten times, with slot 0 the newest; empty slots read as 0 and
		// are skipped.
		string key = "player_time_"+(int)category+"_";
		float tmptime = 0;
		float tmpplytime = 0;
		int savedtimes = 0;
		for (int i = 0; i < 10; i++) {
			tmpplytime = PlayerPrefs.GetFloat (key + i, 0);
			if (tmpplytime > 0) {
				savedtimes++;
				tmptime += tmpplytime;
			}

		}

		if (savedtimes > 0) {
			// For example, slots holding 60 and 70 with the rest empty give 65; with no times
			// saved the result stays 0.
			tmptime = tmptime / savedtimes;
		}

		return tmptime;
	}

	public float GetPlayerBestTime(eBikeCategory category)
	{
		string key = "player_best_time_"+(int)category;
		return PlayerPrefs.GetFloat (key, 0);
	}

	//Debug
	public void TestUpdateTimes(float time, eBikeCategory category)
	{
		UpdateTimes (time, category);
		GetPlayerAverageTime (category);
	}

	/// <summary>
	/// Pushes the ten-slot history back by one, updates the best time and counts the race.
	/// </summary>
	void UpdateTimes(float time, eBikeCategory category)
	{
		string key = "player_time_" + (int)category +"_";

		// ACTUALIZAR LOS ÚLTIMOS 10 TIEMPOS
		for (int i = 9; i > 0; i--) {

			// It walks from slot 9 down so each slot is copied before being overwritten; the old
			// value in slot 9 is dropped.
			PlayerPrefs.SetFloat (key + i, PlayerPrefs.GetFloat (key + (i - 1), 0));
		}

		PlayerPrefs.SetFloat (key + 0, time);

		// ACTUALIZAR BEST TIME
		key = "player_best_time_"+(int)category;

		float besttime = PlayerPrefs.GetFloat (key, 0);

		// A stored best of 0 means none has been saved yet, so the first time recorded always
		// becomes the best.
		if (besttime > time || besttime == 0)
			PlayerPrefs.SetFloat (key, time);


		// ACTUALIZAR TIMES SAVED
		key = "player_times_saved_"+(int)category;

		int savedtimes = PlayerPrefs.GetInt (key, 0);

		// The counter keeps rising past ten even though only ten times are kept, and GetGhostBikes
		// checks it.
		PlayerPrefs.SetInt (key, savedtimes + 1);


	}

	int GetPlayerTimesSaved(eBikeCategory category)
	{
		return PlayerPrefs.GetInt ("player_times_saved_" + (int)category, 0);
	}

	#endregion

	// ********************************************
	// ********************************************
	// GETTERS 'N SETTERS
	// ********************************************
	// ********************************************

	#region GETTERS 'N SETTERS
	public bool RecordGhostBike
	{
		get	{return _recordGhostBike;}
		set {_recordGhostBike = value;}
	}

	public bool SendChallenge
	{
		get	{return _sendChallenge;}
		set {_sendChallenge = value;}
	}

	public VELMENIX.ChallangeMatchmaking.Model.Challenge Challenge
	{
		get	{return _challenge;}
		set {_challenge = value;}
	}


	public bool PlayChallenge
	{
		get	{return _playChallenge;}
		set {_playChallenge = value;}
	}

	public string FriendId_FB
	{
		get	{return _friendId_FB;}
		set {_friendId_FB = value;}
	}

	public GhostBikeSerializerAbstract GhostBikeParser
	{
		get {return _GhostBikeParser;}
	}

	public Sprite FriendAvatar
	{
		get{return _friendAvatar;}
	}

	public bool PlayChallengeLocal
	{
		get {return _PlayChallengeLocal;}
		set {_PlayChallengeLocal = value;}
	}

	public bool IsRandomPlayer {
		get {
			return _isRandomPlayer;
		}
		set {
			_isRandomPlayer = value;
		}
	}

	public float GetMatchVersion ()
	{
		return _GhostBikeParser.GetMatchVersion ();
	}

	public bool GetChallengeModeActive ()
	{
		// Always returns true, whatever the current state.
		return true;
	}
	#endregion
}
