/*
 * Keeps a saved game as two files under Application.dataPath/SavedGames: a text file holding
 * 'playtime#description' and a binary file holding the save bytes. Each public method does its
 * file work at once, stores the caller's delegate in a field and starts a coroutine that invokes
 * it after a delay. Results therefore always arrive asynchronously. Read failures reach the caller
 * through the callback instead of as exceptions.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;

public class SavedGamesFiles : MonoBehaviour 
{
	#region DELEGATES
	public delegate void openSavedGameDelegate(bool pValue,TimeSpan pDateTime,string Description);
	public delegate void getArraySavedDelegate(byte[] pValue);
	public delegate void getSaveGameDelegate(bool pValue);
	#endregion
	
	#region PUBLIC ATTRIBUTES
	/// <summary>
	/// Delay before each callback, in seconds. It is multiplied by Time.timeScale because
	/// WaitForSeconds counts scaled time: with _time 2 and timeScale 0.5 the wait is 1 scaled
	/// second, about 2 real seconds.
	/// </summary>
	[SerializeField]
	private int _time;
	#endregion
	
	#region PRIVATE ATTRIBUTES
	private openSavedGameDelegate _openSavedGameDelegate;
	private getArraySavedDelegate _LoadCallback;
	private getSaveGameDelegate _SaveGameDelegate;
	#endregion
	
	#region PUBLIC METHODS
	public void OpenGameData( openSavedGameDelegate pOpenSavedGameDelegate) 
	{
		string metadata = null;
		
		try
		{
			// Metadata file holds "playtime#description"; any read failure leaves metadata null,
			// which is reported as no saved game.
			metadata = System.IO.File.ReadAllText(Application.dataPath + "/SavedGames/carDrivingEncData.txt");
			Debug.Log("Data file loaded");
		}
		catch
		{
			Debug.Log("No data file");
		}
		
		_openSavedGameDelegate = pOpenSavedGameDelegate;
		StartCoroutine(WaitOpen(metadata));
		
	}
	
	IEnumerator WaitOpen(string b)
	{
		yield return  new WaitForSeconds(_time * Time.timeScale);
		
		if (b != null)
		{
			// data[0] must parse as a TimeSpan and data[1] is the description, which is the shape
			// SaveGame writes with TimeSpan.ToString and '#'.
			string[] data = b.Split('#'); 
			_openSavedGameDelegate(true,TimeSpan.Parse(data[0]),data[1]); 
			
		}else{
			// With no file, the caller gets false, a zero TimeSpan and the current date-time text
			// as description.
			_openSavedGameDelegate(false,new TimeSpan(0),DateTime.Now.ToString()); 
		}
	}
	
	public void LoadGameData(getArraySavedDelegate pGetArraySavedDelegate){
		
		byte[] savedgameData = null;
		
		try
		{
			savedgameData = System.IO.File.ReadAllBytes(Application.dataPath + "/SavedGames/carDrivingData.txt");
		}
		catch
		{}
		
		// On any read failure savedgameData stays null, and that null is what the callback
		// receives.
		_LoadCallback = pGetArraySavedDelegate;
		StartCoroutine(WaitLoad(savedgameData));
	}
	
	IEnumerator WaitLoad(byte[] b)
	{
		yield return  new WaitForSeconds(_time * Time.timeScale);
		_LoadCallback(b);
		// Clearing the field after the call means each registered delegate is invoked once.
		_LoadCallback = null;
	}
	
	public void SaveGame(byte[] savedData, TimeSpan totalPlaytime, string description, getSaveGameDelegate pGetSaveGameDelegate)
	{
		_SaveGameDelegate = pGetSaveGameDelegate;
		
		try
		{
			// The metadata file is written first, then the bytes; an exception from either write
			// reports false.
			File.WriteAllText(Application.dataPath + "/SavedGames/carDrivingEncData.txt",totalPlaytime.ToString()+'#'+description);
			File.WriteAllBytes(Application.dataPath + "/SavedGames/carDrivingData.txt",savedData);
			StartCoroutine(WaitSave(true));
		}
		catch
		{
			StartCoroutine(WaitSave(false));
		}
	}
	
	IEnumerator WaitSave(bool pValue)
	{
		yield return  new WaitForSeconds(_time * Time.timeScale);
		_SaveGameDelegate(pValue);
		_SaveGameDelegate = null;
	}
	#endregion
}
