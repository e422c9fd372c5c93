/*
 * Keeps the ordered list of story levels, their unlock states and rewards, and which level is
 * current. Init numbers levels from their list position and loads saved states from Configuration.
 * Finishing a level persists its state and unlocks the next one, and rewards for finished levels
 * drop to a tenth.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level is assigned by StoryMode.Init as list position plus one; the other fields come from the
/// inspector.
/// </summary>
[System.Serializable]
public class StoryModeLevel
{
	public int Level {get;set;}
	public eStoryLevelState State;
	public eGameMode GameMode;
	public eRoadType RoadType;
	public eWeather Weather;
	public bool Night;
	public int Distance;
	public int Time;
	public int RaceOpponentsCount;
	public eBikeCategory RaceOpponentsCategory;
	public int Reward;
}

public class StoryMode : MonoBehaviour 
{
	[SerializeField]
	private List<StoryModeLevel> _storyModeLevels;
	
	private int _currentLevelIndex;
	private int _lastAvailableLevelIndex;
	
	/// <summary>
	/// Finished levels keep 10 percent of their reward, e.g. 500 becomes 50.
	/// </summary>
	private float _levelFinishedRewardFactor = 0.1f;
	
	// Use this for initialization
	private void Start () 
	{
		Init();
	}
	
	/// <summary>
	/// Indexes element 0, so the list must not be empty. The last available level found becomes the
	/// resume point, and level 1 is forced available so a new player can start.
	/// </summary>
	public void Init()
	{
		for(int i = 0; i < _storyModeLevels.Count; i++)
		{
			_storyModeLevels[i].Level = i+1;
			_storyModeLevels[i].State = Configuration.Instance.GameMode.GetStoryModeLevelState(i);
			
			if(_storyModeLevels[i].State == eStoryLevelState.finished)
			{
				_storyModeLevels[i].Reward = Mathf.FloorToInt(_storyModeLevels[i].Reward * _levelFinishedRewardFactor);
			}
			
			if(_storyModeLevels[i].State == eStoryLevelState.available)
			{
				_lastAvailableLevelIndex = i;
			}
		}
		
		if(_storyModeLevels[0].State == eStoryLevelState.disabled)
		{
			_storyModeLevels[0].State = eStoryLevelState.available;
		}
	}
	
	// Update is called once per frame
	private void Update () {
	
	}
	
	/// <summary>
	/// Matches on the Level number, not the index; returns the last match, or null if none.
	/// </summary>
	public StoryModeLevel GetStoryLevel(int level)
	{
		StoryModeLevel storylevel = null;
		for(int i = 0; i < _storyModeLevels.Count; i++)
		{
			if(_storyModeLevels[i].Level == level)
			{
				storylevel = _storyModeLevels[i];
			}
		}
		return storylevel;
	}
	
	public StoryModeLevel GetStoryLevel()
	{
		return _storyModeLevels[_currentLevelIndex];
	}
	
	/// <summary>
	/// Also makes the last available level current, as a side effect.
	/// </summary>
	public int GetLastLevelAvailable()
	{
		_currentLevelIndex = _lastAvailableLevelIndex;
		return _storyModeLevels[_currentLevelIndex].Level;
	}
	
	/// <summary>
	/// An unknown level number leaves the current index unchanged.
	/// </summary>
	public void SetLevel(int level)
	{
		for(int i = 0; i < _storyModeLevels.Count; i++)
		{
			if(_storyModeLevels[i].Level == level)
			{
				_currentLevelIndex = i;
			}
		}
	}
	
	/// <summary>
	/// Stays on the last level instead of moving past the end.
	/// </summary>
	public void SetNextLevel()
	{
		if(_currentLevelIndex+1 < _storyModeLevels.Count)
		{
			_currentLevelIndex++;
		}
	}
	
	/// <summary>
	/// Only an available level can move to finished, so replaying a finished level neither cuts its
	/// reward again nor saves again. The next level is unlocked only if it was disabled.
	/// </summary>
	public void SetLevelStateFinished()
	{
		if(_storyModeLevels[_currentLevelIndex].State == eStoryLevelState.available)
		{
			_storyModeLevels[_currentLevelIndex].State = eStoryLevelState.finished;
			_storyModeLevels[_currentLevelIndex].Reward = Mathf.FloorToInt(_storyModeLevels[_currentLevelIndex].Reward * _levelFinishedRewardFactor);
			
			Configuration.Instance.GameMode.SetStoryModeLevelState(_currentLevelIndex, eStoryLevelState.finished);
			
			if(_currentLevelIndex+1 < _storyModeLevels.Count)
			{
				int nextLevelIndex = _currentLevelIndex+1;
				if(_storyModeLevels[nextLevelIndex].State == eStoryLevelState.disabled)
				{
					_storyModeLevels[nextLevelIndex].State = eStoryLevelState.available;
					Configuration.Instance.GameMode.SetStoryModeLevelState(nextLevelIndex, eStoryLevelState.available);
					_lastAvailableLevelIndex = nextLevelIndex;
				}
			}
		}
	}
	
	/// <summary>
	/// Percentage of finished levels, rounded down, e.g. 3 of 7 gives 42.
	/// </summary>
	public int GetProgress()
	{
		int finishedLevels = 0;
		for(int i = 0; i < _storyModeLevels.Count; i++)
		{
			if(_storyModeLevels[i].State == eStoryLevelState.finished)
			{
				finishedLevels += 1;
			}
		}
		float progress = finishedLevels;
		progress /= _storyModeLevels.Count;
		return Mathf.FloorToInt(progress * 100);
	}
	
	public int GetLevelsCount()
	{
		return _storyModeLevels.Count;
	}
}
