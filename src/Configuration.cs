/*
 * Keeps player settings and progress in Unity PlayerPrefs behind a lazily created singleton, plus
 * a few flags held only in memory for the current run. Instance builds the object on first use and
 * calls loadData, which creates the per-area objects exposed through the Bike, Time, Gps, Scores,
 * GameMode, Pushiap, PushRate and Weather properties. getByteSave gathers settings, bike data and
 * story-mode level states into a string map whose values carry a one-letter type prefix, and
 * serializes it. setByteSave reads such bytes back into PlayerPrefs by that prefix. Most other
 * methods are one-key getters and setters with a default for a missing key.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net;
using System.Collections.Specialized;

public class Configuration {
	
	/// <summary>
	/// Stays null until the first read of Instance creates it.
	/// </summary>
	private static Configuration g_instance;
	
	private BikeConfiguration _bike;
	private TimeConfiguration _time;
	private GPSConfiguration _gps;
	private ScoresConfiguration _scores;
	private PushIapConfiguration _pushiap;
	private PushRateConfiguration _pushRate;
	private GameModeConfiguration _gameMode;
	private WeatherConfiguration _Weather;
	/// <summary>
	/// Read from the Common.keyScore preference in loadData, with 0 when the key is absent.
	/// </summary>
	private float _score;
	/// <summary>
	/// Cache for GetPlayerName; an empty string means it has not been loaded yet.
	/// </summary>
	private string _playerName = string.Empty;

	/// <summary>
	/// These two flags and _lastDriverViewed live only in memory, so they reset when the process
	/// restarts.
	/// </summary>
	private bool _OpenFromNotificationShowed = false;
	private bool _openFromDynamicLink = false;

	private eDriver _lastDriverViewed = eDriver.DriverMale1;

	/// <summary>
	/// Scratch map filled by getByteSave. It is cleared at the start of each call because
	/// Dictionary.Add throws on a key that is already present.
	/// </summary>
	private Dictionary<string, string> keyList = new Dictionary<string, string>();

	// The page GetInternetConnectionAvailable opens (a host may point it elsewhere).
	public static string InternetCheckUrl = "http://www.google.com";

	public Configuration()
	{

	}

	/// <summary>
	/// The first read constructs the instance and then runs loadData, so the sub-configuration
	/// properties are set whenever the object is reached through Instance. A Configuration made
	/// with new directly has them null until loadData is called.
	/// </summary>
	public static Configuration Instance {
		get{ 
			if(g_instance == null)
			{
				g_instance = new Configuration();
				g_instance.loadData();
			}
			return g_instance; 
		}
	}

	public bool OpenFromDynamicLink 
	{
		get {
			return _openFromDynamicLink;
		}
		set {
			_openFromDynamicLink = value;
		}
	}

	/// <summary>
	/// Replaces every sub-configuration with a fresh object. References taken from the properties
	/// before a second call keep pointing at the old objects.
	/// </summary>
	public void loadData()
	{
		_bike = new BikeConfiguration();
		_time = new TimeConfiguration();
		_gps = new GPSConfiguration();
		_scores = new ScoresConfiguration();
		_pushiap = new PushIapConfiguration();
		_pushRate = new PushRateConfiguration();
		_gameMode = new GameModeConfiguration();
		_Weather = new WeatherConfiguration();
		_score = PlayerPrefs.GetFloat(Common.keyScore,0);
	}

	public int GetSessionCount () {
		return PlayerPrefs.GetInt("session_count", 0);
	}
	
	/// <summary>
	/// A read-modify-write on session_count. The counter reads 0 when absent, so the first
	/// AddSession stores 1.
	/// </summary>
	public void AddSession () 
	{
		PlayerPrefs.SetInt("session_count", GetSessionCount() + 1);
	}

	public void setPlayerNameManually()
	{
		PlayerPrefs.SetInt("SetPlayerNameManually", 1);
	}

	/// <summary>
	/// Flags in this class are stored as the int 1. A missing key, or any other value, counts as
	/// not set.
	/// </summary>
	public bool IsPlayerNameManuallySetted()
	{
		bool flag = false;
		if (PlayerPrefs.GetInt("SetPlayerNameManually", 0) == 1)
		{
			flag = true;
		}
		return flag;
	}

	public void SetPlayerName(string pValue)
	{
		_playerName = pValue;
		PlayerPrefs.SetString("player_name", pValue);
	}

	/// <summary>
	/// Loads the name lazily. An empty cache reads player_name, and if that is missing or equals
	/// Common.MultiplayerNoName, a random guest name is generated and stored under player_name.
	/// Later calls then return that same guest name instead of drawing a new one.
	/// </summary>
	public string GetPlayerName()
	{
		if (_playerName == null || _playerName == string.Empty)
		{
			_playerName = PlayerPrefs.GetString("player_name", Common.MultiplayerNoName);

			if (_playerName == Common.MultiplayerNoName)
			{
				_playerName = GhostBikeNameGenerator.Instance.GetRandomGuestName();
				Configuration.Instance.SetPlayerName(_playerName);
			}
		}

		return _playerName;
	}
    
	public eDriver getDriverType()
	{
		return (eDriver)PlayerPrefs.GetInt("PlayerConductor",(int)eDriver.DriverMale1);
	}

	/// <summary>
	/// An empty stored country falls back to BxWrapper's value on every call without storing it;
	/// only SetCountry persists a country.
	/// </summary>
	public string GetCountry()
	{
		string country = PlayerPrefs.GetString("UserCountry", string.Empty);

		if (country == string.Empty)
		{
			return BxWrapper.Instance.GetCountry();
		}
		
		return country;
	}
	
	public void SetCountry(string pValue)
	{
		PlayerPrefs.SetString("UserCountry", pValue);
	}
	
	public void setDriverType(eDriver pType)
	{
		PlayerPrefs.SetInt("PlayerConductor",(int)pType);
	}
  
	public eCamara getCamara()
	{
		eCamara value;
		value=(eCamara)PlayerPrefs.GetInt("Camara",(int)eCamara.CamaraNear);
		return value;
	}
    
	public void setCamara(eCamara pType)
	{
		PlayerPrefs.SetInt("Camara",(int)pType);
	}

    public void SetTutorialControlsShowed()
    {
        PlayerPrefs.SetInt("TutorialShow", 1);
    }

    public bool GetTutorialControlsShowed()
    {
        bool flag = false;
        if (PlayerPrefs.GetInt("TutorialShow", 0) == 1)
        {
            flag = true;
        }
        return flag;
    }

    public void setFacebookLoginRewardShowed()
    {
        PlayerPrefs.SetInt("LoginRewardShow", 1);
    }

    public bool getFacebookLoginRewardShowed()
    {
        bool flag = false;
        if (PlayerPrefs.GetInt("LoginRewardShow", 0) == 1)
        {
            flag = true;
        }
        return flag;
    }

    public void setFacebookLoginRewardPopupShowed()
    {
    	PlayerPrefs.SetInt("LoginRewardPopupShowed", 1);
    }

    public bool getFacebookLoginRewardPopupShowed()
    {
    	bool flag = false;
    	if (PlayerPrefs.GetInt("LoginRewardPopupShowed", 0) == 1)
    	{
    		flag = true;
    	}
    	return flag;
    }
    
	 /// <summary>
	 /// Toggles between 1 and 0. A missing key counts as 1 (on), so the first call on a fresh
	 /// install turns music off; changeSound below works the same way.
	 /// </summary>
	 public void changeMusic()
	{
		if (PlayerPrefs.GetInt("Music",1) == 1)
		{
			PlayerPrefs.SetInt("Music",0);
		}
		else
		{
			PlayerPrefs.SetInt("Music",1);
		}
	}
	
	public void changeSound()
	{
		if (PlayerPrefs.GetInt("Sound",1) == 1)
		{
			PlayerPrefs.SetInt("Sound",0);
		}
		else
		{
			PlayerPrefs.SetInt("Sound",1);
		}
	}
    
	/// <summary>
	/// Music and sound both read as on when their keys are absent.
	/// </summary>
	public bool getMusic()
	{
		bool result=false;
        if(PlayerPrefs.GetInt("Music",1)==1)
			result=true;
		return result;
	}
	
	public bool getSound()
    {
		bool result=false;
        if(PlayerPrefs.GetInt("Sound",1)==1)
            result=true;
        return result;
	}
	
	/// <summary>
	/// Deletes every PlayerPrefs key, including ones this class does not manage. In-memory fields
	/// such as the player-name cache and _score keep their values.
	/// </summary>
	public void ResetGame()
	{
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// Writes data to persistentDataPath/name. File.Create followed by Close creates or truncates
	/// the file and releases its handle before WriteAllText opens it again. If name contains
	/// folders that do not exist, the call throws.
	/// </summary>
	public void SaveTxtFile(string name, string data)
	{
		string dataDir="";
		dataDir = Application.persistentDataPath;
		Debug.Log("writing "+dataDir+"/"+name);
		System.IO.File.Create(dataDir+"/"+name).Close();
		System.IO.File.WriteAllText(dataDir+"/"+name,data);
		Debug.Log(name+" name");
	}

	/// <summary>
	/// Rebuilds keyList from current values in three passes, then copies every entry into a new
	/// ConfigurationSerializer. The resulting bytes are the format setByteSave reads back.
	/// </summary>
	public byte[] getByteSave()
	{
		ConfigurationSerializer l_ConfigurationSerializer = new ConfigurationSerializer();
		
		keyList.Clear();	
		
		addConfigKeys();
		addCarKeys();
		addMissionKeys();
		
		foreach (KeyValuePair<string, string> item in keyList)
		{
			l_ConfigurationSerializer.SetConfigurationKey(item.Key, item.Value);
		}
		
		byte[] l_array = l_ConfigurationSerializer.SerializeToByteArray();
		
		return l_array;
	}

	/// <summary>
	/// Each value is a type letter followed by the value text: i for int, s for string, and f (used
	/// in addCarKeys) for float. For example, AdsEnabled stored as 1 becomes "i1". setByteSave
	/// strips that letter and picks the PlayerPrefs setter from it. A key repeated across the three
	/// add methods would make Dictionary.Add throw.
	/// </summary>
	private void addConfigKeys()
	{
		keyList.Add("AdsEnabled", "i" + PlayerPrefs.GetInt("AdsEnabled", 1));
		keyList.Add("IsRatePushed", "i" + PlayerPrefs.GetInt("IsRatePushed", 0));
		keyList.Add("LastTutorialState", "i" + PlayerPrefs.GetInt("LastTutorialState", 0));
		keyList.Add("TutorialShow", "i" + PlayerPrefs.GetInt("TutorialShow", 0));
		keyList.Add("controlsSelectionShowed", "i" + PlayerPrefs.GetInt("controlsSelectionShowed", 0));
		keyList.Add("demo_race_played", "i" + PlayerPrefs.GetInt("demo_race_played", 0));
		keyList.Add("first_play_blocked_played", "i" + PlayerPrefs.GetInt("first_play_blocked_played", 0));
		
		// These two go through the getters, so a missing player name is generated and a missing
		// country is taken from BxWrapper before being saved.
		keyList.Add("player_name", "s" + Configuration.Instance.GetPlayerName());
		keyList.Add("UserCountry", "s" + Configuration.Instance.GetCountry());
		
		keyList.Add("games_played", "i" + PlayerPrefs.GetInt("games_played", 0));
		keyList.Add("session_count", "i" + PlayerPrefs.GetInt("session_count", 0));
		keyList.Add("DailyGiftIndex", "i" + PlayerPrefs.GetInt("DailyGiftIndex", 0));
		keyList.Add("daily_gift_driver", "i" + PlayerPrefs.GetInt("daily_gift_driver", 0));
		keyList.Add("DailyGiftNextTime", "s" + PlayerPrefs.GetString("DailyGiftNextTime", string.Empty));
		
		keyList.Add("HighScore", "i" + Scores.getHighScore());
		keyList.Add("Score", "i" + Scores.getScore());
		
		keyList.Add("custom_pack_pushed", "i" + PlayerPrefs.GetInt("custom_pack_pushed", 0));
		keyList.Add("StarterPushedTimes", "i" + PlayerPrefs.GetInt("StarterPushedTimes", 0));
		keyList.Add("StoreStarterPackLimitTime", "s" + PlayerPrefs.GetString("StoreStarterPackLimitTime", string.Empty));
		keyList.Add("NextStarterPackTime", "s" + PlayerPrefs.GetString("NextStarterPackTime", string.Empty));
		
		keyList.Add(Common.keyFreeBike, "i" + Bike.GetFreeBikes());
		keyList.Add(Common.keyFreeDriver, "i" + Bike.GetFreeDrivers());
		keyList.Add(Common.keyLives, "i" + Bike.GetLives());
	}

	/// <summary>
	/// For every bike index below eBike.MaxCars, stores the colour channels under COLR{i}_,
	/// COLG{i}_ and COLB{i}_, plus four accessory levels under C{i}_{accessory}. For example, bike
	/// 2 with an accessory whose enum value is 0 gives the key C2_0.
	/// </summary>
	private void addCarKeys()
	{
		keyList.Add(Common.keyCar, "i" + (int)Bike.GetBike());

		for (int i = 0; i < (int)eBike.MaxCars; i++)
		{
			Color l_Color = Bike.GetCarColorRGB((eBike)i);
			
			keyList.Add("COLR" + i + "_", "f" + l_Color.r.ToString());
			keyList.Add("COLG" + i + "_", "f" + l_Color.g.ToString());
			keyList.Add("COLB" + i + "_", "f" + l_Color.b.ToString());
			
			keyList.Add("C" + i + "_" + (int)eAccesory.Speed, "i" + Bike.GetAccesory((eBike)i, eAccesory.Speed));	
			keyList.Add("C" + i + "_" + (int)eAccesory.Brake, "i" + Bike.GetAccesory((eBike)i, eAccesory.Brake));	
			keyList.Add("C" + i + "_" + (int)eAccesory.Handling, "i" + Bike.GetAccesory((eBike)i, eAccesory.Handling));	
			keyList.Add("C" + i + "_" + (int)eAccesory.Nitro, "i" + Bike.GetAccesory((eBike)i, eAccesory.Nitro));	
		}
	}

	/// <summary>
	/// Adds one key per story-mode level, story_mode_level_state0 up to count-1, each holding the
	/// level state as an int. Main.Instance must be available when saving.
	/// </summary>
	private void addMissionKeys()
	{
		for (int i = 0, count = Main.Instance.StoryMode.GetLevelsCount(); i < count; i++)
		{
			keyList.Add("story_mode_level_state" + i, "i" + (int)GameMode.GetStoryModeLevelState(i));
		}
	}
	
	/// <summary>
	/// Writes each deserialized entry into PlayerPrefs by its first character, after removing that
	/// character: i goes to SetInt, f to SetFloat and s to SetString. Entries with any other first
	/// character are skipped. An empty value throws when its first character is read, and
	/// unparsable text throws from int.Parse or float.Parse, with earlier entries already written.
	/// Cached fields such as _playerName and _score are not refreshed.
	/// </summary>
	public void setByteSave(byte[] pArray)
	{
		ConfigurationSerializer l_ConfigurationSerializer = new ConfigurationSerializer();
		
		l_ConfigurationSerializer.DeserializeFromByteArray(pArray);
		
		foreach (KeyValuePair<string, string> item in l_ConfigurationSerializer.configurationkeys)
		{
			switch (item.Value[0])
			{
				case 'i':
				{
					PlayerPrefs.SetInt(item.Key, int.Parse(item.Value.Substring(1)));	
					break;
				}
				case 'f':
				{
					PlayerPrefs.SetFloat(item.Key, float.Parse(item.Value.Substring(1)));
					break;
				}		
				case 's':
				{
					PlayerPrefs.SetString(item.Key, item.Value.Substring(1));
					break;
				}
			}
		}

	}

	public MenuTutorial.eTutorialState GetTutorialState()
	{
		// Defaults to eMenuPlay when no tutorial state has been stored.
		return (MenuTutorial.eTutorialState)PlayerPrefs.GetInt(Common.keyTutorialState, (int)MenuTutorial.eTutorialState.eMenuPlay);
	}
	
	public void SetTutorialState(MenuTutorial.eTutorialState state)
	{
		PlayerPrefs.SetInt(Common.keyTutorialState, (int)state);
	}
	
	public eControls getControls()
	{
		return (eControls)PlayerPrefs.GetInt("Controls",(int)eControls.Buttons);
	}
    
	public void setControls(eControls pType)
	{
		PlayerPrefs.SetInt("Controls",(int)pType);
	}

	public void SetControlsChanged(int state)
	{
		PlayerPrefs.SetInt("ControlsChangedinGuicontrols", state);
	}
	
	public int GetControlsChanged()
	{
		return PlayerPrefs.GetInt("ControlsChangedinGuicontrols", 0);
	}

    public void SetControlSelectionShowed()
    {
        PlayerPrefs.SetInt("controlsSelectionShowed", 1);
    }

    public bool GetControlSelectionShowed()
    {
        bool flag = false;
        if (PlayerPrefs.GetInt("controlsSelectionShowed", 0) == 1)
        {
            flag = true;
        }
        return flag;
    }

    public bool GetUiUserProfileShowed()
    {
        return PlayerPrefs.GetInt("UiUserProfileShowed", 0) == 1;
    }

    public void SetUiUserProfileShowed()
    {
        PlayerPrefs.SetInt("UiUserProfileShowed", 1);
    }
    
    /// <summary>
    /// Persists the choice and also applies it to BxWrapper right away.
    /// </summary>
    public void SetAdsDisabled()
	{
		PlayerPrefs.SetInt("AdsEnabled", 0);
		BxWrapper.Instance.SetAdsEnabled(false);
        Debug.Log("SetAdsDisabled");
	}
	
	public bool GetAdsEnabled()
	{
		bool result=false;
		if(PlayerPrefs.GetInt("AdsEnabled",1)==1)
			result=true;
		return result;
	}
	
	/// <summary>
	/// Puts the banner at the bottom and applies the stored AdsEnabled value, which reads as true
	/// when the key is absent.
	/// </summary>
	public void InitAdsEnabled()
	{
		BxWrapper.Instance.SetBannerPosition(BxInterface.BannerPosition.BOTTOM);
		BxWrapper.Instance.SetAdsEnabled(GetAdsEnabled());
	}
	
	/// <summary>
	/// Blocks the calling thread while WebClient opens a stream to InternetCheckUrl. Reaching the
	/// return means the request succeeded, and the using block disposes the stream. Any exception,
	/// such as a DNS or HTTP error, yields false.
	/// </summary>
	public bool GetInternetConnectionAvailable()
	{
		try
		{
			using(new WebClient().OpenRead(InternetCheckUrl)){
				return true;
			}	
		}
		catch{
			return false;
		}
    }
	
	/// <summary>
	/// old_ui_modeselection equal to 1 gives UiModeSelectionAllModes; any other value, including
	/// the default 0, gives UiMenuMap.
	/// </summary>
	public string GetUiModeSelectionName()
	{
		string l_UiModeSelectionname = string.Empty;
		
		l_UiModeSelectionname = "UiMenuMap";	
		if (BxWrapper.Instance.GetIntProperty("old_ui_modeselection", 0) == 1)
		{
			l_UiModeSelectionname = "UiModeSelectionAllModes";	
		}
		
		return l_UiModeSelectionname;
	}

	public string GetUiSearchingPlayersName()
	{
		string l_UiSearchingPlayersName = string.Empty;
		
		l_UiSearchingPlayersName = "UiSearchingPlayersVs4";
		
		return l_UiSearchingPlayersName;
	}

	public void ShowInvite()
	{
		PlayerPrefs.SetInt("showInvite", 1);
	}

	public bool getShowInvite()
	{
		bool flag = false;
		if (PlayerPrefs.GetInt("showInvite", 0) == 1)
		{
			flag = true;
		}
		return flag;
	}
	
	public void SetChallengeModeXDeeplink()
	{
		PlayerPrefs.SetInt("challenge_mode_deeplink", 1);	
	}
	
	/// <summary>
	/// Each stored id is followed by '/', so the split always ends with an empty element. For
	/// example, "a/b/" gives ["a", "b", ""], and nothing stored gives a single empty string.
	/// </summary>
	public string[] GetDynamicLinkIds()
	{
		return PlayerPrefs.GetString("dynamiclink_ids", string.Empty).Split(new char[]{'/'});
	}

	/// <summary>
	/// Uses the text between the first and second '?' as the query, or the whole url when there is
	/// no '?'. It then splits that on '&amp;' and '='. For "x?id=5&amp;flag", asking for "id"
	/// returns "5", and "flag" maps to an empty string. A missing param returns null. In "a=b=c"
	/// only "b" is kept. A repeated key returns its values joined by commas, as NameValueCollection
	/// does.
	/// </summary>
	public string GetParameterFromURL(string param, string url)
	{
		NameValueCollection _params = new NameValueCollection();
		string[] urlParts = url.Split(new char[]{'?'});
		if (urlParts.Length > 0)
		{
			string query = urlParts.Length > 1 ? urlParts[1] : urlParts[0];
			if (!string.IsNullOrEmpty(query))
			{
				string[] parts = query.Split(new char[]{'&'});
				foreach (string part in parts)
				{
					if (part.IndexOf('=') > -1)
					{
						string[] splits = part.Split(new char[]{'='});
						_params.Add(splits[0], splits[1]);
					}
					else
					{
						_params.Add(part, string.Empty);
					}
				}
			}
		}
		return _params[param];
	}

	/// <summary>
	/// Appends the id plus '/' to dynamiclink_ids and raises OpenFromDynamicLink, which is held
	/// only in memory.
	/// </summary>
	public void AddDynamicLinkId(string id)
	{
		PlayerPrefs.SetString("dynamiclink_ids", PlayerPrefs.GetString("dynamiclink_ids", string.Empty) + id + '/');
		OpenFromDynamicLink = true;
	}
	
	public void ClearDynamicLinkIds()
	{
		PlayerPrefs.SetString("dynamiclink_ids", string.Empty);
	}

	public string GetLocalBxPlayerId ()
	{
		return PlayerPrefs.GetString("local_bxplayer_id", string.Empty);
	}

	public void SetLocalBxPlayerId (string id)
	{
		PlayerPrefs.SetString("local_bxplayer_id", id);
	}
	
	public eDriver LastDriverViewed 
	{
		get {
			return _lastDriverViewed;
		}
		set {
			_lastDriverViewed = value;
		}
	}

    public bool OpenFromNotificationShowed
	{
		get {
			return _OpenFromNotificationShowed;
		}
		set {
			_OpenFromNotificationShowed = value;
		}
	}

	public BikeConfiguration Bike{
		get{
			return _bike;
		}
	}

	public TimeConfiguration Time{
		get{
			return _time;
		}
	}

	public GPSConfiguration Gps{
		get{
			return _gps;
		}
	}

	public ScoresConfiguration Scores{
		get{
			return _scores;
		}
	}

	public GameModeConfiguration GameMode{
		get{
			return _gameMode;
		}
	}
	
	public PushIapConfiguration Pushiap{
		get{
			return _pushiap;
		}
	}

	public PushRateConfiguration PushRate{
		get{
			return _pushRate;
		}
	}
	
	public WeatherConfiguration Weather{
		get{
			return _Weather;
		}
	}
}
