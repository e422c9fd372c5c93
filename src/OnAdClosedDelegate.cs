/*
 * Declares parameterless callback types, plus one that takes a bool for rewarded-ad closes.
 */
using UnityEngine;

public delegate void OnAdClosedDelegate ();

public delegate void OnPrompResultDelegate ();

public delegate void OnGetCoinsDelegate ();

public delegate void OnRewardedAdClosedDelegate (bool value);
