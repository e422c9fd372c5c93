/*
 * Forwards game events to the lazily created JPBxAnalytics singleton, but only after Init has been
 * called. Before that, every call is dropped rather than queued. Awake keeps a single instance,
 * and Update reports an Escape key release as a back-button event. Several methods fill in fixed
 * arguments: an amount of 1, a level name of "Endless", a "Bonus " prefix, or an int price turned
 * into a string.
 */
using UnityEngine;

public class JPAnalyticsController : MonoBehaviour
{
	private static JPAnalyticsController s_instance = null;
	/// <summary>
	/// Checked by every forwarding method, so calls made before Init never reach JPBxAnalytics.
	/// </summary>
	private bool _initialized = false;
	
	public static JPAnalyticsController Instance
	{
		get
		{
			return s_instance;
		}
	}
	
	void Awake()
	{
		// The first instance wins; a later duplicate destroys its whole GameObject, not just this
		// component.
		if ( s_instance == null ) {
			s_instance = this;
		} else {
			Destroy(gameObject);
		}
	}
	
	private void Update()
	{
		// Unity maps the Android back button to Escape, so both report BackButtonPress.
		if (Input.GetKeyUp (KeyCode.Escape)) {
			BackButtonPress();
		}
	}
	
	public void Init()
	{
		_initialized = true;
	}
	
    void Start() {}
	
	public void SetGPSSpender(int value)
	{
		if(_initialized){
			JPBxAnalytics.instance.SetGPSSpender(value);
		}
	}
	
	public void ItemBuy(string item, int price)
	{
		if(_initialized){
			// Sent with amount 1 and the price as a decimal string, e.g. price 250 becomes "250".
			JPBxAnalytics.instance.ItemBuy(item, 1, price.ToString());
		}
	}
	
	public void ItemSpend(string id, int quantity)
	{
		if(_initialized){
			JPBxAnalytics.instance.ItemSpend(id, quantity);
		}
	}
	
	public void ItemWin(string id, int amount)
	{
		if(_initialized){
			JPBxAnalytics.instance.ItemWin(id, amount);
		}
	}
	
	public void ItemEquip(string id)
	{
		if(_initialized){
			JPBxAnalytics.instance.ItemEquip(id);
		}
	}
	
	public void InAppItemBuy(string id, string price)
	{
		if(_initialized){
			JPBxAnalytics.instance.InAppItemBuy(id, 1, price);
		}
	}
	
	public void InAppItemTryBuy(string id, string price)
	{
		if(_initialized){
			JPBxAnalytics.instance.InAppItemTryBuy(id, 1, price);
		}
	}
	
	public void LevelStart(string id)
	{
		if(_initialized){
			JPBxAnalytics.instance.LevelStart(id);
		}
	}
	
	public void LevelDie(string id)
	{
		if(_initialized){
			JPBxAnalytics.instance.LevelDie(id);
		}
	}
	
	public void LevelRevive(string reviveType)
	{
		if(_initialized){
			// The level is always reported as "Endless", whatever level is being played.
			JPBxAnalytics.instance.LevelRevive("Endless", reviveType);
		}
	}
	
	public void LevelComplete(string bonusType)
	{	
		if(_initialized){
			// The bonus type becomes the level name, e.g. "Gold" is sent as "Bonus Gold".
			JPBxAnalytics.instance.LevelComplete("Bonus "+bonusType);
		}
	}
	
	public void EnterScreen(string name)
	{
		if(_initialized){
			JPBxAnalytics.instance.EnterScreen(name);
		}
	}
	
	public void BackButtonPress()
	{
		if(_initialized){
			JPBxAnalytics.instance.BackButtonPress();
		}
	}
	
	public void ButtonPress(string buttonName)
	{
		if(_initialized){
			JPBxAnalytics.instance.ButtonPress(buttonName);
		}
	}
}
