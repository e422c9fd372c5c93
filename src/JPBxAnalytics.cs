using UnityEngine;

public class JPBxAnalytics {
    static JPBxAnalytics s_instance;
    const string androidClassName = "com.bridadex.analytics.JPBXAnalytics";
    AndroidJavaClass analyticsClass;
    AndroidJavaObject analyticsInstance;
    bool _debug = false;

    public static JPBxAnalytics instance {

        get {
            if (s_instance == null)
            {
                s_instance = new JPBxAnalytics();
                s_instance.Initialize();
            }

            return s_instance;
        }
    }



    void Initialize()
    {
		_debug = Main.Instance.DebugTools;
#if UNITY_EDITOR
#elif UNITY_ANDROID

        AndroidJavaClass playerClassLocal = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activityLocal = playerClassLocal.GetStatic<AndroidJavaObject>("currentActivity");

        analyticsClass = new AndroidJavaClass(androidClassName);
        analyticsInstance = analyticsClass.CallStatic<AndroidJavaObject>("createAnalyticsInstance", activityLocal);
#endif
    }

    void Start() {}

  public void SetSendLog(bool value)
  {
#if UNITY_EDITOR
#elif UNITY_ANDROID
    analyticsInstance.Call("SetSendLog", value);
#endif
		if (_debug) {
			Debug.Log("JPAnalytics setSendLog - value: "+value);
		}
  }
  
  public void SetCountry(string value)
  {
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("SetCountry", value);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics SetCountry - value: "+value);
	}
  }
  
  public void SetGPSSpender(int value)
  {
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("SetGPSSpender", value);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics setGPSSpender - value: "+value);
	}
  }
  
  public void CheckIfPostedLastSession()
  {
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("CheckIfPostedLastSession");
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics CheckIfPostedLastSession");
	}
  }
  public void SetIdUser(string id)
  {
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("SetIdUser", id);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics SetIdUser - Id: "+id);
	}
  }
  public void SetExperimentId(string id)
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("SetExperimentId", id);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics setExperimentId - Id: "+id);
	}
  }
  public void OnPause()
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("OnPause");
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics OnPause");
	}
  }
  public void OnResume()
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("OnResume");
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics OnResume");
	}
  }
  //LEVELS
  public void LevelStart(string level)
  {
#if UNITY_EDITOR
#elif UNITY_ANDROID
    analyticsInstance.Call("LevelStart", level);
#endif
		if (_debug) {
			Debug.Log("JPAnalytics LevelStart - level: "+level);
		}
  }
  public void LevelDie(string level)
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("LevelDie", level);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics LevelDie - level: "+level);
	}
  }
  public void LevelRevive(string level, string reviveType)
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("LevelRevive", level, reviveType);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics LevelRevive - level: "+level+" Tipo: "+reviveType);
	}
  }
//ADS
  public void RequestingRewarded(string placement)
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("RequestingRewarded", placement);
  #endif
	if (_debug) {	
		Debug.Log("JPAnalytics RequestingRewarded - placement: "+placement);
	}
  }
  public void RequestingInterstitial(string placement)
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("RequestingInterstitial", placement);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics RequestingInterstitial - placement: "+placement);
	}
  }
  public void ShowAdRewarded(string company, string placement)
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("ShowAdRewarded", company, placement);
  #endif
	if (_debug) {	
		Debug.Log("JPAnalytics ShowAdRewarded - company: "+company+" placement: "+placement);
	}
  }
  public void ShowAdInterstitial(string company, string placement)
  {
#if UNITY_EDITOR
#elif UNITY_ANDROID
    analyticsInstance.Call("ShowAdInterstitial", company, placement);
#endif
		if (_debug) {
			Debug.Log("JPAnalytics ShowAdInterstitial - company: "+company+" placement: "+placement);
		}
  }
  public void CloseAd()
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("CloseAd");
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics CloseAd");
	}
  }
//UI
  public void LevelComplete(string level)
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("LevelComplete", level);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics LevelComplete - level: "+level);
	}
  }
  public void ButtonPress(string button)
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("ButtonPress", button);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics ButtonPress - button "+button);
	}
  }
  public void BackButtonPress()
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("BackButtonPress");
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics BackButtonPress");
	}
  }
  public void EnterScreen(string screenName)
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("EnterScreen", screenName);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics EnterScreen - screenName: "+screenName);
	}
  }
  //ECONOMY
  public void ItemBuy(string item, int amount, string price)
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("ItemBuy", item, amount, price);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics ItemBuy - item: "+item+" amount: "+amount+" price: "+price);
	}
  }
  public void ItemWin(string item, int amount)
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("ItemWin", item, amount);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics ItemWin - item: "+item+" amount: "+amount);
	}
  }
  public void ItemSpend(string item, int amount)
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("ItemSpend", item, amount);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics ItemSpend - item: "+item+" amount: "+amount);
	}
  }
  public void ItemEquip(string item)
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("ItemEquip", item);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics ItemEquip - item: "+item);
	}
  }
  public void InAppItemBuy(string item, int amount, string price)
  {
	  
 #if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("InAppItemBuy", item, amount, price);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics InAppItemBuy - item: "+item+" amount: "+amount+" price: "+price);
	}
  }
  public void InAppItemTryBuy(string item, int amount, string price)
  {
 #if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("InAppItemTryBuy", item, amount, price);
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics InAppItemTryBuy - item: "+item+" amount: "+amount+" price: "+price);
	}
	  
  }
  public void StartSession(string userId)
  {
#if UNITY_EDITOR
#elif UNITY_ANDROID
    analyticsInstance.Call("StartSession", userId);
#endif
		if (_debug) {
			Debug.Log("JPAnalytics StartSession - UserId: " +userId);
		}
  }
  public void EndSession()
  {
	  
	#if UNITY_EDITOR
  #elif UNITY_ANDROID
    analyticsInstance.Call("EndSession");
  #endif
	if (_debug) {
		Debug.Log("JPAnalytics EndSession");
	}
  }
}
