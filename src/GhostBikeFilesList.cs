/*
 * Picks ghost-race recordings from an Inspector-filled catalogue, filtered by bike category,
 * traffic seed and finish time, and loads the chosen one as a text asset from Resources. Callers
 * run InitAuxFileList before a batch of picks so that each name handed out in that batch is
 * skipped by later picks. When no entry fits, the time window widens step by step, and after that
 * the pick falls back to any unused entry, possibly from another seed. It also saves new
 * recordings to numbered text files.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostBikeFilesList : MonoBehaviour 
{
	/// <summary>
	/// One catalogue entry per ghost resource; Time is checked against the requested time windows
	/// and Name is appended to _resources_folder to form the Resources path.
	/// </summary>
	[System.Serializable]
	private struct sGhostFileInfo
	{
		public string Name;
		public float Time;
		public eBikeCategory Category;
		public int TrafficSeed;
	}

	[SerializeField]
	string _resources_folder = "GhostFiles/";
	[SerializeField]
	List<sGhostFileInfo> _FileNames;

	/// <summary>
	/// Only the most recently loaded asset is kept, so LoadFile can unload it before the next load.
	/// </summary>
	Object _lastFile = null;

	/// <summary>
	/// Names already handed out since the last InitAuxFileList; it must exist before any pick
	/// method runs, because CheckInAuxList reads it without a null check.
	/// </summary>
	List<string> _auxFileList;



	public void InitAuxFileList()
	{
		if (_auxFileList == null)
			_auxFileList = new List<string>();
		else
			_auxFileList.Clear();

	}

	/// <summary>
	/// Exact, case-sensitive comparison against every name handed out so far; duplicates in the
	/// list do not change the result.
	/// </summary>
	bool CheckInAuxList(string filename)
	{
		bool check = false;

		for (int i = 0; i < _auxFileList.Count; i++) 
		{
			if (_auxFileList [i] == filename) 
				check = true;
				
		}

		return check;

	}

	/// <summary>
	/// minseed is inclusive and maxseed exclusive, so (s, s + 1) checks seed s alone.
	/// </summary>
	bool HasFreeFile(eBikeCategory category, int minseed, int maxseed)
	{
		foreach (sGhostFileInfo info in _FileNames)
		{
			if (info.Category == category && info.TrafficSeed >= minseed && info.TrafficSeed < maxseed && !CheckInAuxList(info.Name))
				return true;
		}

		return false;
	}

	public TextAsset GetFile(eBikeCategory category, float max, float min, int trafficseed)
	{
		string filename = GetFileName (category, max, min, trafficseed);

		return LoadFile (filename);
	}

	public TextAsset GetWorstGhostFile(eBikeCategory category, int range, int trafficseed)
	{
		string filename = GetWorstGhostFileName (category, range, trafficseed);

		return LoadFile (filename);
	}

	/// <summary>
	/// Chooses at random among unused entries whose time lies strictly between min and max; for
	/// example, a window of 50 to 60 holds 55 but not 60.
	/// </summary>
	string GetFileName(eBikeCategory category, float max, float min, int trafficseed)
	{
		string filename = string.Empty;

		// FILTRAR POR TIEMPO
		List<string> filteredlist = new List<string> ();

		foreach (sGhostFileInfo info in _FileNames) 
		{
			if (info.Category == category && info.TrafficSeed == trafficseed && info.Time < max && info.Time > min && !CheckInAuxList(info.Name))
				filteredlist.Add (info.Name);
				
		}

		if (filteredlist.Count > 0)
			filename = filteredlist [Random.Range (0, filteredlist.Count)];
		else
			filename = HasFreeFile (category, trafficseed, trafficseed + 1) ? GetFileName (category, max + 1, min - 1, trafficseed) : GetWorstGhostFileName (category, 2, trafficseed);


		_auxFileList.Add (filename);

		return filename;
	}

	/// <summary>
	/// Ignores time and chooses at random among the first range unused entries with this seed,
	/// counted in catalogue order.
	/// </summary>
	string GetWorstGhostFileName(eBikeCategory Category, int range, int trafficseed)
	{
		string filename = string.Empty;

		List<string> filteredlist = new List<string> ();

		foreach (sGhostFileInfo info in _FileNames) 
		{
			if (info.Category == Category && info.TrafficSeed == trafficseed  && !CheckInAuxList(info.Name))
				filteredlist.Add (info.Name);

		}

		if (filteredlist.Count > 0)
		{
			int maxrange = filteredlist.Count;
			// With 5 candidates and range 2, only index 0 or 1 can be chosen.
			if (maxrange > range)
				maxrange = range;
			
			filename = filteredlist [Random.Range (0, maxrange)];
		}
		else if (range > 20)
			filename = HasFreeFile (Category, 0, Common.MaxGhostLocalTrafficSeeds) ? GetWorstGhostFileName (Category, range, Random.Range(0,Common.MaxGhostLocalTrafficSeeds)) : string.Empty;
		else
			filename = GetWorstGhostFileName (Category, range+2, trafficseed);
		

		// Each level of recursion appends its result, so the same name can appear in the list more
		// than once.
		_auxFileList.Add (filename);

		return filename;
	}


	/// <summary>
	/// Largest Time in the category, or 0 when the catalogue has no entry for it.
	/// </summary>
	public float GetWorstTime(eBikeCategory Category)
	{
		float worsttime = 0f;

		for(int i = 0; i < _FileNames.Count; i++)
		{
			if(_FileNames[i].Category == Category)
			{
				if(_FileNames[i].Time > worsttime)
				{
					worsttime = _FileNames[i].Time;
				}
			}
		}

		return worsttime;
	}

	public void DebugTimesperSeed(int seed)
	{

		foreach(sGhostFileInfo newinfo in _FileNames)
		{
			if(newinfo.TrafficSeed == seed)
				Debug.Log(string.Format("Ghost Time {0}",newinfo.Time));
		}
	}


	TextAsset LoadFile(string name)
	{
		// Unloading the earlier asset means a previously returned TextAsset must be read before
		// the next load.
		if (_lastFile != null)
			Resources.UnloadAsset (_lastFile);

		_lastFile = Resources.Load (_resources_folder + name);

		// A null result casts to null; an asset that is not a TextAsset makes the cast throw.
		return (TextAsset)_lastFile;
	}

    /// <summary>
    /// With the stored counter at 3, this writes ghostData3.txt and stores 4, so each save gets a
    /// new file name.
    /// </summary>
    public void SaveFile(string saveData)
    {
        Debug.Log("Saving Ghost Bike...");
        // Check Last File Number
        int filenumnber = PlayerPrefs.GetInt("ghost_file_number", 0);
        string auxfilename = "ghostData" + filenumnber.ToString() + ".txt";
        Configuration.Instance.SaveTxtFile(auxfilename, saveData);
        PlayerPrefs.SetInt("ghost_file_number", filenumnber + 1);
    }

}
