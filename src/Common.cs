/*
 * Compile-time constants shared across the game: unit conversions, road and lane sizes, upgrade
 * limits, save-file names, service identifiers, speed thresholds for scores and quests, store pack
 * amounts, revive and push timings, preference key names and object tags. The class has no state
 * and no methods, so other code reads these values directly. Because C# inlines const values into
 * the code that uses them, changing one needs a rebuild of every user. Several key strings here
 * must stay equal to literal keys written elsewhere, above all the save keys built in
 * Configuration.
 */
using UnityEngine;

public class Common {
	
	/// <summary>
	/// Multiplying km/h by this gives m/s, so 100 km/h × (1/3.6) ≈ 27.78 m/s. MStoKPH is its
	/// inverse, so converting there and back returns the start value, up to float rounding.
	/// </summary>
	public const float KPHtoMS = 1f / 3.6f;
	public const float MStoKPH = 3.6f;
	public const float cCoeficienteUpgrade = 0.1f;
	public const int cMaxUpgrade = 3;
	
	public const int cLargoRoad = 200;
	public const float PosicionInicial = 50;
	public const float AnchoRoad = 10;
		
	public const int CantidadCarriles = 4;
	
	/// <summary>
	/// Converted with KPHtoMS, this minimum is about 5.56 m/s (20 / 3.6).
	/// </summary>
	public const int VelocidadMinimaKPH = 20;
	
	public const float MaxColorValue = 0.7f;
	public const float MinColorValue = 0;
	
	public const float NitroRecarga = 0.1f; 
	
	public const string urlRate = "https://play.google.com/store/apps/details?id=com.example.mototrafficrace2";
	public const string urlFullVersion = "https://play.google.com/store/apps/details?id=com.example.mototrafficrace";
	
	/// <summary>
	/// Fields are separated by '#' and the string ends with a '#'. A split on '#' therefore yields
	/// a trailing empty field after the last entry.
	/// </summary>
	public const string CrossPromotionString = "2#https://play.google.com/store/apps/details?id=com.example.busrush2#http://203.0.113.10/gamesfiles/crosspromotion/driveforspeed/banner/busrush2.jpg#https://play.google.com/store/apps/details?id=com.example.gameofwarriors#http://203.0.113.10/gamesfiles/crosspromotion/driveforspeed/banner/gameofwarriors.jpg#";
	
	//Timers
	public const int cTimeToTimeOut = 15;
	
	/// <summary>
	/// Both save paths start with '/' and sit in the same SavedGames subfolder, and they differ
	/// only in file name.
	/// </summary>
	public const string cSaveFile = ("/SavedGames/carDrivingData.txt");	
	public const string cEncSaveFile = ("/SavedGames/carDrivingEncData.txt");
	public const string cSaveGhostFolder = "/";

	/// <summary>
	/// A composite format string, so string.Format(cSaveGhostFile, 3) yields "ghostData3.txt".
	/// </summary>
	public const string cSaveGhostFile = "ghostData{0}.txt";


	//GPS

	public const string IDLeaderBoard_DistanceKms = "YOUR_LEADERBOARD_ID_DISTANCE_KMS";
	/// <summary>
	/// Identifier strings, grouped as achievements here and as events from the IDQuestEvent_
	/// constants on. The IDQuest_ values further down follow a separate lowercase naming.
	/// </summary>
	public const string IDAchievement_Checkpoint1 = "YOUR_ACHIEVEMENT_ID_CHECKPOINT_1";
	public const string IDAchievement_Checkpoint2 = "YOUR_ACHIEVEMENT_ID_CHECKPOINT_2";
	public const string IDAchievement_Checkpoint3 = "YOUR_ACHIEVEMENT_ID_CHECKPOINT_3";
	public const string IDAchievement_Checkpoint4 = "YOUR_ACHIEVEMENT_ID_CHECKPOINT_4";
	public const string IDAchievement_Checkpoint5 = "YOUR_ACHIEVEMENT_ID_CHECKPOINT_5";
	public const string IDAchievement_Distance10Kms = "YOUR_ACHIEVEMENT_ID_DISTANCE_10_KMS";
	public const string IDAchievement_Distance25Kms = "YOUR_ACHIEVEMENT_ID_DISTANCE_25_KMS";
	public const string IDAchievement_Distance50Kms = "YOUR_ACHIEVEMENT_ID_DISTANCE_50_KMS";
	public const string IDAchievement_Distance100Kms = "YOUR_ACHIEVEMENT_ID_DISTANCE_100_KMS";
	public const string IDAchievement_Distance500Kms = "YOUR_ACHIEVEMENT_ID_DISTANCE_500_KMS";
	public const string IDAchievement_FirstOvertake = "YOUR_ACHIEVEMENT_ID_FIRST_OVERTAKE";
	public const string IDAchievement_ExtremeDie = "YOUR_ACHIEVEMENT_ID_EXTREME_DIE";
	public const string IDAchievement_BuyBike = "YOUR_ACHIEVEMENT_ID_BUY_BIKE";
	public const string IDAchievement_ChangePaint = "YOUR_ACHIEVEMENT_ID_CHANGE_PAINT";
	public const string IDQuestEvent_Distance100Kms = "YOUR_EVENT_ID_DISTANCE_100_KMS";
	
	public const string IDQuestEvent_Overtake = "YOUR_EVENT_ID_OVERTAKE";
	
	public const string IDQuestEvent_BadDirectionOvertake = "YOUR_EVENT_ID_BAD_DIRECTION_OVERTAKE";
	
	public const string IDQuestEvent_HighSpeedSeconds = "YOUR_EVENT_ID_HIGH_SPEED_SECONDS";
	public const string IDQuestEvent_BadDirectionSeconds = "YOUR_EVENT_ID_BAD_DIRECTION_SECONDS";
	
	public const string IDQuestEvent_Checkpoint = "YOUR_EVENT_ID_CHECKPOINT";
	
	public const string IDQuestEvent_Checkpoint5 = "YOUR_EVENT_ID_CHECKPOINT_5";
	public const string IDQuestEvent_NightCheckpoint5 = "YOUR_EVENT_ID_NIGHT_CHECKPOINT_5";
	
	public const string IDQuestEvent_WinRace = "YOUR_EVENT_ID_WIN_RACE";
	public const string IDQuestEvent_WinNightRace = "YOUR_EVENT_ID_WIN_NIGHT_RACE";
	
	/// <summary>
	/// Each quest name is its constant's suffix written in lowercase.
	/// </summary>
	public const string IDQuest_checkpoint_5 = "checkpoint_5";
	public const string IDQuest_checkpoint_5_night = "checkpoint_5_night";
	public const string IDQuest_drive_100_km = "drive_100_km";
	public const string IDQuest_drive_60_seconds_reverse = "drive_60_seconds_reverse";
	public const string IDQuest_hi_speed_drive = "hi_speed_drive";
	public const string IDQuest_make_30_checkpoints = "make_30_checkpoints";
	public const string IDQuest_make_30_reverse_overtakes = "make_30_reverse_overtakes";
	public const string IDQuest_make_50_overtakes = "make_50_overtakes";
	public const string IDQuest_win_10_night_races = "win_10_night_races";
	public const string IDQuest_win_10_races = "win_10_races";
	
	/// <summary>
	/// Speed thresholds, grouped by what they gate: achievements, score and quests.
	/// VelocidadMinimaKPH above is the only speed constant whose name states a unit.
	/// </summary>
	public const int Achievement_ExtremeDieVel = 150;
	public const int Achievement_FirstOvertakeMinVel = 150;

	public const int Score_OvertakeMinVel = 100;
	public const int Score_HighSpeedMinVel = 120;


	public const int Quest_OvertakeMinVel = 150;
	public const int Quest_BadDirectionOvertakeMinVel = 150;
	public const int Quest_HighSpeedMinVel = 200;
	public const int Quest_BadDirectionHighSpeedMinVel = 200;
	public const int Quest_CheckpointX = 5;
	public const int Quest_NightCheckpointX = 5;
	
	public const int RewardPercent=200;
	
	/// <summary>
	/// Larger packs grow faster than linearly. Pack two gives 4.4 times pack one (66000 / 15000),
	/// pack three 9.2 times and pack four 24 times.
	/// </summary>
	public const int PackOneCoins = 15000;
	public const int PackTwoCoins = 66000;
	public const int PackThreeCoins = 138000;
	public const int PackFourCoins = 360000;
	public const int PackRewardedCoins = 150;

	public const int StarterPack1_Bikes = 1;
	public const int StarterPack1_Drivers = 1;
	public const int StarterPack1_Coins = 25000;

	public const int StarterPack2_Bikes = 2;
	public const int StarterPack2_Drivers = 2; 
	public const int StarterPack2_Coins = 60000;

	public const int RevivesLivesPack = 150; 
	public const int ReviveLivesCost = 1;
	public const int ReviveUiTime = 5;
	public const int ReviveShowBuyTimes = 5;
	public const int ReviveShowRewardedPlayedTimes = 1;

	public const int StarterPackNextPushHours = 48;
	public const int StarterPackDurationHours = 24;
	
	public const int PushIapNextHours = 12;

	public const int MultiplicadorCoins = 2;
	
	public const string NotificationStarterPack = "NotificationStarterPack";
	public const string NotificationDailyGift = "NotificationDailyGift";
	public const string NotificationInactivity = "NotificationInactivity";
	public const string NotificationChallenged = "NotificationChallenged";
	public const string NotificationChallengeFinished = "NotificationChallengeFinished";

	/// <summary>
	/// Configuration writes some of these keys through literal strings instead of the constants:
	/// "AdsEnabled", "IsRatePushed", "LastTutorialState", "demo_race_played", "HighScore" and
	/// "Score". Renaming a value here therefore means changing those literals too, or saved data
	/// stops matching. keyCar is also the prefix of the per-bike keys built as C{bike}_{accessory}.
	/// Those keys always contain an underscore, so they never collide with the bare "C".
	/// </summary>
	public const string keyCar = "C";
	public const string keyScoreDistance = "ScoreDistance";
	public const string keyHighScore = "HighScore";
	public const string keyScore = "Score";
	public const string keyPlayedTime = "GPSPlayedTime";
	public const string keyLastGGPSSave = "LastGPSSave";
	public const string keyFreeColor = "FreeColor";
	public const string keyFreeBike = "FreeBike";
	public const string keyLives = "Lives";
	public const string keyFreeDriver = "keyFreeDriver";
	public const string keyDifficult = "Difficult";
	public const string keyLanguague = "Languague";
	public const string keyControls = "Controls";
	public const string keyControlSide = "ControlSide";
	public const string keyAdsEnabled = "AdsEnabled";
	public const string keyRated = "IsRatePushed";
	public const string keyTutorialState = "LastTutorialState";
	public const string keyDemoRacePlayed = "demo_race_played";

	public const string keyFilenameCloud = "FilenameSaved";

	/// <summary>
	/// Unity tag comparisons only match tag names defined in the project's tag list, so these
	/// strings must equal entries there.
	/// </summary>
	public const string tagMotoGameObject = "PlayerCar";
	public const string tagMotoCollider = "MotoCollider";
	public const string tagIACarCollider = "IACarCollider";
	
	public const string FBPreviewImageUrl="";

	public const eBike DemoBike = eBike.BmwR1200;

	public const string MultiplayerNoName = "NoName";
	public const int QuickmatchOpponents = 3;

	//Multiplayer offline replays.
	public const int MaxGhostLocalTrafficSeeds = 10;
	public const int MaxGhostChallengeTrafficSeeds = 100;

	public const string DefaultCountry = "default";

	public const string NotificationSoundName = "";
}
