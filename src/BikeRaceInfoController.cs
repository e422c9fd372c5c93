/*
 * Tracks live race standings for the player and every opponent bike. Init records the checkpoint z
 * and builds one entry per opponent, with a ghost's name and flag when the bike has one, plus an
 * entry for the player. Each frame after Init, bikes that reach the checkpoint are frozen with the
 * game timer, then every bike gets a position: finishers are ranked by time, and bikes still
 * racing come after all finishers, ranked by z. Disable stops the per-frame work and empties the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class BikeRaceInfoController : MonoBehaviour {

    private List<BikeRaceInfo> _bikes;
    private bool _initialized;
    /// <summary>
    /// Stored as an int, so a fractional checkpoint is truncated: 150.7 becomes 150, and a bike at
    /// z 150.2 already counts as finished.
    /// </summary>
    private int _checkpointZPosition;

    void Start () {

    }

    public void Disable()
    {
        _initialized = false;
        if(_bikes!=null)
            _bikes.Clear();
    }
    public void Init(float checkpointPosition)
    {
        _checkpointZPosition = (int)checkpointPosition;
        _initialized = true;
        // Reuses the list across races; a repeat Init clears the old entries.
        if (_bikes == null)
            _bikes = new List<BikeRaceInfo>();
        else
            _bikes.Clear();
        
        List<CarController> opponentBikes = Game.Instance.getOpponentBikeController();
        CarController player = Game.Instance.getPlayerBikeController();

        BikeRaceInfo bri = null;
        foreach (CarController bike in opponentBikes)
        {
            bri = new BikeRaceInfo();
            bri.Bike = bike.gameObject;
            GhostBikeController gBike = bike.GetComponent<GhostBikeController>();
            // Opponents without a GhostBikeController keep the default name and flag.
            if(gBike != null)
            {
                bri.PlayerName = gBike.GetGhostBike().PlayerName;
                bri.Flag = PrefabsList.Instance.GetCountryFlag(gBike.GetGhostBike().Country);
            }
            _bikes.Add(bri);
        }

        bri = new BikeRaceInfo();
        bri.Bike = player.gameObject;
        bri.IsPlayer = true;
        bri.PlayerName = Configuration.Instance.GetPlayerName();
        bri.Flag = PrefabsList.Instance.GetCountryFlag(Configuration.Instance.GetCountry());
        _bikes.Add(bri);

    }
	
	// Update is called once per frame
	void Update () {
        if(_initialized)
            Orderbikes();
    }

    /// <summary>
    /// Only unfinished bikes have their z refreshed; once a bike finishes, its z and time stay
    /// fixed.
    /// </summary>
    private void CheckFinishedBikes()
    {
        for(int i=0; i < _bikes.Count; ++i)
        {
            if(!_bikes[i].Finish)
            {
                _bikes[i].ZPosition = _bikes[i].Bike.transform.position.z;
                if (_bikes[i].ZPosition >= _checkpointZPosition)
                {
                    _bikes[i].Time = Game.Instance.Timer;
                    _bikes[i].Finish = true;
                }
            }
        }
    }

    /// <summary>
    /// Positions are computed in O(n²) by counting, for each bike, how many others are ahead of it
    /// and adding 1.
    /// </summary>
    private void Orderbikes()
    {
        CheckFinishedBikes();

        int nPosition = _bikes.Count;
        int position = 1;
        for (int i = 0; i < nPosition; ++i)
        {
            position = 1;
            if(_bikes[i].Finish)
            {
                // A bike never counts itself, since equal times with equal z do not increment; two
                // finishers with identical time and z share a position. With times 10 and 12, the
                // second gets 2.
                for (int j = 0; j < nPosition; ++j)
                {
                    if(_bikes[j].Finish)
                    {
                        if (_bikes[i].Time > _bikes[j].Time)
                            ++position;
                        else if (_bikes[i].Time == _bikes[j].Time
                            && _bikes[i].ZPosition < _bikes[j].ZPosition)
                            ++position;
                    }
                }
                _bikes[i].Position = position;
            }
        }

        // An unfinished bike's position is 1 plus every finisher plus every unfinished bike
        // further along: with 2 finishers and another racer at z 90, a bike at z 80 gets 1+2+1 =
        // 4.
        for (int i = 0; i < nPosition; ++i)
        {
            position = 1;
            if (!_bikes[i].Finish)
            {
                for (int j = 0; j < nPosition; ++j)
                {
                    if (!_bikes[j].Finish)
                    {
                        if (_bikes[i].ZPosition < _bikes[j].ZPosition)
                            ++position;
                    }
                    else
                    {
                        ++position;
                    }
                }
                _bikes[i].Position = position;
            }
        }
    }

    /// <summary>
    /// Returns the live internal list, updated in place every frame, and null before the first
    /// Init.
    /// </summary>
    public List<BikeRaceInfo> GetBikeRaceInfo()
    {
        return _bikes;
    }
}
