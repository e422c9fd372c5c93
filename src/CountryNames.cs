/*
 * Loads a JSON text asset from Resources at the serialized path and turns its "CountryCodes" array
 * into code and name records, which the lookup method then searches. Nothing is cached, so every
 * lookup reloads and reparses the asset.
 */
using UnityEngine;

using System.Collections.Generic;
using VELMENIX.Util;

public class CountryNames : MonoBehaviour {

	[SerializeField]
	private string path = "CountryNames/CountryCodes";

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public List<CountryCodes> GetCountryCodes()
	{
		List<CountryCodes> CountryCodesList = new List<CountryCodes>();

		// If no asset exists at the path, Resources.Load returns null and reading textAsset.text
		// throws.
		TextAsset textAsset = (TextAsset)Resources.Load (path);

		JSONNode root = JSON.Parse(textAsset.text);
		JSONArray arr = (JSONArray)root["CountryCodes"];
		for (int i = 0; i < arr.Count; i++ ){
			JSONNode camera = arr[i];

			CountryCodes _tc = new CountryCodes();
			_tc.CountryCode = camera["Code"];
			_tc.CountryName = camera["Country"];

			CountryCodesList.Add(_tc);
		}


		return CountryCodesList;
	}

	public string GetCountryNameByCode(string code)
	{

		string result = string.Empty;

		var codeList = GetCountryCodes ();

		foreach (CountryCodes cc in codeList) {
			// The comparison ignores case and the first match wins. An unknown code returns an
			// empty string.
			if (string.Compare (cc.CountryCode, code, true) == 0) {
				result = cc.CountryName;
				break;
			}
		}

		return result;


	}





}
