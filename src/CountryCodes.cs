/*
 * Plain holder for a country name and its code, each exposed through a get/set property.
 */
using UnityEngine;

public class CountryCodes {
	
	private string countryName;
	private string countryCode;
	
	public string CountryName
	{
		get { return countryName; }
		set { countryName = value; }
	}
	
	public string CountryCode
	{
		get { return countryCode; }
		set { countryCode = value; }
	}
	
	void Start () {
	
	}
}
