/*
 * Packs the store and configuration bytes into one binary blob for cloud saving, and reads such a
 * blob back to restore local state. Save, OpenSavedGame and LoadSavedGame each keep a caller
 * callback, start the timeout coroutine and hand a private callback to GooglePlayServicesCloud.
 * The shared _waiting flag decides who answers. Whichever comes first, the private callback or the
 * timeout, clears the flag and reports to the stored callback, then nulls it. Because all three
 * operations share one flag and timer, only one should be pending at a time.
 */
using System;
using System.IO;
using GooglePlayGames;
using UnityEngine;


using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System.Collections;
using UnityEngine.SocialPlatforms;

using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.BasicApi.Multiplayer;
using System.Collections.Generic;

public class GooglePlayServicesSavedGames : MonoBehaviour
{

	#region Saved Games

	/// <summary>
	/// Seconds a request may stay pending before stored callbacks are told it failed.
	/// </summary>
	[SerializeField] 
	private float 	_timeout = 15f;

	private float 	_timer;
	private bool 	_waiting;
	private bool 	_debug = true;


	private LoginDelegate					_Ext_SaveCallback;
	private openSavedGameDelegate		 	_Ext_openGameCallback;
	private LoginDelegate					_Ext_loadCallback;
	/// <summary>
	/// Filled in two steps: openSavedGameCallback sets the times and loadCallback sets the byte
	/// arrays. OpenSavedGame should therefore run before LoadSavedGame so that ProcessSavedData
	/// gets the times.
	/// </summary>
	sSavedGameData 							_savedGameData;

	public struct sSavedGameData
	{
		public TimeSpan PlayedTime;
		public DateTime LastSavedTime;
		public byte[] StoreData;
		public byte[] ConfigurationData;
	}

	public delegate void openSavedGameDelegate(bool pValue, TimeSpan pPlayedTime, string Description);

	void InitTimeout()
	{
		_timer = 0f;
		_waiting = true;
		StartCoroutine(CheckTimeuot());
	}


	/// <summary>
	/// Adds frame time every frame. Past _timeout it reports failure to every stored callback and
	/// then ends. It also ends once a result callback clears _waiting.
	/// </summary>
	IEnumerator CheckTimeuot()
	{
		while(_waiting)
		{
			_timer += Time.deltaTime;
			if(_timer > _timeout)
			{
				if(_Ext_SaveCallback != null)
				{
					_Ext_SaveCallback(false);
					_Ext_SaveCallback = null;
				}
				if(_Ext_openGameCallback != null)
				{
					_Ext_openGameCallback(false,TimeSpan.MinValue,"error");
					_Ext_openGameCallback = null;
				}
				if(_Ext_loadCallback != null)
				{
					_Ext_loadCallback(false);
					_Ext_loadCallback = null;
				}
				_waiting = false;
			}
			yield return null;
		}
	}

	public void Save(LoginDelegate pCallback)
	{
		_Ext_SaveCallback = pCallback;
		InitTimeout();

		if(_debug) { Debug.Log("Save handler"); }

		byte[] lStoreByteData = MyStore.Instance.getByteSave(); 
		byte[] lConfigurationByteData = Configuration.Instance.getByteSave();

		MemoryStream lMemory = new MemoryStream();
		BinaryWriter lWriter = new BinaryWriter(lMemory);

		DateTime lTime = DateTime.Now;

		string Description = Configuration.Instance.Time.Serialize(lTime);
		string lDescription = Description + "|" + SystemInfo.deviceModel;

		// Blob layout: a length-prefixed description string, an int32 store length, the store
		// bytes, an int32 configuration length, and the configuration bytes. loadCallback reads
		// them back in this order.
		lWriter.Write(Description);
		lWriter.Write(lStoreByteData.Length);
		lWriter.Write(lStoreByteData);
		lWriter.Write(lConfigurationByteData.Length);
		lWriter.Write(lConfigurationByteData);

		lWriter.Flush();

		lWriter.Close();


		// Played time is brought up to date before it is read for the save metadata.
		Configuration.Instance.Time.UpdateTotalPlayedTime();

		TimeSpan lPlayedTime = Configuration.Instance.Time.getTotalPlayedTime();
		// The blob holds only the time, but the metadata description adds "|" and the device
		// model, which openSavedGameCallback splits off. When the user is not authenticated
		// nothing is requested, and the caller only hears false from the timeout.
		if (Social.Active.localUser.authenticated)
			GooglePlayServicesCloud.Instance.SaveGame(lMemory.ToArray(), lPlayedTime, lDescription, new GooglePlayServicesCloud.getSaveGameDelegate(saveCallback));
	}
		 
	/// <summary>
	/// Results that arrive after the timeout has fired find _waiting false and are dropped.
	/// </summary>
	void saveCallback(bool pValue)
	{
		if(_waiting)
		{
			_waiting = false;
			if(pValue)
			{
				Configuration.Instance.Time.setGPSLastSaveTime(DateTime.Now);
				if(_debug) { Debug.Log("Game Saved"); }
			}
			else
			{
				if(_debug) { Debug.Log("Game Save error"); }
			}
			if(_Ext_SaveCallback != null)
			{
				_Ext_SaveCallback(pValue);
				_Ext_SaveCallback = null;
			}
		}
	}


	public void OpenSavedGame(openSavedGameDelegate pOpenSavedGamecallback)
	{
		if(_debug) { Debug.Log ("OpenSavedGame handler"); }
		InitTimeout();
		_Ext_openGameCallback = pOpenSavedGamecallback;
		GooglePlayServicesCloud.Instance.OpenSavedGame(new GooglePlayServicesCloud.isSavedGameDelegate(openSavedGameCallback));
	}																  

	/// <summary>
	/// Stores the played time even on failure.
	/// </summary>
	void openSavedGameCallback(bool pValue,TimeSpan pPlayedTime, string pDescription)
	{
		Debug.Log("openSavedGameCallback desc:" + pDescription);
		if(_waiting)
		{
			_waiting = false;
			_savedGameData.PlayedTime = pPlayedTime;
	// su metadata no tiene nada no se guardó su juego por lo tanto es como si no hubiera guardada una partida jugada.
			if(pValue)
			{
				if(pDescription != null)
					_savedGameData.LastSavedTime =  Configuration.Instance.Time.Parse(pDescription.Split('|')[0]);
				else
					_savedGameData.LastSavedTime = DateTime.MinValue;
				
				// A success with a null description, or one that parses to DateTime.MinValue, is
				// reported to the caller as false, meaning no usable save. The caller still
				// receives the unchanged description.
				if(_savedGameData.LastSavedTime == DateTime.MinValue)
					pValue = false;
			}

			if(_Ext_openGameCallback != null)
			{
				_Ext_openGameCallback(pValue, pPlayedTime, pDescription);
				_Ext_openGameCallback = null;
			}
		}

	}

	public void LoadSavedGame(LoginDelegate pCallback)
	{
		_Ext_loadCallback = pCallback;
		InitTimeout();
		if (Social.Active.localUser.authenticated)
			GooglePlayServicesCloud.Instance.LoadGameData(new GooglePlayServicesCloud.getArraySavedDelegate(loadCallback));

	}

	void loadCallback(byte[] pArray)
	{
		if(_debug) { Debug.Log ("loadCallback handler"); }
		if(_waiting)
		{
			_waiting = false;
			// A null array becomes an empty stream, and it is handled by the failure branch below.
			MemoryStream lMemory = new MemoryStream(pArray ?? new byte[0]);
			BinaryReader lReader = new BinaryReader(lMemory);

			if (pArray != null && pArray.Length > 0)
			{
				// The description is read only to move past it to the length fields.
				string lsDesc = lReader.ReadString();
				int lDataLength = lReader.ReadInt32();
				_savedGameData.StoreData = lReader.ReadBytes(lDataLength);

				lDataLength = lReader.ReadInt32();
				_savedGameData.ConfigurationData = lReader.ReadBytes(lDataLength);

				ProcessSavedData(_savedGameData);

				if(_Ext_loadCallback != null)
				{
					_Ext_loadCallback(true);
					_Ext_loadCallback = null;
				}
			}
			else
			{
				if(_Ext_loadCallback != null)
				{
					_Ext_loadCallback(false);
					_Ext_loadCallback = null;
				}
			}
		}
	}

	/// <summary>
	/// Applies downloaded data but keeps this device's language and control choices. Store bytes
	/// are applied last, then persisted.
	/// </summary>
	public void ProcessSavedData(sSavedGameData pSavedGameData)
	{

		// The language and control settings are captured before anything is applied, then set
		// again after the configuration bytes are applied.
		SystemLanguage lLang = Language.LanguageSettings.currenLanguage;
		eControls lControls = Configuration.Instance.getControls();
		int lControlesChanged = Configuration.Instance.GetControlsChanged();
		bool lControlSelectionShowed = Configuration.Instance.GetControlSelectionShowed();

		Configuration.Instance.Time.setGPSLastSaveTime(pSavedGameData.LastSavedTime);
		Configuration.Instance.Time.setTotalPlayedTime(pSavedGameData.PlayedTime);
		Configuration.Instance.setByteSave(pSavedGameData.ConfigurationData);
		Language.LanguageSettings.SetLanguage(lLang);
		Configuration.Instance.setControls(lControls);
		Configuration.Instance.SetControlsChanged(lControlesChanged);
		if(lControlSelectionShowed)
			Configuration.Instance.SetControlSelectionShowed();

		// The store is cleared as the saved bytes are applied, then written to local storage.
		MyStore.Instance.setByte(pSavedGameData.StoreData);
		MyStore.Instance.SaveStorage();
		Configuration.Instance.InitAdsEnabled ();
	}

	public void ShowSavedGames()
	{
		GooglePlayServicesCloud.Instance.ShowSavedGames();
	}
	#endregion
}
