/*
 * Holds the player's stat category and hands it to callers, loading it while it is still
 * uncategorized. LoadStats here calls back at once with the serialized _defaultEditorType, so no
 * remote lookup happens. GetPlayerStatType with a callback answers immediately when a type is
 * known. Otherwise it starts a coroutine that waits for the load and calls the callback from
 * there; an uncategorized load result is turned into churner.
 */
using System;
using GooglePlayGames;
using UnityEngine;

public class GooglePlayServicesPlayerStats : MonoBehaviour
{

    private bool _gettingPlayerStatType = false;
    private Action<ePlayerStatType> _playerStatTypeCallback;
    /// <summary>
    /// The stored result and the done flag are shared between the load callback and the waiting
    /// coroutine.
    /// </summary>
    private ePlayerStatType _playerStatTypeResult;
    private Coroutine _gettingPlayerStatTypeRoutine;

    private ePlayerStatType _PlayerStatType;

    [SerializeField]
    private ePlayerStatType _defaultEditorType = ePlayerStatType.churner;

    private void LoadStats(Action<ePlayerStatType> callback)
    {
        callback(_defaultEditorType);
    }

    public void SetPlayerStatType(ePlayerStatType type)
    {
        _PlayerStatType = type;
    }

    public ePlayerStatType GetPlayerStatType()
    {
        return (_PlayerStatType);
    }

    public void GetPlayerStatType(Action<ePlayerStatType> callback)
    {

        ePlayerStatType type = GetPlayerStatType();

        if (type == ePlayerStatType.uncategorized)
        {

            _gettingPlayerStatType = false;
            _playerStatTypeCallback = callback;
            _playerStatTypeResult = ePlayerStatType.uncategorized;

            // Stops any earlier wait so only the newest callback is delivered.
            if (_gettingPlayerStatTypeRoutine != null) { StopCoroutine(_gettingPlayerStatTypeRoutine); }
            _gettingPlayerStatTypeRoutine = StartCoroutine(ReturnCallbackPlayerStatType());

            // LoadStats calls back synchronously, but the coroutine has already yielded once with
            // the flag false. It sees the flag on the next frame, so the callback arrives one
            // frame later.
            LoadStats((ePlayerStatType t) =>
            {

                if (t == ePlayerStatType.uncategorized)
                {
                    t = ePlayerStatType.churner;
                }

                _playerStatTypeResult = t;
                _gettingPlayerStatTypeRoutine = null;
                _gettingPlayerStatType = true;

                SetPlayerStatType(t);
            });


        }
        else {
            callback(type);
        }


    }

    System.Collections.IEnumerator ReturnCallbackPlayerStatType()
    {

        while (!_gettingPlayerStatType)
            yield return null;

        if (_playerStatTypeCallback != null)
            _playerStatTypeCallback(_playerStatTypeResult);

    }


}
