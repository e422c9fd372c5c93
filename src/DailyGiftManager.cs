/*
 * Awards a daily gift on a five-day cycle, kept in PlayerPrefs as the day index, the next allowed
 * time, and a flag that alternates the fifth-day prize between a bike and a driver. ShowDailyGift
 * refreshes _now from DateTimeWebServiceClient and then decides whether a gift is due.
 * ShowUIAndGiveGift opens UiDailyGift, grants coins or an item through MyStore, advances the day,
 * and schedules the next time and notification. Only the first instance is kept as Instance, and
 * any later instance destroys its GameObject.
 */
using UnityEngine;
using System;

public class DailyGiftManager : MonoBehaviour 
{
	private static DailyGiftManager s_instance = null;
		
	private DateTimeWebServiceClient _dateTimeSource;
	
	/// <summary>
	/// Holds the last server time. It stays MinValue until a request succeeds, and both the due
	/// check and the next-time calculation read it.
	/// </summary>
	private System.DateTime _now = DateTime.MinValue;
	
	private const int cMinBikePriceLimit = 13000;
	
	public static DailyGiftManager Instance
	{
		get 
		{ 
			return s_instance;
		}
	}
	
	void Awake()
	{
		if (s_instance == null)
		{
			s_instance = this;
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	
	void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}
	
	void Start()
	{
		// Prefetches the server time without a callback.
		GetWebServiceTime(null);
	}
	
	private void GetWebServiceTime(Action<bool> callback)
	{
		// The client is looked up on every call. The callback runs only when the request reports
		// no error, so on failure ShowDailyGift shows nothing.
		_dateTimeSource = FindObjectOfType<DateTimeWebServiceClient>();
		
		_dateTimeSource.GetTime((time, error) =>
		                        {
			if (error == null)
			{
				_now = time;
				if (callback != null)
				{
					callback(true);
				}
			}
		});
	}
	
	public void ShowDailyGift()
	{
		bool show = false;

		if (Configuration.Instance.GetTutorialState() == MenuTutorial.eTutorialState.finished)
		{
			this.GetWebServiceTime((b) =>
			                       {
				if (b)
				{
					DateTime nextTime = DailyGiftManager.Instance.GetNextTime();
					
					// A stored next time of DateTime.MinValue counts as no gift scheduled yet. In
					// that case the gift shows only after at least one game has been played this
					// session.
					if (nextTime == DateTime.MinValue)
					{
						int gamesPlayedInSession = Configuration.Instance.GameMode.GamesPlayedInSession;
						
						if (gamesPlayedInSession > 0)
						{
							show = true;
						}
					}
					else if (nextTime < _now)
					{
						// The gift is due because the scheduled time is earlier than the server
						// time.
						show = true;
					}
					else
					{
						// Before the due time, a launch from the daily gift notification still
						// shows the gift, but only once, guarded by OpenFromNotificationShowed.
						string lastNotification = NotificationsAdapter.GetInstance().GameOpenedFromNotification();
						
						if (lastNotification == "NotificationDailyGift" && Configuration.Instance.OpenFromNotificationShowed == false )
						{
							Configuration.Instance.OpenFromNotificationShowed = true;
							show = true;
						}
					}
					
					if (show)
					{
						ShowUIAndGiveGift();
					}
				}
			});
		}
	}
	
	private void SetNextGift(eDailyGift actualGift)
	{
		// Advances the cycle and wraps from day5 back to day1.
		int next = (int)actualGift + 1;
		
		if (next > (int)eDailyGift.day5)
		{
			next = (int)eDailyGift.day1;
		}
		
		PlayerPrefs.SetInt("DailyGiftIndex", next);
		
		// The next gift is due one day after the server time, or one minute after it when
		// DebugTools is on. Example: a gift claimed at 10:00 is next due at 10:00 the following
		// day.
		DateTime nextTimeSpan = _now;
		
		if (Main.Instance.DebugTools)
		{
			nextTimeSpan = nextTimeSpan.AddMinutes(1f);
		}
		else
		{
			nextTimeSpan = nextTimeSpan.AddDays(1d);
		}
		
		string next24 = Configuration.Instance.Time.Serialize(nextTimeSpan);
		this.SetNextTime(nextTimeSpan);
		
		if (Main.Instance.DebugTools)
		{
			NotificationSchedduler.Instance.SetDailyGiftNotification(0,1);
		}
		else
		{
			NotificationSchedduler.Instance.SetDailyGiftNotification(24, 0);
		}
	}
	
	private DateTime GetNextTime()
	{
		string nextStr = PlayerPrefs.GetString("DailyGiftNextTime", string.Empty);
		
		DateTime ret = Configuration.Instance.Time.Parse(nextStr);
		
		return ret;
	}
	
	private void SetNextTime(DateTime time)
	{
		string next24Str = Configuration.Instance.Time.Serialize(time);
		PlayerPrefs.SetString("DailyGiftNextTime", next24Str);

	}
	
	private eDailyGift GetGift()
	{
		// Before any index has been stored, 0 is used.
		return (eDailyGift)PlayerPrefs.GetInt("DailyGiftIndex", 0);
	}
	
	public int GetGiftCoins(eDailyGift gift)
	{
		int ret = 0;
		
		switch (gift)
		{
		case eDailyGift.day1:
			ret = 1500;
			break;
		case eDailyGift.day2:
			ret = 3000;
			break;
		case eDailyGift.day3:
			ret = 6000;
			break;
		case eDailyGift.day4:
			ret = 10000;
			break;
		case eDailyGift.day5:
			ret = 60000;
			break;
		default:
			break;
		}
		
		return ret;
	}
	
	private GameObject GetGiftBike()
	{
		int minBikePrice = 0;
		GameObject ret = null;
		
		foreach (GameObject go in PrefabsList.Instance.getBikes())
		{
			eBike bikeType = go.GetComponent<CarController>().BikeType;
			
			CarAccesories accesories = go.GetComponent<CarAccesories>();
			
			// Candidates are non-IapCash bikes priced at or above cMinBikePriceLimit that the
			// player has not bought, and the cheapest wins. Example: with prices 9000, 20000 and
			// 15000, the 9000 bike is below the floor and the 15000 bike is chosen. It returns
			// null if none qualify.
			if (accesories.Price.Currency != eCurrency.IapCash && //is not bike cash
			    accesories.Price.Quantity >= cMinBikePriceLimit && //has minimun price
			    !MyStore.Instance.FindCar(bikeType).IsBought()) //has not been bought
			{
				// A minBikePrice of 0 marks that no candidate has been picked yet.
				if (minBikePrice == 0 || accesories.Price.Quantity < minBikePrice)
				{
					ret = go;
					minBikePrice = accesories.Price.Quantity;
				}
			}
		}
		
		return ret;
	}
	
	private GameObject GetGiftDriver()
	{
		int minDriverPrice = 0;
		GameObject ret = null;
		
		foreach (GameObject go in PrefabsList.Instance.getDrivers())
		{
			CarDriver driver = go.GetComponent<CarDriver>();
			
			// Uses the same cheapest-unowned selection as GetGiftBike, but without the price
			// floor.
			if (driver.Price.Currency != eCurrency.IapCash && //is not bike cash
			    !MyStore.Instance.FindDriver(driver.DriverType).IsBought()) //has not been bought
			{
				if (minDriverPrice == 0 || driver.Price.Quantity < minDriverPrice)
				{
					ret = go;
					minDriverPrice = driver.Price.Quantity;
				}
			}
		}
		
		return ret;
	}
	
	private void GiveGift(eDailyGift gift, int coins, GameObject bike,GameObject driver)
	{
		// Only day5 grants an item, and a bike takes priority over a driver. If day5 finds
		// neither, the player gets day5's 60000 coins instead.
		if (gift == eDailyGift.day5 && bike != null)
		{
			MyStore.Instance.GiveCar(bike.GetComponent<CarController>().BikeType);
		}
		else if (gift == eDailyGift.day5 && driver != null)
		{
			MyStore.Instance.GiveDriver(driver.GetComponent<CarDriver>().DriverType);
		}
		else if (coins > 0)
		{
			MyStore.Instance.GiveCoins(coins, eCurrency.coin1);
		}
		
		GameMessenger.Broadcast(GameMessageType.give_dailygift);
	}
	
	public void ShowUIAndGiveGift()
	{
		eDailyGift day = GetGift();
		int coins = GetGiftCoins(day);
		GameObject bike = null;
		GameObject driver = null;
		
		// Only one of bike or driver is looked up, chosen by the alternating flag. On days 1 to 4,
		// GiveGift ignores the item and grants coins.
		if(GetIsDriverGift())
		{
			driver = GetGiftDriver();
		}
       	else
       	{
			bike = GetGiftBike(); 
       	}


		// The screen opens before the gift is granted and the day advances, so Init receives the
		// day just claimed.
		GameObject go = GuiManager.Instance.AddGui ("UiDailyGift");
		go.GetComponent<UiDailyGift>().Init(day, coins, bike,driver);
		
		GiveGift(day, coins, bike, driver);
		SetNextGift(day);
		// The flag flips only after a fifth day, so consecutive cycles alternate between bike and
		// driver prizes.
		if (day == eDailyGift.day5)
		{
			SetIsDriverGift();
		}
	}
	
	private bool GetIsDriverGift()
	{
		return PlayerPrefs.GetInt("daily_gift_driver",0)==1;
	}
	
	private void SetIsDriverGift()
	{
		if (PlayerPrefs.GetInt("daily_gift_driver",0)==0)
		{
			PlayerPrefs.SetInt("daily_gift_driver", 1);
		}
		else
		{
			PlayerPrefs.SetInt("daily_gift_driver",0);
		}
	}
}
