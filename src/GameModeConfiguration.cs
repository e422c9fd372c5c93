/*
 * Holds game-mode settings: the story-mode flag, per-level story state, game and race mode,
 * quickmatch level, traffic seed and play counters, mostly in PlayerPrefs. The game mode is kept
 * under a separate key while story mode is on, so SetStoryMode must be called before getGameMode
 * or setGameMode to reach the right slot. The demo and first-play modes are built from remote
 * integer properties read through BxWrapper. The AI level and the session game count are held only
 * in memory.
 */
using UnityEngine;

public class GameModeConfiguration {

    public GameModeConfiguration() { }

    public void SetStoryMode(bool value){
		PlayerPrefs.SetInt("story_mode", value ? 1 : 0);
	}

	public bool GetStoryMode(){
		return (PlayerPrefs.GetInt("story_mode", 0) == 1);
	}

	public eStoryLevelState GetStoryModeLevelState(int level){
		// The level number is appended to the prefix, so level 3 reads "story_mode_level_state3".
		// Levels never set return state 0.
		return (eStoryLevelState)PlayerPrefs.GetInt("story_mode_level_state" + level, 0);
	}

	public void SetStoryModeLevelState(int level, eStoryLevelState state){
		PlayerPrefs.SetInt("story_mode_level_state" + level, (int)state);
	}

    public eGameMode getGameMode() {
		// Story play and normal play each remember their own mode, and both default to Race.
		if (GetStoryMode()) {
			return (eGameMode)PlayerPrefs.GetInt("GameMode_story", (int)eGameMode.Race);
		} else {
			return (eGameMode)PlayerPrefs.GetInt("GameMode", (int)eGameMode.Race);
		}
    }

	public void setGameMode(eGameMode pMode) {
		if (GetStoryMode()) {
			PlayerPrefs.SetInt("GameMode_story", (int)pMode);
		} else {
			PlayerPrefs.SetInt("GameMode", (int)pMode);
		}
    }

    public eRaceMode getRaceMode() {
        eRaceMode defaultValue=eRaceMode.Quickmatch;
        return (eRaceMode)PlayerPrefs.GetInt("RaceMode", (int)defaultValue);

    }

    public void setRaceMode(eRaceMode pMode) {
        PlayerPrefs.SetInt("RaceMode", (int)pMode);
    }

    private eIALevel _IALevel;
    public eIALevel getIALevel() {
        return _IALevel;
    }

    public void setIALevel(eIALevel pDifficult) {
        _IALevel = pDifficult;
    }

    public eBikeCategory GetQuickmatchLevel() {
		return (eBikeCategory)PlayerPrefs.GetInt("quickmatch_level", (int)eBikeCategory.initial);
    }

    public void SetQuickmatchLevel(eBikeCategory level) {
		PlayerPrefs.SetInt("quickmatch_level", (int)level);
    }

	public int GetQuickmatchOpponentNumber(){
		// The remote value falls back to Common.QuickmatchOpponents, and a local challenge forces
		// exactly one opponent.
		int nOpponents = BxWrapper.Instance.GetIntProperty("quickmatch_opponents", Common.QuickmatchOpponents);
		if (Main.Instance.GhostBikeManager.PlayChallengeLocal) {
			nOpponents = 1;
		}
		return nOpponents;
	}

	public SGameMode GetDemoGameMode(){
		SGameMode modeSim;
		modeSim=new SGameMode();
		modeSim.Game=eGameMode.Race;
		modeSim.Race=eRaceMode.Quickmatch;

		// Codes map as follows: 0 marks the demo inactive, 1 is a quickmatch race, 2 is an AI
		// race, 3 is one-way and 4 is two-way. Any other value falls back to one-way, and 3 is
		// used when the property is absent.
		int dbGameMode = BxWrapper.Instance.GetIntProperty("demo_race_mode", 3);

		modeSim.Inactive=(dbGameMode == 0);
		switch(dbGameMode){
		case 1:
			modeSim.Game=eGameMode.Race;
			modeSim.Race=eRaceMode.Quickmatch;
			break;
		case 2:
			modeSim.Game=eGameMode.Race;
			modeSim.Race=eRaceMode.RaceIA;
			break;
		case 3:
			modeSim.Game=eGameMode.OneWay;
			break;
		case 4:
			modeSim.Game=eGameMode.TwoWay;
			break;
		default:
			modeSim.Game=eGameMode.OneWay;
			break;
		}

		return modeSim;
	}

	public SGameMode GetFirstPlayMode(){
		SGameMode modeSim;
		modeSim=new SGameMode();
		modeSim.Game=eGameMode.Race;
		modeSim.Race=eRaceMode.Quickmatch;

		int dbGameMode = 0;
		// Once SetFirstPlayModePlayed has run, the remote value is skipped and the mode comes back
		// inactive.
		if (PlayerPrefs.GetInt ("first_play_blocked_played", 0) == 0) {
			dbGameMode = BxWrapper.Instance.GetIntProperty ("first_play_mode", 0);
		}
		modeSim.Inactive=(dbGameMode == 0);
		// Uses the demo codes plus 5 for a one-way story-mode run. Unlike the demo, an unknown
		// code such as 7 leaves an active Race/Quickmatch mode.
		switch(dbGameMode){
		case 1:
			modeSim.Game=eGameMode.Race;
			modeSim.Race=eRaceMode.Quickmatch;
			break;
		case 2:
			modeSim.Game=eGameMode.Race;
			modeSim.Race=eRaceMode.RaceIA;
			break;
		case 3:
			modeSim.Game=eGameMode.OneWay;
			break;
		case 4:
			modeSim.Game=eGameMode.TwoWay;
			break;
		case 5:
			modeSim.Game=eGameMode.OneWay;
			modeSim.StoryMode=true;
			break;
		}

		return modeSim;
	}

	public void SetFirstPlayModePlayed(){
		PlayerPrefs.SetInt("first_play_blocked_played", 1);
	}

	public int SetNextTrafficsSeed(bool increment=true){
		// Cycles the seed through 0-9 and saves it: incrementing from 9 wraps to 0, and
		// decrementing from 0 wraps to 9. A stored value outside that range, such as 15, becomes 0
		// on increment and 14 on decrement.
		int trafficSeed=PlayerPrefs.GetInt("_trafficSeed",0);
		if(increment){
			if(trafficSeed < 9){
				trafficSeed++;
			}else{
				trafficSeed=0;
			}
		}else{
			if(trafficSeed > 0){
				trafficSeed--;
			}else{
				trafficSeed=9;
			}
		}
		Debug.Log("Next TrafficSeed "+trafficSeed);
		PlayerPrefs.SetInt("_trafficSeed",trafficSeed);
		return trafficSeed;
	}

	private int _GamesPlayedSession;
	public int GamesPlayedInSession{
		get{
			return _GamesPlayedSession;
		}
		set{
			_GamesPlayedSession=value;
		}
	}

	public void AddGamePlayed(){
		// Reads the stored total, adds one and writes it back. This count is kept apart from the
		// in-memory session counter.
		PlayerPrefs.SetInt("games_played",GetGamesPlayed()+1);
	}

	public int GetGamesPlayed(){
		return PlayerPrefs.GetInt("games_played",0);
	}

    public void AddQuickMatchPlayed(){
        PlayerPrefs.SetInt("QuickMatchPlayed", PlayerPrefs.GetInt("QuickMatchPlayed", 0)+1);
    }

    public int getQuickMatchPlayed(){
        return PlayerPrefs.GetInt("QuickMatchPlayed", 0);
    }

	public bool GetDemoRaceFinished(){
		// A nonzero "FirstRaceEnded" value also marks the demo as played, so this getter can write
		// to PlayerPrefs.
		if (PlayerPrefs.GetInt ("FirstRaceEnded", 0) != 0) {
			PlayerPrefs.SetInt ("demo_race_played", 1);
		}
		return (PlayerPrefs.GetInt ("demo_race_played", 0) == 1);
	}
	public void SetDemoRaceFinished(){
		PlayerPrefs.SetInt ("demo_race_played", 1);
	}
}
