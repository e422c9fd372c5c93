using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VELMENIX;
using System;
using VELMENIX.Social.Model;
using VELMENIX.ChallangeMatchmaking.Model;

public class UIChallengesController : MonoBehaviour
{
    private ChallengesWebService _ChallengesWebServiceManager;
    private FacebookManagerRTTM _facebookManager;

    private string _localFBUserName = "NoName";
    private string _localFBUserId;
    private Sprite _localFBUserAvatar;
    private VELMENIX.Social.Model.Player _localBxPlayer;

    private bool _fbNameLoaded;
    private bool _fbfriendsLoaded;
    private bool _bxfriendsAdded;
    private bool _bxfriendsIdsLoaded;
    private bool _fbusersPictureLoaded;
    private bool _bxActiveChallengesLoaded;
    private bool _bxFinishedChallengesLoaded;
    private bool _bxChallengesStatsLoaded;
    private bool _bxRandomPlayersLoaded;

    private bool _dataLoaded;
    private int _RealChallengeToPlayRandomPlayers;
    private int _localRandomChallengesToPlay;
  
    private List<ChallengePlayerData> _ChallengesDataList;
    private List<ChallengeHistorialData> _ChallengeHistorialData;

    private List<string> _bxfriendIds;
    private List<string> _bxUsersStatsIds;
    private List<ChallengeStats> _challengeStats;
    private List<Challenge> _finishedChallenges;

    private string[] _newFriendsIds;

    private Action<List<ChallengePlayerData>> _callback;

    private float _debugtime;
    private float _debugtimeB;

    private void Update()
    {

    }

    public void GetData(Action<List<ChallengePlayerData>> callback)
    {
        _ChallengesWebServiceManager = Main.Instance.ChallengesWebService;
        _facebookManager = FacebookManagerRTTM.Instance;
        _callback = callback;


        FindObjectOfType<UIServerChallengeCheck>().CheckServer((a) => {

            if (a)
            {
                // The timeout runs beside the loader and ends as soon as _dataLoaded is set. If it
                // fires first it sets _dataLoaded itself and clears _callback from the popup, so a
                // late finish of iLoadData finds _callback null and does not call back a second
                // time.
                StartCoroutine(iCheckTimeout(_ChallengesWebServiceManager.Timeout));
                StartCoroutine(iLoadData());
            }
            else
            {             
                callback.Invoke(null);
            }
        });
    }

    /// <summary>
    /// Uses unscaled time so a paused or slowed game (timeScale 0) still times out.
    /// </summary>
    IEnumerator iCheckTimeout(float timeout)
    {
        float timer = 0;

        timer = 0;
        while (!_dataLoaded)
        {
            timer += Time.unscaledDeltaTime;

            if (timer > timeout)
            {
                _dataLoaded = true;

                GuiManager.Instance.AddGui("UiGenericPopUp").GetComponent<UIGenericPopUp>().SetProperties(ePopUpType.Warning, Language.LanguageSettings.GetString("txtTimeOutTitle"),
                Language.LanguageSettings.GetString("txtTimeOutDesc"),
                (a) => {

                    if (_callback != null)
                    {
                        _callback(null);
                    }
                    _callback = null;
                });
            }
            yield return null;
        }
    }


    /// <summary>
    /// Keeps two independent stopwatches, picked by b. The first call on each one only starts it,
    /// and later calls log the time since the previous call and restart it. A stored value of
    /// exactly 0 counts as not started.
    /// </summary>
    void DebugTime(string action, bool b = false)
    {
        if(!b)
        {
            if (_debugtime == 0)
            {
                Debug.Log("Debug Time Initialized");
                _debugtime = Time.realtimeSinceStartup;
            }
            else
            {
                _debugtime = Time.realtimeSinceStartup - _debugtime;
                Debug.Log("Debug Time " + action + " T:" + _debugtime);
                _debugtime = Time.realtimeSinceStartup;
            }
        }
        else
        {
            if (_debugtimeB == 0)
            {
                Debug.Log("Debug Time Initialized B");
                _debugtimeB = Time.realtimeSinceStartup;
            }
            else
            {
                _debugtimeB = Time.realtimeSinceStartup - _debugtimeB;
                Debug.Log("Debug Time B " + action + " T:" + _debugtimeB);
                _debugtimeB = Time.realtimeSinceStartup;
            }
        }
    }

    /// <summary>
    /// Runs the load steps strictly one after another, each polling its own flag once per frame.
    /// The order matters: authentication must set _localBxPlayer before friends are added, friend
    /// ids and random players must be in the list before stats are matched, and stats must be
    /// applied before active challenges can mark rows.
    /// </summary>
    IEnumerator iLoadData()
    {
        _ChallengesDataList = new List<ChallengePlayerData>();

        _dataLoaded = false;

        DebugTime(string.Empty);
        DebugTime(string.Empty, true);

        GetFBUserData();
        while (!_fbNameLoaded)
        {    
            yield return null;
        }

        DebugTime("GetFBUserData");

        // The loop below waits until _localBxPlayer is set, which only happens when authentication
        // succeeds and the player lookup returns. On failure nothing sets it and only the timeout
        // ends the wait.
        _ChallengesWebServiceManager.Authenticate(_localFBUserId, AutenticateCallback);
        while (_localBxPlayer == null)
        {
            yield return null;
        }

        Debug.Log("_localBxPlayer " + _localBxPlayer.PlayerId);

        StartCoroutine(AddBXFriends());
        while (!_bxfriendsAdded)
        {
            yield return null;
        }

        DebugTime("AddBXFriends");

        GetBXFriendsIds();
        while (!_bxfriendsIdsLoaded)
        {
            yield return null;
        }

        DebugTime("GetBXFriendsIds");

        GetBXRandomPlayers();
        while (!_bxRandomPlayersLoaded)
        {
            yield return null;
        }

        DebugTime("GetBXRandomPlayers");

        _ChallengesWebServiceManager.GetChallengeStatList(GetChallengesStatsCallback);
        while (!_bxChallengesStatsLoaded)
        {
            yield return null;
        }

        DebugTime("GetChallengeStatList");

        // SetStats needs both _challengeStats and the player rows added by GetPlayerListCallback,
        // so it must follow the stats wait.
        SetStats();

        _ChallengesWebServiceManager.GetActiveChallanges(GetActiveChallengesCallback);
        while (!_bxActiveChallengesLoaded)
        {
            yield return null;
        }

        DebugTime("GetActiveChallanges");


        _ChallengesWebServiceManager.GetFinishedChallanges(GetFinishedChallengesCallback);
        while (!_bxFinishedChallengesLoaded)
        {
            yield return null;
        }
        DebugTime("GetFinishedChallanges");

        DebugTime("Finish", true);

        // Fire and forget: the list is delivered without waiting for this call to answer.
        _ChallengesWebServiceManager.ClearNotifiactionsCount((a) => {

            DebugTime("ClearNotifiactionsCount");
        });

        SetNewFriends();
        DataSort();
        _dataLoaded = true;
        if (_callback != null)
        {
            _callback(_ChallengesDataList);
            
        }
        _callback = null;
    }

    private void AutenticateCallback(bool p)
    {
        if(p)
        {          
            DebugTime("AutenticateCallback");

            _ChallengesWebServiceManager.GetPlayerByFacebookId(_localFBUserId, (VELMENIX.Social.Model.Player player) => {

                _localBxPlayer = player;
                DebugTime("GetPlayerByFacebookId");
                Configuration.Instance.SetLocalBxPlayerId(player.PlayerId);
                _ChallengesWebServiceManager.UpdatePlayer(player, Configuration.Instance.GetPlayerName(), FirebaseManager.Instance.Messaging.GetFirebaseMessagingToken(), ((int)Language.LanguageSettings.currenLanguage).ToString(), BxWrapper.Instance.GetCountry());
            });

        }
    }
    
    void GetActiveChallengesCallback(List<Challenge> challenges)
    {  
        foreach (Challenge c in challenges)
        {

            ChallengeCustomData ccd = new ChallengeCustomDataSerializer().Deserialize(c.CustomData);

            // Only the integer part of the match version is compared, so a challenge made with
            // version 2.7 is kept when the local version is 2.1, but one made with 3.0 is skipped.
            if(Mathf.FloorToInt( ccd.match_version) <= Mathf.FloorToInt( FindObjectOfType<GhostBikeManager>().GetMatchVersion()))
            { 
                bool found = false;
                for (int i = 0; i < _ChallengesDataList.Count; i++)
                {
                    // Status 4 is handled as finished and marks only the rows of the challenge's
                    // players as finished.
                    if(c.Status != 4)
                    {
                        // Being Player1 means the opponent created the challenge, so this row has
                        // to play it, and it takes the opponent's bike from p1_bike.
                        if( _ChallengesDataList[i].fbid == c.Player1.PlayerIdCollection.FacebookId)
                        {
                            found = true;
                            _ChallengesDataList[i].challenge = c;
                            _ChallengesDataList[i].state = eChallegeState.play;
                            _ChallengesDataList[i].bike = ccd.p1_bike;
                        }
                        if( _ChallengesDataList[i].fbid == c.Player2.PlayerIdCollection.FacebookId)
                        {
                            found = true;
                            _ChallengesDataList[i].challenge = c;
                            _ChallengesDataList[i].state = eChallegeState.sent;
                        }
                    }
                    else
                    {
                        Debug.Log("GetActiveChallengesCallback estado == finished");

                        if (_ChallengesDataList[i].fbid == c.Player1.PlayerIdCollection.FacebookId ||
                            _ChallengesDataList[i].fbid == c.Player2.PlayerIdCollection.FacebookId)
                        {
                            found = true;
                            _ChallengesDataList[i].state = eChallegeState.finished;
                        }
                    }
                 
                }

                // A challenge with no matching row becomes a random-player row. Player1 is the
                // side that created the challenge, so when the local user is Player1 the row shows
                // as sent, and otherwise it shows as play. A finished challenge makes no new row.
                if (!found && c.Status != 4)
                {
                    ChallengePlayerData c1 = new ChallengePlayerData();
                    c1.isRandomPlayer = true;
                    c1.name = string.Empty;
                    if (c.Player2.Nickname == null || c.Player2.Nickname == string.Empty)
                    {
                        c.Player2.Nickname = GhostBikeNameGenerator.Instance.GetRandomGuestName();
                    }
                    if (c.Player1.Nickname == null || c.Player1.Nickname == string.Empty)
                    {
                        c.Player1.Nickname = GhostBikeNameGenerator.Instance.GetRandomGuestName();
                    }

                    if (_localFBUserId == c.Player1.PlayerIdCollection.FacebookId)
                    {
                        c1.fbid = c.Player2.PlayerIdCollection.FacebookId;
                        c1.player = c.Player2;
                        c1.challenge = c;
                        c1.state = eChallegeState.sent;
                        c1.avatar = null;
                        c1.name = c.Player2.Nickname;                      
                    }
                    else
                    {
                        // Counts challenges received from unknown opponents, so
                        // DeleteLocalChallengeRandomPlayers can drop just as many locally made
                        // play rows.
                        _RealChallengeToPlayRandomPlayers++;
                        c1.fbid = c.Player1.PlayerIdCollection.FacebookId;
                        c1.player = c.Player1;
                        c1.challenge = c;
                        c1.state = eChallegeState.play;
                        c1.bike = ccd.p1_bike;
                        c1.avatar = null;
                        c1.name = c.Player1.Nickname;                       
                    }

                    _ChallengesDataList.Add(c1);         
                }

            }                    
        }

        DeleteLocalChallengeRandomPlayers();
        _bxActiveChallengesLoaded = true;
    }
        
    /// <summary>
    /// Removes random-player play rows that have no server challenge, up to the smaller of the real
    /// count and the local quota. Example: with 3 real and a quota of 2, at most 2 rows are
    /// removed. Matches are collected first and removed after the scan, so the indices stay valid
    /// during the loop.
    /// </summary>
    void DeleteLocalChallengeRandomPlayers()
    {
        List<ChallengePlayerData> dataTodelete = new List<ChallengePlayerData>();

        int realChallenges = _RealChallengeToPlayRandomPlayers;
        int localChallenges = _localRandomChallengesToPlay;

        for (int i = 0; i < _ChallengesDataList.Count; i++)
        {
            if(realChallenges > 0 && localChallenges > 0)
            {
                if (_ChallengesDataList[i].isRandomPlayer)
                {
                    if(_ChallengesDataList[i].state == eChallegeState.play)
                    {
                        if(_ChallengesDataList[i].challenge == null)
                        {
                            realChallenges--;
                            localChallenges--;

                            dataTodelete.Add(_ChallengesDataList[i]);
                        }
                    }
                }  
            }
        }

        foreach (var item in dataTodelete)
        {
            _ChallengesDataList.Remove(item);
        }
    }


    void GetChallengesStatsCallback(List<ChallengeStats> challengeStats)
    {      
        _bxUsersStatsIds = new List<string>();
        _challengeStats = challengeStats;

        foreach (ChallengeStats c in challengeStats)
        {

            // Keeps whichever side of each stat pair is not the local player, so _bxUsersStatsIds
            // holds opponents only.
            if(c.Player1.PlayerId != _localBxPlayer.PlayerId)
            {
                _bxUsersStatsIds.Add(c.Player1.PlayerId);
            }
            else
            {
                _bxUsersStatsIds.Add(c.Player2.PlayerId);
            }
    
        }

        GetPlayerList();
    }

    /// <summary>
    /// Friend ids and stat opponent ids are requested in a single call. When both lists are empty
    /// there is nothing to ask for, so the step is marked as done right away.
    /// </summary>
    void GetPlayerList()
    {
        List<string> aux = new List<string>();
        aux.AddRange(_bxfriendIds);
        aux.AddRange(_bxUsersStatsIds);

        if (aux.Count > 0)
        {
            _ChallengesWebServiceManager.GetPlayerList(aux, GetPlayerListCallback);
        }
        else
        {
            _bxChallengesStatsLoaded = true;
        }
    }

    void GetPlayerListCallback(List<VELMENIX.Social.Model.Player>players)
    {
        // A null reply still sets the loaded flag below, so the load goes on without player data.
        if(players != null)
        {          
            foreach (VELMENIX.Social.Model.Player p in players)
            {
                bool found = false;
                bool BxFriend = false;

                foreach (ChallengePlayerData ch in _ChallengesDataList)
                {
                    if (ch.fbid == p.PlayerIdCollection.FacebookId)
                    {
                        found = true;
                        ch.player = p;
                    }
                }

                //Si ya està en la lista de amigos y no està jugando continuo ya es 1 amigo
                if(!found)
                {
                    for (int i = 0; i < _bxfriendIds.Count; i++)
                    {
                        if (p.PlayerId == _bxfriendIds[i])
                        {
                            BxFriend = true;
                        }
                    }
                }
               


                // Only friends who have no row yet get a new send row. Stat opponents who are not
                // friends are never added here.
                if (!found && BxFriend)
                {
                    if (p.PlayerId != _localBxPlayer.PlayerId)
                    {
                        ChallengePlayerData c = new ChallengePlayerData();
                        c.fbid = p.PlayerIdCollection.FacebookId;
                        c.player = p;
                        c.challenge = null;
                        c.state = eChallegeState.send;
                        c.avatar = null;
                        c.name = p.Nickname;


                        GetFBFriendData(c, (a) =>
                        {
                            c.name = a.name;

                            if (a.avatar != null)
                            {
                                c.avatar = a.avatar;
                            }
                        });
                        _ChallengesDataList.Add(c);
                    }
                }
            }
        }

        _bxChallengesStatsLoaded = true;
    }

    /// <summary>
    /// The stored counts are taken from the local player's side. The row is the opponent, so the
    /// opponent's victories go into loss and the opponent's defeats go into win.
    /// </summary>
    void SetStats()
    {
        foreach (ChallengeStats stats in _challengeStats)
        {
            for (int j = 0; j <  _ChallengesDataList.Count; j++)
            {  if(_ChallengesDataList[j].player != null)
                {
                    if(_ChallengesDataList[j].player.PlayerId == stats.Player1.PlayerId)
                    {
                        _ChallengesDataList[j].loss = (int)stats.Player1VictoryCount;
                        _ChallengesDataList[j].win = (int)stats.Player1DefeatCount;
                    }

                    if(_ChallengesDataList[j].player.PlayerId == stats.Player2.PlayerId)
                    {
                        _ChallengesDataList[j].loss = (int)stats.Player2VictoryCount;
                        _ChallengesDataList[j].win = (int)stats.Player2DefeatCount;
                    }
                }       
            }
        }
    }


    /// <summary>
    /// Only the name sets _fbNameLoaded. The picture can come after loading ends, and until it does
    /// _localFBUserAvatar stays null in the history list.
    /// </summary>
    void GetFBUserData()
    {
        _localFBUserId = _facebookManager.userLocalId;

        _facebookManager.GetUserName(_localFBUserId, (string name) =>
         {
             _localFBUserName = name;

             if (!Configuration.Instance.IsPlayerNameManuallySetted())
             {
                 Configuration.Instance.SetPlayerName(_localFBUserName);
             }
             _fbNameLoaded = true;
         });

        _facebookManager.GetUserPicture(_localFBUserId, (Texture2D picture) => {
            // The sprite covers a fixed 128x128 area, so the picture must be at least that size.
            _localFBUserAvatar = Sprite.Create(picture, new Rect(0, 0, 128, 128), Vector2.zero);
        });
    }
    
    void GetFBFriends()
    {
        _facebookManager.GetUserFriendsData((IList<RTTMUserData> result) => {

            foreach (RTTMUserData r in result)
            {
                if (r.userId != _localBxPlayer.PlayerId)
                {                  
                    ChallengePlayerData c = new ChallengePlayerData();
                    c.fbid= r.userId;
                    c.player = null;
                    c.challenge = null;
                    c.state  = eChallegeState.send;
                    c.avatar = null;
                    c.name = string.Empty;
                    _ChallengesDataList.Add(c);

                    GetFBFriendData(c,(a)=> {
                        c.name = a.name;
                        if (a.avatar != null)
                        {
                            c.avatar = a.avatar;
                        }
                    });
                    

                }
            }

            _fbfriendsLoaded = true;
        }     
        );
    }

    void GetFBFriendData(ChallengePlayerData c, Action<ChallengePlayerData> callback)
    {
        _facebookManager.GetUserName(c.fbid, (name) => {

            c.name = name;

            _facebookManager.GetUserPicture(c.fbid, (picture) => {

                if (picture != null)
                {
                    c.avatar = picture;
                }

                callback(c);
            });
        }
        );
    }

    /// <summary>
    /// Adds the friend ids stored from dynamic links one at a time, waiting for each reply. Empty
    /// ids and the player's own id are skipped. The ids are kept in _newFriendsIds so rows can be
    /// flagged later, and they are cleared only after all of them are done.
    /// </summary>
    IEnumerator AddBXFriends()
    {
        string[] ids = Configuration.Instance.GetDynamicLinkIds();

        _newFriendsIds = ids;

        for (int i = 0; i < ids.Length; i++)
        {
            if (ids[i].Length > 0)
            {
                bool added = false;

                Debug.Log("AddBXFriends id: " + ids[i]);

                if (ids[i] != _localBxPlayer.PlayerId)
                {
                    _ChallengesWebServiceManager.AddFriend(ids[i], () => { added = true; });
                }
                else
                {
                    added = true;
                }              

                while (!added)
                {
                    yield return null;
                }            
            }          
        }

        Configuration.Instance.ClearDynamicLinkIds();
        _bxfriendsAdded = true;
    }

    void GetBXFriendsIds()
    {
        _ChallengesWebServiceManager.GetFriendList((result) => {

            _bxfriendIds = result;
            _bxfriendsIdsLoaded = true;
        });

    }

    void GetBXRandomPlayers()
    {

        // The first half of the random players, rounded down, get play rows with a ghost bike, and
        // the rest get send rows. Example: a count of 5 gives 2 play rows and 3 send rows.
        int challengesToPlay = BxWrapper.Instance.GetIntProperty("challenge_random_players_count", 4);
        _localRandomChallengesToPlay = challengesToPlay / 2;

        if (challengesToPlay > 0)
        {
            _ChallengesWebServiceManager.GetRandomPlayerList(challengesToPlay, (List<VELMENIX.Social.Model.Player> result) => {
                int count = 0;

                for (int i = 0; i < result.Count; i++)
                {
                    bool found = false;

                    // Players who already have a row, matched by Facebook id, are skipped and do
                    // not use up a play slot.
                    for (int j = 0; j < _ChallengesDataList.Count; j++)
                    {
                        if (result[i].PlayerIdCollection.FacebookId == _ChallengesDataList[j].fbid)
                        {
                            found = true;
                        }
                    }

                    if (!found)
                    {                 
                        ChallengePlayerData c = new ChallengePlayerData();
                        c.fbid = result[i].PlayerIdCollection.FacebookId;
                        c.player = result[i];
                        c.challenge = null;

                        c.name = string.Empty;

                        if (c.player.Nickname == null || c.player.Nickname == string.Empty)
                        {
                            c.player.Nickname = GhostBikeNameGenerator.Instance.GetRandomGuestName();
                        }

                        c.name = c.player.Nickname;

                        count++;

                        if (count > _localRandomChallengesToPlay)
                        {
                            c.state = eChallegeState.send;
                        }
                        else
                        {                
                            c.state = eChallegeState.play;
                            eBikeCategory category = PrefabsList.Instance.getBike(Configuration.Instance.Bike.GetBike()).GetComponent<CarController>().BikeCategory;
                            c.ghostbike = Main.Instance.GhostBikeManager.GetGhostBikes(1, category)[0];
                            // A random country, unless the player's data gives his own just below.
                            c.ghostbike.Country = GhostBikeNameGenerator.Instance.GetRandomCountryCode();

                            if (c.player.Data != null && c.player.Data != string.Empty)
                            {
                                PlayerCustomData d = new PlayerCustomDataSerializer().Deserialize(c.player.Data);

                                if(d.country != null && d.country != string.Empty)
                                {
                                    c.ghostbike.Country = d.country;
                                }
                            }

                            c.bike = c.ghostbike.Bike;
                            c.ghostbike.PlayerName = c.player.Nickname;
                        }

                        c.avatar = null;
                        c.name = c.player.Nickname;
                        c.isRandomPlayer = true;
                    
                   
                        _ChallengesDataList.Add(c);
                    }
                }

                _bxRandomPlayersLoaded = true;
            });
        }
        else
        {
            _bxRandomPlayersLoaded = true;
        }
    }

    void GetFinishedChallengesCallback(List<Challenge> challenges)
    {     
        _finishedChallenges = challenges;
        _bxFinishedChallengesLoaded = true;
    }

    void CreateChallengeHistorialDataList()
    {
        if (_ChallengeHistorialData == null)
        {
            _ChallengeHistorialData = new List<ChallengeHistorialData>();
        }
        else
        {
            _ChallengeHistorialData.Clear();
        }

        for (int i = 0; i < _finishedChallenges.Count; i++)
        {
            ChallengeHistorialData c = new ChallengeHistorialData();
            c.challenge = _finishedChallenges[i];

            ChallengeCustomData ccd = new ChallengeCustomDataSerializer().Deserialize(c.challenge.CustomData);
            c.player1.Biketype = ccd.p1_bike;
            c.player2.Biketype = ccd.p2_bike;

            c.player1.Time =  ccd.p1_time;
            c.player2.Time = ccd.p2_time;

            if (_localBxPlayer.PlayerId == c.challenge.Player1.PlayerId)
            {
                c.oponentBxId = c.challenge.Player2.PlayerId;
                c.oponentName = c.challenge.Player2.Nickname;

                c.player1.AvatarSprite = _localFBUserAvatar;
            }
            else
            {
                c.oponentBxId = c.challenge.Player1.PlayerId;
                c.oponentName = c.challenge.Player1.Nickname;
                c.player2.AvatarSprite = _localFBUserAvatar;
            }


            c.player1.BxId = c.challenge.Player1.PlayerId;
            c.player2.BxId = c.challenge.Player2.PlayerId;

             
            c.player1.Name = c.challenge.Player1.Nickname;
            c.player2.Name = c.challenge.Player2.Nickname;

            

            c.player1.BikeSprite = PrefabsList.Instance.GetBikeIcon(c.player1.Biketype);
            c.player2.BikeSprite = PrefabsList.Instance.GetBikeIcon(c.player2.Biketype);

            // When the opponent is Player2, a time of 0 never counts as a win. When the opponent
            // is Player1, a zero time for Player2 gives the win to Player1.
            if(c.oponentBxId == c.player2.BxId)
            {
                c.oponentwin = (c.player2.Time < c.player1.Time) && (c.player2.Time > 0);
            }
            else
            {
                c.oponentwin = (c.player1.Time < c.player2.Time) || (c.player2.Time == 0);
            }

          

            // Claim and share both read only Player1's acknowledgement flag, whichever side the
            // local player is on.
            c.claim = (!c.oponentwin) && (!c.challenge.Player1AcknowledgedResult);
            c.share = (!c.oponentwin) && (c.challenge.Player1AcknowledgedResult);
           

            for (int j = 0; j < _ChallengesDataList.Count; j++)
            {
                if (_ChallengesDataList[j].player != null)
                {
                    if (_ChallengesDataList[j].avatar != null)
                    {
                        if ((_ChallengesDataList[j].player.PlayerId == _finishedChallenges[i].Player1.PlayerId) ||
                            (_ChallengesDataList[j].player.PlayerId == _finishedChallenges[i].Player2.PlayerId))
                        {

                            if (c.oponentBxId == c.player2.BxId)
                            {
                                // The sprite is rebuilt on every call, and the same 128x128 area
                                // is used as in GetFBUserData.
                                c.player2.AvatarSprite = Sprite.Create(_ChallengesDataList[j].avatar, new Rect(0, 0, 128, 128), Vector2.zero);
                            }
                            else
                            {
                                c.player1.AvatarSprite = Sprite.Create(_ChallengesDataList[j].avatar, new Rect(0, 0, 128, 128), Vector2.zero);
                            }
                        }
                    }
                }
            }

           _ChallengeHistorialData.Add(c);
        }     
    }

    public void Invite()
    {          
        FirebaseManager.Instance.DynamicLinks.CreateLongDynamicLink(_localBxPlayer.PlayerId, string.Empty, string.Empty);
    }

    void SetNewFriends()
    {
        for (int i = 0; i < _ChallengesDataList.Count; i++)
        {
            if (_newFriendsIds != null && _newFriendsIds.Length > 0)
            {
                for (int j = 0; j < _newFriendsIds.Length; j++)
                {
                    if (_ChallengesDataList[i].player != null)
                    {
                        if (_newFriendsIds[j].Length > 0)
                        {
                            if (_newFriendsIds[j] == _ChallengesDataList[i].player.PlayerId)
                            {
                                _ChallengesDataList[i].newBxFriend = true;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Order: non-random rows before random ones, then newly added friends first, then by state,
    /// play before send before sent. Rows that compare equal can end up in any order, because
    /// List.Sort is not stable.
    /// </summary>
    void DataSort()
    {
        _ChallengesDataList.Sort(delegate (ChallengePlayerData a, ChallengePlayerData b) {

            int s = 0;
            if (a.isRandomPlayer && !b.isRandomPlayer)
            {
                s = 1;
            }
            else if (!a.isRandomPlayer && b.isRandomPlayer)
            {
                s = -1;
            }
            else
            {
                if(a.newBxFriend && !b.newBxFriend)
                {
                    s = -1;
                }
                else if(b.newBxFriend && !a.newBxFriend)
                {
                    s = 1;
                }
                else
                {                            
                    if (a.state == b.state)
                    {
                        s = 0;
                    }                   
                    else
                    {
                        switch (a.state)
                        {
                            case eChallegeState.send:
                                if (b.state == eChallegeState.play)
                                {
                                    s = 1;
                                }
                                else if (b.state == eChallegeState.sent)
                                {
                                    s = -1;
                                }
                                break;
                            case eChallegeState.sent:
                                s = 1;
                                break;
                            case eChallegeState.play:
                                s = -1;
                                break;
                        }
                    }
                }
            }
    
           return  s;
        });
    }

    #region interface
    public List<ChallengeHistorialData> GetFinishedChallengesUIData()
    {
        CreateChallengeHistorialDataList();
        return _ChallengeHistorialData;
    }

    /// <summary>
    /// When several rows share the id, the last one is returned. When none match, the result is
    /// null.
    /// </summary>
    public ChallengePlayerData GetChallengePlayerData(string fbId)
    {
        ChallengePlayerData c = null;

        for (int i = 0; i < _ChallengesDataList.Count; i++)
        {
            if(_ChallengesDataList[i].fbid == fbId)
            {
                c = _ChallengesDataList[i];
            }    
        }

        return c;
    }

    /// <summary>
    /// Rebuilds the whole history list on each call, so the counts match what
    /// GetFinishedChallengesUIData would return.
    /// </summary>
    public int GetFinishedChallengesToClaim()
    {
        int result = 0;
                                                                                                                                                          
        List<ChallengeHistorialData> l = GetFinishedChallengesUIData();

        for (int i = 0; i < l.Count; i++)
        {
            if (!l[i].oponentwin && !l[i].challenge.Player1AcknowledgedResult)
            {
                result++;
            }
        }

        Debug.Log("GetFinishedChallengesToClaim " + result);

        return result;
    }

    public void SetChallengeAcknowledgedResult(ChallengeHistorialData challenge, Action<bool> callback)
    {
        _ChallengesWebServiceManager.AcknowledgeChallengeResult(challenge.challenge, (bool result) => {
            callback(result);
        });
    }
    #endregion

}
