/*
 * MonoBehaviour wrapper around Play Games saved games. Every operation uses one snapshot named
 * "FilenameSaved", opened with automatic conflict resolution that keeps the version with the
 * longest playtime. All operations except DeleteSavedGames are ignored until Init has been called.
 * Each public operation stores the caller's delegate in a field, and the matching result handler
 * calls it later, so a second call of the same kind before the first finishes replaces the
 * delegate and the earlier caller is not notified. Instance finds an existing component in the
 * scene instead of creating one, and OnDestroy clears it.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GooglePlayServicesCloud : MonoBehaviour {

    /// <summary>
    /// Receives whether the open succeeded, the snapshot's total playtime and its description.
    /// </summary>
    public delegate void isSavedGameDelegate(bool pValue,TimeSpan pTime,string Description);
	public 	delegate void getArraySavedDelegate (byte[] pValue);
	public 	delegate void getSaveGameDelegate (bool pValue);

    /// <summary>
    /// One pending delegate per operation kind, set by the public call and used by its result
    /// handler.
    /// </summary>
    isSavedGameDelegate _isSavedGameDelegate;
    getArraySavedDelegate _getArraySavedDelegate;
    getSaveGameDelegate _getSaveGameDelegate;


    private static GooglePlayServicesCloud _instance = null;
	public static GooglePlayServicesCloud Instance {
		get {
			if (_instance == null) {
                // FindObjectOfType returns null when no such component is loaded, and the search
                // is then repeated on the next access.
                _instance = FindObjectOfType(typeof(GooglePlayServicesCloud)) as GooglePlayServicesCloud;
            }
			return(_instance);
		}
	}

	/// <summary>
	/// Bytes from the most recent successful read.
	/// </summary>
	private byte[] _data;

	/// <summary>
	/// Metadata from the most recent OpenSavedGame result.
	/// </summary>
	private ISavedGameMetadata _game;

	private bool _haveGameSaved;

	private bool _initialized;



	public void Init(){
		_initialized = true;

	}


	/// <summary>
	/// Only opens the snapshot and reports its metadata; reading the bytes is LoadGameData's job.
	/// </summary>
	public void OpenSavedGame(isSavedGameDelegate pIsSavedGameDelegate){
        if (_initialized) {
            _isSavedGameDelegate = pIsSavedGameDelegate;
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            savedGameClient.OpenWithAutomaticConflictResolution("FilenameSaved",
                                                                GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
                                                                ConflictResolutionStrategy.UseLongestPlaytime,
                                                                OnSavedGameOpened);    
        }
    }

    void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (_initialized) {
            _game = game;
            // On failure the metadata can be null, so TimeSpan.MinValue and an empty description
            // are passed instead.
            _isSavedGameDelegate(status == SavedGameRequestStatus.Success, game != null ? game.TotalTimePlayed : TimeSpan.MinValue, game != null ? game.Description : string.Empty);
        }
    }

    /// <summary>
    /// Opens the snapshot and then reads its bytes. If the open fails, the delegate is never
    /// called.
    /// </summary>
    public void LoadGameData(getArraySavedDelegate pGetArraySavedDelegate)
    {
        if (_initialized) {
            _getArraySavedDelegate = pGetArraySavedDelegate;
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            savedGameClient.OpenWithAutomaticConflictResolution("FilenameSaved",
                                                                GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
                                                                ConflictResolutionStrategy.UseLongestPlaytime,
                                                                (status, game) =>
                                                                {
                                                                    if (status == SavedGameRequestStatus.Success) {
                                                                        savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
                                                                    }
                                                                });
        }
    }
    public void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        if (_initialized) {
            if (status == SavedGameRequestStatus.Success) {

                _data = data;
                // Only a successful read reaches the delegate; on a failed read the caller gets no
                // answer.
                _getArraySavedDelegate(_data);

            } else {

            }

        }
    }

    /// <summary>
    /// Opens the snapshot and commits the bytes together with updated playtime and description. A
    /// failed open goes straight to OnSavedGameWritten, so the caller gets false.
    /// </summary>
    public void SaveGame(byte[] savedData,TimeSpan totalPlaytime, string description,getSaveGameDelegate pGetSaveGameDelegate)
    {
        if (_initialized) {
            _getSaveGameDelegate = pGetSaveGameDelegate;
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            savedGameClient.OpenWithAutomaticConflictResolution("FilenameSaved",
                                                                GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
                                                                ConflictResolutionStrategy.UseLongestPlaytime,
                                                                (status, game) =>
                                                                {
                                                                    if (status != SavedGameRequestStatus.Success) {
                                                                        OnSavedGameWritten(status, game);
                                                                        return;
                                                                    }
                                                                    SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
                                                                    builder = builder.WithUpdatedPlayedTime(totalPlaytime)
                                                                                     .WithUpdatedDescription(description);

                                                                    SavedGameMetadataUpdate updatedMetadata = builder.Build();
                                                                    savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
                                                                }
                                                                );

        }

    }

    /// <summary>
    /// Turns the request status into a bool for the stored save delegate.
    /// </summary>
    private void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (_initialized) {
            if (status == SavedGameRequestStatus.Success)
            {
                _getSaveGameDelegate(true);
            }
            else
            {
                _getSaveGameDelegate(false);
            }
        }
    }
    /// <summary>
    /// Shows Play Games' own picker with at most 5 rows, deletion allowed and no add button; the
    /// selection handler does not act on the chosen game.
    /// </summary>
    public void ShowSavedGames()
    {
        if (_initialized) {
            uint maxRows = 5;
            bool allowAddButton = false;
            bool allowDelete = true;

            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            savedGameClient.ShowSelectSavedGameUI("Select saved _game",
                                                  maxRows,
                                                  allowAddButton,
                                                  allowDelete,
                                                  OnSavedGameSelected);
        }
    }
    public void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
    {
        if (_initialized) {
            if (status == SelectUIStatus.SavedGameSelected)
            {
            }
        }
    }
    /// <summary>
    /// Works without Init. It fetches every snapshot, whatever its name, and deletes each one; if
    /// the fetch returns no list, nothing is deleted.
    /// </summary>
    public void DeleteSavedGames() { 

        Debug.Log("DeleteSavedGames");
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.FetchAllSavedGames(GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,(status, data) =>
            {
                if (data != null){
                    for (int i = 0; i < data.Count; i++)
                    {
                        Debug.Log("SAVE: " + data[i].Filename + " " + data[i].Description);
                        savedGameClient.Delete(data[i]);
                    }
                }
            }
       ); 

    }
    void OnDestroy()
    {
        // The cache is cleared only when this is the cached object, so destroying a second copy
        // keeps the live one.
        if (_instance == this) {
			_instance = null;
		}
    }
}
