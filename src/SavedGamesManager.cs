using System;
using System.IO;
using System.Collections;
using UnityEngine;

/// <summary>
/// Wraps cloud save, open and load with one shared timeout; whichever comes first, the callback or
/// the timeout, clears _waiting and the other is ignored.
/// </summary>
public class SavedGamesManager : MonoBehaviour 
{
	#region DELEGATES
	
	public delegate void openSavedGameDelegate(bool pValue,TimeSpan pPlayedTime, string Description);
	
	#endregion
	
	#region STRUCTS
	public struct sSavedGameData{
		public TimeSpan PlayedTime;
		public DateTime LastSavedTime;
		public byte[] StoreData;
		public byte[] ConfigurationData;
	}
	#endregion
	
	
	
	#region PRIVATE ATTRIBUTES	
	private float _timer;
	private bool _waiting = false;

	private LoginDelegate _Ext_SaveCallback;
	private openSavedGameDelegate _Ext_openGameCallback;
	private LoginDelegate _Ext_loadCallback;
	
	private sSavedGameData _savedGameData;
	
	[SerializeField]
	private float _timeout = 15;
	
	private bool _debug = true;
	#endregion
	
	
	#region PRIVATE METHODS
	/// <summary>
	/// Only one operation can be tracked at a time: starting a new one restarts the timer for
	/// whichever callbacks are still stored.
	/// </summary>
	private void InitTimeout(){
		
		_timer = 0;
		_waiting = true;
		StartCoroutine(CheckTimeuot());
	}
	
	private IEnumerator CheckTimeuot(){
		while (_waiting){
			_timer += Time.deltaTime;
			
			if (_timer > _timeout){
				
				//EXISTIRÁ LOS CALLBACK A LOS QUE DEVOLVER ERROR DE TIMEOUT
				if (_Ext_SaveCallback != null){
					_Ext_SaveCallback(false);
					_Ext_SaveCallback = null;
				}
				
				if (_Ext_openGameCallback != null){
					// TimeSpan.MinValue together with "error" marks a timeout rather than a real
					// result.
					_Ext_openGameCallback(false,TimeSpan.MinValue, "error");
					_Ext_openGameCallback = null;
				}
				
				if ( _Ext_loadCallback != null){
					_Ext_loadCallback(false);
					_Ext_loadCallback = null;
				}
				
				_waiting = false;
			}	
			
			yield return null;
		}
	}
	#endregion
	
	
	#region PUBLIC METHODS 
	public void Save(LoginDelegate pCallback)
	{
		_Ext_SaveCallback = pCallback;
		InitTimeout();
		
		if (_debug) Debug.Log("Save handler");
		
		byte[] storeData = MyStore.Instance.getByteSave();
		byte[] configData = Configuration.Instance.getByteSave();
		
		// Layout: time string (length-prefixed), store length, store bytes, config length, config
		// bytes; loadCallback reads it back in the same order.
		MemoryStream memStream = new MemoryStream();
		BinaryWriter binWriter = new BinaryWriter(memStream);
		
		DateTime dateTimeNow = System.DateTime.Now;
		
		string timeString = Configuration.Instance.Time.Serialize(dateTimeNow);
		string description = timeString + "|" + SystemInfo.deviceModel;
		
		binWriter.Write(timeString);
		binWriter.Write(storeData.Length);
		binWriter.Write(storeData);
		
		binWriter.Write(configData.Length);
		binWriter.Write(configData);
		
		binWriter.Flush();
		// Closing the writer also closes memStream, but ToArray still works on a closed
		// MemoryStream.
		binWriter.Close();
		
		//UPDATE PLAYED TIME
		Configuration.Instance.Time.UpdateTotalPlayedTime();
		TimeSpan totalPlaytime = Configuration.Instance.Time.getTotalPlayedTime();
		
		// When not signed in nothing is sent and only the timeout reports failure after _timeout
		// seconds.
		if (Social.Active.localUser.authenticated){
		
			GooglePlayServicesCloud.Instance.SaveGame(memStream.ToArray(), totalPlaytime, description, saveCallback);
			
		}
	}
	
	private void saveCallback(bool pValue){
		
		if (_waiting)
		{
			_waiting = false;
			
			if (pValue)
			{
				Configuration.Instance.Time.setGPSLastSaveTime(System.DateTime.Now);
	
				if (_debug) Debug.Log ("Game Saved");
			}else{
				if (_debug) Debug.Log ("Game Save error");
			}

			if (_Ext_SaveCallback != null){
				_Ext_SaveCallback(pValue);
				_Ext_SaveCallback = null;
			}
		}
	}
	
	public void OpenSavedGame(openSavedGameDelegate pOpenSavedGamecallback)
	{
		
		if (_debug) Debug.Log("OpenSavedGame handler");
		InitTimeout();
		_Ext_openGameCallback = pOpenSavedGamecallback; 
		GooglePlayServicesCloud.Instance.OpenSavedGame(openSavedGameCallback);
	}
	
	private void openSavedGameCallback(bool pValue,TimeSpan pPlayedTime,string pDescription)
	{
		Debug.Log ("openSavedGameCallback desc:"+pDescription);
		if (_waiting){
		
			_waiting = false;
			
			_savedGameData.PlayedTime = pPlayedTime;
			
			if (pValue){
				
				if ( pDescription != null ){
				   // The description is "time|device"; only the part before '|' is parsed as the
				   // save time.
				   _savedGameData.LastSavedTime = Configuration.Instance.Time.Parse(pDescription.Split(new char[]{'|'})[0]);
				}else{
				
				   _savedGameData.LastSavedTime = DateTime.MinValue;
				}
				
				// An unparseable time comes back as MinValue and turns success into failure,
				// although the original description is still passed on.
				if (_savedGameData.LastSavedTime == DateTime.MinValue)
				{
					pValue = false;
				}
				
				
			}
			
			if (_Ext_openGameCallback != null){
				_Ext_openGameCallback(pValue, pPlayedTime,pDescription);
				_Ext_openGameCallback = null;
			}
		}
	}
	
	public void LoadSavedGame(LoginDelegate pCallback)
	{
		
		_Ext_loadCallback = pCallback;
		InitTimeout();
		
		if (Social.Active.localUser.authenticated){
		
			GooglePlayServicesCloud.Instance.LoadGameData(loadCallback);
			
		}
	}
	
	private void loadCallback(byte[] pArray)
	{
		
		if (_debug) Debug.Log("loadCallback handler");
		
		if (_waiting){
		
			_waiting = false;
			
			if (pArray != null && pArray.Length > 0){
				
				MemoryStream memStream = new MemoryStream(pArray);
				BinaryReader binReader = new BinaryReader(memStream);
	
				// The date string is read only to advance the stream to the lengths that follow.
				string timeDateString = binReader.ReadString(); //DATE TIME
				int count = binReader.ReadInt32();
				_savedGameData.StoreData = binReader.ReadBytes(count);
				
				count = binReader.ReadInt32();
				_savedGameData.ConfigurationData = binReader.ReadBytes(count);
				
				ProcessSavedData(_savedGameData);
				
				
				if (_Ext_loadCallback != null){
					_Ext_loadCallback(true);
					_Ext_loadCallback = null;
				}
				
			}else{
				
				if (_Ext_loadCallback != null){
					_Ext_loadCallback(false);
					_Ext_loadCallback = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Local language and control settings are read before the config bytes are applied and written
	/// back afterwards, so the cloud save never overrides them.
	/// </summary>
	public void ProcessSavedData(sSavedGameData pSavedGameData)
	{
		SystemLanguage language = Language.LanguageSettings.currenLanguage;
		eControls control = Configuration.Instance.getControls();
		int selection = Configuration.Instance.GetControlsChanged();
		bool controlsShowed = Configuration.Instance.GetControlSelectionShowed();
		
		Configuration.Instance.Time.setGPSLastSaveTime(pSavedGameData.LastSavedTime);
		Configuration.Instance.Time.setTotalPlayedTime(pSavedGameData.PlayedTime);
		
		Configuration.Instance.setByteSave(pSavedGameData.ConfigurationData);
		
		// Restore and merge data
		Language.LanguageSettings.SetLanguage(language);
		Configuration.Instance.setControls(control);
		Configuration.Instance.SetControlsChanged(selection);
		if (controlsShowed) Configuration.Instance.SetControlSelectionShowed();
	
		MyStore.Instance.setByte(pSavedGameData.StoreData); 
		
		Configuration.Instance.InitAdsEnabled();
		Main.Instance.StoryMode.Init();
		
		
		//UPDATE DIALOGS
		if (Configuration.Instance.GameMode.GetGamesPlayed() > 0){
			Configuration.Instance.GameMode.SetDemoRaceFinished();
			Configuration.Instance.GameMode.SetFirstPlayModePlayed();
			
			Configuration.Instance.SetTutorialControlsShowed();
			Configuration.Instance.SetControlSelectionShowed(); //Selection controls
			Configuration.Instance.SetTutorialState(MenuTutorial.eTutorialState.finished);
		}
		
	}
	
	public void ShowSavedGames(){
		
		GooglePlayServicesCloud.Instance.ShowSavedGames();
	}
	
	public void DeleteSavedGames(){
		GooglePlayServicesCloud.Instance.DeleteSavedGames();
	}
	
	#endregion

}
