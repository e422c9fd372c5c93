using UnityEngine;

/// <summary>
/// The challenge history panel, the list that holds the ButtonChallengeHistorial rows.
/// </summary>
public class UIChallengeHistorial : MonoBehaviour
{
}
