// Stands in for the Google Play Games plugin: saved games (GooglePlayGames.BasicApi.SavedGame), kept as files in a folder under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// Saved games live as files in a folder per PlayGamesPlatform.PlayerId. Every call except
	/// ShowSelectSavedGameUI first checks the platform's authenticated flag. All but Delete then do
	/// their file work at once on the calling thread and post the callback through PluginHost.Post,
	/// with Success and the result or with AuthenticationError and a default value. Read and
	/// CommitUpdate share one layout: the description string, the played-time ticks as Int64, the
	/// data length as Int32, then the bytes. A missing file opens as empty metadata with empty
	/// data.
	/// </summary>
	public enum SavedGameRequestStatus { Success = 1, AuthenticationError = -3 }
	public enum ConflictResolutionStrategy { UseLongestPlaytime }
	public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2 }

	public interface ISavedGameMetadata
	{
		string Filename { get; }
		string Description { get; }
		TimeSpan TotalTimePlayed { get; }
	}

	// The data source (src's DataSource) is taken as object: with one local copy every source reads the same file.
	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, object source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
		void FetchAllSavedGames(object source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);
		void Delete(ISavedGameMetadata metadata);
	}

	public struct SavedGameMetadataUpdate
	{
		internal string Description;
		internal TimeSpan? PlayedTime;

		public class Builder
		{
			SavedGameMetadataUpdate _update;
			public Builder WithUpdatedDescription(string description) { _update.Description = description; return this; }
			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime) { _update.PlayedTime = newPlayedTime; return this; }
			public SavedGameMetadataUpdate Build() { return _update; }
		}
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi.SavedGame;

	// One file per saved game: description, played time (ticks), then the data.
	class SavedGameClient : ISavedGameClient
	{
		class Metadata : ISavedGameMetadata
		{
			public string Filename { get; set; }
			public string Description { get; set; }
			public TimeSpan TotalTimePlayed { get; set; }
		}

		readonly PlayGamesPlatform _platform;
		public SavedGameClient(PlayGamesPlatform platform) { _platform = platform; }

		static string Folder { get { return Path.Combine(Path.Combine(Application.persistentDataPath, "PlayGamesSavedGames"), PlayGamesPlatform.PlayerId); } }
		static string PathOf(string filename) { return Path.Combine(Folder, filename + ".sav"); }

		static Metadata Read(string filename, out byte[] data)
		{
			var m = new Metadata { Filename = filename, Description = string.Empty };
			data = new byte[0];
			if (!File.Exists(PathOf(filename))) return m;
			using (var r = new BinaryReader(File.OpenRead(PathOf(filename))))
			{
				m.Description = r.ReadString();
				m.TotalTimePlayed = TimeSpan.FromTicks(r.ReadInt64());
				data = r.ReadBytes(r.ReadInt32());
			}
			return m;
		}

		void Answer<T>(Action<SavedGameRequestStatus, T> callback, Func<T> work)
		{
			if (!_platform.authenticated) { PluginHost.Post(() => callback(SavedGameRequestStatus.AuthenticationError, default(T))); return; }
			T result = work();
			PluginHost.Post(() => callback(SavedGameRequestStatus.Success, result));
		}

		public void OpenWithAutomaticConflictResolution(string filename, object source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			byte[] data;
			Answer(callback, () => (ISavedGameMetadata)Read(filename, out data));
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			byte[] data;
			Answer(completedCallback, () => { Read(metadata.Filename, out data); return data; });
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate update, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			Answer(callback, () =>
			{
				var m = new Metadata { Filename = metadata.Filename, Description = update.Description ?? metadata.Description, TotalTimePlayed = update.PlayedTime ?? metadata.TotalTimePlayed };
				Directory.CreateDirectory(Folder);
				using (var w = new BinaryWriter(File.Create(PathOf(m.Filename))))
				{
					w.Write(m.Description ?? string.Empty);
					w.Write(m.TotalTimePlayed.Ticks);
					w.Write(updatedBinaryData.Length);
					w.Write(updatedBinaryData);
				}
				return (ISavedGameMetadata)m;
			});
		}

		// There is no picker to show: it answers as if the player closed it.
		public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			PluginHost.Post(() => callback(SelectUIStatus.UserClosedUI, null));
		}

		public void FetchAllSavedGames(object source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback)
		{
			byte[] data;
			Answer(callback, () => Directory.Exists(Folder)
				? Directory.GetFiles(Folder, "*.sav").Select(f => (ISavedGameMetadata)Read(Path.GetFileNameWithoutExtension(f), out data)).ToList()
				: new List<ISavedGameMetadata>());
		}

		public void Delete(ISavedGameMetadata metadata)
		{
			if (_platform.authenticated) File.Delete(PathOf(metadata.Filename));
		}
	}
}
